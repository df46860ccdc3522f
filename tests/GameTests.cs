/*
 * Runs the main game scene under xUnit against a local server stub and checks what players see and
 * what gets logged. Each test calls Start, then drives the scene by pressing buttons, advancing
 * time or calling managers directly. It asserts on scene objects and on console lines tagged
 * "[audio]", "[ads]", "[server]" and "[store]". Console output, PlayerPrefs and the scene
 * singletons are process-wide, which is why tests run one at a time.
 */
using System;
using System.IO;
using System.Linq;
using Platform;
using Rooster;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test loads MainGameScene as the example does and reads what the scene and the stand-ins show.
public class GameTests
{
    /// <summary>
    /// Started once, when the class is first used; every test uses this host unless Start is given
    /// another.
    /// </summary>
    static readonly string server = RoosterServer.Start();
    /// <summary>
    /// xUnit creates a new instance for each test, so each test gets its own log and sees only
    /// output written since its own Start.
    /// </summary>
    readonly StringWriter log = new();
    static GameManager Game => GameManager.Instance;
    /// <summary>
    /// Looked up by tag on every access, so it finds the new player after a scene reload.
    /// </summary>
    static Transform Player => GameObject.FindGameObjectWithTag("Player").transform;

    /// <summary>
    /// The order matters: the console is redirected before the scene starts so startup lines are
    /// captured, and PlayerPrefs are cleared so a passLevel saved by an earlier test cannot leak
    /// in. The level is set before the scene starts because the map, music and timer are chosen
    /// from it when the level loads.
    /// </summary>
    void Start(int level = 1, string host = null)
    {
        Console.SetOut(log);
        PlayerPrefs.DeleteAll();
        GameSharePref.SetCurrentLevel(level);
        MainGameScene.host = host ?? server;
        MainGameScene.Start();
    }

    static void Wait(float seconds) => MainGameScene.Wait(seconds);

    /// <summary>
    /// Single throws unless exactly one button has this name. The button is held for the given time
    /// and then released; with zero seconds it is a tap.
    /// </summary>
    static void Press(string button, float seconds = 0)
    {
        var pressed = Object.FindObjectsOfType<tk2dButton>().Single(b => b.gameObject.name == button);
        pressed.Press();
        Wait(seconds);
        pressed.Release();
    }

    /// <summary>
    /// Returns one array per CSV row, so map[y][x] is the cell in row y and column x.
    /// </summary>
    static string[][] Map(int level) =>
        File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", $"map{level}.csv")).Select(line => line.Split(',')).ToArray();

    /// <summary>
    /// Counts cells of "3" or "5". For example, a map with two "3" cells and one "5" cell gives
    /// "0/3", the counter before any enemy is defeated.
    /// </summary>
    static string EnemyCount(int level) => "0/" + Map(level).SelectMany(line => line).Count(cell => cell is "3" or "5");

    [Fact]
    public void SceneLoadsAndRunsItsFirstSecondWithoutAnError()
    {
        Start();
        Wait(1);
        Assert.Equal("MainGameScene", Application.loadedLevelName);
        Assert.DoesNotContain("Error", log.ToString());
    }

    /// <summary>
    /// The cases sit at both ends of each 15-level range, so a range boundary that shifts by one
    /// fails.
    /// </summary>
    [Theory]
    [InlineData(1, "world1", 350)]
    [InlineData(15, "world1", 350)]
    [InlineData(16, "world2", 450)]
    [InlineData(30, "world2", 450)]
    [InlineData(31, "world3", 500)]
    [InlineData(45, "world3", 500)]
    [InlineData(46, "world4", 600)]
    [InlineData(60, "world4", 600)]
    public void LevelStartBuildsTheMapAndTakesMusicAndTimeFromTheLevelRange(int level, string music, int seconds)
    {
        Start(level);
        var map = Map(level);
        // The spawn cell "4" sets the position: its column is x and its row is negated for y. A
        // "4" in row 2, column 5 gives (5, -2, 0).
        var y = Array.FindIndex(map, line => line.Contains("4"));
        Assert.Equal(new Vector3(Array.IndexOf(map[y], "4"), -y, 0), Player.position);
        // Only x and y are compared, because the camera keeps its own depth.
        Assert.Equal((Player.position.x, Player.position.y), (Game.cameraMain.transform.position.x, Game.cameraMain.transform.position.y));
        Assert.Equal((map[0].Length, map.Length), (MapGenerator.Instance.GetWidthMap(), MapGenerator.Instance.GetHeightMap()));
        Assert.Equal(EnemyCount(level), Game.txtEnemy.text);
        Assert.Equal(seconds, Game.totalTimer);
        Assert.Equal("3", Game.txtLife.text);
        // One Contains over the joined lines checks that these three calls happen in this order.
        Assert.Contains($"[audio] Music plays {music}\n[ads] HideBanner\n[ads] RequestInterstitial", log.ToString());
    }

