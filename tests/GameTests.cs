/*
 * Exercises each game script with xUnit by building bare GameObjects in code, driving them with
 * EngineHost.Frame, OnTriggerEnter2D messages, Escape presses and direct button calls, then
 * asserting on the active scene, PlayerPrefs, time scale, gravity, transforms and printed text.
 * The constructor resets the engine before each test, and the assembly attribute keeps tests from
 * running side by side. Many tests lean on the call order: a script's Awake runs inside
 * AddComponent, its Start only on the next Frame, so fields set between the two are seen by Start.
 */
using System;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One test a feature, then the rules they rest on. The engine's state is static: each test resets it.
public class GameTests
{
    /// <summary>
    /// Set by the quitting handler this instance adds; handlers of earlier instances stay on the
    /// static event, but each sets only its own field.
    /// </summary>
    bool quit;

    public GameTests()
    {
        // Destroys every object, then clears PlayerPrefs and saves the empty set to the file, so a
        // later PlayerPrefs.Load cannot read an earlier test's values.
        EngineHost.Reset();
        SceneManager.buildScenes = new[] { "MainMenu", "LevelSelect", "Level0", "Level1" };
        Application.quitting += () => quit = true;
    }

    static string Scene => SceneManager.GetActiveScene().name;

    static T Add<T>(string tag = "Untagged") where T : Component, new() => new GameObject { tag = tag }.AddComponent<T>();

    static Collider2D Player()
    {
        var player = Add<Collider2D>("Player");
        player.gameObject.AddComponent<Rigidbody2D>();
        player.gameObject.AddComponent<PlayerRotation>();
        return player;
    }

    /// <summary>
    /// Sends the message straight to the target, without the active and collider checks of the
    /// example's Touch, so targets need no collider.
    /// </summary>
    static void Touch(Component target, Collider2D other) => target.gameObject.SendMessage("OnTriggerEnter2D", other);

    static string Printed(Action action)
    {
        var old = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        action();
        Console.SetOut(old);
        return output.ToString();
    }

    static string Gizmo(Component c) => Printed(() => c.gameObject.SendMessage("OnDrawGizmosSelected"));

    static LevelPageManager Pages(params string[] sceneNames)
    {
        Add<RunTimer>();
        var pages = Add<LevelPageManager>();
        pages.sceneNames = sceneNames;
        pages.pages = Array.ConvertAll(sceneNames, name => new GameObject(name));
        pages.bestTimeText = Add<TextMeshProUGUI>();
        return pages;
    }

    /// <summary>
    /// Every coin made here has ID "a" and value 2, so two such coins count as the same coin.
    /// </summary>
    static Coin MakeCoin()
    {
        var coin = Add<Coin>();
        coin.coinID = "a";
        coin.value = 2;
        coin.gameObject.AddComponent<Collider2D>();
        return coin;
    }

    static GameObject Hidden()
    {
        var ui = new GameObject();
        ui.SetActive(false);
        return ui;
    }

    [Fact]
    public void MainMenuStartsAndQuits()
    {
        var menu = Add<MainMenuManager>();
        menu.StartGame();
        Assert.Equal("LevelSelect", Scene);
        menu.QuitGame();
        Assert.True(quit);
    }

    [Fact]
    public void LevelPagesWrapSaveAndLoad()
    {
        var pages = Pages("Level0", "Level1", "Level2");
        EngineHost.Frame(0f);
        Assert.True(pages.pages[0].activeSelf);
        // Previous from page 0 wraps to the last page; then Next twice goes 2, 0, 1, and LoadLevel
        // opens sceneNames[1].
        pages.ShowPreviousPage();
        Assert.True(pages.pages[2].activeSelf);
        Assert.False(pages.pages[0].activeSelf);
        pages.ShowNextPage();
        pages.ShowNextPage();
        pages.LoadLevel();
        Assert.Equal("Level1", Scene);

        // Page 1 stays saved from the first half, so the new manager, with two pages but one scene
        // name, shows page 1 and has no scene for it.
        PlayerPrefs.Load(); // the next launch shows page 1 again, which here has no scene name
        pages = Pages("Level0");
        pages.pages = new[] { new GameObject(), new GameObject() };
        EngineHost.Frame(0f);
        Assert.True(pages.pages[1].activeSelf);
        Assert.Contains("Warning: Scene name missing", Printed(pages.LoadLevel));
        pages.BackToMainMenu();
        Assert.Equal("MainMenu", Scene);
    }

