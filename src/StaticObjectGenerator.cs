/*
 * Builds the static bodies of a system from prefabs: each Generate method instantiates a prefab,
 * fetches its component and sets scale, colour or texture before returning the component to the
 * caller. Planets and moons take textures from texture2Ds, suns take colour and size from
 * GetSunType, and wormholes get a shader colour chosen from an integer code.
 */
using UnityEngine;
using UnityEngine.Serialization;
using static GlobalData.GlobalVariables;
using static GlobalData.Colour;

public class StaticObjectGenerator : MonoBehaviour
{
    public GameObject sunPrefab;
    public GameObject planetPrefab;
    public GameObject moonPrefab;
    public GameObject asteroidBeltPrefab;
    public GameObject wormholePrefab;


    /// <summary>
    /// Indexed by PlanetType value; index 4 is also the moon texture, so moons need at least five
    /// entries.
    /// </summary>
    public Texture2D[] texture2Ds;

    public SunObject GenerateSun(GlobalData.StarClass sunClass)
    {
        GameObject sunGameObject = Instantiate(sunPrefab);
        SunObject sunObject = sunGameObject.GetComponent<SunObject>();
        sunObject.StarClass = sunClass;
        SunTypeInfo sunType = GetSunType(sunClass);
        sunGameObject.GetComponent<MeshRenderer>().material.color = sunType.color;
        sunObject.transform.localScale = new Vector3(sunType.size, sunType.size, sunType.size);

        return sunObject;
    }

    public PlanetObject GeneratePlanet(GlobalData.PlanetType planetType, float planetScale)
    {
        GameObject planetGO = Instantiate(planetPrefab);
        PlanetObject planetObject = planetGO.GetComponent<PlanetObject>();
        planetObject.transform.localScale = new Vector3(planetScale, planetScale, planetScale);
        planetObject.PlanetType = planetType;
        // Out-of-range types fall back to the first texture: planetType 7 with five textures uses
        // texture2Ds[0].
        if ((int)planetType >= texture2Ds.Length)
        {
            planetObject.GetComponent<Renderer>().material.mainTexture = texture2Ds[0];
        }
        else
        {
            planetObject.GetComponent<Renderer>().material.mainTexture = texture2Ds[(int)planetType];
        }

        return planetObject;
    }

    internal MoonObject GenerateMoon(float objectScale)
    {
        GameObject moonGO = Instantiate(moonPrefab);
        MoonObject moonObject = moonGO.GetComponent<MoonObject>();
        moonObject.transform.localScale = new Vector3(objectScale, objectScale, objectScale);
        moonObject.objectScale = objectScale;
        moonObject.GetComponent<Renderer>().material.mainTexture = texture2Ds[4];
       
        return moonObject;
    }

    public AsteroidBeltObject GenerateAsteroidBelt(int maxAsteroids, float beltRadius, float beltSpeed, float replenishSpeed,
        float beltWidth)
    {
        GameObject beltGO = Instantiate(asteroidBeltPrefab);
        AsteroidBeltObject beltObject = beltGO.GetComponent<AsteroidBeltObject>();

        // Set right after Instantiate and before the belt's Start runs, so its replenish coroutine
        // starts with these values.
        beltObject.SetBeltInfo(maxAsteroids,beltRadius,beltSpeed,replenishSpeed,beltWidth);
        
        return beltObject;
    }

    public WormholeObject GenerateWormhole(float objectScale, int color)
    {
        GameObject wormholeGO = Instantiate(wormholePrefab);
        WormholeObject wormholeObject = wormholeGO.GetComponent<WormholeObject>();
       
        // Codes 5 to 7 and any other unlisted value get the Easy colour.
        Color vColor = color switch
        {
            0 => Easy,
            1 => Moderate,
            2 => Challenging,
            3 => Hard,
            4 => Extreme,
            8 => BlackAccent,
            _ => Easy,
        };
		// Reading material gives this renderer its own material instance, so the colour applies
		// only to this wormhole.
		Material mat = wormholeGO.GetComponent<SpriteRenderer>().material;
		mat.SetColor("_vColor", vColor);
        wormholeGO.GetComponent<SpriteRenderer>().material = mat;
        wormholeObject.transform.localScale = new Vector3(objectScale, objectScale, objectScale);
        wormholeObject.objectScale = objectScale;

        return wormholeObject;
    }
}
