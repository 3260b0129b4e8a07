/*
 * Planet body that orbits like other static objects and records its PlanetType.
 */
using UnityEngine;
using static GlobalData.GlobalVariables;

public class PlanetObject : StaticObject
{
    public GlobalData.PlanetType PlanetType { get; set; }
}
