/*
 * Keyboard navigation for the login form. Tab moves the selection to the Selectable below the
 * current one, and Shift+Tab moves it to the one above, using each Selectable's navigation. Return
 * calls the login menu's button handler. The system and loginMenu fields must be assigned for this
 * to work.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class InputTabs : MonoBehaviour
{
    public EventSystem system;
    public LoginMenu loginMenu;

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Tab))
        {
            // Either shift key counts.
            bool shiftKeyDown = Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);
            GameObject selected = system.currentSelectedGameObject;

            if (shiftKeyDown)
            {
                // Nothing moves if nothing is selected or the selection has no Selectable.
                var previous = selected != null && selected.TryGetComponent(out UnityEngine.UI.Selectable current) ? current.FindSelectableOnUp() : null;
                if (previous != null)
                {
                    // Clicking an input field gives it the text caret, and the selection then
                    // moves to it.
                    var inputfield = previous.GetComponent<UnityEngine.UI.InputField>();
                    if (inputfield != null)
                        inputfield.OnPointerClick(new PointerEventData(system));  //if it's an input field, also set the text caret

                    system.SetSelectedGameObject(previous.gameObject, new BaseEventData(system));
                }
            }

            else
            {
                // Nothing moves if nothing is selected or the selection has no Selectable.
                var next = selected != null && selected.TryGetComponent(out UnityEngine.UI.Selectable current) ? current.FindSelectableOnDown() : null;

                if (next != null)
                {
                    // Clicking an input field gives it the text caret before the selection moves.
                    var inputfield = next.GetComponent<UnityEngine.UI.InputField>();
                    if (inputfield != null)
                        inputfield.OnPointerClick(new PointerEventData(system));  //if it's an input field, also set the text caret

                    system.SetSelectedGameObject(next.gameObject, new BaseEventData(system));
                }
            }
        }

        // Return is checked separately from Tab, so pressing both in one frame does both actions.
        if(Input.GetKeyDown(KeyCode.Return))
            loginMenu.LoginButtonPress();
    }
}
