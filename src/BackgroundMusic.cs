/*
 * Plays the level song on the attached AudioSource and publishes the playback position, in whole
 * milliseconds, through the static audioTime, which Group polls each frame. setMusic first looks
 * for a clip under Resources/Songs and only assigns it. If none is found, it starts loadFile,
 * which reads an .ogg from persistentDataPath and starts playback itself once loading ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BackgroundMusic : MonoBehaviour
{
    AudioSource audioSource;
    public static int audioTime;
    AudioClip song;
    IEnumerator loadFile(String name)
    {
        using (WWW www = new WWW("file://" + Application.persistentDataPath + "/" + name + ".ogg"))
        {
            // Wait for download to complete
            yield return www;
            song = www.GetAudioClip();
            audioSource.clip = song;
            playMusic();
        }
    }
    // Start is called before the first frame update
    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        audioTime = 0;
    }

    // Update is called once per frame
    void Update()
    {
        // Convert.ToInt32 rounds to the nearest integer: 1.2346 s becomes 1234.6 and then 1235.
        audioTime = Convert.ToInt32(audioSource.time * 1000);
    }
    public void setMusic(String name)
    {
        if (Resources.Load("Songs/" + name) != null)
        {
            song = (AudioClip)Resources.Load("Songs/" + name);
            audioSource.clip = song;
        }
        else
        {
            StartCoroutine(loadFile(name));
        }
        
    }

    public void playMusic()
    {
        audioSource.Stop();
        audioSource.Play();
    }

    public void setMusicTime(int milliseconds)
    {
        audioSource.time = milliseconds / 1000f;
    }

}
