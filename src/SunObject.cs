using UnityEngine;
using static GlobalData.GlobalVariables;

/// <summary>
/// Sun that records its star class; size and colour come from the generator.
/// </summary>
public class SunObject : StaticObject
{
    public GlobalData.StarClass StarClass { get; set; }

    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
