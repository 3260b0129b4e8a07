/*
 * Boards a full game into the Sol system and then drives it through text commands to check the
 * world it builds, flying, chat, scanner targeting and the radar. Every test opens a KeptMap
 * before its Game, so the game is disposed first and the galaxy map file and static map are put
 * back last. Calls hooks the server's ServerManager to record each ServerRpc with its game time,
 * and Got, Near, AngleOf and AngleGap turn those records and positions into assertions. Time only
 * moves through Frames, Until or wait commands, which is what lets the tests show that some server
 * calls come from the frame loop.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using FishNet.Managing.Server;
using GlobalData;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs 4 to 8: entering Sol as "Test Pilot", flying, chat, targeting and the radar.</summary>
public class Jobs04To08SpaceTests
{
    /// <summary>
    /// Static is included so the same flags read both static fields (the map, its file name) and
    /// instance fields (the server's manager and start time).
    /// </summary>
    const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

    /// <summary>Boarding saves the galaxy map to its real file: this keeps whatever was there (as RuleTestsLanguageAndMap does).</summary>
    sealed class KeptMap : IDisposable
    {
        /// <summary>
        /// The cached map is read when KeptMap is built and written back on Dispose, so whatever
        /// the test loaded does not leak to the next one.
        /// </summary>
        static readonly FieldInfo MapField = typeof(GalaxyMap).GetField("map", Private);
        readonly string file = (string)typeof(GalaxyMap).GetField("AstralMap", Private).GetValue(null);
        readonly object map = MapField.GetValue(null);
        readonly byte[] saved;
        readonly bool folderExisted;

        public KeptMap()
        {
            folderExisted = Directory.Exists(Path.GetDirectoryName(file));
            // The old file is read into memory and removed, so boarding writes into an empty place
            // and the test's read-back shows what this game saved.
            if (File.Exists(file)) { saved = File.ReadAllBytes(file); File.Delete(file); }
        }

        public void Dispose()
        {
            MapField.SetValue(null, map);
            // With no earlier file, the one boarding wrote is deleted instead of restored.
            if (saved != null) File.WriteAllBytes(file, saved);
            else if (File.Exists(file)) File.Delete(file);
            string folder = Path.GetDirectoryName(file);
            // The folder goes only if this test created it and it is now empty, leaving any other
            // files in it alone.
            if (!folderExisted && Directory.Exists(folder) && !Directory.EnumerateFileSystemEntries(folder).Any()) Directory.Delete(folder);
        }
    }

    /// <summary>Every ServerRpc the server stand-in receives from now on: method, arguments, arrival.</summary>
    static ConcurrentQueue<(string method, object[] args, float at)> Calls(Game game)
    {
        // A concurrent queue because the handler may be called off the test thread while the test
        // enumerates the calls.
        var calls = new ConcurrentQueue<(string, object[], float)>();
        var manager = (ServerManager)typeof(GameServer.Server).GetField("server", Private).GetValue(game.Server);
        // Time.time is game time, so the gaps between arrivals measure frames run, not wall-clock
        // waits.
        manager.OnServerRpc += (conn, type, method, args) => calls.Enqueue((method, args, Time.time));
        return calls;
    }

    static bool Got(ConcurrentQueue<(string method, object[] args, float at)> calls, string method, params object[] args)
        => calls.Any(c => c.method == method && (args.Length == 0 || c.args.Take(args.Length).SequenceEqual(args)));

    static void Near(Vector2 expected, Vector2 actual, float tolerance = 0.01f)
        => Assert.True(Vector2.Distance(expected, actual) <= tolerance, $"expected {expected}, got {actual}");

    static float AngleOf(Transform body, Transform centre)
        => Mathf.Atan2(body.position.y - centre.position.y, body.position.x - centre.position.x);

    /// <summary>
    /// Goes through degrees so DeltaAngle wraps the difference: 6.2 and 0.05 rad (355.2° and 2.9°)
    /// give a gap of 7.6°, about 0.13 rad, not 6.15.
    /// </summary>
    static float AngleGap(float a, float b) => Mathf.Abs(Mathf.DeltaAngle(a * Mathf.Rad2Deg, b * Mathf.Rad2Deg)) * Mathf.Deg2Rad;

    [Fact]
    public void Job04_BoardingBuildsSolWithOrbitsFromServerTimeRadarNebulaMapChatAndAnEnginedShip()
    {
        using var kept = new KeptMap();
        using var game = new Game();
        var log = new ConcurrentQueue<string>();
        // Log lines are collected for the particle-system check near the end of the test.
        Application.logMessageReceived += (text, stack, type) => log.Enqueue(text);
        // The server has been up an hour: the orbits must be placed for that time, not at their start angles.
        typeof(GameServer.Server).GetField("startTime", Private).SetValue(game.Server, DateTime.UtcNow.AddHours(-1));
        var player = game.Board();

        var sol = game.Object("Sol");
        Assert.Equal(new[] { "Ares", "Luna", "Sol", "Sol Sentinel", "Sol Station", "Terra", "Vega Gate" },
            sol.GetComponentsInChildren<ObjectParent>().Select(o => o.objectName).OrderBy(n => n));
        var ship = game.Object("Test Pilot").GetComponent<StarShipObject>();
        Assert.Same(player.PlayerShip, ship);
        // The ship's ObjectID is 1001, the player id the chat and scanner tests later refer to.
        Assert.Equal(1001, ship.ObjectID);
        Assert.Equal("Test Pilot", player.character.owner_name);
        // The server writes the skills with the game's own ToPacket; they arrive whole.
        Assert.Equal(2, player.character.skillsScript.GetSkill(SkillTypes.Piloting));
        Assert.Equal(1, player.character.skillsScript.GetSkill(SkillTypes.Weaponry));
        // Start layout: the ship at (0, -55) between the station at (0, -60) and the gate at (30,
        // -60); the radar test measures its offsets from these positions.
        Near(new Vector2(0, -55), ship.transform.position);
        Near(new Vector2(30, -60), game.Object("Sol/Vega Gate").transform.position);
        var stations = sol.GetComponentsInChildren<DynamicObject>().ToDictionary(o => o.objectName);
        Near(new Vector2(0, -60), stations["Sol Station"].transform.position);
        Near(new Vector2(-30, -60), stations["Sol Sentinel"].transform.position);

        Assert.Equal(game.Server.StartTime, game.Find<SystemGenerator>().ServerStartTime);
        double seconds = (DateTime.UtcNow - game.Server.StartTime).TotalSeconds;
        Transform star = game.Object("Sol/Sol").transform, terra = game.Object("Sol/Terra").transform;
        Transform luna = game.Object("Sol/Luna").transform;
        // Expected angle is seconds × 0.010 rad wrapped to one turn: 3600 s gives 36 rad, and 36 −
        // 5 × 2π ≈ 4.58 rad.
        Assert.True(AngleGap((float)(seconds * 0.010 % (2 * Math.PI)), AngleOf(terra, star)) < 0.05f);
        Assert.True(AngleGap((float)((seconds * 0.006 + 2) % (2 * Math.PI)), AngleOf(game.Object("Sol/Ares").transform, star)) < 0.05f);
        // Luna's angle is taken around Terra, which itself moves, and gets the loosest tolerance
        // of the three.
        Assert.True(AngleGap((float)((seconds * 0.040 + 1) % (2 * Math.PI)), AngleOf(luna, terra)) < 0.2f);
        Assert.Equal(20f, Vector2.Distance(terra.position, star.position), 2);
        Assert.Equal(4f, Vector2.Distance(luna.position, terra.position), 2);

        var screen = game.Object("GameUI/Radar/Window/Screen").transform;
        // Seven blips once the radar has been filled after boarding.
        Assert.Equal(7, screen.Cast<Transform>().Count(t => t.name == "Blip"));
        Assert.Same(ship.gameObject, screen.GetComponent<RadarController>().playerShip);

        var grid = game.Find<NebulaGrid>();
        // The nebula grid takes these offset, colour and scale values from the system that was
        // entered.
        Assert.Equal(new Vector2(1200, -3400), grid._SysShaderOffset);
        Assert.Equal(new Color(0.4f, 0.3f, 0.6f, 1), grid._Color);
        Assert.Equal(0.2f, grid._VorScale);

        Assert.Equal("Sol", GalaxyMap.GetGalaxy(0)[1].Name);
        // GetMap reloads from the file, so the second read of index 1 shows that boarding saved
        // Sol there.
        GalaxyMap.GetMap();   // saved: read back from the file
        Assert.Equal("Sol", GalaxyMap.GetGalaxy(0)[1].Name);

        Assert.True(game.Object("GameUI/Chat").activeInHierarchy);

        var engine = ship.GetComponent<ParticleSystem>();
        Assert.NotNull(ship.GetComponent<ParticleManager>());
        Assert.True(engine.isPlaying);
        Assert.Equal(1f, engine.main.startLifetime.constant);
        Assert.Equal(2f, engine.trails.widthOverTrail.constant);   // the engine entry 0, not the weapon one
        Assert.DoesNotContain(log, line => line.Contains("not found in particle system"));

        // A planet whose orbit parent never comes waits in the queue without holding up the frames or the objects after it.
        var generator = game.Find<SystemGenerator>();
        // Parent 999 never arrives, while Rogue's parent of -1 lets it be placed at once even
        // though it is queued after the orphan.
        generator.EnqueueObject(ObjectTypes.Planet, new PlanetObjectPacket { name = "Orphan", objectID = 900, objectOrbitParent = 999 }.ToByteArray());
        generator.EnqueueObject(ObjectTypes.Planet, new PlanetObjectPacket { name = "Rogue", objectID = 901, objectOrbitParent = -1, objectScale = 1 }.ToByteArray());
        // Frames run on a task with a ten-second limit, so a spawn loop stuck on the orphan fails
        // the test instead of hanging the run.
        Assert.True(System.Threading.Tasks.Task.Run(() => game.Frames(3)).Wait(TimeSpan.FromSeconds(10)), "the spawning queue never empties");
        Assert.NotNull(game.Object("Sol/Rogue"));
        Assert.Null(game.Object("Sol/Orphan"));
    }

    [Fact]
    public void Job05_KeysFlyTheShipAndReachTheServerCameraFollowsScrollZoomsPositionGoesOutAndFocusLossClearsKeys()
    {
        using var kept = new KeptMap();
        using var game = new Game();
        var player = game.Board();
        var calls = Calls(game);
        var ship = player.PlayerShip;
        var cam = Camera.main;

        game.Do("hold W");
        Assert.True(ship.Accelerating);
        game.Frames(30);
        game.Do("release W");
        Assert.False(ship.Accelerating);
        // Thirty frames of thrust from rest give upward velocity with no sideways part, so the
        // ship starts facing up.
        Assert.True(ship.GetVelocity().y > 1 && Mathf.Abs(ship.GetVelocity().x) < 1e-3f, ship.GetVelocity().ToString());
        // It started at y = -55, so it has moved forward under that thrust.
        Assert.True(ship.transform.position.y > -54.5f);
        game.Do("hold A");
        Assert.True(ship.Left);
        game.Frames(10);
        game.Do("release A");
        Assert.False(ship.Left);
        float heading = ship.trueRotation;
        // Ten frames of A turn the heading to somewhere between 10° and 180°.
        Assert.True(heading > 10 && heading < 180, heading.ToString());
        game.Do("hold D");
        Assert.True(ship.NegativeLeft);
        game.Frames(5);
        game.Do("release D");
        Assert.True(ship.trueRotation < heading);
        game.Do("hold S");
        Assert.True(ship.Braking);
        game.Frames(60);
        game.Do("release S");
        // Sixty frames of braking bring the velocity to exactly zero, not just near it.
        Assert.Equal(Vector2.zero, ship.GetVelocity());
        game.Do("key Space");
        game.Frames(2);
        // Ten calls in all: each held key sends a press and a release, and the single Space key
        // sends both.
        Assert.True(game.Until(() => calls.Count(c => c.method == "UserKeyToServer") == 10));
        // The queue keeps arrival order, so this also checks that the calls reached the server in
        // the order the keys were used.
        Assert.Equal(new[] { "W True", "W False", "A True", "A False", "D True", "D False", "S True", "S False", "Space True", "Space False" },
            calls.Where(c => c.method == "UserKeyToServer").Select(c => c.args[0] + " " + c.args[1]));

        // The camera snapped onto the ship when it arrived and eases after it since.
        Assert.Equal(-10f, cam.transform.position.z);
        // Between -54 and the ship's y: the camera has started after the ship but not yet reached
        // it.
        Assert.InRange(cam.transform.position.y, -54f, ship.transform.position.y);
        game.Frames(180);
        Near(ship.transform.position, cam.transform.position, 0.05f);

        game.Do("scroll 960 540 1");
        // The size goes from 5 to 3.5; the next two scrolls end at 2.5 and 8 rather than 3.5 − 7.5
        // and 2.5 + 13.5, so those act as its bounds.
        Assert.Equal(5 - 1.5f, cam.orthographicSize, 3);
        game.Do("scroll 960 540 5");
        Assert.Equal(2.5f, cam.orthographicSize, 3);
        game.Do("scroll 960 540 -9");
        Assert.Equal(8f, cam.orthographicSize, 3);

        // Every 0.5 s (game time) the position goes out.
        int before = calls.Count(c => c.method == "UpdatePosition");
        Assert.True(game.Until(() => calls.Count(c => c.method == "UpdatePosition") >= before + 2));
        var sends = calls.Where(c => c.method == "UpdatePosition").TakeLast(2).ToList();
        // Arrivals about 0.5 s of game time apart, with room for the frame step.
        Assert.InRange(sends[1].at - sends[0].at, 0.45, 0.75);
        var sent = (Vector2)sends[1].args[0];
        Near(ship.transform.position, sent, 0.01f);
        // They go out from the frame loop: none while no frame runs.
        System.Threading.Thread.Sleep(200);
        before = calls.Count(c => c.method == "UpdatePosition");
        System.Threading.Thread.Sleep(1200);
        // No frames ran during the 1.2 s sleep and the count is unchanged, so the sends are driven
        // only by frames.
        Assert.Equal(before, calls.Count(c => c.method == "UpdatePosition"));

        game.Do("hold W");
        game.Do("hold D");
        game.Do("focus off");
        // Focus loss clears both held keys locally, and the server is then told through
        // UserClearKeys.
        Assert.False(ship.Accelerating || ship.NegativeLeft);
        Assert.True(game.Until(() => Got(calls, "UserClearKeys")));
        // Focus is restored so the rest of the test takes input again.
        game.Do("focus on");

        // A ship update with another sprite swaps the sprite and keeps the packet's acceleration.
        var update = new StarShipObjectPacket
        {
            name = "Test Pilot", objectID = 1001, objectAcc = 1234, objectMaxVel = 10, objectAngularRot = 900, objectWeight = 100, spriteID = 3,
        };
        // A null connection is passed, as in the other direct calls to LoginCheck here.
        game.Find<LoginCheck>().UpdateUserSystemObject(null, update.ToByteArray(), ObjectTypes.StarShip);
        Assert.Equal(3, ship.SpriteId);
        // The sprite shown is entry 3 of the generator's ship sprites, the packet's spriteID.
        Assert.Same(game.Find<DynamicObjectGenerator>().shipSprites[3], ship.Renderer.sprite);
        Assert.Equal(1234f, ship.Acceleration);
    }

    [Fact]
    public void Job06_ReturnOpensAndSendsTheServersEchoShowsTabsSwitchViewAndColourAndAWhisperArrives()
    {
        using var kept = new KeptMap();
        using var game = new Game();
        var player = game.Board();
        var chat = game.Find<ChatBox>();
        const string log = "GameUI/Chat/Log/Text";

        game.Do("wait 1.5");   // the send cooldown counts from the game's start
        game.Do("key enter");
        // Return moves the player into the chat state so keys type into the box instead of flying.
        Assert.Equal(PlayerState.ChatBox, player.GetPlayerState());
        game.Do("type GameUI/Chat/Input hello Sol");
        game.Do("key enter");
        Assert.False(chat.isTyping);
        Assert.Null(EventSystem.current.currentSelectedGameObject);
        Assert.Equal(PlayerState.OpenSpace, player.GetPlayerState());
        // A sent message empties the field, deselects it and hands control back to open space.
        Assert.Equal("", chat.chatInputField.text);
        // The line shows only once the server's echo comes back, hence the wait; grey is the
        // System view's colour.
        Assert.True(game.Until(() => game.Text(log) == "Test Pilot: hello Sol"));
        Assert.Equal(Color.grey, chat.chatLogText.color);

        game.Do("click GameUI/Chat/Tabs/Global");
        // The Global view starts empty and is drawn in green.
        Assert.Equal("", game.Text(log));
        Assert.Equal(Color.green, chat.chatLogText.color);
        // The selected tab is light grey and the unselected one dark, so a click moves the
        // highlight.
        Assert.Equal(new Color(208 / 255f, 204 / 255f, 208 / 255f), game.Object("GameUI/Chat/Tabs/Global").GetComponent<Image>().color);
        Assert.Equal(new Color(16 / 255f, 11 / 255f, 0), game.Object("GameUI/Chat/Tabs/System").GetComponent<Image>().color);
        // Another 1.5 s so the second send is not inside the cooldown.
        game.Do("wait 1.5");
        game.Do("key enter");
        game.Do("type GameUI/Chat/Input hello galaxy");
        game.Do("key enter");
        Assert.True(game.Until(() => game.Text(log) == "Test Pilot: hello galaxy"));

        // A private message to player 1001 (this pilot) comes back through ClientTargetMessage.
        game.Do("call ConnectionManager LoginCheck.ClientToClientMessage psst 1001");
        game.Do("click GameUI/Chat/Tabs/System");
        // The private message is listed under the System tab, tagged "(private)" after the earlier
        // System line.
        Assert.True(game.Until(() => game.Text(log) == "Test Pilot: hello Sol\nTest Pilot (private): psst"));
        Assert.Equal(Color.grey, chat.chatLogText.color);
    }

    [Fact]
    public void Job07_AClickTargetsAndTheScannerFollowsTabAndItsMenuCycleResetClearsAndALostTargetIdles()
    {
        using var kept = new KeptMap();
        using var game = new Game();
        var player = game.Board();
        var calls = Calls(game);
        const string title = "GameUI/Scanner/Window/Handle/Title", distance = "GameUI/Scanner/Window/Info/Distance";
        game.Do("key O");

        game.Do("worldclick Terra");
        var terra = game.Object("Sol/Terra");
        Assert.Same(terra, player.targetedObject.gameObject);
        // One UserTargetObject call carries true and Terra's id 102.
        Assert.True(game.Until(() => Got(calls, "UserTargetObject", true, 102)));
        game.Frames(5);
        // Still one call after five more frames, so targeting is sent once and not repeated every
        // frame.
        Assert.Single(calls, c => c.method == "UserTargetObject");
        Assert.Equal("Scanner (Terra)", game.Text(title));
        float metres = Vector2.Distance(terra.transform.position, player.PlayerShip.transform.position);
        // The distance text ends in "m"; it is parsed with the invariant culture and matched to
        // one decimal place.
        Assert.Equal(metres, float.Parse(game.Text(distance).TrimEnd('m'), System.Globalization.CultureInfo.InvariantCulture), 1);
        Assert.True(game.Object("GameUI/Scanner/Window/View/Arrow").activeSelf);

        var seen = new List<string>();
        for (int i = 0; i < 6; i++)
        {
            game.Do("key Tab");
            seen.Add(game.Text(title));
        }
        // Sorted by id: statics 103-105, then the stations 106-107, then back to 101.
        Assert.Equal(new[] { "Scanner (Ares)", "Scanner (Luna)", "Scanner (Vega Gate)", "Scanner (Sol Station)", "Scanner (Sol Sentinel)", "Scanner (Sol)" }, seen);

        string Menu(string choice)
        {
            game.Do("rclick GameUI/Scanner/Window/Handle");
            game.Do($"click ContextMenu/Panel/{choice}");
            return game.Text(title);
        }
        // Next after Sol (101) goes to Terra (102), the start of the list.
        Assert.Equal("Scanner (Terra)", Menu("Next"));
        Assert.False(game.Object("ContextMenu/Panel").activeSelf);
        Assert.Equal("Scanner (Ares)", Menu("Next"));
        Assert.Equal("Scanner (Terra)", Menu("Previous"));
        Assert.Equal("Scanner (Sol)", Menu("Previous"));
        Assert.Equal("Scanner (Sol Sentinel)", Menu("Previous"));   // wraps past the player's ship (1001)
        // Taken before the reset so the old texture can be checked afterwards.
        var view = game.Find<ScannerController>().image.texture;
        game.Do("rclick GameUI/Scanner/Window/Handle");
        game.Do("click \"ContextMenu/Panel/Reset Target\"");
        Assert.Equal("Scanner Idle", game.Text(title));
        // The == operator is used here because Unity's equality reports a destroyed object as null
        // while the C# reference is still set.
        Assert.True(view == null);   // the target's render texture is destroyed
        Assert.Equal("...", game.Text(distance));
        Assert.False(game.Object("GameUI/Scanner/Window/View/Arrow").activeSelf);

        game.Do("worldclick Luna");
        Assert.Equal("Scanner (Luna)", game.Text(title));
        // Luna is 104; removing it while it is targeted returns the scanner to idle after a couple
        // of frames.
        game.Find<LoginCheck>().RemoveUserSystemStaticObject(null, 104);   // as the server would send it
        game.Frames(2);
        Assert.Equal("Scanner Idle", game.Text(title));
        Assert.Equal("...", game.Text(distance));
    }

    [Fact]
    public void Job08_PTogglesTheRadarBlipsShowByTypeDestroyedOnesGoAndItsMenuMinimizesAndCloses()
    {
        using var kept = new KeptMap();
        using var game = new Game();
        game.Board();
        var radar = game.Object("GameUI/Radar");
        game.Do("key P");
        Assert.True(radar.activeSelf);
        game.Do("key P");
        Assert.False(radar.activeSelf);
        // Three presses in all: shown, hidden, shown again, so the radar is open for the blip
        // checks.
        game.Do("key P");

        // Another pilot comes in, as the server announces one.
        var ann = new StarShipObjectPacket { name = "Ann", objectID = 1003, objectAcc = 1000, objectMaxVel = 10, objectWeight = 100, position = new Vector2(5, -55) };
        game.Find<LoginCheck>().SendUserSystemObject(null, ann.ToByteArray(), ObjectTypes.StarShip);
        game.Frames(2);
        var screen = game.Object("GameUI/Radar/Window/Screen").transform;
        List<Image> Blips() => screen.Cast<Transform>().Where(t => t.name == "Blip").Select(t => t.GetComponent<Image>()).ToList();
        // A blip of any other colour has no key here and makes the lookup throw, which fails the
        // test.
        var colours = new Dictionary<Color, string> { [Color.red] = "red", [Color.green] = "green", [Color.blue] = "blue", [Color.white] = "white" };
        // Eight blips with Ann's ship: the sorted names and colours list each type that is shown.
        Assert.Equal(new[] { "RadarDynamicObject white", "RadarShip blue", "RadarStaticObject white", "RadarStaticObject white",
            "RadarStaticObject white", "RadarStaticObject white", "RadarSystemObject red", "RadarWormhole green" },
            Blips().Select(b => b.sprite.name + " " + colours[b.color]).OrderBy(x => x));

        UnityEngine.Object.Destroy(game.Object("Sol/Terra"));   // as ClearSystem does, without unregistering
        game.Frames(2);
        // One blip fewer after two frames: the radar drops a blip whose object has been destroyed
        // even though nothing unregistered it.
        Assert.Equal(7, Blips().Count);

        game.Do("rclick GameUI/Radar/Window/Handle");
        game.Do("click ContextMenu/Panel/Minimize");
        // Minimize scales the window to zero and shows a separate Minimized panel; Restore sets
        // the scale back to one.
        Assert.Equal(Vector2.zero, (Vector2)game.Object("GameUI/Radar/Window").transform.localScale);
        Assert.True(game.Object("GameUI/Radar/Minimized").activeSelf);
        game.Do("click GameUI/Radar/Minimized/Restore");
        Assert.Equal(Vector2.one, (Vector2)game.Object("GameUI/Radar/Window").transform.localScale);
        game.Do("rclick GameUI/Radar/Window/Handle");
        game.Do("click ContextMenu/Panel/Close");
        Assert.False(radar.activeSelf);

        game.Do("call GameUI/Radar/Window/Screen RadarController.OnWarp");
        // OnWarp removes every blip.
        Assert.Empty(Blips());
    }

    [Fact]
    public void RadarRule_DirectEdgeLockedAndProjectionPlaceBlipsAndObjectsPast100UnitsAreHidden()
    {
        using var kept = new KeptMap();
        using var game = new Game();
        var ship = game.Board().PlayerShip;
        game.Do("key P");
        const string screenPath = "GameUI/Radar/Window/Screen";
        var screen = game.Object(screenPath).GetComponent<Image>();
        var blips = screen.transform.Cast<Transform>().Where(t => t.name == "Blip").Select(t => t.GetComponent<Image>()).ToList();
        Image star = blips.Single(b => b.color == Color.red), gate = blips.Single(b => b.color == Color.green);
        Image station = blips.Single(b => b.sprite.name == "RadarDynamicObject");
        // Scale from world units to the screen: 10 times the smaller of width/280 and height/300.
        float k = 10 * Mathf.Min(screen.rectTransform.rect.width / 280, screen.rectTransform.rect.height / 300);
        // The ship sits at (0, -55): Sol is 55 up, Vega Gate (30, -5) away, Sol Station 5 down.
        Vector2 edge = 14.9f * new Vector2(30, -5).normalized;
        // Each case lists the expected screen offsets for Sol, Vega Gate and Sol Station and the
        // player marker's y. EdgeLocked pulls Sol from 55 in to 14.9 and Vega Gate to the edge
        // point but leaves the station at -5. Projection keeps Sol at 55 but turns Vega Gate's
        // (30, -5) into (30, 0) and the station's (0, -5) into the origin, and moves the marker to
        // -5.
        foreach (var (mode, sol, vega, sta, centre) in new[]
        {
            ("Direct", new Vector2(0, 55), new Vector2(30, -5), new Vector2(0, -5), 0f),
            ("EdgeLocked", new Vector2(0, 14.9f), edge, new Vector2(0, -5), 0f),
            ("Projection", new Vector2(0, 55), new Vector2(30, 0), Vector2.zero, -5f),
        })
        {
            // The mode is set on the live controller and checked straight away.
            game.Do($"set {screenPath} RadarController.type {mode}");
            Near(k * sol, star.rectTransform.anchoredPosition, 0.05f);
            Near(k * vega, gate.rectTransform.anchoredPosition, 0.05f);
            Near(k * sta, station.rectTransform.anchoredPosition, 0.05f);
            Near(new Vector2(0, centre), game.Object(screenPath + "/Player").transform.localPosition);
            // The screen's background sprite is named after the mode.
            Assert.Equal("Radar" + mode, screen.sprite.name);
        }

        ship.transform.position = new Vector3(0, 45, -5);   // Sol Station is now 105 away, Sol 45
        game.Frames(1);
        // Past 100 units a blip is disabled, not destroyed.
        Assert.False(station.enabled);
        Assert.True(star.enabled);
        ship.transform.position = new Vector3(0, -55, -5);
        game.Frames(1);
        // Back within range the same blip image shows again.
        Assert.True(station.enabled);
    }
}