    [Fact]
    public void LevelPageShowsBestTime()
    {
        var pages = Pages("Level0", "Level1");
        pages.bestTimeText.text = "?";
        // 75.25 s is added to the run time in Update; saved as Level1's best, it reads 1:15:25,
        // that is 1 minute, 15 seconds and 25 hundredths.
        EngineHost.Frame(75.25f);
        Assert.Equal("", pages.bestTimeText.text);
        // Page 0 leaves the text empty; page 1 with no saved best shows dashes, and two more Next
        // calls wrap back to it.
        pages.ShowNextPage();
        Assert.Equal("Best Time: -:--:--", pages.bestTimeText.text);
        RunTimer.Instance.SaveBestTime("Level1");
        pages.ShowNextPage();
        pages.ShowNextPage();
        Assert.Equal("Best Time: 1:15:25", pages.bestTimeText.text);
    }

    [Fact]
    public void NextLevelFollowsBuildOrderThenLevelSelect()
    {
        // Level0 is followed by Level1 in build order; Level1 is the last scene, so its next level
        // is the level select.
        foreach (var (from, to) in new[] { ("Level0", "Level1"), ("Level1", "LevelSelect") })
        {
            SceneManager.LoadScene(from);
            var pages = Pages("Level0");
            EngineHost.Frame(0f);
            pages.LoadNextLevel();
            Assert.Equal(to, Scene);
        }
    }

    [Fact]
    public void PlayerCollectsCoin()
    {
        Add<CoinManager>();
        var coin = MakeCoin();
        Touch(coin, Player());
        Assert.Equal(2, CoinManager.Instance.GetTotalCoinsCollected());
        Assert.False(coin);
    }

    [Fact]
    public void CoinsAreKeptAcrossScenesAndLaunches()
    {
        var manager = Add<CoinManager>();
        SceneManager.LoadScene("Level0");
        // The CoinManager from before the load survives it, and a second one is destroyed, leaving
        // Instance unchanged.
        Assert.False(Add<CoinManager>());
        Assert.Same(manager, CoinManager.Instance);
        manager.CollectCoin("a", 1);
        manager.FinishRun();

        // Destroying the kept manager and reloading PlayerPrefs acts as a new launch; coin "a" now
        // reads as collected from the saved set.
        UnityEngine.Object.Destroy(manager.gameObject);
        PlayerPrefs.Load();
        Add<CoinManager>();
        var empty = MakeCoin();
        empty.emptyCoinSprite = new Sprite("Empty");
        var renderer = empty.gameObject.AddComponent<SpriteRenderer>();
        var hidden = MakeCoin();
        // On Start, a collected coin with an empty sprite shows it and turns its collider off,
        // while one without that sprite is hidden.
        EngineHost.Frame(0f);
        Assert.Same(empty.emptyCoinSprite, renderer.sprite);
        Assert.False(empty.GetComponent<Collider2D>().enabled);
        Assert.False(hidden.gameObject.activeSelf);
        Assert.Equal(1, CoinManager.Instance.GetTotalCoinsCollected());
    }

    [Fact]
    public void LobbyShowsCoinTotal()
    {
        Add<CoinManager>().CollectCoin("a", 3);
        var display = Add<LobbyCoinDisplay>();
        display.coinCountText = Add<TextMeshProUGUI>();
        EngineHost.Frame(0f);
        Assert.Equal("3/7", display.coinCountText.text);
        display.coinCountText = null;
        Assert.Contains("Warning: Missing CoinManager", Printed(display.UpdateCoinDisplay));
    }

