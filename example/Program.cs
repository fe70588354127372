// Plays the engine's part: builds each scene's objects in plain code with the scripts of src/ on
// them, runs frames, delivers touches, clicks and key presses, and prints what a player would see.
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

static class Program
{
    /// <summary>
    /// Seconds each simulated frame lasts; levelFrames * FrameLength gives the printed finish time,
    /// so 128 counted frames print 2 s.
    /// </summary>
    const float FrameLength = 1f / 64f;
    /// <summary>
    /// Objects of the current scene by name; Add and Hidden overwrite an entry on each build, and
    /// entries a new scene does not rebuild keep pointing at objects the load destroyed, which then
    /// test false.
    /// </summary>
    static readonly Dictionary<string, GameObject> scene = new Dictionary<string, GameObject>();
    /// <summary>
    /// Frames run with a non-zero time scale since the current level was built; paused frames are
    /// not counted.
    /// </summary>
    static int levelFrames;

    static void Main()
    {
        // Array positions are the build indices, so LoadScene(0) opens the main menu.
        SceneManager.buildScenes = new[] { "MainMenu", "LevelSelect", "Level0", "Level1" };
        // Subscribed before the first load so every scene, the first included, gets its objects;
        // LoadScene destroys the objects not kept before raising this event.
        SceneManager.sceneLoaded += loaded => Build(loaded.name);
        SceneManager.LoadScene(0);
        Say("Main menu: click Start");
        Get<MainMenuManager>("MainMenu").StartGame();
        var pages = ShowLevelSelect();
        // The level select may open on a page saved by an earlier launch; with two pages, one Next
        // from page 0 reaches page 1, Level1.
        if (!pages.pages[1].activeSelf)
        {
            Say("Click Next page");
            pages.ShowNextPage();
            ShowLevelSelect();
        }

        Say("Click Play");
        // Read before playing, since finishing the level can store a best time for Level1 in
        // PlayerPrefs.
        bool bestSaved = RunTimer.Instance.GetBestTime("Level1") > 0f;
        pages.LoadLevel();
        // One frame runs the level scripts' Start, so a coin collected in an earlier launch
        // already shows its empty sprite when printed.
        Run(1);
        Say($"Coin at start: {CoinState()}");
        Run(bestSaved ? 231 : 103); // a saved best makes this a slower run
        var player = scene["Player"].transform;
        // The gravity changer is touched last; after it, gravity points up and a rotation of 180
        // gives an up of about (0, -1).
        foreach (var name in new[] { "Coin", "JumpPad", "Booster", "GravityChanger" })
        {
            Touch(name);
            Say($"Touch {name}: coin {CoinState()}, coins {CoinManager.Instance.GetTotalCoinsCollected()}, velocity {player.GetComponent<Rigidbody2D>().linearVelocity}, gravity {Physics2D.gravity}, rotation {player.eulerAngles.z}, up {player.up}");
        }
        var pause = Get<PauseManager>("PauseManager");
        // Escape pauses, Escape again resumes, and the third press comes with the manager
        // disabled, which the tests show ignores the key; each state lasts 32 frames.
        foreach (bool on in new[] { true, true, false })
        {
            // The enabled setter only sends OnEnable or OnDisable on a change, so the second true
            // sends nothing.
            pause.enabled = on;
            InputAction.Press("<Keyboard>/escape");
            Say($"Escape, pause manager {(on ? "on" : "off")}: pause menu shown {scene["PauseMenu"].activeSelf}, time scale {Time.timeScale}");
            Run(32);
        }

        Touch("Finish");
        Say($"Reach the finish after {levelFrames} frames ({levelFrames * FrameLength} s): win UI shown {scene["WinUI"].activeSelf}, time scale {Time.timeScale}");
        Say("Win UI: click Main menu");
        pause.LoadMainMenu();
        Say("Main menu: click Start");
        Get<MainMenuManager>("MainMenu").StartGame();
        ShowLevelSelect();
    }

