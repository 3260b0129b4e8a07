/*
 * Static catalogue of generator items keyed by id, built once by the static constructor before
 * first use; it has only id 0, so other ids need TryGetValue.
 */
using System.Collections.Generic;
using UnityEngine;

public static class GeneratorListScript
{
    public static Dictionary<int, Item> generators;

    static GeneratorListScript()
    {
        generators = new Dictionary<int, Item>
        {
            { 0, new GeneratorItem(0, "Basic Generator", "A Generator", GlobalData.ItemType.Generator, GlobalData.Rarity.Scrap, 0, 10, 100, 100, 1000, 100.0f, GlobalData.FuelType.None) }
        };
    }
}
