/*
 * Static particle settings, keyed by an integer id and then by pProp, with float values. Entry -1
 * in each table holds main, emission and shape values, and the numbered entries hold per-id
 * values. The three lookup helpers read only weaponDatabase. An unknown id gives -1 from
 * GetImageID and ShouldFade and false from ShouldInheritVelocity.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ProjectileParticleDatabase
{
    public static Dictionary<int, Dictionary<pProp, float>> weaponDatabase;
    public static Dictionary<int, Dictionary<pProp, float>> engineDatabase;

    /// <summary>
    /// Examples: PID 1 gives 2; PID -1 has no ImageID entry and gives -1, and so does any unknown
    /// PID.
    /// </summary>
    public static int GetImageID(int PID)
    {
        int returnVal = -1;

        Dictionary<pProp, float> dict;

        if(weaponDatabase.TryGetValue(PID, out dict))
        {
            float res;

            if (dict.TryGetValue(pProp.ImageID, out res))
                returnVal = (int)res;
        }

        return returnVal;
    }

    /// <summary>
    /// The flag is stored as a float, and only exactly 1.0 counts as true.
    /// </summary>
    public static bool ShouldInheritVelocity(int PID)
    {
        Dictionary<pProp, float> dict;

        if (weaponDatabase.TryGetValue(PID, out dict))
        {
            float res;

            if(dict.TryGetValue(pProp.InheritVelocity, out res))
                return  res == 1.0f;
        }

        return false;
    }

    public static int ShouldFade(int PID)
    {
        float ret = -1.0f;

        Dictionary<pProp, float> dict;

        // A missed TryGetValue sets ret to 0, so an existing id without ParticleFade returns 0,
        // not -1: PID 1 gives 0, and only an unknown PID keeps -1.
        if (weaponDatabase.TryGetValue(PID, out dict))
            dict.TryGetValue(pProp.ParticleFade, out ret);

        // The cast truncates toward zero.
        return (int)ret;
    }

    /// <summary>
    /// The static constructor runs before the first member access, so both tables are filled before
    /// any lookup.
    /// </summary>
    static ProjectileParticleDatabase()
    {
        weaponDatabase = new Dictionary<int, Dictionary<pProp, float>>
        {
            {
                -1, new Dictionary<pProp, float>
                {
                    { pProp.Main_Duration, 5.0f },
                    { pProp.Main_StartSize, 0.25f },
                    { pProp.Main_StartSpeed, 1.0f },
                    { pProp.Main_StartLifetime, 3.0f },
                    { pProp.Emission_Rate, 20.0f },

                    { pProp.Shape_Angle, 0.0f },
                    { pProp.Shape_Radius, 0.0f },
                    { pProp.Shape_Arc, 0.0f },
                    { pProp.Shape_Rotation, 180.0f },

                }
            },
            {
                0, new Dictionary<pProp, float>
                {
                    { pProp.ImageID, 0.0f },
                    { pProp.InheritVelocity, 1.0f },
                    { pProp.ParticleFade, 0.0f },

                    { pProp.Main_StartLifetime, 1.0f },
                    { pProp.Main_StartSize, 0.25f },
                    { pProp.Main_StartSpeed, 0.1f },
                }
            },
            {
                1, new Dictionary<pProp, float>
                {
                    { pProp.ImageID, 2.0f },
                    { pProp.Trail_Lifetime, 1.0f },
                    { pProp.Trail_Width, 0.2f },
                    { pProp.Emission_Rate, 20.0f },
                }
            }
        };

        engineDatabase = new Dictionary<int, Dictionary<pProp, float>>
        {
            {
                -1, new Dictionary<pProp, float>
                {
                    { pProp.Main_StartSize, 0.25f },
                    { pProp.Shape_Angle, 0.0f },
                    { pProp.Shape_Radius, 0.0f },
                    { pProp.Shape_Arc, 0.0f },
                    { pProp.Shape_Rotation, 180.0f },

                }
            },
            {
                0, new Dictionary<pProp, float>
                {
                    { pProp.ImageID, 0.0f },
                    { pProp.InheritVelocity, 1.0f },
                    { pProp.ParticleFade, 0.0f },

                    { pProp.Main_StartLifetime, 1.0f },
                    { pProp.Main_StartSize, 0.25f },
                    { pProp.Main_StartSpeed, 0.1f },

                    { pProp.Trail_Lifetime, 1.0f },
                    { pProp.Trail_Width, 2.0f },
                }
            },
            {
                1, new Dictionary<pProp, float>
                {
                    { pProp.ImageID, 2.0f },
                    { pProp.Trail_Lifetime, 1.0f },
                    { pProp.Trail_Width, 0.2f },
                    { pProp.Emission_Rate, 20.0f },
                }
            }
        };
    }
}
