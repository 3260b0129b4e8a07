using UnityEngine;
using TMPro;

public class MsgBox : MonoBehaviour
{
    public TextMeshProUGUI title;
    public TextMeshProUGUI body;

    /// <summary>
    /// Destroys only this component, not the GameObject holding the title and body texts.
    /// </summary>
    public void DestroyNow() 
    {
        Destroy(this);
    }
}
