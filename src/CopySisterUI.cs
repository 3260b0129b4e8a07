using TMPro;
using UnityEngine;

/// <summary>
/// Copies titleText into myText every frame, so it tracks changes made at any time.
/// </summary>
public class CopySisterUI : MonoBehaviour
{
    public TextMeshProUGUI titleText;
    public TextMeshProUGUI myText;
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        myText.text = titleText.text;
    }
}
