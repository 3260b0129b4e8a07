/*
 * Shows the shared TooltipManager tooltip, with this object's title and description, beside
 * Container while the pointer is over it, and hides it on exit.
 */
using UnityEngine;
using UnityEngine.EventSystems;


public class Tooltip : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public string title;
    public string description;
    
    [SerializeField] public RectTransform Container;

    public void OnPointerEnter(PointerEventData eventData)
    {
        TooltipManager.Instance.ShowTooltip(title, description, Container);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        TooltipManager.Instance.HideTooltip();
    }    
}