    [Fact]
    public void HeldDirectionMovesThePlayerUntilReleasedAndNotAfterTheEnd()
    {
        Start();
        var start = Player.position;
        // Holding the button for one second moves about two units, and the assertion allows 0.1
        // either way.
        Press("buttonRight", 1);
        Assert.Equal(start.x + 2, Player.position.x, 0.1);
        Assert.False(Player.GetComponent<tk2dSpriteAnimator>().Playing);
        // The camera catches up to the player only after one more frame.
        Application.Frame();
        Assert.Equal(Player.position.x, Game.cameraMain.transform.position.x);
        // Three lives minus three ends the game, and after that neither movement nor a bomb has
        // any effect.
        Game.UpdateLife(-3);
        start = Player.position;
        Press("buttonUp", 1);
        Press("buttonBomb");
        Assert.Equal(start, Player.position);
        Assert.DoesNotContain(Object.FindObjectsOfType<Transform>(), t => t.gameObject.name == "Bomb(Clone)");
    }

    [Fact]
    public void BombExplodesIntoAPooledExplosionThatDespawnsAfterItsTime()
    {
        Start();
        Press("buttonBomb");
        // There must be exactly one clone, placed on the player.
        var bomb = Object.FindObjectsOfType<Transform>().Single(t => t.gameObject.name == "Bomb(Clone)");
        Assert.Equal(Player.position, bomb.position);
        // After 2.1 seconds the bomb is inactive and an explosion exists.
        Wait(2.1f);
        Assert.False(bomb.gameObject.activeSelf);
        var explosion = Object.FindObjectOfType<Explosion>();
        Wait(0.5f);
        Assert.False(explosion.gameObject.activeSelf);
        Press("buttonBomb");
        Wait(2.1f);
        // The second bomb reuses the same Explosion object, which shows the explosion comes from a
        // pool.
        Assert.Same(explosion, Object.FindObjectOfType<Explosion>());
        // Despawned before its time and spawned again, it lives a whole timeDestroy from then.
        Wait(0.2f);
        PoolUtils.Despawn(explosion.transform);
        PoolUtils.Spawn(Player.GetComponent<PlayerController>().explosion, Vector3.zero);
        // 0.2 plus 0.4 makes 0.6 seconds since the first spawn, which is longer than the 0.5
        // seconds that ended the first explosion, so the lifetime restarts when the explosion is
        // spawned.
        Wait(0.4f);
        Assert.True(explosion.gameObject.activeSelf);
    }

    [Fact]
    public void ClockCountsDownInScaledTimeAndEndsTheGameAtZero()
    {
        Start();
        // 350 seconds minus 2.5 still shows 05:48, so the display does not count the half second.
        Wait(2.5f);
        Assert.Equal("05:48s", Game.txtTimer.text);
        // With timeScale at zero the countdown stops.
        Time.timeScale = 0;
        Wait(2);
        Assert.Equal("05:48s", Game.txtTimer.text);
        Time.timeScale = 1;
        // With one second left, 1.1 seconds of play reaches zero and ends the game.
        Game.totalTimer = 1;
        Wait(1.1f);
        Assert.Equal("00:00s", Game.txtTimer.text);
        Assert.True(Game.isEndGame);
    }

    [Fact]
    public void LosingTheLastLifeShowsTheLosePopup()
    {
        Start();
        Game.UpdateLife(-1);
        Game.UpdateLife(-1);
        Assert.False(Game.isEndGame);
        Game.UpdateLife(-1);
        Assert.True(Game.isEndGame);
        // Enemies defeated after the end, as by a pending bomb, win nothing.
        for (int i = 0; i < Game.totalEnemy; i++) Game.UpdateEnemy();
        // The popups appear after a delay, so the checks wait 1.1 seconds. A popup placed at the
        // origin is the one shown.
        Wait(1.1f);
        Assert.Equal(Vector3.zero, PopupLose.Instance.transform.position);
        Assert.NotEqual(Vector3.zero, PopupWin.Instance.transform.position);
        // The lose path saves no pass for the level.
        Assert.Equal(0, PlayerPrefs.GetInt("passLevel1"));
        Assert.True(Game.UiRoot.activeSelf);
        Assert.Contains("[ads] ShowInterstitial\n[audio] Sound plays lose", log.ToString());
    }

