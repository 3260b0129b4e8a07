/*
 * Orbiting wormhole body that holds a warpLevelRestriction value.
 */
using UnityEngine;

public class WormholeObject : StaticObject
{
    public int warpLevelRestriction { get; set; }
}
