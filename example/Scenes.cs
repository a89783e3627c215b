// The host's part: builds each scene's objects as the Unity scenes would, with blank placeholder sprites,
// material and font named after their role, and prints the scene.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the scenes for Player.Load and gives the host and tests lookups and a text dump of the
/// live objects.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Name of the last scene built, including scenes the game loads through SceneManager, since
    /// those also end in Build.
    /// </summary>
    public static string current;

    public static void Open(string scene)
    {
        // Set before the first load because Player.Load calls buildScene, and every later scene
        // change comes back to Build as well.
        Player.buildScene = Build;
        Player.Load(scene);
    }

    /// <summary>
    /// Runs after Load has removed every root not kept by DontDestroyOnLoad. AddComponent sends
    /// Awake at once, so fields assigned after it, such as spriteWhite, are not yet set during
    /// Awake but are set before Start in the first frame.
    /// </summary>
    static void Build(string scene)
    {
        current = scene;
        switch (scene)
        {
            case "FirstScene":
                new GameObject("Variables").AddComponent<Variables>();
                break;
            case "MenuScene":
                Camera();
                new GameObject("Text").AddComponent<Text>();
                Make("MenuOrbit", null, "menuOrbit").AddComponent<MenuOrbit>();
                Make("NextLevel", null, "next").AddComponent<MenuNextLevel>();
                Make("PreviousLevel", null, "previous").AddComponent<MenuPreviousLevel>();
                break;
            case "GameScene":
                Camera().AddComponent<GameCamera>();
                // The orbit, rings, balls, spike parents and spikes all hang under Group, so
                // moving, turning or scaling Group's transform carries them together.
                Transform group = new GameObject("Group").AddComponent<Group>().transform;
                Orbit orbit = Make("Orbit", group, "orbitBlack").AddComponent<Orbit>();
                orbit.spriteWhite = Blank("orbitWhite");
                orbit.spriteBlack = Blank("orbitBlack");
                Make("RingIn", group, "ringIn").AddComponent<RingIn>();
                Make("RingOut", group, "ringOut").AddComponent<RingOut>();
                BallIn ballIn = Make("BallIn", group, "ballBlack").AddComponent<BallIn>();
                ballIn.spriteWhite = Blank("ballWhite");
                ballIn.spriteBlack = Blank("ballBlack");
                BallOut ballOut = Make("BallOut", group, "ballBlack").AddComponent<BallOut>();
                ballOut.spriteWhite = Blank("ballWhite");
                ballOut.spriteBlack = Blank("ballBlack");
                // Empty parents with no renderer; the tests read spike rotations from their
                // children.
                Make("parentin", group, null);
                Make("parentout", group, null);
                Spike("spikein", group).AddComponent<SpikeIn>();
                Spike("spikeout", group).AddComponent<SpikeOut>();
                GameObject music = new GameObject("BackgroundMusic");
                music.AddComponent<AudioSource>();
                music.AddComponent<BackgroundMusic>();
                break;
            case "EditorScene":
                Camera();
                new GameObject("canvas");
                Editor editor = new GameObject("Editor").AddComponent<Editor>();
                editor.material = new Material { name = "line" };
                editor.font = new Font { name = "font", material = new Material { name = "fontMaterial" } };
                GameObject bgm = new GameObject("bgmEditor");
                // The clip comes from a file Resources/Songs/tutorial.* beside the build, and it
                // is null without that file.
                bgm.AddComponent<AudioSource>().clip = (AudioClip)Resources.Load("Songs/tutorial");
                bgm.AddComponent<bgmEditor>();
                editorPlayStopSong button = Make("PlayStopButton", null, "play").AddComponent<editorPlayStopSong>();
                button.playBtn = Blank("play");
                button.stopBtn = Blank("stop");
                break;
            default:
                // An unknown name at start-up throws out of Open, which the host calls before its
                // command handler.
                throw new ArgumentException("no scene " + scene);
        }
    }

    static Sprite Blank(string role)
    {
        return new Sprite { name = role };
    }

    static GameObject Camera()
    {
        GameObject camera = new GameObject("Main Camera");
        camera.AddComponent<Camera>();
        return camera;
    }

    /// <summary>
    /// A null sprite gives no SpriteRenderer. A null parent leaves the object a root, which the
    /// next Load removes unless it is kept.
    /// </summary>
    static GameObject Make(string name, Transform parent, string sprite)
    {
        GameObject made = new GameObject(name);
        made.transform.SetParent(parent);
        if (sprite != null)
        {
            made.AddComponent<SpriteRenderer>().sprite = Blank(sprite);
        }
        return made;
    }

    static GameObject Spike(string name, Transform parent)
    {
        // The spike tag and a PolygonCollider2D are what LiveSpike looks for.
        GameObject spike = Make(name, parent, "spike");
        spike.tag = "spike";
        spike.AddComponent<PolygonCollider2D>();
        return spike;
    }

    public static GameObject Find(string name)
    {
        // Throws rather than returning null, so the host prints "no object NAME" and runs no
        // frame.
        return GameObject.Find(name) ?? throw new ArgumentException("no object " + name);
    }

    // What Unity's physics would report: a spike whose collider is on.
    public static GameObject LiveSpike()
    {
        // Takes the first match in creation order and passes over spikes whose collider is
        // disabled.
        return Player.objects.FirstOrDefault(o => o.tag == "spike" && o.GetComponent<PolygonCollider2D>().enabled) ?? throw new ArgumentException("no live spike");
    }

    public static void Show()
    {
        Console.WriteLine(current);
        // One line per object in creation order, clones and kept objects included.
        foreach (GameObject shown in Player.objects)
        {
            Transform t = shown.transform;
            // A root at its defaults prints as Name pos (0, 0, 0) rot (0, 0, 0) scale (1, 1, 1).
            string line = Path(t) + " pos " + Format(t.localPosition) + " rot " + Format(t.localEulerAngles) + " scale " + Format(t.localScale);
            Renderer renderer = shown.GetComponent<Renderer>();
            if (renderer != null)
            {
                line += " renderer " + (renderer.enabled ? "on" : "off");
                line += renderer is SpriteRenderer sr ? " sprite " + sr.sprite?.name : "";
                // Line renderers report their start colour; other renderers report their
                // material's colour, which is white unless changed.
                line += " colour " + Format(renderer is LineRenderer lr ? lr.startColor : renderer.material.color);
            }
            Text text = shown.GetComponent<Text>();
            line += text != null ? " colour " + Format(text.color) + " text \"" + text.text + "\"" : "";
            AudioSource audio = shown.GetComponent<AudioSource>();
            // For example, audio tutorial 1.5s playing; a missing clip leaves the name blank.
            line += audio != null ? " audio " + audio.clip?.name + " " + Format(audio.time) + "s" + (audio.isPlaying ? " playing" : " stopped") : "";
            Camera camera = shown.GetComponent<Camera>();
            line += camera != null ? " background " + Format(camera.backgroundColor) : "";
            Console.WriteLine(line);
        }
    }

    static string Path(Transform t)
    {
        return (t.parent != null ? Path(t.parent) + "/" : "") + t.gameObject.name;
    }

    static string Format(params float[] values)
    {
        // Invariant culture and the 0.## format keep the dump the same under any locale: 1 prints
        // as 1, 0.8333 as 0.83 and 0.5 as 0.5.
        string joined = string.Join(", ", values.Select(v => v.ToString("0.##", CultureInfo.InvariantCulture)));
        // A single value, such as the audio time, prints bare, while vectors and colours go in
        // parentheses, e.g. (1, 0.5, 0).
        return values.Length > 1 ? "(" + joined + ")" : joined;
    }

    static string Format(Vector3 v)
    {
        return Format(v.x, v.y, v.z);
    }

    static string Format(Color c)
    {
        return Format(c.r, c.g, c.b, c.a);
    }
}
