/*
 * Draws the outer ball, turning it with Orbit.currentPosition and showing it whenever
 * Orbit.ballPosition is not 0. When it hits an object tagged spike while outer, it runs the same
 * restart as the inner ball. It counts an attempt, resets Orbit's and Group's static state, calls
 * Group.resetEverything and restarts the song.
 */
using UnityEngine;

public class BallOut : MonoBehaviour
{

    BackgroundMusic backgroundMusicScript;
    Group groupScript;
    public Sprite spriteWhite;
    public Sprite spriteBlack;
    SpriteRenderer sr;
    // Start is called before the first frame update
    void Start()
    {
        sr = GetComponent<SpriteRenderer>();
        backgroundMusicScript = (BackgroundMusic)FindObjectOfType(typeof(BackgroundMusic));
        groupScript = (Group)FindObjectOfType(typeof(Group));
    }

    // Update is called once per frame
    void Update()
    {
        transform.localEulerAngles = new Vector3(0, 0, -(Orbit.currentPosition % 360));
        gameObject.GetComponent<Renderer>().enabled = (Orbit.ballPosition != 0);
    }
    void OnCollisionEnter2D(Collision2D otherObj)
    {
        // The ballPosition test limits restarts to this ball while it is the visible one, because
        // its collider stays active while hidden.
        if (Orbit.ballPosition != 0 && otherObj.gameObject.tag == "spike")
        {
            BackgroundMusic.audioTime = 0;
            Variables.attempts += 1;
            // 1 (outer) is the same start value Orbit sets when it loads a level.
            Orbit.ballPosition = 1;
            Orbit.anglePerSecond = Orbit.originalAnglePerSecond;
            Orbit.currentPosition = 0;
            Group.audioPositionIndex = 0;
            Group.ongoingScale = false;
            Group.backgroundColor = Color.white;
            groupScript.resetEverything();
            backgroundMusicScript.playMusic();
        }
        
    }

    public void changeSprite(bool black)
    {
        if (black)
        {
            sr.sprite = spriteBlack;
        }
        else
        {
            sr.sprite = spriteWhite;
        }
    }

}
