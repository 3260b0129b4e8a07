using UnityEngine;

//we create an action in a base context menu
public class ContextAction
{
    /// <summary>
    /// Menu entry carrying the parameter the menu passes back when it is chosen.
    /// </summary>
    public string groupName;
    public string actionName; 
    public event ActionSelectedDelegate OnActionSelected;

    public delegate void ActionSelectedDelegate(string parameter);

    public string actionParameter;


    public ContextAction(string groupName, string actionName, ActionSelectedDelegate onActionSelected, string actionParameter)
    {
        this.groupName = groupName;
        this.actionName = actionName;
        // Added with +=, so a null handler leaves the event empty and InvokeAction does nothing.
        OnActionSelected += onActionSelected;
        this.actionParameter = actionParameter;
    }


    // Method to invoke the attached action
    public void InvokeAction(string parameter)
    {
        OnActionSelected?.Invoke(parameter);
    }
}
