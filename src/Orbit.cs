/*
 * Loads a level and moves the ball around the orbit. A coroutine fetches the level text for
 * Variables.levelID, caching it per level or falling back to that cache. It parses the text's two
 * '|'-separated parts: a block list, filled into blockidArray and blockpropertyArray by position,
 * and a timed event list, turned into the parallel audioPosition lists that Group consumes. Update
 * then advances currentPosition by anglePerSecond and switches ballPosition between outer (1) and
 * inner (0) from keys or clicks, flashing RingIn or RingOut. The state is static so that Group,
 * the ball scripts and the menu flow can read and reset it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Orbit : MonoBehaviour
{
    /// <summary>
    /// Block ID and property for each integer position from 0 to maxPos; positions without a block
    /// keep 0.
    /// </summary>
    public static IList<int> blockidArray = new List<int>();
    public static IList<int> blockpropertyArray = new List<int>();
    /// <summary>
    /// Parallel lists with one entry per event in file order: time in ms, ID and three parameters.
    /// Group walks them forward, so events must appear by ascending time.
    /// </summary>
    public static IList<int> audioPositionArray = new List<int>();
    public static IList<int> audioPositionIDArray = new List<int>();
    public static IList<float> audioPositionProperty1Array = new List<float>();
    public static IList<float> audioPositionProperty2Array = new List<float>();
    public static IList<float> audioPositionProperty3Array = new List<float>();
    public static int maxPos = 0;
    /// <summary>
    /// 1 means outer and 0 inner; the ball scripts show themselves and react to spikes by this
    /// value.
    /// </summary>
    public static int ballPosition;
    /// <summary>
    /// The ball angle in degrees; the balls display it modulo 360.
    /// </summary>
    public static float currentPosition = 0;
    public static float anglePerSecond;
    public static float originalAnglePerSecond;
    public static string backgroundMusic;
    RingOut ringOutScript;
    RingIn ringInScript;
    BackgroundMusic backgroundMusicScript;

    string levelString;
    /*
    function format:
    song, speed
    time, block ID, block Property
    */
    string audioPositionString;
    string path;
    /// <summary>
    /// This field shares its name with the levelData class. Inside GetText, the name in a
    /// declaration still means the type, while this.levelData selects the field.
    /// </summary>
    String levelData;
    IEnumerator GetText()
    {
        //your page address
        using (WWW www = new WWW(Variables.levelServer + "/downloadLevel.php?levelID=" + Variables.levelID))
        {
            yield return www;
            // On failure, the per-level cache supplies the text and the saved attempt count; with
            // no cache, the game returns to the menu.
            if (!string.IsNullOrEmpty(www.error))
            {
                if (System.IO.File.Exists(Application.persistentDataPath + "/" + Variables.levelID + ".dat"))
                {
                    levelData data = JsonUtility.FromJson<levelData>(File.ReadAllText(Application.persistentDataPath + "/" + Variables.levelID + ".dat"));
                    this.levelData = data.levelstring;
                    Variables.attempts = data.attempts;
                }
                else
                {
                    SceneManager.LoadScene("MenuScene", LoadSceneMode.Single);
                    yield break;
                }
            } else {
                // Only the level text is written here, so the saved attempts is the default 0.
                this.levelData = www.text;
                levelData data = new levelData();
                data.levelstring = this.levelData;
                File.WriteAllText(Application.persistentDataPath + "/" + Variables.levelID + ".dat", JsonUtility.ToJson(data));
            }
            // Expected form: "song1,90;0,1,0;30,2,1|500,3,120,0,0". This gives song song1 at 90
            // degrees per second and blocks at positions 0 and 30. The single event at 500 ms has
            // ID 3, which sets the speed to 120.
            levelString = this.levelData.Split('|')[0];
            audioPositionString = this.levelData.Split('|')[1];
            ringOutScript = (RingOut)FindObjectOfType(typeof(RingOut));
            ringInScript = (RingIn)FindObjectOfType(typeof(RingIn));
            backgroundMusicScript = (BackgroundMusic)FindObjectOfType(typeof(BackgroundMusic));
            string[] levelInfo = levelString.Split(';')[0].Split(',');
            string[] blocks = levelString.Split(';');
            string[] audioPositions = audioPositionString.Split(';');
            ballPosition = 1;
            currentPosition = 0;
            // Parsed with the invariant culture, so '.' is the decimal point whatever the device
            // locale.
            anglePerSecond = float.Parse(levelInfo[1], CultureInfo.InvariantCulture);
            originalAnglePerSecond = anglePerSecond;
            backgroundMusic = levelInfo[0];
            backgroundMusicScript.setMusic(backgroundMusic);

            // Every event needs all five fields. Time and ID must be integers, while the three
            // parameters may carry decimals.
            for (int i = 0; i < audioPositions.Length; i++)
            {
                string[] info = audioPositions[i].Split(',');
                audioPositionArray.Add(Convert.ToInt32(info[0]));
                audioPositionIDArray.Add(Convert.ToInt32(info[1]));
                audioPositionProperty1Array.Add(float.Parse(info[2], CultureInfo.InvariantCulture));
                audioPositionProperty2Array.Add(float.Parse(info[3], CultureInfo.InvariantCulture));
                audioPositionProperty3Array.Add(float.Parse(info[4], CultureInfo.InvariantCulture));
            }
            // Final entry: its time is never reached in practice, so Group's index stops here
            // instead of running past the end, and its ID 0 matches no event.
            audioPositionArray.Add(Int32.MaxValue);
            audioPositionIDArray.Add(0);
            audioPositionProperty1Array.Add(0);
            audioPositionProperty2Array.Add(0);
            audioPositionProperty3Array.Add(0);

            // Index 0 is the song and speed header. Positions within 120 of Int32.MaxValue are
            // skipped, so the +120 margin cannot overflow. For example, blocks at 10 and 250 give
            // maxPos 370 and 371 slots.
            for (int i = 1; i < blocks.Length; i++)
            {
                int pos = Convert.ToInt32(blocks[i].Split(',')[0]);
                if (pos > maxPos && pos <= Int32.MaxValue - 120)
                {
                    maxPos = pos;
                }
            }
            maxPos += 120;
            for (int i = 0; i <= maxPos; i++)
            {
                blockidArray.Add(0);
                blockpropertyArray.Add(0);
            }
            for (int i = 1; i < blocks.Length; i++)
            {
                int pos = Convert.ToInt32(blocks[i].Split(',')[0]);
                // Negative positions, and positions skipped above as too large, fall outside the
                // lists and are ignored.
                if (pos < 0 || pos >= blockidArray.Count)
                {
                    continue;
                }
                int blockID = Convert.ToInt32(blocks[i].Split(',')[1]);
                int blockProperty = Convert.ToInt32(blocks[i].Split(',')[2]);
                blockidArray[pos] = blockID;
                blockpropertyArray[pos] = blockProperty;
            }
            // Restarts the song from the beginning once parsing is done; a song read from a file
            // is started again by loadFile when it finishes loading.
            backgroundMusicScript.playMusic();
        }
    }
    void Start()
    {
        //clear all lists
        blockidArray.Clear();
        blockpropertyArray.Clear();
        audioPositionArray.Clear();
        audioPositionIDArray.Clear();
        audioPositionProperty1Array.Clear();
        audioPositionProperty2Array.Clear();
        audioPositionProperty3Array.Clear();

        // Until GetText parses the speed, the angle does not advance.
        anglePerSecond = 0;
        currentPosition = 0;
        maxPos = 0;
        sr = GetComponent<SpriteRenderer>();
        StartCoroutine(GetText());
    }

    // Update is called once per frame
    void Update()
    {
        // Left selects inner and right selects outer; pressing both in one frame does nothing. The
        // ring flashes only when the ball actually moves.
        if (Input.GetKeyDown(KeyCode.LeftArrow) && !Input.GetKeyDown(KeyCode.RightArrow))
        {
            if (ballPosition == 1)
            {
                ringInScript.Touch();
            }
            ballPosition = 0;
        }
        else if (!Input.GetKeyDown(KeyCode.LeftArrow) && Input.GetKeyDown(KeyCode.RightArrow))
        {
            if (ballPosition == 0)
            {
                ringOutScript.Touch();
            }
            ballPosition = 1;
        }
        // Up, Space and a left click each flip the ball and flash the ring it moves to.
        if (Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.Space))
        {
            ballPosition = 1 - ballPosition;
            if (ballPosition == 0)
            {
                ringInScript.Touch();
            }
            else
            {
                ringOutScript.Touch();
            }
        }
        if (Input.GetMouseButtonDown(0))
        {
            ballPosition = 1 - ballPosition;
            if (ballPosition == 0)
            {
                ringInScript.Touch();
            }
            else
            {
                ringOutScript.Touch();
            }
            Debug.Log(BackgroundMusic.audioTime);
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            SceneManager.LoadScene("MenuScene", LoadSceneMode.Single);
        }
        // For example, 90 degrees per second at 60 frames per second adds 1.5 each frame.
        currentPosition = currentPosition + (Time.deltaTime * anglePerSecond);
    }

    public void changeSprite(bool black)
    {
        // true selects the black sprite; Group.setInverseMode passes true for mode 1, which has
        // the white background.
        if (black)
        {
            sr.sprite = spriteBlack;
        }
        else
        {
            sr.sprite = spriteWhite;
        }
    }
    public Sprite spriteWhite;
    public Sprite spriteBlack;
    SpriteRenderer sr;
}
