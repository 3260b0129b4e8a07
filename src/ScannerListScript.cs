/*
 * Static catalogue of scanner items keyed by id, built once by the static constructor; it has only
 * id 0.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ScannerListScript
{
    public static Dictionary<int, Item> scanners;

    static ScannerListScript()
    {
        scanners = new Dictionary<int, Item>
        {
            { 0, new ScannerItem(0, "Basic Scanner", "A Scanner", GlobalData.ItemType.Scanner, GlobalData.Rarity.Scrap, 0, 10, 100, 100, 100, 10) }
        };
    }
}
