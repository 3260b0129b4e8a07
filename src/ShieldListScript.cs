/*
 * Static catalogue of shield items keyed by id, built once by the static constructor; it has only
 * id 0.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ShieldListScript
{
    public static Dictionary<int, Item> shields;

    static ShieldListScript()
    {
        shields = new Dictionary<int, Item>
        {
            { 0, new ShieldItem(0, "Basic Shield", "A Shield", GlobalData.ItemType.Shield, GlobalData.Rarity.Scrap, 0, 10, 100, 100, 1000, 0, 10.0f, 5.0f, 15.0f) }
        };
    }
}
