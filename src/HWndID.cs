/*
 * Attaches a single public string, _hWndID, to a GameObject.
 */
using UnityEngine;

public class HWndID : MonoBehaviour
{
    public string _hWndID;
}
