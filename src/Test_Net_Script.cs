/*
 * A networked behaviour whose Start and Update have empty bodies.
 */
using FishNet.Object;
using UnityEngine;

public class Test_Net_Script : NetworkBehaviour
{
    void Start()
    {

    }

    void Update()
    {
        
    }
}
