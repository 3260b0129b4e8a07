/*
 * A message box with title and body text that can destroy its own GameObject.
 */
using UnityEngine;
using TMPro;

public class MsgBox : MonoBehaviour
{
    public TextMeshProUGUI title;
    public TextMeshProUGUI body;

    public void DestroyNow() 
    {
        Destroy(gameObject);
    }
}
