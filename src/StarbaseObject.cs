using UnityEngine;

/// <summary>
/// Station subclass with no behaviour of its own yet.
/// </summary>
public class StarbaseObject : StationObject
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
