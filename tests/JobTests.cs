/*
 * Drives the game through Program.Run: each test starts a seeded game, types the commands a player
 * would, and checks the returned status line or reads objects directly. Level loads the Level
 * scene from the Menu, Aim and Shoot turn offsets from the ball into mouse commands, and IntoHole
 * drops the ball onto the hole. Waits become 0.02 s frames, so each time in these tests is a count
 * of frames.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Plays the game through the example's scenes and the stand-in's loop, as typed commands do. The
/// stand-in's state is static, so the tests of this one class run one after another.
/// </summary>
public class JobTests
{
    /// <summary>
    /// Runs every command in order but returns only the last status line.
    /// </summary>
    static string Play(params string[] commands) => commands.Select(Program.Run).ToList().Last();
    static GameObject Ball => GameObject.Find("Ball");
    static BallController Controller => Ball.GetComponent<BallController>();
    /// <summary>
    /// Matches by prefix, so instantiated "(Clone)" copies are counted.
    /// </summary>
    static int Count(string name) => Engine.scene.Count(g => g.activeInHierarchy && g.name.StartsWith(name));
    /// <summary>
    /// Found by the root tags that Program.Obstacle gives each prefab.
    /// </summary>
    static GameObject[] Obstacles => new[] { "BoostPanelParent", "ThinWallParent", "BottomlessPitParent" }.SelectMany(GameObject.FindGameObjectsWithTag).ToArray();

    static void Level(int seed = 1, bool touch = false)
    {
        Program.Start(seed, touch);
        // The click's own frame ends by building the scene, and the two frames of wait 0.04 let
        // its scripts run Start and a first Update.
        Play("click Restart", "wait 0.04");
    }

    // Points at the ball plus an offset on X and Z.
    static string Aim(float x, float z)
    {
        var p = Ball.transform.position;
        // Invariant formatting, so Run's parser always gets a dot as the decimal sign.
        return System.FormattableString.Invariant($"mouse {p.x + x} {p.z + z}");
    }

    /// <summary>
    /// Holds for 0.1 s, five frames, pointing 1.5 units below the ball on Z by default.
    /// </summary>
    static string Shoot(float z = -1.5f) => Play(Aim(0, z), "hold", "wait 0.1", "release");

    static string IntoHole()
    {
        // Placing the ball on the hole's centre makes its 0.5 trigger overlap on the next frame.
        Ball.transform.position = GameObject.Find("HoleParent(Clone)").transform.position;
        return Play("wait 0.04");
    }

    [Fact]
    public void MusicPlaysRandomTracksOneAfterAnotherAndSurvivesTheLevel()
    {
        Program.Start(1, false);
        var player = GameObject.FindGameObjectWithTag("Music");
        // Start alone loads Menu, where exactly one track sound is expected, at volume 0.1.
        var first = AudioSource.played.Single();
        AudioSource.played.Clear();
        Assert.StartsWith("Track", first.clip.name);
        Assert.Equal(0.1f, first.volume);
        // No new track before the current one ends, then one within 1.1 s more.
        Assert.DoesNotContain("Track", Play($"wait {first.clip.length - 1}"));
        Assert.Matches(@"sounds: Track\d@0.1$", Play("wait 1.1"));
        Play("click Restart", "wait 0.1");
        Assert.Equal("Level", Engine.sceneName);
        // The same music object must survive the load of Level.
        Assert.Same(player, GameObject.FindGameObjectWithTag("Music"));
    }

    [Fact]
    public void PlayBuildsARoomInsideItsBoxes()
    {
        Level();
        Assert.Contains("| Score: 0 |", Play("wait 0.02"));
        // Obstacles lie inside the -4..4 bounds of Program.Level and are turned differently.
        Assert.InRange(Obstacles.Length, 3, 5);
        Assert.All(Obstacles, o => { Assert.InRange(o.transform.position.x, -4, 4); Assert.InRange(o.transform.position.z, -4, 4); });
        Assert.True(Obstacles.Select(o => o.transform.forward.x).Distinct().Count() > 1);
        var hole = GameObject.Find("HoleParent(Clone)").transform.position;
        Assert.InRange(hole.x, -3, 3);
        Assert.InRange(hole.z, 6, 8);
        Assert.InRange(Ball.transform.position.x, -3, 3);
        Assert.InRange(Ball.transform.position.z, -8, -7);
        Assert.Equal(1, Count("CornerGroup"));
        Assert.Equal("(0.00, 0.00, 0.00)", Engine.scene.Single(g => g.name.StartsWith("CornerGroup")).transform.position.ToString());
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void PointerMovesTheMousePositionObject(bool touch)
    {
        Level(1, touch);
        Play("mouse 1.5 -2.5");
        // The same command moves the object to world (1.5, 0, -2.5) in both mouse and touch mode.
        Assert.Equal("(1.50, 0.00, -2.50)", GameObject.Find("mousePosition").transform.position.ToString());
    }

    [Fact]
    public void HoldingFacesThePointerAndChargesUpToTheCap()
    {
        Level();
        // The offset (0.45, 0.6) has length 0.75, so the expected facing is (0.45/0.75, 0.6/0.75)
        // = (0.6, 0.8).
        var line = Play(Aim(0.45f, 0.6f), "hold", "wait 0.1");
        Assert.Contains("power 37% |", line);
        Assert.Contains("shown: Arrow", line);
        Assert.Equal(0.6f, Ball.transform.forward.x, 3);
        Assert.Equal(0.8f, Ball.transform.forward.z, 3);
        // Aiming straight left gives forward x of -1, and the power stops at 100%.
        Assert.Contains("power 100% |", Play(Aim(-3, 0), "wait 0.1"));
        Assert.Equal(-1f, Ball.transform.forward.x, 3);
    }

    [Fact]
    public void ReleaseShootsForwardWithAThirdOfThePower()
    {
        Level();
        var line = Shoot();
        var velocity = Ball.GetComponent<Rigidbody>().velocity;
        Assert.Equal(0, velocity.x, 3);
        Assert.Equal(-25f, velocity.z, 3);
        Assert.Contains("BallHit@2", line);
        Assert.Contains("FastForward", line);
        // A shot starts the timeout coroutine.
        Assert.NotNull(Controller.timeoutCoroutine);
    }

    [Fact]
    public void StoppingFastForwardAndTimeoutEachTakeALifeAndTheThirdLoses()
    {
        Level();
        var start = Ball.transform.position.ToString();
        Shoot(-0.04f);
        // A nearly powerless shot times out within 18 s: one heart lost, Fail played, ball back at
        // its start.
        var line = Play("wait 18");
        Assert.Contains("hearts lostHeart Heart Heart", line);
        Assert.Contains("sounds: Fail@1", line);
        Assert.Equal("lostHeart", GameObject.Find("Heart1").GetComponent<Image>().sprite.name);
        Assert.Equal(start, Ball.transform.position.ToString());
        Shoot();
        // Fast-forward during a shot also costs a heart.
        Assert.Contains("hearts lostHeart lostHeart Heart", Play("click FastForward"));
        Assert.Equal(start, Ball.transform.position.ToString());
        Shoot();
        // The third shot keeps its heart at 19.9 s and loses it within 0.2 s more; the ball is
        // gone and LoseByShot follows.
        Assert.Contains("hearts lostHeart lostHeart Heart", Play("wait 19.9"));
        line = Play("wait 0.2");
        Assert.Contains("Level | Score: 0 | power 0% | hearts lostHeart lostHeart lostHeart | ball - |", line);
        Assert.StartsWith("LoseByShot", Play("wait 0.5"));
    }

    [Fact]
    public void APitTakesOneLifePerFall()
    {
        Level();
        var pit = GameObject.Find("GameStarter").GetComponent<StartGame>().obstacles.Single(o => o.tag == "BottomlessPitParent");
        var spot = new Vector3(0, 0, -5.5f);
        Object.Instantiate(pit, spot, Quaternion.Euler(0, 0, 0));
        // Two overlapping pits at one spot must still take a single heart per fall.
        Object.Instantiate(pit, spot, Quaternion.Euler(0, 0, 0));
        Ball.transform.position = spot;
        Assert.Contains("hearts lostHeart Heart Heart", Play("wait 0.1"));
        // After a new shot, the next fall takes the second heart.
        Shoot();
        Ball.transform.position = spot;
        Assert.Contains("hearts lostHeart lostHeart Heart", Play("wait 0.1"));
    }

    [Fact]
    public void AShotBallHittingAWallPlaysTheWallSound()
    {
        Level();
        // Aiming at the corner wall at (5, -9) sends the ball into it; the wall sound plays at
        // volume 5.
        Assert.Contains("WallHit@5", Play("mouse 5 -9", "hold", "wait 0.1", "release", "wait 1"));
    }

    [Fact]
    public void ABoostPanelGrowsAndPushesTheBallAlongItsNegativeX()
    {
        Level(7);
        var panel = GameObject.FindGameObjectWithTag("BoostPanel").transform;
        // The panel has grown slightly on X and Z while Y stays 2.
        Assert.InRange(panel.localScale.x, 1.001f, 1.01f);
        Assert.InRange(panel.localScale.z, 1.001f, 1.01f);
        Assert.Equal(2, panel.localScale.y, 5);
        Shoot();
        var body = Ball.GetComponent<Rigidbody>();
        Ball.transform.position = panel.position;
        body.velocity = new Vector3(0, 0, 0);
        Play("wait 0.02");
        // One frame with the ball at rest on the panel leaves a velocity of -0.04 times the
        // panel's right vector.
        Assert.Equal(-0.04f * panel.right.x, body.velocity.x, 4);
        Assert.Equal(-0.04f * panel.right.z, body.velocity.z, 4);
    }

    [Fact]
    public void TheHoleScoresAndRebuildsTheRoomOnceAndTheFirstHelperFades()
    {
        Level();
        Play("wait 3.5");
        // After 3.5 s the helper is partly faded, alpha between 0.5 and 0.99, and gone after 10 s
        // more.
        Assert.InRange(GameObject.Find("HoleHelper").GetComponent<SpriteRenderer>().material.color.a, 0.5f, 0.99f);
        Assert.DoesNotContain("HoleHelper", Play("wait 10"));
        var hole = GameObject.Find("HoleParent(Clone)").GetComponent<HoleController>();
        var ball = Ball.GetComponent<Collider>();
        var line = IntoHole();
        // Holing with all three hearts scores 3.
        Assert.Contains("| Score: 3 |", line);
        Assert.Contains("BallInHole@1", line);
        // Calling the old hole's trigger again, by reflection since it is not public, must not
        // score twice or build a second room.
        typeof(HoleController).GetMethod("OnTriggerEnter", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(hole, new object[] { ball });
        line = Play("wait 0.04");
        Assert.Contains("| Score: 3 |", line);
        Assert.DoesNotContain("HoleHelper", line);
        Assert.NotSame(hole.gameObject, GameObject.Find("HoleParent(Clone)"));
        // The new room has exactly one hole, one ball and one corner group.
        Assert.Equal(1, Count("HoleParent"));
        Assert.Equal(1, Count("BallParent"));
        Assert.Equal(1, Count("CornerGroup"));
        Assert.InRange(Obstacles.Length, 3, 5);
    }

    [Fact]
    public void TheHoleScoresTwoWithTwoHeartsAndOneWithOne()
    {
        Level();
        Shoot();
        Play("click FastForward");
        // One heart lost, so the hole scores 2; then two lost, and the next hole adds 1, giving 3.
        Assert.Contains("| Score: 2 |", IntoHole());
        Shoot();
        Play("click FastForward");
        Shoot();
        Play("click FastForward");
        Assert.Contains("| Score: 3 |", IntoHole());
    }

    [Fact]
    public void PauseStopsTimeAndShotsUntilHalfASecondAfterUnpause()
    {
        Level();
        var start = Ball.transform.position.ToString();
        Play(Aim(0, -1.5f), "hold", "wait 0.1");
        Assert.Contains("PausePanel", Play("click Pause"));
        Assert.Equal(0, Time.timeScale);
        // Releasing while paused fires nothing.
        Assert.DoesNotContain("BallHit", Play("release", "wait 1"));
        Assert.DoesNotContain("PausePanel", Play("click Unpause"));
        Assert.Equal(1, Time.timeScale);
        // A shot right after unpausing is ignored and the ball stays put; after 0.5 s more a shot
        // fires.
        Assert.DoesNotContain("BallHit", Shoot());
        Assert.Equal(start, Ball.transform.position.ToString());
        Play("wait 0.5");
        Assert.Contains("BallHit", Shoot());
    }

    [Fact]
    public void RestartMenuAndQuit()
    {
        Level();
        IntoHole();
        Play("click Pause", "click Restart");
        // Restarting from pause rebuilds Level with score 0 and time running.
        Assert.StartsWith("Level | Score: 0 |", Play("wait 0.04"));
        Assert.Equal(1, Time.timeScale);
        var player = GameObject.FindGameObjectWithTag("Music");
        Assert.StartsWith("Menu", Play("click Pause", "click Menu"));
        Assert.Equal(1, Time.timeScale);
        // Going to Menu builds a new music player in place of the old one, so only one exists.
        Assert.NotSame(player, GameObject.FindGameObjectsWithTag("Music").Single());
        Play("click Restart", "wait 0.04", "click Pause", "click Quit");
        // Quit is expected to leave Menu loaded, time running and one music player.
        Assert.Equal("Menu", Engine.sceneName);
        Assert.Equal(1, Time.timeScale);
        Assert.Single(GameObject.FindGameObjectsWithTag("Music"));
    }
}