    [Fact]
    public void DefeatingEveryEnemyWinsAndSavesTheLevel()
    {
        Start();
        // The loop starts at 1, so it defeats every enemy but the last. The next call is the one
        // that wins.
        for (int i = 1; i < Game.totalEnemy; i++) Game.UpdateEnemy();
        Assert.False(Game.isEndGame);
        Game.UpdateEnemy();
        // The pass is saved the moment the game is won, before the popup appears.
        Assert.Equal(1, PlayerPrefs.GetInt("passLevel1"));
        // Losing every life after the win does not bring up the lose popup.
        Game.UpdateLife(-3);
        Wait(1.1f);
        Assert.Equal(Vector3.zero, PopupWin.Instance.transform.position);
        Assert.NotEqual(Vector3.zero, PopupLose.Instance.transform.position);
        // No time has passed, so the popup shows the full 350 seconds as 05:50 and all three
        // lives.
        Assert.Equal(("Timer : 05:50s", "Life : 3"), (PopupWin.Instance.txtTimer.text, PopupWin.Instance.txtLife.text));
        Assert.Contains("[ads] ShowInterstitial\n[audio] Sound plays win", log.ToString());
    }

    [Fact]
    public void PauseMenuFreezesTimeAndSwitchesSoundAndMusic()
    {
        Start();
        Press("buttonPause");
        var pause = PauseManager.Instance;
        Assert.Equal((0f, Vector3.zero, true), (Time.timeScale, pause.transform.position, Game.UiRoot.activeSelf));
        Assert.Equal(("Sound : On", "Music : On"), (pause.txtSound.text, pause.txtMusic.text));
        pause.OnClickSound();
        pause.OnClickMusic();
        Assert.Equal(("Sound : Off", "Music : Off"), (pause.txtSound.text, pause.txtMusic.text));
        Assert.False(SoundManager.Instance.music.isPlaying);
        // The log is cleared so the next assertion sees only what these calls write.
        log.GetStringBuilder().Clear();
        SoundManager.Instance.PlaySound("click");
        SoundManager.Instance.PlayMusic("world2");
        pause.OnClickMusic();
        // With sound off the click logs nothing, and with music off PlayMusic("world2") logs
        // nothing. Turning music back on plays world1, the level's track, and not the last
        // request.
        Assert.Equal("[audio] Music plays world1\n", log.ToString());
        pause.OnClickResume();
        Assert.Equal((1f, false), (Time.timeScale, Game.UiRoot.activeSelf));
        var game = Game;
        // The restart reloads the scene, which finishes only on the next frame and brings a new
        // GameManager.
        pause.OnClickRestart();
        Application.Frame();
        Assert.NotSame(game, Game);
        // Instance now refers to the PauseManager of the reloaded scene.
        PauseManager.Instance.OnClickMenu();
        Application.Frame();
        Assert.Equal("MenuGameScene", Application.loadedLevelName);
    }

    [Fact]
    public void LosePopupReloadsOrOpensTheStorePageAndMenu()
    {
        Start();
        var game = Game;
        PopupLose.Instance.OnClickReload();
        Application.Frame();
        Assert.NotSame(game, Game);
        PopupLose.Instance.OnClickMenu();
        Application.Frame();
        Assert.Equal("MenuGameScene", Application.loadedLevelName);
        // The store line is checked after both clicks, so either click could have written it.
        Assert.Contains("[store] showGooglePlus com.bomber.zingwater", log.ToString());
    }

    [Fact]
    public void WinPopupOpensTheNextLevel()
    {
        // Level 15 is the last level of the first range, so Next moves into world2. Two frames let
        // the reload finish.
        Start(15);
        PopupWin.Instance.OnClickNext();
        Application.Frame(2);
        Assert.Equal(16, GameSharePref.GetCurrentLevel());
        Assert.Equal(450, Game.totalTimer);
        Assert.Equal(EnemyCount(16), Game.txtEnemy.text);
    }

