using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Scene-wide right-click menu. Callers clear contextActions, add their actions and show the menu
/// at the pointer; choosing an entry invokes its action with its parameter and closes the menu.
/// </summary>
public class BaseContextMenu : MonoBehaviour
{
    public static BaseContextMenu Instance;
    public List<ContextAction> contextActions = new List<ContextAction>();

    public RectTransform menuPanel;     // Holds the buttons; moved to the pointer
    public Button buttonPrefab;         // One copy per action

    private void Awake()
    {
        // A second menu destroys itself so Instance always points at the first one.
        if (Instance == null)
            Instance = this;
        else
            Destroy(gameObject);

        menuPanel.gameObject.SetActive(false);
    }

    public void AddContextAction(ContextAction action)
    {
        contextActions.Add(action);
    }

    public void ShowContextMenu(PointerEventData eventData)
    {
        foreach (Transform child in menuPanel)
            Destroy(child.gameObject);

        foreach (ContextAction action in contextActions)
        {
            Button button = Instantiate(buttonPrefab, menuPanel);
            button.gameObject.SetActive(true);
            button.name = action.actionName;
            button.GetComponentInChildren<TextMeshProUGUI>(true).text = string.IsNullOrEmpty(action.groupName) ? action.actionName : action.groupName + ": " + action.actionName;
            button.onClick.AddListener(() => { action.InvokeAction(action.actionParameter); CloseMenu(); });
        }

        menuPanel.position = eventData.position;
        menuPanel.gameObject.SetActive(true);
        menuPanel.SetAsLastSibling();
    }

    public void CloseMenu()
    {
        menuPanel.gameObject.SetActive(false);
    }
}
