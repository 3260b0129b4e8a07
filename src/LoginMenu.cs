/*
 * Keeps a single login screen alive and forwards its button presses to the connection manager's
 * login handler. Awake keeps the first LoginMenu and destroys the whole GameObject of any later
 * copy, so Instance always points at the survivor. Two helpers fill in the credential fields
 * before pressing login, and Close quits the application.
 */
using Firebase.Auth;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LoginMenu : MonoBehaviour
{
    
    private static LoginMenu instance;
    public static LoginMenu Instance
    {
        get { return instance; }
    }

    public UiHandlerScript uiHandlerScript;

    private void Awake()
    {
        if(instance != null && instance != this)
        {
            Destroy(this.gameObject);
        }
        else
        {
            instance = this;
        }
    }

    public Button btn;
    public TextMeshProUGUI UsernameInputField, infoPanelText;
    public TMP_InputField PasswordInputField;

    public void LoginButtonPress()
    {
        uiHandlerScript.connMan.OnLoginButtonClicked();
    }

    public void X_deleteThis()
    {
        // UsernameInputField is the displayed text, so the editable TMP_InputField is reached
        // through its parent and written there.
        UsernameInputField.GetComponentInParent<TMP_InputField>().text = "test@test.test";
        PasswordInputField.text = "test.test";
        LoginButtonPress();
    }

    public void X_alsoDeleteThis()
    {
        UsernameInputField.GetComponentInParent<TMP_InputField>().text = "pilot@mail.example";
        PasswordInputField.text = "<PASSWORD>";
        LoginButtonPress();
    }
    public void Close()
    {
        Application.Quit();
    }
}
