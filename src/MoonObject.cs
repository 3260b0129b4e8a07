using UnityEngine;

/// <summary>
/// Orbiting moon; all behaviour comes from StaticObject.
/// </summary>
public class MoonObject : StaticObject
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
