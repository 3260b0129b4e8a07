using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;
using Firebase;
using Firebase.Auth;

/// <summary>
/// Known star systems keyed by galaxy id and then system id, saved to a file under the user's
/// Documents folder.
/// </summary>
public static class GalaxyMap
{
    private static string fileName = "mcaapa.capa";
    private static string AstralDocuments = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "/Astral Aurum";
    private static readonly string AstralMap = Path.Combine(AstralDocuments, fileName);

    private static Dictionary<int, Dictionary<int, GlobalData.SystemDataPacket>> map = new Dictionary<int, Dictionary<int, GlobalData.SystemDataPacket>>();

    public static void AddSystem(GlobalData.SystemDataPacket systemDataPacket)
    {
        // Logs every packet, including updates to systems already known.
        DebugSystemPacket(systemDataPacket);
        // Try to get the dictionary for the given galaxyID, or create it if it doesn't exist
        if (map.TryGetValue(systemDataPacket.galaxyID, out var galaxy))
        {
            // If the systemID already exists in the galaxy, update the value
            if (galaxy.ContainsKey(systemDataPacket.systemID))
            {
                // A changed system is replaced in memory but left unsaved; only new systems call
                // SaveMap.
                galaxy[systemDataPacket.systemID] = systemDataPacket;
                return;
            }
            else
            {
                // If the systemID doesn't exist, add it to the galaxy
                galaxy.Add(systemDataPacket.systemID, systemDataPacket);
            }
        }
        else
        {
            // If the galaxy doesn't exist, create it and add the system
            map.Add(systemDataPacket.galaxyID, new Dictionary<int, GlobalData.SystemDataPacket> 
            {
                { systemDataPacket.systemID, systemDataPacket }
            });
        }

        SaveMap();
    }

    public static Dictionary<int, GlobalData.SystemDataPacket> GetGalaxy(int galaxyID)
    {
        // A galaxy with no known systems yet gives an empty dictionary.
        return map.TryGetValue(galaxyID, out var galaxy) ? galaxy : new Dictionary<int, GlobalData.SystemDataPacket>();
    }

    public static void DebugSystemPacket(GlobalData.SystemDataPacket dataPacket)
    {
        Debug.Log("Name: " + dataPacket.Name +
                  $"\nsystemID: {dataPacket.systemID}" +
                  $"\ngalaxyID: {dataPacket.galaxyID}" +
                  $"\npos: {dataPacket.pos}" +
                  $"\nDangerDepth: {dataPacket.DangerDepth}" +
                  $"\nConnections: {string.Join(", ", dataPacket.Connections ?? Array.Empty<int>())}");
    }

    public static void SaveMap()
    {
        //save galaxymap as a json for now
        //convert map to string representation of json - json is useful human readable string representation of objects
        try
        {
            Directory.CreateDirectory(AstralDocuments); //create doc path if it doesn't already exist
            // Vector2's normalized refers back to an equal vector, so such loops are skipped.
            string stringMap = JsonConvert.SerializeObject(map, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore });
            File.WriteAllText(AstralMap, stringMap);
        }
        catch (Exception ex)//catch a general exception
        {
            // Failures are only logged; the map stays in memory.
            Debug.LogError("Error saving map: " + ex.Message);
        }
    }

    public static void GetMap()
    {
        //if file exists, load, else, start new one
        try
        {
            if (File.Exists(AstralMap))
            {
                string json = File.ReadAllText(AstralMap);
                // When the file exists, its contents replace the whole in-memory map.
                map = JsonConvert.DeserializeObject<Dictionary<int, Dictionary<int, GlobalData.SystemDataPacket>>>(json);
            }
            else
            {
                //start a new map
                map = new Dictionary<int, Dictionary<int, GlobalData.SystemDataPacket>>();
                SaveMap();
            }
        }
        catch (Exception ex)
        {
            Debug.LogError("Error loading map: " + ex.Message);
        }
    }
}
