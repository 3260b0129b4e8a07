/*
 * Configures a particle system for a projectile or an engine from per-ID settings in the
 * projectile particle database. InitWeapon and InitEngine cache the system's modules, merge the
 * default settings stored under ID -1 with the ID's own settings, and then hand off to AfterStart.
 * AfterStart sets velocity inheritance, stops and clears the system, picks a fade gradient, loads
 * the material and only then builds the key-to-setter map that ApplySettings walks before Play.
 * Colours travel through the settings as packed 24-bit RGB integers stored in floats.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using static UnityEngine.ParticleSystem;

[RequireComponent(typeof(ParticleSystem))]
public class ParticleManager : MonoBehaviour
{
    private ParticleSystemRenderer _particleRenderer;
    private MainModule main;
    private ParticleSystem _particleSystem;
    private EmissionModule emission;
    private ShapeModule shape;
    private TrailModule trail;
    private InheritVelocityModule velocity;
    private Dictionary<pProp, float> particleSettings;
    private Dictionary<pProp, Action<float>> propertySetters;

    //setup functions.
    public void InitBase()
    {
        // Unity's module structs write straight through to the particle system, so these cached
        // copies can be assigned later by the setters.
        _particleRenderer = GetComponent<ParticleSystemRenderer>();
        _particleSystem = GetComponent<ParticleSystem>();
        main = _particleSystem.main;
        emission = _particleSystem.emission;
        shape = _particleSystem.shape;
        trail = _particleSystem.trails;
        velocity = _particleSystem.inheritVelocity;
    }

    public void InitWeapon(int pID)
    {
        InitBase();

        // Settings exist only when both the ID entry and the default entry under -1 are present;
        // otherwise the dictionary stays empty and AfterStart logs an error and stops.
        if (ProjectileParticleDatabase.weaponDatabase.TryGetValue(pID, out var settings))
        {
            if (ProjectileParticleDatabase.weaponDatabase.TryGetValue(-1, out var defaultSettings))
            {
                particleSettings = MergeSettings(defaultSettings, settings);
            }
            else
            {
                particleSettings = new Dictionary<pProp, float>();
            }
        }
        else
        {
            particleSettings = new Dictionary<pProp, float>();
        }

        // The database ID is passed on so AfterStart can look up the fade mode and image for it.
        AfterStart(pID);
    }

    public void InitEngine(int pID)
    {
        InitBase();

        // Same lookup as InitWeapon, but against the engine table with its own default under -1.
        if (ProjectileParticleDatabase.engineDatabase.TryGetValue(pID, out var settings))
        {
            if (ProjectileParticleDatabase.engineDatabase.TryGetValue(-1, out var defaultSettings))
            {
                particleSettings = MergeSettings(defaultSettings, settings);
            }
            else
            {
                particleSettings = new Dictionary<pProp, float>();
            }
        }
        else
        {
            particleSettings = new Dictionary<pProp, float>();
        }

        AfterStart(pID);
    }

    private void AfterStart(int pID)
    {
        // An empty dictionary means InitWeapon or InitEngine found no usable entry, so nothing is
        // configured and the system is left as it was.
        if (particleSettings == null || particleSettings.Count == 0)
        {
            Debug.LogError($"Generic parse error 11001:-1{pID}");
            return;
        }
        else
        {
            // A missing InheritVelocity key is passed as null, which ShouldInheritVelocity only
            // logs.
            ShouldInheritVelocity(particleSettings.TryGetValue(pProp.InheritVelocity, out float inheritVelocity) ? inheritVelocity : (float?)null);
            // Unity rejects a new randomSeed while the system is playing, so stopping and clearing
            // must come before ApplySettings.
            _particleSystem.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
            shape.shapeType = ParticleSystemShapeType.SingleSidedEdge;
            // ShouldFadeOut reads .Value, so this must produce a value; null would throw here.
            ShouldFadeOut(ProjectileParticleDatabase.ShouldFade(pID));
            // The material is loaded from the Resources folder under Projectiles/Particles, named
            // by the image ID for this database entry.
            var particleImage = Resources.Load<Material>($"Projectiles/Particles/{ProjectileParticleDatabase.GetImageID(pID)}");
            if (particleImage != null)
            {
                _particleRenderer.material = particleImage;
            }
            else
            {
                Debug.LogError("Failed to load particle image.");
                // Returning here skips the setters and Play, so the system stays stopped and
                // cleared.
                return;
            }
            // The map is built only here, so a caller of ApplySettings must wait until AfterStart
            // has reached this point, or propertySetters is still null.
            InitializePropertySetters();
            ApplySettings(particleSettings);
            _particleSystem.Play();
        }
    }

    private void InitializePropertySetters()
    {
        propertySetters = new Dictionary<pProp, Action<float>>
        {
            { pProp.Main_Duration, value => SetDuration(value) },
            { pProp.Main_StartLifetime, value => SetStartLifetime(value) },
            { pProp.Main_StartSize, value => SetStartSize(value) },
            { pProp.Main_StartSpeed, value => SetStartSpeed(value) },
            { pProp.Main_MaxParticles, value => SetMaxParticles((int)value) },
            { pProp.Main_GravityModifier, value => SetGravityModifier(value) },
            { pProp.Main_StartColor, value => SetStartColor(value) },
            { pProp.Main_RandomSeed, value => SetRandomSeed((uint)value) },
            { pProp.Emission_Rate, value => SetEmissionRate(value) },
            { pProp.Shape_Angle, value => SetShapeAngle(value) },
            { pProp.Shape_Radius, value => SetShapeRadius(value) },
            { pProp.Shape_Arc, value => SetShapeArc(value) },
            { pProp.Shape_Rotation, value => SetShapeRotation(value) },
            { pProp.Trail_Lifetime, value => SetTrailLifetime(value) },
            { pProp.Trail_Width, value => SetTrailWidth(value) },
            { pProp.Trail_Ratio, value => SetTrailRatio(value) }
        };
    }

    //main call.
    public void ApplySettings(Dictionary<pProp, float> settings)
    {
        // Settings are applied in dictionary order, and each key sets a separate property, so the
        // order does not change the result.
        foreach (var setting in settings)
        {
            // These keys are handled by AfterStart through ShouldInheritVelocity, ShouldFadeOut
            // and the material load, not by a setter.
            if (setting.Key == pProp.ImageID || setting.Key == pProp.ParticleFade || setting.Key == pProp.InheritVelocity)
            {
                continue;
            }
            if (propertySetters.TryGetValue(setting.Key, out var setter))
            {
                setter(setting.Value);
            }
            else
            {
                // A key without a setter is only logged, and the remaining settings are still
                // applied.
                Debug.LogWarning($"Property '{setting.Key}' not found in particle system.");
            }
        }
    }

    // Individual setter functions
    private void SetDuration(float value) => main.duration = value;
    private void SetStartLifetime(float value) => main.startLifetime = value;
    private void SetStartSize(float value) => main.startSize = value;
    private void SetStartSpeed(float value) => main.startSpeed = value;
    private void SetStartRotation(float value) => main.startRotation = value;
    /// <summary>
    /// The float carries a packed RGB integer; floats hold whole numbers exactly up to 16777216, so
    /// every 24-bit colour survives, e.g. 16744448 (0xFF8000) becomes (1, 0.502, 0, 1).
    /// </summary>
    private void SetStartColor(float value) => main.startColor = DecimalToColor((int)value);
    private void SetMaxParticles(int value) => main.maxParticles = value;
    private void SetGravityModifier(float value) => main.gravityModifier = value;
    private void SetEmissionRate(float value) => emission.rateOverTime = value;
    /// <summary>
    /// A seed of 0 asks for a random one; the int range is cast to uint, so negative picks wrap
    /// into the upper half.
    /// </summary>
    private void SetRandomSeed(uint value) => _particleSystem.randomSeed = value != 0 ? value : (uint)UnityEngine.Random.Range(int.MinValue, int.MaxValue);
    private void SetShapeAngle(float value) => shape.angle = value;
    private void SetShapeRadius(float value) => shape.radius = value;
    private void SetShapeArc(float value) => shape.arc = value;
    /// <summary>
    /// The one value sets both the x and the y rotation, and z keeps its current value.
    /// </summary>
    private void SetShapeRotation(float value) => shape.rotation = new Vector3(value, value, shape.rotation.z);
    private void SetTrailLifetime(float value) => trail.lifetime = value;
    private void SetTrailWidth(float value) => trail.widthOverTrail = value;
    private void SetTrailRatio(float value) => trail.ratio = value;

    // Helper methods for color conversion
    public int ColorToDecimal(Color color)
    {
        // Channels are truncated, not rounded: Color(1, 0.5, 0) gives 255, 127, 0 and packs to
        // (255 << 16) + (127 << 8) + 0 = 16744192.
        int r = (int)(color.r * 255f);
        int g = (int)(color.g * 255f);
        int b = (int)(color.b * 255f);
        return (r << 16) + (g << 8) + b;
    }

    public Color DecimalToColor(int decimalColor)
    {
        // Shifts and masks undo the packing, and each byte is divided by 255 to get a 0 to 1
        // channel; alpha is always 1.
        float r = (decimalColor >> 16) & 255;
        float g = (decimalColor >> 8) & 255;
        float b = decimalColor & 255;
        return new Color(r / 255f, g / 255f, b / 255f, 1f);
    }

    //moves and overwrites the default settings with projectile ID settings.
    private Dictionary<pProp, float> MergeSettings(Dictionary<pProp, float> defaultSettings, Dictionary<pProp, float> newSettings)
    {
        // The defaults are copied first so the shared database dictionary is not changed; any key
        // in newSettings then overrides its default value.
        var mergedSettings = new Dictionary<pProp, float>(defaultSettings);
        foreach (var setting in newSettings)
        {
            mergedSettings[setting.Key] = setting.Value;
        }

        return mergedSettings;
    }

    private void ShouldInheritVelocity(float? inherit)
    {
        // The nullable cast truncates, so 1.9 counts as 1 and 0.5 as 0, while null matches neither
        // branch and is only logged.
        if ((int?)inherit == 1)
        {
            // Set simulation space to World for inheriting velocity
            main.simulationSpace = ParticleSystemSimulationSpace.World;
            velocity.enabled = true;
        }
        else if ((int?)inherit == 0)
        {
            // Set simulation space to Local for not inheriting velocity
            main.simulationSpace = ParticleSystemSimulationSpace.Local;
            velocity.enabled = false;
        }
        else
        {
            Debug.Log("Error. " + nameof(ShouldInheritVelocity) + " not allocated correctly.");
        }
    }

    private void ShouldFadeOut(float? fadeMode)
    {
        // Mode 0 leaves the colour-over-lifetime module as it already was.
        if ((int)fadeMode.Value == 0)
        {
            fadeMode = 0;
        }
        //Fades particles Linear.
        else if ((int)fadeMode.Value == 1)
        {
            // Alpha holds at 1 until half the lifetime, then falls linearly to 0 at the end.
            ColorOverLifetimeModule colorOverLifetime = _particleSystem.colorOverLifetime;
            colorOverLifetime.enabled = true;
            Gradient gradient = new();
            gradient.SetKeys(
            new GradientColorKey[] { new GradientColorKey(Color.white, 0.0f) },
            new GradientAlphaKey[]
            {
                new GradientAlphaKey(1.0f, 0.0f),
                new GradientAlphaKey(1.0f, 0.5f),
                new GradientAlphaKey(0.0f, 1.0f)
            });
            colorOverLifetime.color = new MinMaxGradient(gradient);
        }
        //fades particles in.
        else if ((int)fadeMode.Value == 2)
        {
            // Alpha rises from 0 to 1 over the first quarter of the lifetime and then stays at 1.
            ColorOverLifetimeModule colorOverLifetime = _particleSystem.colorOverLifetime;
            colorOverLifetime.enabled = true;
            Gradient gradient = new();
            gradient.SetKeys(
            new GradientColorKey[] { new GradientColorKey(Color.white, 0.0f) },
            new GradientAlphaKey[]
            {
                new GradientAlphaKey(0.0f, 0.0f),
                new GradientAlphaKey(1.0f, 0.25f),
                new GradientAlphaKey(1.0f, 1.0f)
            });
            colorOverLifetime.color = new MinMaxGradient(gradient);
        }
        //fades particles in and out, sustained for a bit. 
        else if ((int)fadeMode.Value == 3)
        {
            // Alpha rises over the first quarter, holds until three quarters, and falls to 0 at
            // the end.
            ColorOverLifetimeModule colorOverLifetime = _particleSystem.colorOverLifetime;
            colorOverLifetime.enabled = true;
            Gradient gradient = new();
            gradient.SetKeys(
            new GradientColorKey[] { new GradientColorKey(Color.white, 0.0f) },
            new GradientAlphaKey[]
            {
                new GradientAlphaKey(0.0f, 0.0f),
                new GradientAlphaKey(1.0f, 0.25f),
                new GradientAlphaKey(1.0f, 0.75f),
                new GradientAlphaKey(0.0f, 1.0f)
            });
            colorOverLifetime.color = new MinMaxGradient(gradient);
        }
        else
        {
            Debug.Log("Error. " + nameof(ShouldFadeOut) + " not allocated correctly.");
        }
    }
}
