/*
 * Flies the ship forward for 120 frames and checks that each background layer follows by its own
 * factor. The layers are the nebula grid quads' shader offsets, the nebula's position and shader
 * player position, and the starfield's position and shader player position. Values are read before
 * and after the flight, from each renderer's property block or from the layer's shader.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class Job19BackgroundTests
{
    [Fact]
    public void NebulaGridNebulaAndStarfieldFollowTheFlyingShipAndCamera()
    {
        using var game = new Game();
        var player = game.Board();
        var cam = Camera.main.transform;
        var quads = game.Object("NebulaGrid").GetComponentsInChildren<Renderer>();
        var nebula = game.Object("Nebula").GetComponent<Nebula>();
        var stars = game.Object("StarfieldProperty").GetComponent<StarfieldProperty>();
        var grid0 = quads.Select(q => Block(q, "_shaderOffset")).ToArray();
        Vector2 cam0 = cam.position, nebula0 = nebula.transform.position;
        Vector2 nebulaShader0 = nebula._Shader.GetVector("_PlayerPos"), stars0 = Block(stars.GetComponent<Renderer>(), "_PlayerPos");

        game.Do("hold W");
        game.Frames(120);
        game.Do("release W");

        Vector2 camMoved = (Vector2)cam.position - cam0;
        Assert.True(camMoved.magnitude > 5, "the camera did not follow the ship");
        for (int i = 0; i < quads.Length; i++)
            Near(grid0[i] + camMoved * 0.5f, Block(quads[i], "_shaderOffset"));

        Near(player.PlayerShip.transform.position, nebula.transform.position);
        // The nebula's shader position moves by the nebula's own motion times _Parralax, divided
        // by _Tiling and by its world scale.
        float parallax = nebula._Shader.GetFloat("_Parralax") / nebula._Shader.GetFloat("_Tiling") / nebula.transform.lossyScale.x;
        Near(nebulaShader0 + ((Vector2)nebula.transform.position - nebula0) * parallax, nebula._Shader.GetVector("_PlayerPos"), 0.002f);

        Near(cam.position, stars.transform.position);
        // The starfield stays on the camera, and its shader position moves by the camera's motion
        // times _Density and randomMult, over its world scale.
        float density = stars._Shader.GetFloat("_Density") * stars.randomMult / stars.transform.lossyScale.x;
        Near(stars0 + camMoved * density, Block(stars.GetComponent<Renderer>(), "_PlayerPos"));

        // SetOffset writes _Offset into the starfield's property block, read back after one frame.
        stars.SetOffset(new Vector2(3, 4));
        game.Frames(1);
        Near(new Vector2(3, 4), Block(stars.GetComponent<Renderer>(), "_Offset"), 1e-4f);
    }

    /// <summary>
    /// Reads the vector from the renderer's property block, not its material; the Vector2 result
    /// keeps only x and y.
    /// </summary>
    static Vector2 Block(Renderer renderer, string name)
    {
        var block = new MaterialPropertyBlock();
        renderer.GetPropertyBlock(block);
        return block.GetVector(name);
    }

    /// <summary>
    /// The default tolerance is 0.3; the nebula shader and offset checks pass tighter ones.
    /// </summary>
    static void Near(Vector2 expected, Vector2 actual, float tolerance = 0.3f)
        => Assert.True(Vector2.Distance(expected, actual) < tolerance, $"expected {expected}, got {actual}");
}
