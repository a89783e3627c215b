/*
 * A clickable button that starts or stops the editor song through bgmEditor. It shows the stop
 * sprite after starting playback and the play sprite after stopping it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class editorPlayStopSong : MonoBehaviour
{
    bgmEditor bgmEditorScript;
    public Sprite playBtn;
    public Sprite stopBtn;
    SpriteRenderer sr;
    void Start()
    {
        bgmEditorScript = (bgmEditor)FindObjectOfType(typeof(bgmEditor));
        sr = gameObject.GetComponent<SpriteRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void OnMouseDown()
    {
        if (Editor.playingMusic)
        {
            bgmEditorScript.stopMusic();
            sr.sprite = playBtn;
        }
        else
        {
            bgmEditorScript.playMusic();
            sr.sprite = stopBtn;
        }
        // Editor's Space key flips the same flag without changing this sprite.
        Editor.playingMusic = !Editor.playingMusic;
    }
}
