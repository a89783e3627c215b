/*
 * xUnit tests that drive the game's scripts on the stub engine. Each test builds a scene with
 * Scenes.Open, steps it with Player.Frame, feeds input through Input, Player.Click or
 * Player.Contact, and then checks game statics and objects looked up by name. The constructor
 * resets every static the tests touch and gives each test a fresh save folder, because static
 * state outlives a test instance. LEVEL_SERVER picks the server: by default an address where
 * requests are expected to fail, or the in-process LevelServer for the online tests. Saved files
 * are levelData JSON written with JsonUtility, in the form the game is expected to read.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// Three entries separated by semicolons; the menu tests expect the names Tutorial, Second and
    /// Third from it, in that order.
    /// </summary>
    const string List = "1,Tutorial,0;2,Second,0;3,Third,0";
    /// <summary>
    /// The load test reads 60 from the header back as Orbit.anglePerSecond and the pair 30,1 as
    /// blockidArray[30] == 1. After the bar, each entry's first three numbers become
    /// audioPositionArray, audioPositionIDArray and audioPositionProperty1Array, starting with 500,
    /// 9 and 0.2.
    /// </summary>
    const string Level = "tutorial,60;30,1,0;60,2,0;90,1,0;150,2,0;200,1,0;300,2,0;400,1,0;500,2,0;800,1,0" +
        "|500,9,0.2,1.2,1.2;1000,7,0.5,0.5,0;1500,3,120,0,0;2000,6,1,1,1;3000,5,45,0,0;3500,8,1,0.5,0;4000,11,720,0,0;4500,10,2,0,0;5000,10,1,0,0";

    static GameTests()
    {
        // Started once for the whole class; each test decides through LEVEL_SERVER whether the
        // game reaches it.
        LevelServer.Start();
    }

    public GameTests()
    {
        // A new temporary folder for each test, so no saved list or level carries over from an
        // earlier test.
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        // Port 1 on the loopback address is where the tests expect server requests to fail;
        // OpenOnline replaces it with LevelServer.
        Environment.SetEnvironmentVariable("LEVEL_SERVER", "http://127.0.0.1:1");
        Player.quit = false;
        MenuOrbit.currentlevel = 1;
        MenuOrbit.levels = null;
        // Invariant culture is the default, and one load test switches to de-DE on purpose.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Variables.levelID = 1;
        Editor.offset = 0;
        Editor.zoom = 1;
        Editor.playingMusic = false;
    }

    static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Player.Frame();
        }
    }

    static void Save(string file, string levelstring, int attempts)
    {
        // Writes a save file in the persistent folder as JSON holding the level string and the
        // attempt count.
        File.WriteAllText(Path.Combine(Application.persistentDataPath, file), JsonUtility.ToJson(new levelData { levelstring = levelstring, attempts = attempts }));
    }

    static string Saved(string file)
    {
        return JsonUtility.FromJson<levelData>(File.ReadAllText(Path.Combine(Application.persistentDataPath, file))).levelstring;
    }

    static string Served(string file)
    {
        return File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "levels", file));
    }

    static void OpenOnline(string scene)
    {
        // LevelServer's address with its trailing slash removed.
        Environment.SetEnvironmentVariable("LEVEL_SERVER", LevelServer.address.TrimEnd('/'));
        Scenes.Open(scene);
        Frames(2);
    }

    static T Get<T>(string name)
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    static string Label => Get<Text>("Text").text;

    static void OpenMenu()
    {
        Save("levelData.dat", List, 0);
        Scenes.Open("MenuScene");
        Frames(2);
    }

    static Transform OpenGame()
    {
        // Saves level 1 with 4 attempts, so the load test can read Variables.attempts == 4 back.
        // Returns Group, the parent of the orbit, rings, balls and spikes.
        Save("1.dat", Level, 4);
        Scenes.Open("GameScene");
        Frames(2);
        return GameObject.Find("Group").transform;
    }

    static float[] Spikes(string parent)
    {
        // The z angles of the spikes under parentin or parentout, in child order.
        return GameObject.Find(parent).transform.Cast<Transform>().Select(t => t.localEulerAngles.z).ToArray();
    }

    static string[] Sprites()
    {
        return new[] { "Orbit", "BallIn", "BallOut" }.Select(n => Get<SpriteRenderer>(n).sprite.name).ToArray();
    }

    static void Click(string name, int frames)
    {
        Player.Click(GameObject.Find(name));
        Frames(frames);
    }

    static void Key(KeyCode key)
    {
        Input.Press(key, 1);
        Frames(1);
    }

    [Fact]
    public void FirstSceneKeepsVariablesAndOpensTheMenu()
    {
        Scenes.Open("FirstScene");
        GameObject first = GameObject.Find("Variables");
        Frames(1);
        Assert.Equal("MenuScene", Scenes.current);
        Assert.Contains(first, Player.objects);

        // A second Variables is created while the first is kept across scenes, and the test
        // expects only the first one to survive the next frame.
        GameObject second = new GameObject("Variables");
        second.AddComponent<Variables>();
        Frames(1);
        Assert.DoesNotContain(second, Player.objects);
        Assert.Contains(first, Player.objects);
    }

    [Fact]
    public void MenuReadsTheSavedListWhenTheServerFailsOrThereIsNoNetwork()
    {
        OpenMenu();
        Assert.Equal("Tutorial", Label);

        Save("levelData.dat", "1,Offline,0", 0);
        // With the network marked unreachable, the list saved just before must be shown even
        // though an older one was read a moment earlier.
        Application.internetReachability = NetworkReachability.NotReachable;
        Scenes.Open("MenuScene");
        Frames(2);
        Assert.Equal("Offline", Label);
    }

    [Fact]
    public void MenuGetsTheListFromTheServerAndSavesIt()
    {
        OpenOnline("MenuScene");
        Assert.Equal("Tutorial", Label);
        // The list the server sends is expected to be saved verbatim into levelData.dat.
        Assert.Equal(Served("list.txt"), Saved("levelData.dat"));
    }

    [Fact]
    public void ChoosingALevelOpensItOrFirstDownloadsItsSong()
    {
        OpenOnline("MenuScene");
        // Level 1's song is shipped, so a single click is expected to go straight to the game.
        Click("MenuOrbit", 1);
        Assert.Equal("GameScene", Scenes.current);
        Assert.Equal(1, Variables.levelID);

        OpenOnline("MenuScene");
        // From level 1, Previous wraps to level 3.
        Click("PreviousLevel", 1);
        // The first click is expected to fetch level 3's song into download.ogg and stay in the
        // menu. The second click then opens the game with that clip playing.
        Click("MenuOrbit", 2);
        Assert.Equal("MenuScene", Scenes.current);
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "download.ogg")));
        Click("MenuOrbit", 3);
        Assert.Equal("GameScene", Scenes.current);
        Assert.Equal(3, Variables.levelID);
        AudioSource music = Get<AudioSource>("BackgroundMusic");
        Assert.Equal("download", music.clip.name);
        Assert.True(music.isPlaying);
    }

    [Fact]
    public void LevelComesFromTheServerAndIsSaved()
    {
        Variables.levelID = 2;
        OpenOnline("GameScene");
        // The 90 comes from 2.txt as served, not from any saved file.
        Assert.Equal(90, Orbit.anglePerSecond);
        Assert.Equal(Served("2.txt"), Saved("2.dat"));
    }

    [Fact]
    public void NextAndPreviousStepThroughTheListWrappingAtBothEnds()
    {
        OpenMenu();
        // Previous from the first entry wraps to the last, and Next from the last wraps to the
        // first.
        Click("PreviousLevel", 2);
        Assert.Equal("Third", Label);
        Click("NextLevel", 2);
        Assert.Equal("Tutorial", Label);
        Click("NextLevel", 2);
        Assert.Equal("Second", Label);
    }

    [Fact]
    public void EscapeInTheMenuQuits()
    {
        // No list is saved here, yet Escape must still quit.
        Scenes.Open("MenuScene");
        Frames(2);
        Key(KeyCode.Escape);
        Assert.True(Player.quit);

        Player.quit = false;
        OpenMenu();
        Key(KeyCode.Escape);
        Assert.True(Player.quit);
    }

    [Fact]
    public void LevelLoadsFromItsSavedFileWithAttemptsAndPlaysTheShippedSong()
    {
        // With no 1.dat and no reachable server, the game is expected to fall back to the menu
        // within two frames.
        Scenes.Open("GameScene");
        Frames(2);
        Assert.Equal("MenuScene", Scenes.current);

        // de-DE uses a comma as the decimal separator, so this checks that the 0.2 in the level
        // still reads as 0.2.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        OpenGame();
        Assert.Equal(60, Orbit.anglePerSecond);
        Assert.Equal(4, Variables.attempts);
        Assert.Equal(new[] { 1, 2, 1, 2 }, new[] { 30, 60, 90, 150 }.Select(p => Orbit.blockidArray[p]));
        // The nine timed entries are followed by int.MaxValue, which has ID 0.
        Assert.Equal(new[] { 500, 1000, 1500, 2000, 3000, 3500, 4000, 4500, 5000, int.MaxValue }, Orbit.audioPositionArray);
        Assert.Equal(new[] { 9, 7, 3, 6, 5, 8, 11, 10, 10, 0 }, Orbit.audioPositionIDArray);
        Assert.Equal(0.2f, Orbit.audioPositionProperty1Array[0]);
        AudioSource music = Get<AudioSource>("BackgroundMusic");
        Assert.Equal("tutorial", music.clip.name);
        Assert.True(music.isPlaying);

        OpenGame();
        // Opening the same level again must give 800 + 121 entries again, so a second load may not
        // add to the first load's arrays.
        Assert.Equal(800 + 121, Orbit.blockidArray.Count);
    }

    [Fact]
    public void ControlsMoveTheBallFlashTheRingAndTurnWithThePosition()
    {
        OpenGame();
        Key(KeyCode.LeftArrow);
        Assert.Equal(0, Orbit.ballPosition);
        // Right after the press the inner ring's alpha is 0.85, and ten frames later it is 0.
        Assert.Equal(1 - 0.15f, Get<Renderer>("RingIn").material.color.a, 3);
        Assert.True(Get<Renderer>("BallIn").enabled);
        Assert.False(Get<Renderer>("BallOut").enabled);
        Frames(10);
        Assert.Equal(0, Get<Renderer>("RingIn").material.color.a);

        Key(KeyCode.RightArrow);
        Assert.Equal(1, Orbit.ballPosition);
        Key(KeyCode.Space);
        Assert.Equal(0, Orbit.ballPosition);
        Key(KeyCode.UpArrow);
        Assert.Equal(1, Orbit.ballPosition);
        Click("Orbit", 1);
        Assert.Equal(0, Orbit.ballPosition);
        Assert.False(Get<Renderer>("BallOut").enabled);

        Assert.Equal(16, Orbit.currentPosition, 1);
        // The inner ball's z rotation is expected to be the negative of Orbit.currentPosition.
        Assert.Equal(-Orbit.currentPosition, GameObject.Find("BallIn").transform.localEulerAngles.z);
    }

    [Fact]
    public void SpikesStandInAWindowRoundTheBallAndFollowIt()
    {
        OpenGame();
        Frames(1);
        // Level blocks with id 1 at 30 and 90 go under parentin and those with id 2 at 60 and 150
        // under parentout, each turned to minus its position; 200 and 300 are not yet shown.
        Assert.Equal(new[] { -30f, -90f }, Spikes("parentin"));
        Assert.Equal(new[] { -60f, -150f }, Spikes("parentout"));

        Orbit.currentPosition = 400;
        Frames(1);
        // At position 400, block 400 shows as -400 + 360 = -40, and block 500 under parentout
        // shows as -140. Block 200 and block 800 are left out.
        Assert.Equal(new[] { -40f }, Spikes("parentin"));
        Assert.Equal(new[] { -300f, -140f }, Spikes("parentout"));
    }

    [Fact]
    public void CrashOnTheShowingBallResetsTheRun()
    {
        Transform group = OpenGame();
        Frames(280);
        // LeftArrow shows the inner ball and hides the outer one, as the controls test checks.
        Key(KeyCode.LeftArrow);
        int attempts = Variables.attempts;
        // Hitting the hidden outer ball must not count as a crash.
        Player.Contact(Scenes.LiveSpike(), GameObject.Find("BallOut"));
        Frames(1);
        Assert.Equal(attempts, Variables.attempts);
        Assert.Equal(0, Orbit.ballPosition);

        // Hitting the shown inner ball counts as a crash. The test expects one more attempt and
        // every value below back at its start.
        Player.Contact(Scenes.LiveSpike(), GameObject.Find("BallIn"));
        Frames(1);
        Assert.Equal(attempts + 1, Variables.attempts);
        Assert.Equal(1, Orbit.ballPosition);
        Assert.Equal(60, Orbit.anglePerSecond);
        Assert.True(Orbit.currentPosition < 2);
        Assert.Equal(new Vector3(0, 0, 0), group.localEulerAngles);
        Assert.Equal(new Vector3(0, 0, 0), group.localPosition);
        Assert.Equal(new Vector3(1, 1, 0), group.localScale);
        Assert.True(Get<AudioSource>("BackgroundMusic").time < 0.1f);
        Assert.Equal(0, Group.audioPositionIndex);
        Assert.Equal(Color.white, Get<Camera>("Main Camera").backgroundColor);
        Assert.Equal(new[] { "orbitBlack", "ballBlack", "ballBlack" }, Sprites());
    }

    [Fact]
    public void TimedEventsChangeTheViewWithTheMusic()
    {
        Transform group = OpenGame();
        // Each 30 frames add about half a second at 1/60 s a frame, so the checks below fall after
        // the successive timed entries at 500, 1000, 1500, and so on up to 5000.
        Frames(30);
        Assert.InRange(group.localScale.x, 1.1f, 1.2f);
        Frames(35);
        Assert.Equal(new Vector3(0.5f, 0.5f, 0), group.localScale);
        Frames(30);
        Assert.Equal(120, Orbit.anglePerSecond);
        Frames(30);
        Assert.True(Group.ongoingScale);
        Frames(60);
        Assert.Equal(new Vector3(1, 1, 0), group.localScale);
        Assert.False(Group.ongoingScale);
        Assert.Equal(-45, group.localEulerAngles.z);
        Frames(30);
        Assert.Equal(new Vector3(1, 0.5f, 0), group.localPosition);
        Frames(30);
        Assert.InRange(Orbit.currentPosition, 720, 740);
        Frames(30);
        Assert.Equal(Color.black, Get<Camera>("Main Camera").backgroundColor);
        Assert.Equal("orbitWhite", Get<SpriteRenderer>("Orbit").sprite.name);
        Frames(30);
        Assert.Equal(Color.white, Get<Camera>("Main Camera").backgroundColor);
        Assert.Equal(new[] { "orbitBlack", "ballBlack", "ballBlack" }, Sprites());
    }

    [Fact]
    public void EscapeInTheGameReturnsToTheMenu()
    {
        OpenGame();
        // 280 frames is about 4.7 s of song, past the entry that the timed test shows turning the
        // background black. Reopening the game must show white again.
        Frames(280);
        Key(KeyCode.Escape);
        Assert.Equal("MenuScene", Scenes.current);
        OpenGame();
        Assert.Equal(Color.white, Get<Camera>("Main Camera").backgroundColor);
    }

    static int[] Notches()
    {
        // Each child of canvas holds a whole number as text, and int.Parse throws if one does not.
        return GameObject.Find("canvas").transform.Cast<Transform>().Select(t => int.Parse(t.GetComponent<Text>().text)).ToArray();
    }

    [Fact]
    public void EditorTimelineDrawsNotchesAndPansAndZooms()
    {
        Scenes.Open("EditorScene");
        Frames(1);
        Assert.Equal(Enumerable.Range(0, 18), Notches());
        LineRenderer now = Player.objects.Select(o => o.GetComponent<LineRenderer>()).Single(l => l != null && l.startColor == Color.green);
        // orthographicSize 5 gives a view 10 high. With the 16/9 aspect of the 1920 by 1080
        // screen, the view is 17.78 wide, so -8.89 is the left edge of a view centred at 0.
        Assert.Equal(-10 * 16 / 9f / 2, now.transform.position.x, 3);

        Input.Press(KeyCode.RightArrow, 25);
        // The key is held for 25 frames. The 26th frame runs after it has expired, and by then the
        // timeline starts at 3.
        Frames(26);
        Assert.Equal(Enumerable.Range(3, 18), Notches());
        // Input.NextFrame clears the scroll, so it acts for one frame only.
        Input.Scroll(1);
        Frames(2);
        Assert.Equal(1.2f, Editor.zoom);
        Assert.Equal(Enumerable.Range(3, 15), Notches());
        Input.Scroll(-1);
        Frames(2);
        // Zooming back is checked to four decimal places only.
        Assert.Equal(1, Editor.zoom, 4);
    }

    [Fact]
    public void EditorPlaysFromTheOffsetAndStops()
    {
        Scenes.Open("EditorScene");
        Editor.offset = 2;
        Frames(1);
        AudioSource song = Get<AudioSource>("bgmEditor");
        Key(KeyCode.Space);
        Assert.True(song.isPlaying);
        // The song starts at the offset of 2 during Update. Player.Frame then advances playing
        // audio once by Time.deltaTime, which gives 2 + 1/60.
        Assert.Equal(2 + 1 / 60f, song.time, 3);
        Key(KeyCode.Space);
        Assert.False(song.isPlaying);

        Click("PlayStopButton", 1);
        Assert.True(song.isPlaying);
        // The button's sprite is expected to show stop while the song plays and play once it has
        // stopped.
        Assert.Equal("stop", Get<SpriteRenderer>("PlayStopButton").sprite.name);
        Click("PlayStopButton", 1);
        Assert.False(song.isPlaying);
        Assert.Equal("play", Get<SpriteRenderer>("PlayStopButton").sprite.name);
    }
}
