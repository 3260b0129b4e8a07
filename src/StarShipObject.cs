using UnityEngine;

/// <summary>
/// Ship subclass with no behaviour of its own yet.
/// </summary>
public class StarShipObject : ShipObject
{
    // Start is called before the first frame update
    void Start()
    {

    }
}
