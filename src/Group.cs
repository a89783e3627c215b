/*
 * Plays a level's timed events against the song. Each frame it compares BackgroundMusic.audioTime
 * with Orbit's parallel event lists and applies the due events, up to five per frame. It
 * dispatches on the event ID to rescale, move or rotate the group, set the orbit speed or angle,
 * or switch colour mode. A scale animation runs over several frames from fields captured when it
 * starts. BallIn and BallOut reset the static backgroundColor, ongoingScale and audioPositionIndex
 * on a restart and call resetEverything, and GameCamera reads backgroundColor.
 */
using System;
using UnityEngine;

public class Group : MonoBehaviour
{
    /// <summary>
    /// These hold the start scale, target scale and duration in seconds of the running scale
    /// animation. Scale sets them, and Update reads them while ongoingScale is true.
    /// </summary>
    float scaleOriginalX, scaleOriginalY, scaleFinalX, scaleFinalY, scaleTransitionTime;
    public static Color backgroundColor = Color.white;
    public static bool ongoingScale;
    /// <summary>
    /// Index of the next unapplied event in Orbit's lists; it only moves forward until a restart
    /// sets it back to 0.
    /// </summary>
    public static int audioPositionIndex;
    Orbit orbitScript;
    BallIn ballInScript;
    BallOut ballOutScript;
    // Start is called before the first frame update
    void Start()
    {
        orbitScript = (Orbit)FindObjectOfType(typeof(Orbit));
        ballInScript = (BallIn)FindObjectOfType(typeof(BallIn));
        ballOutScript = (BallOut)FindObjectOfType(typeof(BallOut));
        ongoingScale = false;
        audioPositionIndex = 0;
        backgroundColor = Color.white;
    }

    // Update is called once per frame
    void Update()
    {
        // If more than five events fall due at once, the rest wait for later frames. The index
        // stops at Orbit's final entry at Int32.MaxValue, a time the song does not reach in
        // practice.
        for (int i = 0; i < 5; i++)
        {
            if (BackgroundMusic.audioTime >= Orbit.audioPositionArray[audioPositionIndex])
            {
                int id = Orbit.audioPositionIDArray[audioPositionIndex];
                // IDs with no branch here, including the 0 of that final entry, only advance the
                // index.
                if (id == 9)
                {
                    Beat(Orbit.audioPositionProperty1Array[audioPositionIndex], Orbit.audioPositionProperty2Array[audioPositionIndex], Orbit.audioPositionProperty3Array[audioPositionIndex]);
                }
                else if (id == 7)
                {
                    setScale(Orbit.audioPositionProperty1Array[audioPositionIndex], Orbit.audioPositionProperty2Array[audioPositionIndex]);
                }
                else if (id == 3)
                {
                    setSpeed(Orbit.audioPositionProperty1Array[audioPositionIndex]);
                }
                else if (id == 6)
                {
                    Scale(Orbit.audioPositionProperty1Array[audioPositionIndex], Orbit.audioPositionProperty2Array[audioPositionIndex], Orbit.audioPositionProperty3Array[audioPositionIndex]);
                }
                else if (id == 5)
                {
                    setRotation(Orbit.audioPositionProperty1Array[audioPositionIndex]);
                }
                else if (id == 8)
                {
                    setPosition(Orbit.audioPositionProperty1Array[audioPositionIndex], Orbit.audioPositionProperty2Array[audioPositionIndex]);
                }
                else if (id == 11)
                {
                    setCurrentPosition(Orbit.audioPositionProperty1Array[audioPositionIndex]);
                }
                else if (id == 10)
                {
                    setInverseMode(Orbit.audioPositionProperty1Array[audioPositionIndex]);
                }
                audioPositionIndex++;
            }
        }
        if (ongoingScale)
        {
            // The step has a constant rate. For example, scaling from 1 to 2 over 0.5 s with
            // deltaTime 0.02 gives (2 - 1) / 0.5 × 0.02 = 0.04 per frame.
            float changeAmountX = (scaleFinalX - scaleOriginalX) / scaleTransitionTime * Time.deltaTime;
            float changeAmountY = (scaleFinalY - scaleOriginalY) / scaleTransitionTime * Time.deltaTime;
            // The step is clamped to the remaining distance, so the last frame lands exactly on
            // the target. This is what lets the equality checks below end the animation.
            if (scaleOriginalX > scaleFinalX)
            {
                changeAmountX = Mathf.Max(scaleFinalX - transform.localScale.x, changeAmountX);
            }
            else
            {
                changeAmountX = Mathf.Min(scaleFinalX - transform.localScale.x, changeAmountX);
            }
            if (scaleOriginalY > scaleFinalY)
            {
                changeAmountY = Mathf.Max(scaleFinalY - transform.localScale.y, changeAmountY);
            }
            else
            {
                changeAmountY = Mathf.Min(scaleFinalY - transform.localScale.y, changeAmountY);
            }
            transform.localScale += new Vector3(changeAmountX, changeAmountY, 0);

            // The animation ends only once both axes have reached their targets.
            if (transform.localScale.x == scaleFinalX)
            {
                if (transform.localScale.y == scaleFinalY)
                {
                    ongoingScale = false;
                }
            }
        }
    }

