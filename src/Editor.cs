/*
 * Draws the song editor's timeline. Each frame it destroys the previous frame's lines and labels.
 * It then rebuilds one black line with a number label for every whole second across the view, plus
 * a green playhead at bgmEditor.audioTime. offset is the song time in seconds at the left edge,
 * and zoom is the world units per second. The arrow keys scroll, the mouse wheel zooms, and Space
 * toggles playback through bgmEditor. Space also flips the static playingMusic flag, which
 * editorPlayStopSong reads and flips as well.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Editor : MonoBehaviour
{
    /// <summary>
    /// This is static so that bgmEditor.playMusic can start playback from the left edge of the
    /// view.
    /// </summary>
    public static float offset;
    public static float zoom = 1;
    public Material material;
    public Font font;
    GameObject canvasGameObject;
    private float height;
    private float width;
    bgmEditor bgmEditorScript;
    /// <summary>
    /// Shared with editorPlayStopSong, whose button flips the same flag.
    /// </summary>
    public static bool playingMusic;

    void DrawLinesAndTexts()
    {
        // The first whole second at or after offset sets where the first line goes. For example,
        // with offset 2.3 and zoom 2, offsetNotch is 3 and firstDeltaOffset is 1.4. The first line
        // then sits 1.4 units right of the left edge and is labelled 3, and each later line is 2
        // units further.
        int offsetNotch = (int)System.Math.Ceiling(offset);
        float firstDeltaOffset = (offsetNotch - offset) * Editor.zoom;
        float lineStart = -width / 2 + firstDeltaOffset;

        while (lineStart < width / 2)
        {
            // Seconds before zero draw nothing but still advance the position, so scrolling left
            // of zero leaves the start of the view blank.
            if (offsetNotch >= 0)
            {
                //Draw line
                Vector3 lineStartVector = new Vector3(lineStart, height / 2 - 0.25f, 0f);
                Vector3 lineEndVector = new Vector3(lineStart, -height / 2, 0f);
                GameObject myGameObject = new GameObject("Line");
                myGameObject.transform.position = lineStartVector;
                myGameObject.AddComponent<LineRenderer>();
                LineRenderer lr = myGameObject.GetComponent<LineRenderer>();
                lr.material = material;
                lr.startColor = Color.black;
                lr.endColor = Color.black;
                lr.startWidth = 0.02f;
                lr.endWidth = 0.02f;
                lr.SetPosition(0, lineStartVector);
                lr.SetPosition(1, lineEndVector);
                lr.transform.SetParent(transform);

                // Create UI Text
                GameObject myText = new GameObject("Text");
                myText.transform.SetParent(canvasGameObject.transform);
                Text textLayout = myText.AddComponent<Text>();
                textLayout.text = offsetNotch.ToString();
                textLayout.color = Color.black;
                textLayout.font = font;
                textLayout.material = font.material;
                // Maps world x from -width/2..width/2 onto 0..Screen.width, taking world origin as
                // the screen centre. The label goes halfway up the 0.25-unit strip above the
                // lines.
                textLayout.transform.position = new Vector3(
                    (lineStart / width * Screen.width + Screen.width / 2),
                    ((height / 2 - 0.125f) / height * Screen.height + Screen.height / 2),
                    0f);
                textLayout.alignment = TextAnchor.MiddleCenter;

            }
            offsetNotch += 1;
            lineStart += Editor.zoom;
        }
        // For example, audioTime 5, offset 2.3 and zoom 2 put the playhead 2 × 2.7 = 5.4 units
        // right of the left edge.
        float currentPositionLine = -width / 2 + Editor.zoom * (bgmEditor.audioTime - offset);
        Vector3 currentPositionLineStartVector = new Vector3(currentPositionLine, height / 2 - 0.25f, -5f);
        Vector3 currentPositionLineEndVector = new Vector3(currentPositionLine, -height / 2, -5f);
        GameObject currentPositionLineGameObject = new GameObject("Line");
        currentPositionLineGameObject.transform.position = currentPositionLineStartVector;
        currentPositionLineGameObject.AddComponent<LineRenderer>();
        LineRenderer currentPositionLineRenderer = currentPositionLineGameObject.GetComponent<LineRenderer>();
        currentPositionLineRenderer.material = material;
        currentPositionLineRenderer.startColor = Color.green;
        currentPositionLineRenderer.endColor = Color.green;
        currentPositionLineRenderer.startWidth = 0.05f;
        currentPositionLineRenderer.endWidth = 0.05f;
        currentPositionLineRenderer.SetPosition(0, currentPositionLineStartVector);
        currentPositionLineRenderer.SetPosition(1, currentPositionLineEndVector);
        currentPositionLineRenderer.transform.SetParent(transform);
    }
    // Start is called before the first frame update
    void Start()
    {
        canvasGameObject = GameObject.Find("canvas");
        bgmEditorScript = (bgmEditor)FindObjectOfType(typeof(bgmEditor));
    }

    // Update is called once per frame
    void Update()
    {
        // Everything drawn last frame is removed before redrawing. Destroy takes effect at the end
        // of the frame, so old and new objects exist side by side until then.
        foreach (Transform child in canvasGameObject.transform)
        {
            Destroy(child.gameObject);
        }
        foreach (Transform child in transform)
        {
            Destroy(child.gameObject);
        }
        // The view size is recomputed every frame, so a resized window or a new camera size
        // applies at once.
        height = Camera.main.orthographicSize * 2;
        width = height * Camera.main.aspect;
        DrawLinesAndTexts();
        if (Input.GetKey(KeyCode.RightArrow))
        {
            // The offset moves by 0.1 s per frame while the key is held, so scroll speed depends
            // on frame rate.
            offset += 0.1f;
        }
        if (Input.GetKey(KeyCode.LeftArrow))
        {
            offset -= 0.1f;
        }
        // Each wheel step multiplies or divides zoom by 1.2, so zoom stays positive; one step in
        // and one out return to the same value, up to float rounding.
        if (Input.GetAxis("Mouse ScrollWheel") > 0f)
        {
            zoom *= 1.2f;
        }
        else if (Input.GetAxis("Mouse ScrollWheel") < 0f)
        {
            zoom /= 1.2f;
        }
        if (Input.GetKeyDown(KeyCode.Space))
        {
            if (playingMusic)
            {
                bgmEditorScript.stopMusic();
            }
            else
            {
                bgmEditorScript.playMusic();
            }
            // The flag flips after the call, so it describes the state the call just produced.
            playingMusic = !playingMusic;
        }

    }
}
