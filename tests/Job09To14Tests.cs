/*
 * Plays jobs 9 to 14 through the game scene: the inventory window with its drag and context menu,
 * docking and the station tabs, warping between systems, and the galaxy map's plotting, panning
 * and zooming. It also covers firing projectile and beam weapons, and the options menu's apply,
 * save, load and defaults. Each test builds its own Game, mostly boards a ship through it, then
 * sends typed commands while running frames or real time. Entering a system rewrites the galaxy
 * map file, so each instance snapshots the map field, the file bytes and whether the folder
 * existed, and Dispose puts all three back. The options test likewise restores the engine's
 * screen, quality and frame rate in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using FishNet;
using GlobalData;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs 9 to 14, played through the game scene and the typed commands.</summary>
public class Job09To14Tests : IDisposable
{
    // Entering a system saves the galaxy map to its real file; it is put back as it was afterwards.
    static readonly FieldInfo MapField = typeof(GalaxyMap).GetField("map", BindingFlags.NonPublic | BindingFlags.Static);
    /// <summary>
    /// Reads the private static file path from GalaxyMap once. The instance fields below snapshot
    /// state per test, since xUnit makes a new instance for each test and disposes it afterwards.
    /// </summary>
    static readonly string MapFile = (string)typeof(GalaxyMap).GetField("AstralMap", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
    readonly object savedMap = MapField.GetValue(null);
    /// <summary>
    /// Null records that the file did not exist, so Dispose deletes any file the test made instead
    /// of writing bytes back.
    /// </summary>
    readonly byte[] savedFile = File.Exists(MapFile) ? File.ReadAllBytes(MapFile) : null;
    readonly bool folderExisted = Directory.Exists(Path.GetDirectoryName(MapFile));

    public void Dispose()
    {
        // The in-memory map is put back first, then the file.
        MapField.SetValue(null, savedMap);
        string folder = Path.GetDirectoryName(MapFile);
        if (savedFile != null) File.WriteAllBytes(MapFile, savedFile);
        else if (File.Exists(MapFile)) File.Delete(MapFile);
        // The folder is removed only if the test created it and it is now empty, so a folder that
        // already held other files survives.
        if (!folderExisted && Directory.Exists(folder) && !Directory.EnumerateFileSystemEntries(folder).Any()) Directory.Delete(folder);
    }

    /// <summary>The screen point at the centre of a UI object, as "X Y" for click/rclick/drag.</summary>
    static string At(GameObject go)
    {
        // GetWorldCorners fills bottom-left, top-left, top-right, bottom-right, so averaging
        // corners 0 and 2 gives the centre; corners (100, 200) and (300, 260) give "200 230".
        // Invariant culture keeps the decimal point a dot whatever the machine's locale.
        var c = new Vector3[4];
        ((RectTransform)go.transform).GetWorldCorners(c);
        return string.Format(CultureInfo.InvariantCulture, "{0} {1}", (c[0].x + c[2].x) / 2, (c[0].y + c[2].y) / 2);
    }

    /// <summary>Runs frames for that much real time, so the client's timed network calls go out.</summary>
    static void RealWait(Game game, double seconds) => game.Until(() => false, seconds);

    /// <summary>
    /// Lists the inventory's tiles in hierarchy order, which is the order the tests index into;
    /// callers fetch it again after each server answer instead of keeping an old list.
    /// </summary>
    static List<TileScript> Tiles(Game game)
        => game.Object("GameUI/Inventory/Window/Items/Panel").GetComponentsInChildren<TileScript>().ToList();

    [Fact]
    public void Job09_InventoryShowsATilePerItemDragsACopyAndEquipsByTheContextMenu()
    {
        using var game = new Game();
        game.Board();
        Assert.False(game.Object("GameUI/Inventory").activeSelf);
        game.Do("key I");
        Assert.True(game.Object("GameUI/Inventory").activeSelf);

        // Tiles appear only once the inventory arrives, so the test waits for all 8.
        Assert.True(game.Until(() => Tiles(game).Count == 8));
        game.Frames(2);
        var tiles = Tiles(game);
        string Weapon(int id) => WeaponListScript.weapons[id].Name;
        // Three weapons, then one each of shield, thruster, generator and scanner, then an entry
        // the client shows as "error"; names come from the client's static item lists.
        Assert.Equal(new[] { Weapon(0), Weapon(2), Weapon(1), ShieldListScript.shields[0].Name, ThrusterListScript.thrusters[0].Name,
            GeneratorListScript.generators[0].Name, ScannerListScript.scanners[0].Name, "error" }, tiles.Select(t => t.itemName.text));
        Assert.Equal("Contact support error code: 3001", tiles[7].itemDesc.text);
        Assert.Equal("25", tiles[7].itemCount.text);
        // Background alpha marks equipment, 1 for equipped and 0 for not, as the Equip and Unequip
        // loop below confirms; here tiles 0 and 3 to 6 are equipped.
        Assert.Equal(new[] { 1f, 0, 0, 1, 1, 1, 1, 0 }, tiles.Select(t => t.backgroundImage.color.a));

        // Dragging the beam weapon's tile drags a half-transparent copy above the windows, gone on release.
        // The drag runs whole inside the command, so the copy is looked at before the frame that destroys it.
        var result = Commands.Apply($"drag {At(tiles[1].gameObject)} 400 300");
        // Empty output means the drag command reported nothing.
        Assert.Equal("", result.Output);
        // The copy is a clone made from the already cloned tile, hence the doubled suffix.
        var copy = game.Object("TempUI/Tile(Clone)(Clone)");
        Assert.NotNull(copy);
        Assert.Equal("Basic Beam Weapon", copy.GetComponent<TileScript>().itemName.text);
        // The copy sits exactly at the drag's end point, 400 300.
        Assert.Equal(new Vector3(400, 300, 0), copy.transform.position);
        Assert.Equal(0.5f, copy.GetComponent<Image>().color.a);
        // Running the frames the drag still holds lets the release destroy the copy; the inventory
        // keeps its 8 tiles.
        game.Frames(result.HoldFrames);
        Assert.Null(game.Object("TempUI/Tile(Clone)(Clone)"));
        Assert.Equal(8, Tiles(game).Count);

        // Right-click Equip: the server flips the flag and the tile shows it equipped; then Unequip.
        foreach (var (action, alpha) in new[] { ("Equip", 1f), ("Unequip", 0f) })
        {
            // Right-clicking the beam weapon's tile opens the context menu, and its Equip or
            // Unequip entry is clicked next.
            game.Do($"rclick {At(Tiles(game)[1].gameObject)}");
            game.Do($"click ContextMenu/Panel/{action}");
            // The wait needs both the full count and the new alpha, since the flag only changes
            // once the server has answered.
            Assert.True(game.Until(() => Tiles(game).Count == 8 && Tiles(game)[1].backgroundImage.color.a == alpha), action);
            Assert.Equal("Basic Beam Weapon", Tiles(game)[1].itemName.text);
        }

        game.Do($"rclick {At(Tiles(game)[1].gameObject)}");
        game.Do("click ContextMenu/Panel/Close");
        Assert.False(game.Object("GameUI/Inventory").activeSelf);
        game.Do("key I");
        Assert.True(game.Object("GameUI/Inventory").activeSelf);
    }

    [Fact]
    public void Job10_DockingOpensTheStationWindowAndUndockingFliesOn()
    {
        using var game = new Game();
        var player = game.Board();
        // R docks; docking completes over frames, so the state is waited for.
        game.Do("key R");
        Assert.True(game.Until(() => player.GetPlayerState() == PlayerState.Docked));
        game.Frames(2);
        Assert.True(game.Object("GameUI/Station").activeSelf);
        // While docked, the ship's object is inactive.
        Assert.False(player.PlayerShip.gameObject.activeSelf);
        Assert.Equal("Sol Station", game.Text("GameUI/Station/Window/Handle/Title"));
        Assert.Equal("Sol Station", game.Text("GameUI/Station/Window/LocalPanel/Name"));
        // Return opens the chat while docked, and closes it again.
        var chat = game.Find<ChatBox>();
        // Return toggles chat typing, and the player state goes to ChatBox and back to Docked, not
        // to OpenSpace.
        game.Do("key Return");
        Assert.True(chat.isTyping);
        Assert.Equal(PlayerState.ChatBox, player.GetPlayerState());
        game.Do("key Return");
        Assert.False(chat.isTyping);
        Assert.Equal(PlayerState.Docked, player.GetPlayerState());
        // Each tab must leave exactly its own panel of the four active, so the Where yields just
        // that tab's name.
        foreach (var tab in new[] { "Trade", "Seminar", "Hangar", "Local" })
        {
            game.Do($"click GameUI/Station/Window/{tab}Tab");
            Assert.Equal(new[] { tab }, new[] { "Local", "Trade", "Seminar", "Hangar" }
                .Where(p => game.Object($"GameUI/Station/Window/{p}Panel").activeSelf));
        }

        // The Hangar tab is left open before undocking, so the later check shows the station
        // window goes back to its Local panel.
        game.Do("click GameUI/Station/Window/HangarTab");
        game.Do("click GameUI/Station/Window/Undock");
        // Undocking shows the ship again and returns the state to OpenSpace.
        Assert.True(game.Until(() => player.GetPlayerState() == PlayerState.OpenSpace));
        Assert.False(game.Object("GameUI/Station").activeSelf);
        Assert.True(game.Object("GameUI/Station/Window/LocalPanel").activeSelf);
        Assert.True(player.PlayerShip.gameObject.activeSelf);
    }

    /// <summary>Puts the ship beside Sol's wormhole, lets the position reach the server and presses F.</summary>
    static void WarpToVega(Game game, PlayerControl player)
    {
        // Only x and y are moved; the ship's z stays as it was.
        player.PlayerShip.transform.position = new Vector3(26, -58, player.PlayerShip.transform.position.z);
        RealWait(game, 0.7);   // the position goes to the server every 0.5 s
        game.Do("key F");
        // Sol Gate exists only in the Vega system, so its appearance marks the warp as done.
        Assert.True(game.Until(() => GameObject.Find("Sol Gate") != null), "no warp");
        game.Frames(5);
    }

    [Fact]
    public void Job11_WarpingThroughAWormholeBuildsAndEntersTheNextSystem()
    {
        using var game = new Game();
        var player = game.Board();
        game.Do("key F");   // 30 units from the gate: nothing happens
        game.Frames(30);
        // The Vega Gate still standing shows that no warp took place.
        Assert.NotNull(GameObject.Find("Vega Gate"));

        WarpToVega(game, player);
        // After the warp the generator holds system 2, Sol and its Vega Gate are gone, and Vega's
        // star and its Sol Gate exist.
        Assert.Equal(2, game.Find<SystemGenerator>().SystemID);
        Assert.Null(GameObject.Find("Sol"));
        Assert.Null(GameObject.Find("Vega Gate"));
        Assert.Equal(new Vector3(-30, 60, 25), GameObject.Find("Vega/Sol Gate").transform.position);
        Assert.Equal(ObjectTypes.Star, GameObject.Find("Vega/Vega").GetComponent<ObjectParent>().objectType);
        // The ship arrives at (-25, 60), 5 units along x from the Sol Gate at (-30, 60), flying in
        // open space.
        Assert.Equal(new Vector2(-25, 60), (Vector2)player.PlayerShip.transform.position);
        Assert.True(player.PlayerShip.gameObject.activeInHierarchy);
        Assert.Equal(PlayerState.OpenSpace, player.GetPlayerState());
        // The entry notice is read from the Local chat tab, which is clicked first.
        game.Do("click GameUI/Chat/Tabs/Local");
        Assert.Equal("[Entering the Vega system]", game.Text("GameUI/Chat/Log/Text"));
    }

    [Fact]
    public void Job12_GalaxyMapPlotsTheKnownSystemsAndPansAndZoomsWithinItsLimits()
    {
        using var game = new Game();
        WarpToVega(game, game.Board());
        // M opens the map, and one frame runs before the plotted children are read.
        game.Do("key M");
        game.Frames(1);
        Assert.True(game.Object("GameUI/GalaxyMap").activeSelf);
        var content = (RectTransform)game.Object("GameUI/GalaxyMap/Content").transform;
        // Each child of Content is one plotted system. Both lists are sorted by x then y so
        // creation order does not matter, and they must match position for position.
        var plotted = content.Cast<Transform>().Select(t => (Vector2)t.localPosition).OrderBy(p => p.x).ThenBy(p => p.y);
        var known = GalaxyMap.GetGalaxy(0).Values.Select(s => s.pos).OrderBy(p => p.x).ThenBy(p => p.y);
        Assert.Equal(known, plotted);
        Assert.Contains(new Vector2(0, 0), plotted);
        Assert.Contains(new Vector2(40, 25), plotted);

        // A drag by (+100, -50) pans the content by exactly that much.
        game.Do("drag 960 540 1060 490");
        Assert.Equal(new Vector2(100, -50), content.anchoredPosition);
        // This drag adds (-500, -400), which would reach (-400, -450), but the content stops at
        // (-100, -100): panning is clamped.
        game.Do("drag 960 540 460 140");
        Assert.Equal(new Vector2(-100, -100), content.anchoredPosition);

        // Scrolling zooms: 5 steps give a scale of √2 (checked to 4 places), 50 more reach the cap
        // of 3, and -100 falls to the floor of 0.25.
        game.Do("scroll 960 540 5");
        Assert.Equal(Mathf.Sqrt(2), content.localScale.x, 4);
        game.Do("scroll 960 540 50");
        Assert.Equal(new Vector2(3, 3), (Vector2)content.localScale);
        game.Do("scroll 960 540 -100");
        Assert.Equal(new Vector2(0.25f, 0.25f), (Vector2)content.localScale);

        // M again closes the map.
        game.Do("key M");
        Assert.False(game.Object("GameUI/GalaxyMap").activeSelf);
    }

    [Fact]
    public void Job13_SpaceFiresTheEquippedWeaponAndABeamWeaponStretchesToTheTarget()
    {
        using var game = new Game();
        var player = game.Board();
        // Fire snapshots the discharges already present, presses Space and waits for a new one. It
        // checks that the shot starts at (0, -55, 0), visible, with its particles playing.
        ProjectileDischarge Fire()
        {
            var before = UnityEngine.Object.FindObjectsOfType<ProjectileDischarge>();
            game.Do("key Space");
            ProjectileDischarge shot = null;
            Assert.True(game.Until(() => (shot = UnityEngine.Object.FindObjectsOfType<ProjectileDischarge>().Except(before).FirstOrDefault()) != null));
            Assert.Equal(new Vector3(0, -55, 0), shot.transform.position);
            Assert.True(shot.GetComponent<SpriteRenderer>().enabled);
            Assert.True(shot.GetComponent<ParticleSystem>().isPlaying);
            return shot;
        }

        // Frames paced slower than real time: the server's RemoveUserSystemDischargeObject ends the shot
        // after 1 s (range 10 at speed 10), while it has flown less than its range here.
        var removed = Fire();
        // Sleeping 30 ms between checks keeps game time behind real time. The server's removal
        // therefore lands while the shot has flown under 10 units: y stays between -54.5 and -48,
        // short of the -45 its range would reach.
        Assert.True(game.Until(() => { Thread.Sleep(30); return !removed.GetComponent<SpriteRenderer>().enabled; }, 3));
        Assert.False(removed.GetComponent<ParticleSystem>().isPlaying);
        Assert.InRange(removed.transform.position.y, -54.5f, -48f);

        // Frames faster than real time: the shot flies up at 10/s, dies at its range after 1 s of game
        // time, and is destroyed when its particles (lifetime 1 s) have faded.
        var shot = Fire();
        // 30 frames move the shot from -55 to -50, 5 units at 10 per second, so frames here run 60
        // to a game second.
        game.Frames(30);
        Assert.Equal(-50f, shot.transform.position.y, 2);
        // After 55 frames (about 0.92 s) the shot is still visible. After 65 (about 1.08 s) it has
        // passed its 1 s range and is hidden with its particles stopped.
        game.Frames(25);
        Assert.True(shot.GetComponent<SpriteRenderer>().enabled);
        game.Frames(10);
        Assert.False(shot.GetComponent<SpriteRenderer>().enabled);
        Assert.False(shot.GetComponent<ParticleSystem>().isPlaying);
        // At 115 frames (about 1.92 s) the object still exists; by 130 (about 2.17 s) its 1 s of
        // particles has faded and it is destroyed. Unity's == reports a destroyed object as null.
        game.Frames(50);
        Assert.True(shot != null);
        game.Frames(15);
        Assert.True(shot == null);

        // The beam weapon first: equip inventory item 2, unequip item 1, target the wormhole, fire.
        game.Do("call ConnectionManager LoginCheck.UserRequestEquipItem 2");
        game.Do("call ConnectionManager LoginCheck.UserRequestEquipItem 1");
        game.Do("key I");
        Assert.True(game.Until(() => Tiles(game).Select(t => t.backgroundImage.color.a).Take(2).SequenceEqual(new[] { 0f, 1f })));
        // worldclick makes the Vega Gate the target the beam aims at.
        game.Do("worldclick Vega Gate");
        game.Do("key Space");
        BeamDischarge beam = null;
        Assert.True(game.Until(() => (beam = game.Find<BeamDischarge>()) != null));
        game.Server.Stop();   // no RemoveUserSystemDischargeObject (due 0.5 s later): the beam's own timer ends it
        // The beam is parented to the ship, so it moves with it when the ship is repositioned.
        Assert.Same(player.PlayerShip.transform, beam.transform.parent);
        foreach (var shipAt in new[] { new Vector3(0, -55, -5), new Vector3(10, -40, -5) })
        {
            player.PlayerShip.transform.position = shipAt;
            game.Frames(1);
            Vector2 toGate = GameObject.Find("Vega Gate").transform.position - shipAt;
            // For each ship position, the beam's length scale is 10 times the gate's distance in
            // the plane (toGate drops z), and its up axis points at the gate to within a cosine of
            // 0.9999.
            Assert.Equal(toGate.magnitude * 10, beam.BeamAnim.transform.localScale.y, 3);
            Assert.True(Vector2.Dot(toGate.normalized, beam.transform.up) > 0.9999f);
        }
        // The beam still exists 592 frames after it appeared (2 ran in the loop) and is gone 15
        // frames later, just under and just over 10 s at the 60 frames per game second seen with
        // the shot.
        game.Frames(590);
        Assert.True(beam != null);
        game.Frames(15);
        Assert.True(beam == null);
    }

    /// <summary>What the options screen shows, what PlayerPrefs hold, and what the engine runs with.</summary>
    static string Options(Game game)
    {
        // Joins the eight visible settings in one fixed order, so a single string compares them
        // all.
        var o = game.Find<UserOptions>();
        return string.Join(" | ", o.resolutionDropdown.captionText.text, o.qualityDropdown.captionText.text, o.fpsCapDropdown.captionText.text,
            o.fullscreenToggle.isOn, o.volumeSlider.value, o.brightnessSlider.value, o.contrastSlider.value, o.serverDropdown.captionText.text);
    }

    /// <summary>
    /// Reads the same eight settings from PlayerPrefs; -1 is each getter's default, so it shows a
    /// key that was never saved.
    /// </summary>
    static string Saved() => string.Join(" | ", PlayerPrefs.GetInt("resolutionIndex", -1), PlayerPrefs.GetInt("qualityIndex", -1),
        PlayerPrefs.GetInt("fpsCapIndex", -1), PlayerPrefs.GetInt("isFullscreen", -1), PlayerPrefs.GetFloat("volume", -1),
        PlayerPrefs.GetFloat("brightness", -1), PlayerPrefs.GetFloat("contrast", -1), PlayerPrefs.GetInt("server", -1));

    /// <summary>
    /// Size, quality level, target frame rate and fullscreen flag that the engine runs with now.
    /// </summary>
    static string Applied() => $"{Screen.width}x{Screen.height} {QualitySettings.GetQualityLevel()} {Application.targetFrameRate} {Screen.fullScreen}";

    /// <summary>
    /// Sets the engine directly, bypassing the options screen; used to restore the machine's
    /// settings and to imitate a fresh start.
    /// </summary>
    static void SetApplied(int width, int height, bool full, int quality, int fps)
    {
        Screen.SetResolution(width, height, full);
        QualitySettings.SetQualityLevel(quality);
        Application.targetFrameRate = fps;
    }

    [Fact]
    public void Job14_OptionsAreAppliedSavedAndLoadedAgainDefaultsRestoreThemAndConfirmReconnects()
    {
        // The engine's settings are kept here so the finally block can restore them even when an
        // assertion fails.
        var engine = (Screen.width, Screen.height, Screen.fullScreen, QualitySettings.GetQualityLevel(), Application.targetFrameRate);
        try
        {
            using var game = new Game();
            game.Do("click LoginScreen/Panel/Options");
            game.Frames(1);
            Assert.True(game.Object("OptionsMenu").activeSelf);
            // Opening options hides the login screen by disabling its canvas, not its object.
            Assert.False(game.Object("LoginScreen").GetComponent<Canvas>().enabled);
            const string defaults = "1920 x 1080 | Ultra | Uncapped | True | 0.75 | 0.5 | 0.5 | Live";
            Assert.Equal(defaults, Options(game));

            // Each control is set directly. The saved and applied strings show that these indexes
            // mean 1280 x 720, Medium, 60 and Test, and that each change is saved and applied at
            // once, before Confirm.
            game.Do("set OptionsMenu/Panel/Resolution TMP_Dropdown.value 0");
            game.Do("set OptionsMenu/Panel/Quality TMP_Dropdown.value 2");
            game.Do("set OptionsMenu/Panel/FpsCap TMP_Dropdown.value 1");
            game.Do("click OptionsMenu/Panel/Fullscreen");
            game.Do("set OptionsMenu/Panel/Volume Slider.value 0.3");
            game.Do("set OptionsMenu/Panel/Brightness Slider.value 0.8");
            game.Do("set OptionsMenu/Panel/Contrast Slider.value 0.2");
            game.Do("set OptionsMenu/Panel/Server TMP_Dropdown.value 2");
            const string chosen = "1280 x 720 | Medium | 60 | False | 0.3 | 0.8 | 0.2 | Test";
            Assert.Equal(chosen, Options(game));
            // Fullscreen saves as 0 for false.
            Assert.Equal("0 | 2 | 1 | 0 | 0.3 | 0.8 | 0.2 | 2", Saved());
            Assert.Equal("1280x720 2 60 False", Applied());

            // Confirm reconnects to the chosen server ("Test", told apart here by its spelling) and shows the login screen.
            game.Find<UserOptions>().serverDictionary["Test"] = "localhost";
            game.Do("click OptionsMenu/Panel/Confirm");
            // Confirm stores the chosen server's address and starts the client connection before
            // closing the menu.
            Assert.Equal("localhost", game.Find<ConnectionManager>().serverAddress);
            Assert.True(InstanceFinder.ClientManager.Started);
            game.Frames(2);
            Assert.False(game.Object("OptionsMenu").activeSelf);
            Assert.True(game.Object("LoginScreen").GetComponent<Canvas>().enabled);
            game.LogIn();
            Assert.Equal("Login approved", game.Text("LoginScreen/Panel/InfoPanel/Text"));

            // The next start (engine settings back to its own defaults) loads the saved options.
            InstanceFinder.ClientManager.StopConnection();
            Engine.Reset();
            // The engine is set to values unlike the chosen ones, so a matching Applied afterwards
            // shows the loaded options were applied at start.
            SetApplied(1920, 1080, false, 5, -1);
            // The scene is built again against the same test server port.
            Scenes.BuildGame("127.0.0.1", game.Port);
            game.Frames(3);
            game.Do("click LoginScreen/Panel/Options");
            game.Frames(1);
            Assert.Equal(chosen, Options(game));
            Assert.Equal("1280x720 2 60 False", Applied());

            // Defaults restores the first screen's values and also saves and applies them:
            // resolution index 2 is 1920 x 1080, quality 5 is Ultra, frame cap index 5 is Uncapped
            // (-1 to the engine), and server 0 is Live.
            game.Do("click OptionsMenu/Panel/Defaults");
            Assert.Equal(defaults, Options(game));
            Assert.Equal("2 | 5 | 5 | 1 | 0.75 | 0.5 | 0.5 | 0", Saved());
            Assert.Equal("1920x1080 5 -1 True", Applied());

            // Exit closes options and enables the login canvas again.
            game.Do("click OptionsMenu/Panel/Exit");
            Assert.False(game.Object("OptionsMenu").activeSelf);
            Assert.True(game.Object("LoginScreen").GetComponent<Canvas>().enabled);

            // A saved resolution past this screen's list (saved on another monitor) loads as its last one.
            PlayerPrefs.SetInt("resolutionIndex", 99);
            InstanceFinder.ClientManager.StopConnection();
            Engine.Reset();
            Scenes.BuildGame("127.0.0.1", game.Port);
            game.Frames(3);
            game.Do("click LoginScreen/Panel/Options");
            game.Frames(1);
            // Index 99 loads as the list's last entry, 1920 x 1080 here, so the screen equals the
            // defaults.
            Assert.Equal(defaults, Options(game));
        }
        finally
        {
            // engine.Item4 is the quality level, the only tuple element without an inferred name.
            SetApplied(engine.width, engine.height, engine.fullScreen, engine.Item4, engine.targetFrameRate);
        }
    }
}