    void Rotate(float transitionTime, float degrees)
    {
        // Turns at degrees per transitionTime seconds for this one frame, clockwise for positive
        // degrees.
        transform.Rotate(0, 0, -degrees / transitionTime * Time.deltaTime);
    }
    void setRotation(float degrees)
    {
        // The angle is negated so positive degrees turn clockwise, the same convention the balls
        // use.
        transform.localEulerAngles = new Vector3(0, 0, -degrees);
    }
    void Scale(float transitionTime, float scaleX, float scaleY)
    {
        // Only records the animation; Update then moves from the current scale toward the target
        // frame by frame.
        ongoingScale = true;
        scaleOriginalX = transform.localScale.x;
        scaleOriginalY = transform.localScale.y;
        scaleFinalX = scaleX;
        scaleFinalY = scaleY;
        scaleTransitionTime = transitionTime;
    }
    void setScale(float scaleX, float scaleY)
    {
        transform.localScale = new Vector3(scaleX, scaleY, 0);
    }
    void setPosition(float x, float y)
    {
        transform.localPosition = new Vector3(x, y, 0);
    }

    void Beat(float transitionTime, float scaleX, float scaleY)
    {
        // Snaps to the given scale, then animates back to the previous scale, giving a pulse. For
        // example, at scale 1, Beat(0.2, 1.2, 1.2) jumps to 1.2 and shrinks back to 1 over 0.2 s.
        float tempScaleX = transform.localScale.x;
        float tempScaleY = transform.localScale.y;
        setScale(scaleX, scaleY);
        Scale(transitionTime, tempScaleX, tempScaleY);
    }

    void setSpeed(float anglePerSecond)
    {
        Orbit.anglePerSecond = anglePerSecond;
    }
    void setInverseMode(float mode)
    {
        // The float is rounded, so 1.4 counts as mode 1 and other values change nothing. Mode 1
        // gives a white background with the black sprites, and mode 2 a black background with the
        // white sprites.
        int modeInt = Convert.ToInt32(mode);
        if (modeInt == 1)
        {
            backgroundColor = Color.white;
            orbitScript.changeSprite(true);
            ballInScript.changeSprite(true);
            ballOutScript.changeSprite(true);
        }
        else if (modeInt == 2)
        {
            backgroundColor = Color.black;            
            orbitScript.changeSprite(false);
            ballInScript.changeSprite(false);
            ballOutScript.changeSprite(false);
        }
    }
    void setCurrentPosition(float position)
    {
        Orbit.currentPosition = position;
    }
    void setColor(float R, float G, float B)
    {

    }

    public void resetEverything()
    {
        // Returns the group to no rotation, the origin, unit scale and mode 1. It does not stop a
        // running scale animation; the callers clear ongoingScale themselves.
        setRotation(0);
        setPosition(0, 0);
        setScale(1, 1);
        setInverseMode(1);
    }
}