    [Fact]
    public void AdsAndGameInfoLoadOnStartAndAreCached()
    {
        Start();
        // The wait gives the server replies time to arrive.
        Wait(0.1f);
        var ads = RoosterAdManager.Instance;
        // The order of the three ads is not fixed, so their ids are sorted before comparing.
        Assert.Equal(new[] { "ad1", "ad2", "ad3" }, ads.gameList.Select(ad => ad.id).Order());
        Assert.Equal(ads.gameList.Take(2).Select(ad => ad.name), Object.FindObjectsOfType<ItemAd>().Select(slot => slot.txtName.text));
        // One view is logged for the ad at index 1, along with a daily-activity view for the game.
        Assert.Contains($"GET /addLogs/?objectType=gameAd&detail={ads.gameList[1].id}&type=view&userId=player1", log.ToString());
        Assert.Contains("GET /addLogs/?objectType=activeInDay&detail=bomber&type=view&userId=player1", log.ToString());
        // The server reports version 2, which is above the game's own, so the update popup is
        // shown at the origin.
        Assert.Equal((Vector3.zero, "Version 2"), (RoosterPopupUpdate.Instance.transform.position, RoosterPopupUpdate.Instance.txtVersion.text));
        // Only a version strictly greater than the game's shows the update popup.
        RoosterPopupUpdate.Instance.transform.position = Vector3.one;
        // Vector3.one marks the popup as hidden. Because the position stays at Vector3.one, an
        // equal version does not show the popup again.
        ads.gameVersion = 2;
        ads.CheckVersionUpdate();
        Assert.Equal(Vector3.one, RoosterPopupUpdate.Instance.transform.position);
        log.GetStringBuilder().Clear();
        var called = false;
        ads.LoadAd(() => called = true);
        ads.PingServer();
        ads.ShowGooglePlus("some.package");
        Wait(0.1f);
        Assert.True(called);
        // Only the store line is logged, so the callback ran without a logged request. The store
        // opens the package from the game info and not the caller's package.
        Assert.Equal("[store] showGooglePlus com.bomber.update\n", log.ToString());
    }

    [Fact]
    public void EachLogCallSendsOneAddLogsRequestWithItsFields()
    {
        Start();
        Wait(0.1f);
        log.GetStringBuilder().Clear();
        var ads = RoosterAdManager.Instance;
        // Each call sends one request, in call order. A detail value is URL-encoded, so a space
        // becomes %20 and & becomes %26, and calls without a detail leave the field out.
        ads.PutClickAd("ad 1");
        ads.PutViewExitGame();
        ads.PutClickInExitGame();
        ads.PutViewMoreGame();
        ads.PutClickInMoreGame("ad&2");
        Wait(0.1f);
        Assert.Equal(new[] {
            "[server] GET /addLogs/?objectType=gameAd&detail=ad%201&type=click&userId=player1",
            "[server] GET /addLogs/?objectType=exitGame&type=view&userId=player1",
            "[server] GET /addLogs/?objectType=clickInExitGame&type=click&userId=player1",
            "[server] GET /addLogs/?objectType=moregame&type=view&userId=player1",
            "[server] GET /addLogs/?objectType=clickAdInMoreGame&detail=ad%262&type=click&userId=player1" }, log.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries));
    }

    [Theory]
    [InlineData("")]
    [InlineData("null")]
    [InlineData(null)]
    public void EmptyNullOrFailedAnswersLeaveTheAdsUnloaded(string answer)
    {
        // The answer becomes the server's getActiveGame.json in a temporary root. A null answer
        // writes no file and points the host at port 1 on loopback so that the request fails.
        var folder = Directory.CreateTempSubdirectory().FullName;
        if (answer != null) File.WriteAllText(Path.Combine(folder, "getActiveGame.json"), answer);
        RoosterServer.root = folder;
        try
        {
            Start(host: answer == null ? "http://127.0.0.1:1" : null);
            var called = false;
            RoosterAdManager.Instance.LoadAd(() => called = true);
            Wait(0.1f);
            Assert.Null(RoosterAdManager.Instance.gameList);
            Assert.False(called);
            // Without game info, the caller's package is opened.
            RoosterAdManager.Instance.ShowGooglePlus("some.package");
            Assert.Contains("[store] showGooglePlus some.package", log.ToString());
        }
        finally
        {
            // The normal root is restored even if an assertion fails, so later tests read the
            // usual server files.
            RoosterServer.root = Path.Combine(AppContext.BaseDirectory, "server");
        }
    }

    [Fact]
    public void CsvGridRunsXAlongTheColumnsAndLeavesShortLinesEmpty()
    {
        // Lines may end in \r\n or \n, and the trailing newline adds no row. The grid is as wide
        // as its longest line, indexed [x, y], and cells missing from a short line stay null.
        var grid = CVSReader.SplitCsvGrid("0,1,2\r\n3\n");
        Assert.Equal((3, 2), (grid.GetLength(0), grid.GetLength(1)));
        Assert.Equal(("2", "3", null), (grid[2, 0], grid[0, 1], grid[1, 1]));
        // 600 seconds is written as minutes and seconds, "10:00".
        Assert.Equal("10:00", StringUtils.ConvertSecondToTimer(600));
    }
}
