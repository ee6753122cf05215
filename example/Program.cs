// The start: does the engine's part that the editor's scenes, the prefabs and the player's hands do.
// It builds the prefabs once, registers a builder for each scene that the scripts load by name, loads
// Menu, and plays one typed command a line. Clips, sprites and the helper are blank placeholders.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public static class Program
{
    /// <summary>
    /// Set from the "touch" argument; when on, mouse commands move touch 0 instead of the mouse,
    /// and the level's mouse script has mouse controls switched off.
    /// </summary>
    static bool touch;
    static UI ui; // the loaded scene's one UI, which every click of that scene reaches
    /// <summary>
    /// Built once in Start and taken out of the scene, then handed to every new Level's StartGame,
    /// so all rooms copy the same prefabs.
    /// </summary>
    static GameObject[] obstacles, cornerGroups;
    static GameObject ballPrefab, holePrefab;

    public static void Main(string[] args)
    {
        // The seed is the first argument that parses as an int, else the tick count; for example,
        // arguments "7 touch" give seed 7 in touch mode.
        Start(args.Where(a => int.TryParse(a, out _)).Select(int.Parse).FirstOrDefault(Environment.TickCount), args.Contains("touch"));
        Console.WriteLine(Status());
        for (string line; (line = Console.ReadLine()) != null;) Console.WriteLine(Run(line));
    }

    public static void Start(int seed, bool touchMode)
    {
        // Reset comes first because it empties the scene, the queues and the input; seeding before
        // anything is played lets the same seed and commands replay the same random draws.
        Engine.Reset();
        UnityEngine.Random.InitState(seed);
        touch = touchMode;
        obstacles = new[]
        {
            Obstacle("BoostPanelParent", "BoostPanel", "BoostPanel", 1, true),
            Obstacle("ThinWallParent", "ThinWall", "Wall", 0.5f, false),
            Obstacle("BottomlessPitParent", "BottomlessPit", "BottomlessPit", 0.75f, true),
        };
        cornerGroups = new[] { CornerGroup("CornerGroupA", 1), CornerGroup("CornerGroupB", 1.5f) };
        ballPrefab = BallPrefab();
        holePrefab = HolePrefab();
        // LoadScene only records the name; the builder runs at the end of the next Engine.Frame,
        // after the old scene's unkept root objects are removed.
        Engine.builders["Menu"] = () => { MusicPlayer(); Buttons("Restart"); };
        Engine.builders["Level"] = Level;
        Engine.builders["LoseByShot"] = () => Buttons("Restart", "Menu");
        SceneManager.LoadScene("Menu");
        // The first frame builds Menu and the second runs Start on Menu's scripts, so Menu is live
        // when Start returns.
        Engine.Frame();
        Engine.Frame();
    }

    /// <summary>
    /// Every object is created inside the scene; the position is set after the parent, so x and z
    /// are world coordinates and y is always 0.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, float x = 0, float z = 0, string tag = "Untagged", bool active = true)
    {
        var g = new GameObject(name) { tag = tag };
        g.transform.parent = parent?.transform;
        g.transform.position = new Vector3(x, 0, z);
        g.SetActive(active);
        return g;
    }

    static Collider Circle(GameObject g, float radius, bool trigger = false)
    {
        var c = g.AddComponent<Collider>();
        c.radius = radius;
        c.isTrigger = trigger;
        return c;
    }

    static AudioClip Clip(string name, float length = 1) => new() { name = name, length = length };

    static GameObject Obstacle(string parentName, string childName, string childTag, float radius, bool trigger)
    {
        // The root is tagged with its own name, which is how the tests find placed obstacles; only
        // the child holds the collider.
        var root = Make(parentName, tag: parentName);
        var child = Circle(Make(childName, root, tag: childTag), radius, trigger).gameObject;
        // Walls and pits are bare colliders told apart by their tags.
        if (childTag == "BoostPanel") child.AddComponent<BoostPanel>();
        return Engine.Prefab(root);
    }

    // Four walls that cover the room's corners.
    static GameObject CornerGroup(string name, float radius)
    {
        var root = Make(name);
        // Solid circles tagged Wall at x ±5 and z ±9, so a moving ball bounces off them.
        foreach (var (x, z) in new[] { (-5, -9), (5, -9), (-5, 9), (5, 9) }) Circle(Make("Corner", root, x, z, "Wall"), radius);
        return Engine.Prefab(root);
    }

    static GameObject BallPrefab()
    {
        var root = Make("BallParent");
        var ball = Make("Ball", root, tag: "Ball");
        // With the loop's 0.02 s frames, drag 0.25 keeps 1 - 0.25 × 0.02 = 0.995 of the speed each
        // frame.
        ball.AddComponent<Rigidbody>().drag = 0.25f;
        Circle(ball, 0.25f);
        var source = ball.AddComponent<AudioSource>();
        var controller = ball.AddComponent<BallController>();
        controller.arrow = Make("Arrow", ball, active: false);
        // The button hangs from the root, not the ball, and its name matches a UI method, which
        // "click FastForward" needs.
        controller.FFButton = Make("FastForward", root);
        controller.ballHitSource = controller.wallHitSource = controller.failSource = source;
        controller.ballHit = Clip("BallHit");
        controller.wallHit = Clip("WallHit");
        controller.fail = Clip("Fail");
        controller.fullHeart = new Sprite { name = "fullHeart" };
        controller.lostHeart = new Sprite { name = "lostHeart" };
        return Engine.Prefab(root);
    }

    static GameObject HolePrefab()
    {
        var root = Make("HoleParent");
        root.AddComponent<AudioSource>();
        Circle(root, 0.5f, true);
        var hole = root.AddComponent<HoleController>();
        hole.ballInHole = Clip("BallInHole");
        // One unit below the hole on Z, hidden at first.
        hole.holeHelper = Make("HoleHelper", root, 0, -1, active: false);
        hole.holeHelper.AddComponent<SpriteRenderer>();
        return Engine.Prefab(root);
    }

    static void MusicPlayer()
    {
        var player = Make("MusicPlayer", tag: "Music");
        player.AddComponent<AudioSource>();
        // Clip lengths decide how long the source counts as playing: 30, 40 and 50 seconds here.
        player.AddComponent<Music>().tracks = new[] { Clip("Track1", 30), Clip("Track2", 40), Clip("Track3", 50) };
    }

    static void Buttons(params string[] names)
    {
        // Each button is an active object whose name must equal a public UI method, since a click
        // checks both.
        foreach (var name in names) Make(name);
        // Replaces the previous scene's UI, so clicks reach this scene's one.
        ui = Make("UI").AddComponent<UI>();
    }

    // The room spans X -5..5 and Z -9..9: the ball starts near the bottom, the hole near the top.
    static void Level()
    {
        var start = Make("GameStarter").AddComponent<StartGame>();
        start.ballUpperSpawn = Make("BallUpperSpawn", x: 3, z: -7);
        start.ballLowerSpawn = Make("BallLowerSpawn", x: -3, z: -8);
        start.holeUpperSpawn = Make("HoleUpperSpawn", x: 3, z: 8);
        start.holeLowerSpawn = Make("HoleLowerSpawn", x: -3, z: 6);
        start.upperSpawnBound = Make("UpperSpawnBound", x: 4, z: 4);
        start.lowerSpawnBound = Make("LowerSpawnBound", x: -4, z: -4);
        start.center = Make("Center");
        start.obstacles = obstacles;
        start.cornerGroups = cornerGroups;
        start.ball = ballPrefab;
        start.hole = holePrefab;
        Make("mousePosition").AddComponent<GetMousePosition>().activateMouseControlls = !touch;
        Make("ShotPowerText").AddComponent<Text>();
        // Three hearts tagged Heart; Status reports each by its tag, not its sprite.
        for (int i = 1; i <= 3; i++) Make("Heart" + i, tag: "Heart").AddComponent<Image>();
        start.Heart1 = GameObject.Find("Heart1");
        start.Heart2 = GameObject.Find("Heart2");
        var panel = Make("PausePanel", active: false);
        // These buttons are children of the hidden panel, so clicking them fails until the panel
        // shows.
        foreach (var name in new[] { "Unpause", "Restart", "Menu", "Quit" }) Make(name, panel);
        Make("Pause");
        var score = Make("ScoreText", tag: "scoreHolder");
        score.AddComponent<Text>();
        // Level makes no Buttons call, so its UI, on the score object, is stored here as the
        // target of clicks.
        start.UIcontroller = ui = score.AddComponent<UI>();
        ui.pausePanel = panel;
    }

    /// <summary>Plays one typed command, runs at least one frame and answers with the status line.</summary>
    public static string Run(string line)
    {
        // Empty entries are dropped, so a blank line has no first word and gets the help text.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Invariant culture, so a decimal always uses a dot; a missing word raises
        // IndexOutOfRangeException, caught below.
        float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
        string look = "";
        int frames = 1;
        try
        {
            switch (words.FirstOrDefault())
            {
                // The two numbers go to touch 0, whose screen y the camera maps to world z.
                case "mouse" when touch: Input.touches[0].position = new Vector2(Number(1), Number(2)); break;
                case "mouse": Input.mousePosition = new Vector3(Number(1), Number(2), 0); break;
                case "hold": Input.mouseButtons[0] = true; break;
                case "release": Input.mouseButtons[0] = false; break;
                // Seconds become 0.02 s frames, at least one: wait 0.1 gives 5 frames, while wait
                // 0.01 rounds to 0 and still runs 1.
                case "wait": frames = Math.Max(1, (int)Math.Round(Number(1) / 0.02)); break;
                case "click":
                    // Only public instance methods declared on UI itself count, and an active
                    // object of that name must exist, so hidden buttons can't be clicked.
                    var method = typeof(UI).GetMethod(words[1], BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                    if (method == null || GameObject.Find(words[1]) == null) return $"no button {words[1]} is shown";
                    method.Invoke(ui, null);
                    break;
                case "look":
                    // The listing shows the state before this command's frame runs; the status
                    // line shows it after.
                    look = string.Concat(Engine.scene.Where(g => g.activeInHierarchy).Select(g => $"  {g.name} {g.transform.position}\n"));
                    break;
                default: return "commands: mouse X Z, hold, release, wait S, click NAME, look";
            }
            // Every command, look and mouse included, advances at least one frame.
            for (int i = 0; i < frames; i++) Engine.Frame();
        }
        catch (Exception e) when (e is FormatException or IndexOutOfRangeException or TargetInvocationException)
        {
            // A failure inside a UI method arrives wrapped, so its inner message is shown.
            return "could not do that: " + (e.InnerException ?? e).Message;
        }
        return look + Status();
    }

    public static string Status()
    {
        // Gives "-" when the object is missing or inactive.
        string Text(string name) => GameObject.Find(name)?.GetComponent<Text>().text ?? "-";
        var hearts = Enumerable.Range(1, 3).Select(i => GameObject.Find("Heart" + i)?.tag ?? "-");
        var shown = new[] { "Arrow", "FastForward", "PausePanel", "HoleHelper" }.Where(n => GameObject.Find(n) != null);
        // Read and then cleared, so each status line lists only sounds since the previous one, as
        // name@volume.
        var sounds = AudioSource.played.Select(p => FormattableString.Invariant($"{p.clip.name}@{p.volume}")).ToList();
        AudioSource.played.Clear();
        return $"{Engine.sceneName} | {Text("ScoreText")} | power {Text("ShotPowerText")} | hearts {string.Join(" ", hearts)}"
            + $" | ball {GameObject.Find("Ball")?.transform.position.ToString() ?? "-"} | shown: {string.Join(" ", shown)} | sounds: {string.Join(" ", sounds)}";
    }
}
