/*
 * Static catalogue of thruster items keyed by id, built once by the static constructor; it has
 * only id 0.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ThrusterListScript
{
    public static Dictionary<int, Item> thrusters;

    static ThrusterListScript()
    {
        thrusters = new Dictionary<int, Item>
        {
            { 0, new ThrusterItem(0, "Basic Thruster", "A Thruster", GlobalData.ItemType.Thruster, GlobalData.Rarity.Scrap, 0, 10, 100, 100, 0, 1000, 1000, 10) }
        };
    }
}
