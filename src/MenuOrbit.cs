/*
 * Runs the level-select menu. It fetches the level list from Variables.levelServer and caches it
 * in levelData.dat under persistentDataPath; the cache is used when offline or after a download
 * error. The list is split on ';' into entries whose comma fields give the displayed name (field
 * 1) and a song source (field 2). A click sets Variables.levelID and loads GameScene. If field 2
 * is not "0" and its file is not yet stored, the click downloads the file instead. MenuNextLevel
 * and MenuPreviousLevel step the shared currentlevel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using System.IO;
using UnityEngine.UI;

/// <summary>
/// JSON record written and read with JsonUtility. The menu stores only the list string, while Orbit
/// reuses the type per level and reads attempts from it.
/// </summary>
[System.Serializable]
public class levelData
{
    public string levelstring;
    public int attempts;
}
public class MenuOrbit : MonoBehaviour
{

    /*
    function format:
    song, speed
    time, block ID, block Property
    */
    IEnumerator StartProcess()
    {
        //your page address
        using (WWW www = new WWW(Variables.levelServer + "/getLevels.php"))
        {
            yield return www;
            if (!string.IsNullOrEmpty(www.error))
            {
                Load();
            } else {
                levels = (www.text).Split(';');
                Save(www.text);
            }
        }
    }
    IEnumerator downloadSong(String url, String fileName)
    {
        using (WWW www = new WWW(url))
        {
            // Wait for download to complete
            yield return www;

            // Use results
            if (!string.IsNullOrEmpty(www.error))
            {
            }
            else
            {
                // persistentDataPath is also the folder BackgroundMusic.loadFile reads .ogg songs
                // from.
                File.WriteAllBytes(Application.persistentDataPath + "/" + fileName, www.bytes);
            }
        }
    }
    public static string[] levels;
    /// <summary>
    /// A 1-based index into levels; the menu scripts wrap it between 1 and levels.Length.
    /// </summary>
    public static int currentlevel = 1;
    public Text display;

    void Save(string levelstring)
    {
        levelData data = new levelData();
        data.levelstring = levelstring;
        File.WriteAllText(Application.persistentDataPath + "/levelData.dat", JsonUtility.ToJson(data));
    }
    void Load()
    {
        if (File.Exists(Application.persistentDataPath + "/levelData.dat"))
        {
            levelData data = JsonUtility.FromJson<levelData>(File.ReadAllText(Application.persistentDataPath + "/levelData.dat"));
            levels = (data.levelstring).Split(';');
        }
    }
    // Start is called before the first frame update
    void Start()
    {
        display = GameObject.Find("Text").GetComponent<UnityEngine.UI.Text>();
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Load();
        } else {
            StartCoroutine(StartProcess());
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (levels != null)
        {
            // levels stays null until a download or cache load succeeds, and the label stays
            // unchanged until then.
            display.text = levels[currentlevel - 1].Split(',')[1];
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }

    void OnMouseDown()
    {
        // "0" in field 2 means the level starts at once. For any other value, the last
        // '/'-separated segment is the file name; for example, a/b/track.ogg gives track.ogg.
        if (levels[currentlevel - 1].Split(',')[2] == "0")
        {
            Variables.levelID = currentlevel;
            SceneManager.LoadScene("GameScene", LoadSceneMode.Single);
        }
        else
        {
            String url = levels[currentlevel - 1].Split(',')[2];
            String[] urlList = url.Split('/');
            String fileName = urlList[urlList.Length - 1];
            if (System.IO.File.Exists(Application.persistentDataPath + "/" + fileName))
            {
                Variables.levelID = currentlevel;
                SceneManager.LoadScene("GameScene", LoadSceneMode.Single);
            }
            else
            {
                // This click only downloads; the level starts on a later click, once the file
                // exists.
                StartCoroutine(downloadSong(url, fileName));
            }
        }
    }
}
