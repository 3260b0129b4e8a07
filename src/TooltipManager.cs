/*
 * Runs one tooltip panel shared by the scene. The first instance to wake becomes Instance and
 * later ones destroy themselves. ShowTooltip fills the text, sizes the panel to the description
 * and places it beside the tracked rect.
 */
using UnityEngine;
using TMPro;

public class TooltipManager : MonoBehaviour
{
    public static TooltipManager Instance;
    public GameObject tooltipObject; // Parent of all components
    public TextMeshProUGUI titleText;
    public TextMeshProUGUI descriptionText;
    public RectTransform panelRectTransform;

    private float maxWidth = 400; // Max width of tooltip extends to depending on text length
    private float minWidth = 200; // Min width tooltip will display at
    private float minHeight = 70;

    private void Awake() 
    {
        if(Instance == null)
            Instance = this;
        else
            Destroy(gameObject);

        tooltipObject.SetActive(false);
    }

    public void ShowTooltip(string title, string description, RectTransform objectToTrack)
    {
        titleText.text = title;
        descriptionText.text = description;
        tooltipObject.SetActive(true);

        // Width follows the description's preferred width within 200 to 400, e.g. 550 gives 400
        // and 120 gives 200; height is the preferred height plus 50, at least 70.
        float calculatedWidth = Mathf.Min(descriptionText.preferredWidth, maxWidth);
        float calculatedHeight = descriptionText.preferredHeight + 50;
        float width = Mathf.Max(calculatedWidth, minWidth);
        float height = Mathf.Max(calculatedHeight, minHeight);
        panelRectTransform.sizeDelta = new Vector2(width, height);   

        // Puts the tooltip's centre half of each width plus 10 to the right of the tracked rect's
        // centre, in that rect's local space, leaving a 10-unit gap between them.
        Vector3 offset = new Vector3(objectToTrack.rect.width * 0.5f + width * 0.5f + 10, 0, 0);

        Vector3 worldPosition = objectToTrack.TransformPoint(offset);

        // Check if tooltip goes off-screen to the right
        if (worldPosition.x + width * 0.5f > Screen.width) {
            // Flip tooltip to other side
            offset = new Vector3(-objectToTrack.rect.width * 0.5f - width * 0.5f - 10, 0, 0);
            worldPosition = objectToTrack.TransformPoint(offset);
        }

        panelRectTransform.position = worldPosition;  

    }

    public void HideTooltip()
    {
        tooltipObject.SetActive(false);
    }
}
