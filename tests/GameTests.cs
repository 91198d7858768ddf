/*
 * Tests that drive the Game scene end to end through a simulated engine. Host loads a scene, sends
 * player commands and advances time, and Engine exposes the live objects and a text log of sounds,
 * animations, scene loads and ads. Before each test the constructor resets the static game state.
 * Play moves a scene past its tutorial and intro so that a test starts at the first moment of
 * play. Assertions then read GameManager fields, GlobalData statics, PlayerPrefs.Saved and the
 * log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test drives the Game scene that the start builds, as a player does: each job of the scene
// first, then the rules that the jobs rest on.
public class GameTests
{
    /// <summary>
    /// Collects every engine event as a string, such as "sound HitSound" or "scene Game", so tests
    /// can check which effects fired and in what order.
    /// </summary>
    readonly List<string> log = new List<string>();

    /// <summary>
    /// xUnit builds a new instance for each test, so this runs before every test. Parallelization
    /// is turned off above because these statics are shared by all tests.
    /// </summary>
    public GameTests()
    {
        // One entry per challenge, indexed by challenge number minus one: a challenge 4 win
        // changes index 3 and is saved as "OpenTypeGame3".
        GlobalData.OpenTypeGame = new[] { 1, 1, 1, 1, 1, 1 };
        GlobalData.StarsEndless = new int[6];
        GlobalData.NewLevel = false;
        // The scene starts paused and only unpauses once the ready window closes.
        GlobalData.OnPause = true;
        GameManager.Restart = false;
        GameManager.IsRespawn = false;
        PlayerPrefs.Saved.Clear();
        Input.mouseHeld = false;
        // A fixed seed makes spawn sides, star positions and enemy speeds repeat from run to run.
        UnityEngine.Random.InitState(1);
        Engine.Log = log.Add;
    }

    /// <summary>
    /// Looked up on each use because a restart reloads the scene and replaces the GameManager
    /// instance.
    /// </summary>
    static GameManager Gm => Object.FindObjectOfType<GameManager>();
    static GameObject Player => GameObject.FindWithTag("Player");

    /// <summary>
    /// The 5.2 seconds match the intro timed in CloseTutorialRunsVersusAndReadyThenPlay: 0.4 + 2.8
    /// + 1.9 + 0.1. Play therefore returns at the first unpaused frame.
    /// </summary>
    static GameManager Play(int challenge, string mode = "Challenge", string difficulty = "Easy")
    {
        Host.Load(challenge, mode, difficulty);
        Host.Command("click CloseTutorial");
        Host.Run(5.2f);
        return Gm;
    }

    /// <summary>
    /// Turns a world x into the screen x of a drag: world 0 is pixel 540 and each world unit is 192
    /// pixels, so x = 2 gives 924 and x = -2.7 gives 21.6. The invariant culture keeps a period as
    /// the decimal separator whatever the machine locale is.
    /// </summary>
    static void Drag(float worldX)
    {
        Host.Command("drag " + (540 + 192 * worldX).ToString(System.Globalization.CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// Spawned copies carry the "(Clone)" suffix, so this finds instantiated fruits, stars, bullets
    /// and booms but skips the originals they were copied from.
    /// </summary>
    static List<GameObject> Live(string name)
    {
        return Engine.Objects.Where(o => o.name == name + "(Clone)").ToList();
    }

    [Fact]
    public void EntryShowsOnlyTheChosenChallengeWithTutorialAndTimer()
    {
        Host.Load(5, "Challenge", "Easy");
        GameManager gm = Gm;
        Assert.Equal("BlackPanelOpen", gm.BlackPanel.state);
        Assert.Same(gm.EnemySprite[4], gm.EnemyLogo.sprite);
        Assert.Null(gm.Bg.sprite);
        Assert.Equal(new[] { false, false, false, false, true, false }, gm.Games.Select(g => g.activeSelf));
        Assert.True(gm.Tutorial.activeSelf);
        Assert.True(gm.VideoButton.activeSelf);
        Assert.True(gm.TimerTitle.transform.parent.gameObject.activeSelf);
        Assert.False(gm.StarsTitle.transform.parent.gameObject.activeSelf || gm.RecordPanel.activeSelf);
        Assert.False(gm.PauseButton.activeSelf);

        Host.Load(4, "Endness", "Easy");
        Assert.False(Gm.VideoButton.activeSelf || Gm.TimerTitle.transform.parent.gameObject.activeSelf);
        Assert.True(Gm.StarsTitle.transform.parent.gameObject.activeSelf && Gm.RecordPanel.activeSelf);
    }

    [Fact]
    public void CloseTutorialRunsVersusAndReadyThenPlay()
    {
        Host.Load(5, "Challenge", "Easy");
        GameManager gm = Gm;
        Host.Command("click CloseTutorial");
        // The black panel fades first. The tutorial then gives way to the versus window, then the
        // ready window, and play unpauses at 5.2 seconds.
        Assert.Equal("BlackPanelClose", gm.BlackPanel.state);
        Host.Run(0.4f);
        Assert.False(gm.Tutorial.activeSelf);
        Assert.True(gm.VsWindow.activeSelf);
        Host.Run(2.8f);
        Assert.True(gm.ReadyWindow.activeSelf && !gm.VsWindow.activeSelf);
        Host.Run(1.9f);
        Assert.True(GlobalData.OnPause);
        Host.Run(0.1f);
        Assert.False(GlobalData.OnPause || gm.ReadyWindow.activeSelf);
    }

    [Fact]
    public void CountdownRunsOutToAWin()
    {
        GameManager gm = Play(4);
        Object.FindObjectOfType<Enemy_Challenge_4>().gameObject.SetActive(false);
        Host.Run(0.5f);
        Assert.Matches(@"^9:\d\d$", gm.TimerTitle.text);
        Host.Run(9);
        Assert.False(gm.WinGameWindow.activeSelf);
        Host.Run(1.5f);
        Assert.True(gm.WinGameWindow.activeSelf && GlobalData.OnPause);
        Assert.Contains("anim Main Camera CameraShake", log);
        // A first win raises the challenge's entry from 1 to 2, flags a new level and saves the
        // new value.
        Assert.Equal(2, GlobalData.OpenTypeGame[3]);
        Assert.True(GlobalData.NewLevel);
        Assert.Equal(3, GlobalData.NewLevelOpened);
        Assert.Equal(2, PlayerPrefs.Saved["OpenTypeGame3"]);
    }

    [Theory]
    [InlineData("Easy", "10:00")]
    [InlineData("Normal", "20:00")]
    [InlineData("Hard", "25:00")]
    public void CountdownLengthFollowsDifficulty(string difficulty, string shown)
    {
        Host.Load(5, "Challenge", difficulty);
        Assert.Equal(shown, Gm.TimerTitle.text);
    }

    [Fact]
    public void OnlyTheFirstWinFlagsANewLevel()
    {
        GlobalData.OpenTypeGame[3] = 2;
        Play(4);
        Object.FindObjectOfType<Enemy_Challenge_4>().gameObject.SetActive(false);
        Host.Run(11);
        Assert.Equal(3, GlobalData.OpenTypeGame[3]);
        Assert.False(GlobalData.NewLevel);
    }

    [Fact]
    public void PauseStopsTimerAndMovementUntilCloseEnds()
    {
        GameManager gm = Play(5);
        Host.Run(0.5f);
        Host.Command("click OpenPause");
        Assert.True(GlobalData.OnPause && gm.PauseWindow.activeSelf);
        Host.Run(0.1f);
        string timer = gm.TimerTitle.text;
        Vector3 enemy = Object.FindObjectOfType<Enemy_Ch5>().transform.position;
        Drag(2);
        Host.Run(1);
        Assert.Equal(timer, gm.TimerTitle.text);
        Assert.Equal(enemy, Object.FindObjectOfType<Enemy_Ch5>().transform.position);
        Assert.Equal(0, Player.transform.position.x);

        Host.Command("click ClosePause");
        Assert.Equal("PauseClose", gm.PauseWindow.GetComponent<Animator>().state);
        Host.Run(0.9f);
        Assert.True(GlobalData.OnPause);
        Host.Run(0.1f);
        Assert.False(GlobalData.OnPause || gm.PauseWindow.activeSelf);
    }

    [Fact]
    public void GameOverPausesSavesAsksForAnAdThenShowsTheWindow()
    {
        GameManager gm = Play(5);
        gm.GameOver();
        Assert.Equal(new[] { "sound HitSound", "anim Main Camera CameraShake", "interstitial asked" }, log.Skip(log.Count - 3));
        Assert.True(GlobalData.OnPause);
        Assert.Equal(1, PlayerPrefs.Saved["OpenTypeGame4"]);
        Host.Run(0.9f);
        Assert.False(gm.GameOverWindow.activeSelf);
        Host.Run(0.1f);
        Assert.True(gm.GameOverWindow.activeSelf);
    }

    [Fact]
    public void AFruitHitWhilePausedIsIgnored()
    {
        GameManager gm = Play(4);
        Host.Command("click OpenPause");
        Host.Command("key F");
        Host.Run(2);
        Assert.Single(Live("Fruit"));
        Assert.DoesNotContain("interstitial asked", log);
        Assert.Equal(0, Player.transform.position.x);
        Assert.False(gm.GameOverWindow.activeSelf);
    }

    [Fact]
    public void RestartReloadsWithoutTutorialAndTheFullCountdown()
    {
        GameManager gm = Play(5);
        Host.Run(3);
        gm.GameOver();
        Host.Command("click Restart");
        Assert.Equal("BlackPanelClose", gm.BlackPanel.state);
        Host.Run(0.45f);
        Assert.Equal(2, log.Count(l => l == "scene Game"));
        Assert.False(Gm.Tutorial.activeSelf);
        Assert.True(Gm.ReadyWindow.activeSelf);
        Host.Run(2.05f);
        Assert.False(GlobalData.OnPause || Gm.ReadyWindow.activeSelf || GameManager.Restart);
        Assert.StartsWith("9:", Gm.TimerTitle.text);
    }

    [Fact]
    public void RespawnGoesOnFromTheSecondsLeft()
    {
        GameManager gm = Play(5);
        Host.Run(3);
        gm.GameOver();
        Host.Command("click Respawn");
        Host.Run(2.5f);
        Assert.False(Gm.Tutorial.activeSelf || GlobalData.OnPause);
        Assert.StartsWith("6:", Gm.TimerTitle.text);
    }

    [Theory]
    [InlineData("Home")]
    [InlineData("Complite")]
    public void HomeAndCompleteLoadMain(string button)
    {
        Host.Load(5, "Challenge", "Easy");
        Host.Command("click " + button);
        Assert.Equal("BlackPanelClose", Gm.BlackPanel.state);
        Host.Run(0.3f);
        Assert.NotNull(Gm);
        Host.Run(0.1f);
        Assert.Equal("scene Main", log.Last());
        Assert.Empty(Engine.Objects);
    }

    [Fact]
    public void EndlessStarsArePickedUpCountedAndTheBestIsSaved()
    {
        GameManager gm = Play(5, "Endness");
        Drag(-2.7f);
        Host.Run(0.9f);
        Assert.Empty(Live("Star"));
        Host.Run(0.2f);
        GameObject star = Live("Star").Single();
        Assert.Equal(-1.33f, star.transform.position.y);
        Assert.InRange(star.transform.position.x, -2, 2);
        Drag(star.transform.position.x);
        Host.Run(0.5f);
        // Unity's overloaded == reports a destroyed object as null, which shows that the star was
        // collected.
        Assert.True(star == null);
        Assert.Equal(1, gm.Stars[4]);
        Assert.Equal("1", gm.StarsTitle.text);
        // The first child of the record panel holds the best count, and it updates while the run
        // is still going.
        Assert.Equal("1", gm.RecordPanel.transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().text);
        Host.Run(1);
        // Another star spawns within the next second, so collected plus live stars make two.
        Assert.Equal(2, gm.Stars[4] + Live("Star").Count);
        gm.GameOver();
        Assert.Equal(gm.Stars[4], PlayerPrefs.Saved["StarsEndless4"]);
    }

    [Fact]
    public void FruitIsThrownFromTheWarnedSideAndKnocksThePlayerOut()
    {
        Play(4);
        Enemy_Challenge_4 enemy = Object.FindObjectOfType<Enemy_Challenge_4>();
        Host.Run(0.5f);
        Transform warned = enemy.SpawnPoint.Single(p => p.GetChild(0).gameObject.activeSelf);
        Host.Run(0.6f);
        GameObject fruit = Live("Fruit").Single();
        Assert.False(warned.GetChild(0).gameObject.activeSelf);
        Assert.Contains(fruit.GetComponent<SpriteRenderer>().sprite, enemy.fruitSprite);
        Assert.Equal(-Math.Sign(warned.position.x) * 4, fruit.GetComponent<Rigidbody2D>().velocity.x, 3);
        Host.Run(1);
        Assert.True(GlobalData.OnPause);
        Assert.True(Player.transform.position.x < -1 && Player.transform.rotation.z != 0);
        Host.Run(2);
        // Thrown fruits are removed after they leave play, so a fresh "key F" yields exactly one.
        Assert.Empty(Live("Fruit"));
        Host.Command("key F");
        Host.Run(1 / 60f);
        Assert.Single(Live("Fruit"));
    }

    [Fact]
    public void FruitsComeEveryThreeSecondsFromEitherSideTowardTheOther()
    {
        Play(4);
        Player.SetActive(false);
        Dictionary<GameObject, (float x, float speed)> thrown = new Dictionary<GameObject, (float, float)>();
        for (int i = 0; i < 450; i++)
        {
            Host.Run(1 / 60f);
            Live("Fruit").ForEach(f => thrown.TryAdd(f, (f.transform.position.x, f.GetComponent<Rigidbody2D>().velocity.x)));
        }
        Assert.Equal(3, thrown.Count);
        Assert.Equal(2, thrown.Values.Select(t => Math.Sign(t.x)).Distinct().Count());
        // A negative product of start x and speed means each fruit moves toward the opposite side.
        Assert.All(thrown.Values, t => Assert.True(t.x * t.speed < 0));
    }

    [Fact]
    public void PlayerFollowsTheTouchAndJumpsOnReleaseWithItsShadow()
    {
        Play(4);
        Object.FindObjectOfType<Enemy_Challenge_4>().gameObject.SetActive(false);
        Player_Challenge_4 player = Object.FindObjectOfType<Player_Challenge_4>();
        SpriteRenderer sr = player.GetComponent<SpriteRenderer>();
        Drag(-1);
        Host.Run(0.5f);
        Assert.InRange(player.transform.position.x, -1.05f, -0.9f);
        Assert.True(sr.flipX);
        Assert.Same(player.PlayerSprite[0], sr.sprite);

        Host.Command("release");
        Host.Run(0.3f);
        Assert.True(player.transform.position.y > -0.5f && player.transform.position.x < -1.3f);
        Assert.Same(player.PlayerSprite[1], sr.sprite);
        Assert.InRange(player.Shadow.position.x - player.transform.position.x, -0.05f, 0.05f);
        Assert.True(player.Shadow.GetComponent<SpriteRenderer>().color.a < 0.4f);
        Host.Command("release");
        Host.Run(1.5f);
        Assert.Equal(-0.81f, player.transform.position.y, 3);
        Assert.Same(player.PlayerSprite[0], sr.sprite);
    }

    [Theory]
    [InlineData("Easy", 0.8f, 1.1f)]
    [InlineData("Normal", 1.1f, 1.5f)]
    [InlineData("Hard", 1.5f, 1.8f)]
    public void Challenge5EnemySpeedFollowsDifficulty(string difficulty, float min, float max)
    {
        Play(5, "Challenge", difficulty);
        Host.Run(0.1f);
        Vector2 velocity = Object.FindObjectOfType<Enemy_Ch5>().GetComponent<Rigidbody2D>().velocity;
        Assert.Equal(1, Math.Abs(velocity.x));
        Assert.InRange(velocity.y, min, max);
    }

    [Fact]
    public void EnemiesTurnAtEdgesAndWallsAndDrawByHeight()
    {
        Play(5);
        Player.SetActive(false);
        Enemy_Ch5 enemy = Engine.Objects.Select(o => o.GetComponent<Enemy_Ch5>()).Last(e => e != null);
        Rigidbody2D rb = enemy.GetComponent<Rigidbody2D>();
        SpriteRenderer sr = enemy.GetComponent<SpriteRenderer>();
        Host.Run(0.1f);
        Assert.True(rb.velocity.x > 0 && rb.velocity.y > 0 && sr.sortingOrder == -1);
        Host.Run(1);
        Assert.True(sr.flipX && rb.velocity.x < 0);
        Host.Run(1.5f);
        Assert.True(rb.velocity.y < 0);
        Host.Run(4.5f);
        Assert.Equal(1, sr.sortingOrder);
    }

    [Fact]
    public void TouchingAnEnemyKillsThePlayerWhoFacesLeftWhenStill()
    {
        Play(5);
        Host.Run(0.1f);
        Assert.True(Player.GetComponent<SpriteRenderer>().flipX);
        Transform enemy = Object.FindObjectOfType<Enemy_Ch5>().transform;
        for (int i = 0; i < 100 && !GlobalData.OnPause; i++)
        {
            Drag(enemy.position.x);
            Host.Run(0.1f);
        }
        Assert.Contains("anim Player PlayerDeath_Ch1", log);
        Assert.Contains("interstitial asked", log);
    }

    [Fact]
    public void ACannonPosesThenShootsThePlayer()
    {
        GameManager gm = Play(6);
        Enemy_Challenge_6 cannon = Object.FindObjectOfType<Enemy_Challenge_6>();
        Assert.Equal(new[] { true, false, false }, Object.FindObjectOfType<Challenge_6_Manager>().Cannons.Select(c => c.activeSelf));
        cannon.transform.rotation = Quaternion.Euler(0, 0, 30); // tilted, as a pose leaves it
        Host.Run(0.1f);
        Assert.Matches("^CannonPose[123]$", cannon.GetComponent<Animator>().state);
        Vector3 aim = Player.transform.position - cannon.FirePos.position;
        aim.Normalize();
        Assert.Equal(1, aim.x * cannon.FirePos.up.x + aim.y * cannon.FirePos.up.y, 3);
        Host.Run(0.45f);
        // The cannon fires once by 0.55 s. The hit comes by 1.15 s, and its boom lasts less than a
        // second.
        Assert.Equal(1, cannon.GetComponent<AudioSource>().plays);
        Assert.Contains("anim Main Camera CameraShake", log);
        Host.Run(0.6f);
        Assert.Contains("anim Player PlayerDeath_Ch1", log);
        Assert.Contains("interstitial asked", log);
        Assert.Single(Live("Boom"));
        Host.Run(1);
        Assert.Empty(Live("Boom"));
        Assert.True(gm.GameOverWindow.activeSelf);
    }

    [Fact]
    public void ABulletOnTheGroundBurstsWithoutAHit()
    {
        Play(6);
        Host.Run(0.55f);
        Player.transform.position = new Vector3(2.5f, -1.33f);
        Host.Run(0.6f);
        Assert.Empty(Live("Bullet"));
        Assert.Single(Live("Boom"));
        Assert.False(GlobalData.OnPause);
    }

    [Fact]
    public void EndlessDifficultyRisesEvery14SecondsUpToHard()
    {
        Play(6, "Endness");
        Player.transform.position = new Vector3(0, 100);
        Challenge_6_Manager manager = Object.FindObjectOfType<Challenge_6_Manager>();
        Host.Run(13.9f);
        Assert.Equal("Easy", GlobalData.Difficulty);
        Assert.Equal(-1.33f, Live("Star").Single().transform.position.y);
        Host.Run(0.2f);
        Assert.Equal("Normal", GlobalData.Difficulty);
        Assert.All(manager.Cannons, c => Assert.True(c.activeSelf));
        Host.Run(14);
        Assert.Equal("Hard", GlobalData.Difficulty);
        Host.Run(14);
        Assert.Equal("Hard", GlobalData.Difficulty);
    }

    [Fact]
    public void AnalyticsLogsTheSceneName()
    {
        Host.Load(6, "Challenge", "Easy");
        Assert.Contains("screen Game", log);
    }
}
