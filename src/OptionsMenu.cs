/*
 * Holds empty Start and Update hooks, so attaching it changes no behaviour.
 */
using UnityEngine;

public class OptionsMenu : MonoBehaviour
{
    private void Start()
    {
       
    }
    private void Update()
    {
        
    }
}
