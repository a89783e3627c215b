/*
 * Plays the editor's song on the attached AudioSource. It publishes the position in seconds
 * through the static audioTime, which Editor reads to place the green playhead.
 */
using System;
using UnityEngine;

public class bgmEditor : MonoBehaviour
{
    AudioSource audioSource;
    public static float audioTime;
    AudioClip song;
    // Start is called before the first frame update
    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        audioTime = 0;
    }

    // Update is called once per frame
    void Update()
    {
        audioTime = audioSource.time;
    }
    public void setMusic(String name)
    {
        song = (AudioClip)Resources.Load("Songs/" + name);
        audioSource.clip = song;
    }

    public void stopMusic()
    {
        audioSource.Stop();
    }

    public void pauseMusic()
    {
        audioSource.Pause();
    }
    public void unpauseMusic()
    {
        audioSource.UnPause();
    }

    public void playMusic()
    {
        audioSource.Play();
        // Playback starts from Editor.offset, the time at the left edge of the view.
        audioSource.time = Editor.offset;
    }
}
