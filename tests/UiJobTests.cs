/*
 * Tests UI behaviour using the test engine's scene, pointer, GUI and input helpers. It covers a
 * draggable, resizable window and a server-error message box, the debug console's log mirror and
 * resize handle, the equipment panel's silhouette sprite, and the particle manager's weapon setup.
 * Panel creates an Image-backed RectTransform under a parent. Each fact builds a small scene by
 * hand, runs a frame, then drives input and reads back sizes, positions, text or particle
 * settings.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class UiJobTests
{
    static RectTransform Panel(string name, Transform parent, Vector2 position, Vector2 size)
    {
        var go = new GameObject(name);
        // With worldPositionStays false, the anchored position and size below are taken relative
        // to the parent exactly as given.
        go.transform.SetParent(parent, false);
        go.AddComponent<Image>();
        var rt = (RectTransform)go.transform;
        rt.anchoredPosition = position;
        rt.sizeDelta = size;
        return rt;
    }

    [Fact]
    public void Job15_WindowMovesByItsHandleIsClampedOnReleaseAndResizesByItsEdge()
    {
        Engine.Reset();
        RectTransform window = null;
        Engine.LoadScene(() =>
        {
            new GameObject("EventSystem").AddComponent<EventSystem>();
            var canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas));
            window = Panel("Window", canvas.transform, Vector2.zero, new Vector2(400, 300));
            var drag = window.gameObject.AddComponent<DraggableItem>();
            // The window serves as both the dragged container and the minimised form. A strip 20
            // high at y 140 covers the top edge of the 300-high window and acts as its handle.
            drag.draggableContainer = drag.draggableMini = window;
            drag.handle = Panel("Handle", window, new Vector2(0, 140), new Vector2(400, 20));
            var resize = window.gameObject.AddComponent<ResizeableUI>();
            resize.gameObject.AddComponent<EdgeCursor>();
            resize.Target = window;
            // Adds five 10 by 10 handles along the bottom and sides. Each field name is built from
            // the handle name, so BL becomes BLHandle and Bottom becomes bottomHandle.
            foreach (var (name, x) in new[] { ("Bottom", 0f), ("Left", -195f), ("Right", 195f), ("BL", -190f), ("BR", 190f) })
            {
                var h = Panel(name, window, new Vector2(x, name == "Left" || name == "Right" ? 0 : -145), new Vector2(10, 10)).gameObject;
                typeof(ResizeableUI).GetField(name.Length == 2 ? name + "Handle" : char.ToLower(name[0]) + name[1..] + "Handle").SetValue(resize, h);
            }
        });
        Engine.Frame();

        // The press at (960, 680) lands on the handle: the screen centre is (960, 540) and the
        // handle sits 140 above it. The window then moves by the drag's (100, -50).
        EventSystem.current.PointerDrag(new Vector2(960, 680), new Vector2(1060, 630));
        Assert.Equal(new Vector2(100, -50), window.anchoredPosition);

        // A 1000-pixel drag to the right is clamped so that the right edge of the 400-wide window
        // stops at the screen edge: 960 - 200 = 760.
        EventSystem.current.PointerDrag(new Vector2(1060, 630), new Vector2(2060, 630));
        Assert.Equal(new Vector2(1920 / 2 - 200, -50), window.anchoredPosition);

        // The window is now centred at screen x 960 + 760 = 1720, so the right handle sits at
        // 1915. Pulling it 60 to the left shrinks the width from 400 to 340 and leaves the height
        // unchanged.
        EventSystem.current.PointerDrag(new Vector2(1915, 490), new Vector2(1855, 490));
        Engine.Frame();
        Assert.Equal(340, window.sizeDelta.x);
        Assert.Equal(300, window.sizeDelta.y);

        // A server error opens a message box, and its OK closes the box.
        using var game = new Game(withServer: false);
        game.Find<LoginCheck>().ClientErrorMessage(null, GameServer.Server.ErrorNotNearStarbase);   // as the server would send it
        // The title of the message box carries the numeric error code.
        Assert.Equal("Error: 4001", game.Text("MessageBox(Clone)/Window/Handle/Title"));
        game.Do("click MessageBox(Clone)/Window/OK");
        // Clicking OK removes the box from the scene.
        Assert.Null(game.Object("MessageBox(Clone)"));
    }

    [Fact]
    public void Job17_DebugConsoleMirrorsTheLogAndClearEmptiesIt()
    {
        Engine.Reset();
        Engine.LoadScene(() =>
        {
            new GameObject("EventSystem").AddComponent<EventSystem>();
            new GameObject("Console").AddComponent<DebugStuff.Console>();
        });
        Debug.Log("engine lit");
        Engine.Frame();
        // The mirrored entry is the message followed by a newline.
        Assert.Contains(GUI.Shown, t => t.StartsWith("engine lit\n"));

        GUI.ClickButton("Clear");
        Engine.Frame();
        Engine.Frame();
        // Two frames after Clear, the GUI shows an empty text and none of the earlier log lines.
        Assert.Contains("", GUI.Shown);
        Assert.DoesNotContain(GUI.Shown, t => t.Contains("engine lit"));

        // The handle (bottom-right corner) resizes the console; a later drag elsewhere does not.
        var rect = typeof(DebugStuff.Console).GetField("consoleRect", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
        var console = UnityEngine.Object.FindObjectOfType<DebugStuff.Console>();
        // Each drag command is followed by three frames before the console size is read.
        void Drag(string line) { Commands.Apply(line); for (int i = 0; i < 3; i++) Commands.Frame(); }
        Drag("drag 482 538 532 488");
        // A drag that starts on the handle leaves the console 530 by 590. The later drag, which
        // starts away from the handle, keeps that size.
        Assert.Equal(new Vector2(530, 590), ((Rect)rect.GetValue(console)).size);
        Drag("drag 1500 900 1550 850");
        Assert.Equal(new Vector2(530, 590), ((Rect)rect.GetValue(console)).size);

        // After PageDown and two frames, no GUI text is shown at all.
        Input.Press(KeyCode.PageDown);
        Engine.Frame();
        Engine.Frame();
        Assert.Empty(GUI.Shown);
    }

    [Fact]
    public void Job18_EquipmentPanelBuildsABlackSilhouetteOfTheShipSprite()
    {
        Engine.Reset();
        var texture = new Texture2D(2, 2);
        // The alphas are 0, 25, 26 and 255. The silhouette turns the first two transparent and the
        // last two opaque, so the cut falls between 25 and 26.
        texture.SetPixels32(new[] { new Color32(9, 9, 9, 0), new Color32(200, 10, 10, 25), new Color32(0, 200, 0, 26), new Color32(5, 5, 250, 255) });
        EquipmentUI equipment = null;
        Engine.LoadScene(() =>
        {
            var go = new GameObject("Equipment");
            // The object starts inactive, so shipOutline and test are in place before activation
            // builds the silhouette.
            go.SetActive(false);
            equipment = go.AddComponent<EquipmentUI>();
            equipment.shipOutline = new GameObject("Outline").AddComponent<Image>();
            equipment.test = Sprite.Create(texture, new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f));
        });

        equipment.gameObject.SetActive(true);

        var pixels = equipment.shipOutline.sprite.texture.GetPixels32();
        Assert.Equal(new byte[] { 0, 0, 255, 255 }, pixels.Select(p => p.a).ToArray());
        // Every pixel's colour channels sum to zero, so the silhouette is black whatever colours
        // the sprite had.
        Assert.All(pixels, p => Assert.Equal(0, p.r + p.g + p.b));

        // Opened again, the panel's earlier silhouette is destroyed with its texture.
        var first = equipment.shipOutline.sprite;
        var firstTexture = first.texture;
        // Turning the panel off and on builds a new silhouette. After a frame, the earlier sprite
        // and texture compare equal to null, as destroyed Unity objects do.
        equipment.gameObject.SetActive(false);
        equipment.gameObject.SetActive(true);
        Engine.Frame();
        Assert.True(first == null && firstTexture == null);
        Assert.True(equipment.shipOutline.sprite != null);
    }

    [Fact]
    public void Job13_ParticleManagerTakesItsWeaponSettingsWithTheDefaultsMerged()
    {
        Engine.Reset();
        ParticleManager manager = null;
        Engine.LoadScene(() => manager = new GameObject("Shot").AddComponent<ParticleManager>());
        var system = manager.GetComponent<ParticleSystem>();

        // After InitWeapon(1) the system plays with these emission, trail, shape and lifetime
        // values, and its renderer's material is named 2.
        manager.InitWeapon(1);

        Assert.True(system.isPlaying);
        Assert.Equal(20f, system.emission.rateOverTime.constant);
        Assert.Equal(0.2f, system.trails.widthOverTrail.constant);
        Assert.Equal(180f, system.shape.rotation.x);
        Assert.Equal(ParticleSystemShapeType.SingleSidedEdge, system.shape.shapeType);
        Assert.Equal(3f, system.main.startLifetime.constant);
        Assert.Equal("2", manager.GetComponent<ParticleSystemRenderer>().sharedMaterial.name);

        var errors = new System.Collections.Generic.List<string>();
        Application.LogCallback log = (text, stack, type) => { if (type == LogType.Error) errors.Add(text); };
        Application.logMessageReceived += log;
        string folder = Resources.Folder;
        // Pointing the resources folder at the temp directory makes the particle image unloadable.
        // InitWeapon(0) then logs exactly one error and leaves the system stopped, and the finally
        // block restores the folder and removes the log hook.
        Resources.Folder = System.IO.Path.GetTempPath();
        try { manager.InitWeapon(0); }
        finally { Resources.Folder = folder; Application.logMessageReceived -= log; }
        Assert.Equal(new[] { "Failed to load particle image." }, errors);
        Assert.False(system.isPlaying);
    }
}
