/*
 * Draws a camera-following backdrop of nebula tiles. Each renderer in shaders gets its own grid
 * cell offset. Every frame Update moves the parent to 190 units further along z than the camera,
 * then pushes the camera-scaled offsets and the shared appearance fields into each renderer
 * through one reused MaterialPropertyBlock. RandomizeProperties builds a random appearance set,
 * which only takes effect once it is passed to SetProperties; Update reads those field values on
 * the following frames.
 */
using UnityEngine;

public class NebulaGrid : MonoBehaviour
{
    // Scripts that calculates the coords of all nebulas shown on screen

    Transform _camera;
    public ConnectionManager cMan;
    public Renderer[] shaders;

    public float gridScale;

    private MaterialPropertyBlock propBlock;

    //Shader material properties for all shaders
    public Vector2 _SysShaderOffset;
    public float _Scale;
    public float _ScaleMult;
    public Color _Color;

    public Vector2 _SysParallaxOffset;
    public float _ParallaxScale;
    public float _ParallaxScaleMult;
    public Color _ParallaxColor;

    public float _VorScale;
    public float _DepthEffect;

    [System.Serializable]
    public class NebulaProperties
    {
        public Color Color;
        public Color ParallaxColor;
        public Vector2 SysShaderOffset;
        public float Scale;
        public float ScaleMult;
        public Vector2 SysParallaxOffset;
        public float ParallaxScale;
        public float ParallaxScaleMult;
        public float VorScale;
    }

    // Set rows and column for nebula render objects
    public int rows;
    public int columns;
    private readonly float nebulaSpeedFactor = 0.5f;

    /// <summary>
    /// Cell offset per renderer, indexed like shaders; renderer i reads entry i, so shaders needs
    /// no more than rows * columns entries.
    /// </summary>
    private Vector2[] shaderOffsets;

    void Start()
    {
        propBlock = new MaterialPropertyBlock();
        shaderOffsets = new Vector2[rows * columns];

        // init shader offsets
        for (int i = 0; i < rows; i++)
        {
            for (int j = 0; j < columns; j++)
            {
                int index = i * columns + j;
                // Centres the grid on cell (0, 0) with row 0 at the top, using integer division
                // for the halves; e.g. rows = columns = 3 gives index 0 = (-1, 1), index 4 = (0,
                // 0), index 8 = (1, -1).
                shaderOffsets[index] = new Vector2(j - columns / 2, -(i - rows / 2));
            }
        }

        _camera = Camera.main.transform;
    }

    // Update is called once per frame
    void Update()
    {
        // Set position of parent object
        Vector3 currentPos = _camera.transform.position;
        // Keeps the tiles at a fixed depth from the camera while following its x and y.
        transform.position = currentPos + new Vector3(0, 0, 190);

        // Calculate the offset once
        Vector2 offset = new Vector2(currentPos.x, currentPos.y) * nebulaSpeedFactor;

        for (int i = 0; i < shaders.Length; i++)
        {
            // Calculate offsets
            Vector2 shaderOffset = shaderOffsets[i] + offset;
            // The parallax layer moves at _DepthEffect times the base rate; with the camera at
            // (10, 4) the base offset is (5, 2), and a _DepthEffect of 0.5 adds (2.5, 1) to the
            // cell offset instead.
            Vector2 parallaxOffset = shaderOffsets[i] + offset * _DepthEffect;

            // Apply updated values to shader
            propBlock.Clear();
            // The block is shared across iterations and cleared just before this, so no value from
            // the previous renderer carries over.
            propBlock.SetVector("_shaderOffset", shaderOffset);
            propBlock.SetVector("_parallaxOffset", parallaxOffset);

            // Set base properties
            propBlock.SetVector("_sysShaderOffset", _SysShaderOffset);
            propBlock.SetFloat("_scale", _Scale);
            propBlock.SetFloat("_scaleMult", _ScaleMult);
            propBlock.SetColor("_color", _Color);

            // Set parallax properties
            propBlock.SetVector("_sysParallaxOffset", _SysParallaxOffset);
            propBlock.SetFloat("_parallaxScale", _ParallaxScale);
            propBlock.SetFloat("_parallaxScaleMult", _ParallaxScaleMult);
            propBlock.SetColor("_parallaxColor", _ParallaxColor);

            // Set voronoi properties
            propBlock.SetFloat("_vorScale", _VorScale);

            shaders[i].SetPropertyBlock(propBlock);
        }
    }

    /// <summary>
    /// Returns a new set without applying it. Both offsets use the int overload of Random.Range, so
    /// their components are whole numbers from -50000 up to 49999.
    /// </summary>
    public NebulaProperties RandomizeProperties()
    {
        // Generate random nebula properties for a unique nebula scene
        NebulaProperties nb = new NebulaProperties
        {
            Color = new Color(Random.Range(0.27f, 0.8f), Random.Range(0.27f, 0.8f), Random.Range(0.27f, 0.8f)),
            ParallaxColor = new Color(Random.Range(0.27f, 0.8f), Random.Range(0.27f, 0.8f), Random.Range(0.27f, 0.8f)),
            SysShaderOffset = new Vector2(Random.Range(-50_000, 50_000), Random.Range(-50_000, 50_000)), // Large value
            Scale = Random.Range(0.05f, 0.15f),
            ScaleMult = Random.Range(1.5f, 2.5f),
            SysParallaxOffset = new Vector2(Random.Range(-50_000, 50_000), Random.Range(-50_000, 50_000)),
            ParallaxScale = Random.Range(0.2f, 0.4f),
            ParallaxScaleMult = Random.Range(1.5f, 2.5f),
            VorScale = Random.Range(0.1f, 0.3f)
        };

        return nb;
    }

    /// <summary>
    /// Copies every field of the set; _DepthEffect is not part of NebulaProperties and keeps its
    /// value.
    /// </summary>
    public void SetProperties(NebulaProperties properties)
    {
        // Set shader material properties
        _Color = properties.Color;
        _ParallaxColor = properties.ParallaxColor;
        _SysShaderOffset = properties.SysShaderOffset;
        _Scale = properties.Scale;
        _ScaleMult = properties.ScaleMult;
        _SysParallaxOffset = properties.SysParallaxOffset;
        _ParallaxScale = properties.ParallaxScale;
        _ParallaxScaleMult = properties.ParallaxScaleMult;
        _VorScale = properties.VorScale;
    }
}