    // The scene's objects, with their fields set as in the inspector.
    static void Build(string name)
    {
        Add<CoinManager>("CoinManager");
        if (name == "MainMenu")
        {
            Add<MainMenuManager>("MainMenu");
            return;
        }
        Add<RunTimer>("RunTimer");
        if (name == "LevelSelect")
        {
            Add<LobbyCoinDisplay>("CoinDisplay").coinCountText = Add<TextMeshProUGUI>("CoinCountText");
            var pages = Add<LevelPageManager>("LevelPages");
            pages.pages = new[] { new GameObject("Page Level0"), new GameObject("Page Level1") };
            pages.sceneNames = new[] { "Level0", "Level1" };
            pages.bestTimeText = Add<TextMeshProUGUI>("BestTimeText");
            return;
        }

        levelFrames = 0;
        var player = Add<Collider2D>("Player");
        player.gameObject.tag = "Player";
        player.gameObject.AddComponent<Rigidbody2D>();
        player.gameObject.AddComponent<PlayerRotation>();
        var coin = Add<Coin>("Coin");
        coin.coinID = name + "_Coin1";
        coin.emptyCoinSprite = new Sprite("EmptyCoinCollected");
        coin.gameObject.AddComponent<SpriteRenderer>().sprite = new Sprite("Coin");
        Add<JumpPad>("JumpPad");
        var booster = Add<Booster>("Booster");
        booster.launchDirection = new Vector2(1f, 1f);
        booster.launchForce = 12f;
        var changer = Add<GravityChanger>("GravityChanger");
        changer.newGravityDirection = Vector2.up;
        changer.targetRotationZ = 180f;
        Add<FinishLevel>("Finish").winUI = Hidden("WinUI");
        Add<PauseManager>("PauseManager").pauseMenuUI = Hidden("PauseMenu");
        foreach (var trigger in new[] { "Coin", "JumpPad", "Booster", "GravityChanger", "Finish" })
            scene[trigger].AddComponent<Collider2D>();
    }

    /// <summary>
    /// A new GameObject per call; AddComponent runs the script's Awake before the caller sets any
    /// field on it.
    /// </summary>
    static T Add<T>(string name) where T : Component, new() => (scene[name] = new GameObject(name)).AddComponent<T>();

    /// <summary>
    /// Inactive from the start, so it stays hidden until a script calls SetActive(true).
    /// </summary>
    static GameObject Hidden(string name)
    {
        var ui = scene[name] = new GameObject(name);
        ui.SetActive(false);
        return ui;
    }

    static T Get<T>(string name) => scene[name].GetComponent<T>();

    static void Run(int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            // Checked before each frame with the time scale then in force, so frames after the
            // finish (time scale 0) are not counted.
            if (Time.timeScale > 0f)
                levelFrames++;
            EngineHost.Frame(FrameLength);
        }
    }

    // The physics engine's part: the player enters the object's trigger while its collider is on.
    static void Touch(string name)
    {
        // A taken coin is destroyed, and a destroyed object tests false, so touching it again is
        // skipped.
        var target = scene[name];
        if (target && target.activeSelf && target.GetComponent<Collider2D>().enabled)
            target.SendMessage("OnTriggerEnter2D", Get<Collider2D>("Player"));
    }

    static string CoinState()
    {
        var coin = scene["Coin"];
        if (!coin)
            return "taken";
        return $"sprite {coin.GetComponent<SpriteRenderer>().sprite.name}, collider {(coin.GetComponent<Collider2D>().enabled ? "on" : "off")}";
    }

    static LevelPageManager ShowLevelSelect()
    {
        // One frame runs LevelPageManager's Start, which picks the shown page and the best time
        // text before they are read.
        Run(1);
        var pages = Get<LevelPageManager>("LevelPages");
        string page = Array.Find(pages.pages, p => p.activeSelf).name;
        Say($"Level select: {page}, \"{Get<TextMeshProUGUI>("BestTimeText").text}\", coins {Get<TextMeshProUGUI>("CoinCountText").text}");
        return pages;
    }

    static void Say(string line) => Console.WriteLine("> " + line);
}