    [Fact]
    public void FinishShowsWinSavesCoinsAndTimeAndStopsTimer()
    {
        SceneManager.LoadScene("Level1");
        Add<CoinManager>().CollectCoin("a", 1);
        var finish = Add<FinishLevel>();
        finish.winUI = Hidden();
        var timer = Add<RunTimer>();
        // An untagged collider is not the player, so nothing happens and the timer keeps running.
        Touch(finish, Add<Collider2D>()); // not the player: the run goes on
        EngineHost.Frame(2f);
        Touch(finish, Player());
        Assert.True(finish.winUI.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("a", PlayerPrefs.GetString("CollectedCoins"));
        Assert.Equal(2f, timer.GetBestTime("Level1"));

        Time.timeScale = 1f;
        // The timer was stopped at the finish, so this second is not counted: after clearing
        // PlayerPrefs the saved best is still 2, not 3.
        EngineHost.Frame(1f);
        PlayerPrefs.DeleteAll();
        timer.SaveBestTime("Level1");
        Assert.Equal(2f, timer.GetBestTime("Level1"));
    }

    [Fact]
    public void PauseKeyMenuButtonAndQuit()
    {
        Add<CoinManager>().CollectCoin("a", 1);
        var pause = Add<PauseManager>();
        var menu = pause.pauseMenuUI = Hidden();
        // While disabled, the manager ignores Escape; once enabled, Escape toggles between paused
        // (menu shown, time scale 0) and running.
        pause.enabled = false;
        InputAction.Press("<Keyboard>/escape");
        Assert.False(menu.activeSelf);
        pause.enabled = true;
        InputAction.Press("<Keyboard>/escape");
        Assert.True(menu.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        InputAction.Press("<Keyboard>/escape");
        Assert.False(menu.activeSelf);
        Assert.Equal(1f, Time.timeScale);

        pause.Pause();
        // Leaving a paused game restores time scale 1 and drops the coin collected in this
        // unfinished run; quitting below drops "b" too.
        pause.LoadMainMenu();
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("MainMenu", Scene);
        Assert.Equal(0, CoinManager.Instance.GetTotalCoinsCollected());
        CoinManager.Instance.CollectCoin("b", 1);
        pause.QuitGame();
        Assert.True(quit);
        Assert.Equal(0, CoinManager.Instance.GetTotalCoinsCollected());
    }

    [Fact]
    public void OnScreenControlsSetSharedInput()
    {
        var input = Add<MobileInput>();
        input.PressLeft();
        Assert.Equal(-1f, MobileInput.HorizontalInput);
        input.ReleaseMove();
        Assert.Equal(0f, MobileInput.HorizontalInput);
        input.PressRight();
        Assert.Equal(1f, MobileInput.HorizontalInput);
        // A pointer up on a MobileButtonRelease clears the horizontal input that the presses set.
        Add<MobileButtonRelease>().GetComponent<IPointerUpHandler>().OnPointerUp(new PointerEventData());
        Assert.Equal(0f, MobileInput.HorizontalInput);

        input.PressJump();
        Assert.True(MobileInput.JumpPressed);
        // A jump press lasts one frame: the next Frame clears it, as does ResetJump.
        EngineHost.Frame(0f);
        Assert.False(MobileInput.JumpPressed);
        input.PressJump();
        input.ResetJump();
        Assert.False(MobileInput.JumpPressed);

        var controls = new GameObject();
        Add<MobileControlsVisibility>().playerControlls = controls;
        EngineHost.Frame(0f);
        Assert.False(controls.activeSelf);
    }

    [Fact]
    public void BoosterSetsVelocity()
    {
        var booster = Add<Booster>();
        // (3, 4) has length 5, so its unit direction is (0.6, 0.8); the body ends at (6, 8), a
        // force of 10 along it replacing the old (-5, -5), and the gizmo line ends at twice the
        // unit direction.
        booster.launchDirection = new Vector2(3f, 4f);
        var body = Player().GetComponent<Rigidbody2D>();
        body.linearVelocity = new Vector2(-5f, -5f);
        Touch(booster, body.GetComponent<Collider2D>());
        Assert.Equal("(6.00, 8.00)", body.linearVelocity.ToString());
        Assert.Contains("line (0.00, 0.00, 0.00) -> (1.20, 1.60, 0.00)", Gizmo(booster));
    }

    [Fact]
    public void JumpPadAddsImpulseAfterZeroingFall()
    {
        var pad = Add<JumpPad>();
        pad.launchForce = 10f;
        pad.transform.position = new Vector3(1f, 1f, 0f);
        var body = Player().GetComponent<Rigidbody2D>();
        body.mass = 2f;
        // With mass 2 the launch force of 10 adds 5 upward after the fall of -3 is zeroed, x keeps
        // 5, giving (5, 5); the gizmo line rises 2 from the pad.
        body.linearVelocity = new Vector2(5f, -3f);
        Touch(pad, body.GetComponent<Collider2D>());
        Assert.Equal("(5.00, 5.00)", body.linearVelocity.ToString());
        Assert.Contains("line (1.00, 1.00, 0.00) -> (1.00, 3.00, 0.00)", Gizmo(pad));
    }

    [Fact]
    public void GravityChangerSetsGravityAndTurnsPlayer()
    {
        var changer = Add<GravityChanger>();
        changer.newGravityDirection = Vector2.up;
        // Gravity keeps its strength of 9.81 but points up; a z angle of 90 makes the player's up
        // (-sin 90°, cos 90°) = (-1, 0).
        changer.targetRotationZ = 90f;
        var player = Player();
        Touch(changer, player);
        Assert.Equal("(0.00, 9.81)", Physics2D.gravity.ToString());
        Assert.Equal(-1f, player.transform.up.x, 3);
    }

    [Fact]
    public void GravityRotatorFollowsObjectDown()
    {
        var rotator = Add<GravityRotator>();
        rotator.gravityStrength = 5f;
        // At z = 90 the object's up is (-1, 0), so its down is (1, 0), and gravity of strength 5
        // along it is (5, 0).
        rotator.transform.eulerAngles = new Vector3(0f, 0f, 90f);
        EngineHost.Frame(0f);
        Assert.Equal("(5.00, 0.00)", Physics2D.gravity.ToString());
    }

    [Fact]
    public void CameraShakeJittersThenReturns()
    {
        CameraShake.Shake();
        var camera = new GameObject();
        var home = new Vector3(1f, 2f, -10f);
        camera.transform.position = home;
        camera.AddComponent<CameraShake>();
        EngineHost.Frame(0f);
        // After 0.05 s the offset from home is non-zero with squared length at most 0.25, a radius
        // of 0.5; two frames later, 0.15 s in all, the camera is back home.
        CameraShake.Shake(0.1f, 0.5f);
        EngineHost.Frame(0.05f);
        var offset = camera.transform.position - home;
        Assert.InRange(offset.x * offset.x + offset.y * offset.y, 1e-12f, 0.25f);
        EngineHost.Frame(0.05f);
        EngineHost.Frame(0.05f);
        Assert.Equal(home.ToString(), camera.transform.position.ToString());
    }

    [Fact]
    public void ParallaxFollowsMainCamera()
    {
        var camera = Add<Camera>("MainCamera");
        var background = Add<ParallaxBackground>();
        EngineHost.Frame(0f);
        // The camera moves (4, 2) from the origin it had at the first frame; the background moves
        // half that, to (2, 1), with z left at 0.
        camera.transform.position = new Vector3(4f, 2f, -10f);
        EngineHost.Frame(0f);
        Assert.Equal("(2.00, 1.00, 0.00)", background.transform.position.ToString());
    }

    [Fact]
    public void CoinCountsOncePerRunRestartDiscardsAndSaveKeepsSet()
    {
        var manager = Add<CoinManager>();
        manager.CollectCoin("a", 1);
        // The second pick-up of the same ID is not counted; the restart then drops the run, so
        // finishing commits nothing.
        manager.CollectCoin("a", 1);
        Assert.Equal(1, manager.GetTotalCoinsCollected());
        manager.FailRunOrRestart();
        manager.FinishRun();
        Assert.Equal(0, manager.GetTotalCoinsCollected());
        Assert.False(manager.IsCollected("a"));

        manager.CollectCoin("a", 1);
        manager.FinishRun();
        manager.CollectCoin("a", 1);
        manager.CollectCoin("b", 1);
        manager.SaveCollectedCoins();
        Assert.Equal("a", PlayerPrefs.GetString("CollectedCoins"));
        Assert.Equal(2, PlayerPrefs.GetInt("TotalCoins"));
    }

    [Fact]
    public void BestTimeIsKeptOnlyWhenLowerAndPauseStopsTheCount()
    {
        var timer = Add<RunTimer>();
        EngineHost.Frame(3f);
        // With time scale 0 the 5 s frame has a delta time of 0, so the saved run time is 3; one
        // more second makes 4, higher, and the best stays 3.
        Time.timeScale = 0f;
        EngineHost.Frame(5f);
        timer.SaveBestTime("Level1");
        Time.timeScale = 1f;
        EngineHost.Frame(1f);
        timer.SaveBestTime("Level1");
        Assert.Equal(3f, timer.GetBestTime("Level1"));

        // A new timer starts at 0 and becomes RunTimer.Instance; its 2 s beats the saved 3 and
        // replaces it.
        timer = Add<RunTimer>();
        EngineHost.Frame(2f);
        timer.SaveBestTime("Level1");
        Assert.Equal(2f, timer.GetBestTime("Level1"));
    }
}
