using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The login form: hands its fields to the login system and shows or hides the form.
/// </summary>
public class LoginUIManager : MonoBehaviour
{
    public GameObject loginForm;
    public InputField inputFieldUserID;
    public InputField inputFieldUserPassword;

    public void Init(AduQLoginSystem loginSystem)
    {
        loginSystem.inputFieldUserID = inputFieldUserID;
        loginSystem.inputFieldUserPassword = inputFieldUserPassword;
    }

    public void ShowForm(bool isShow)
    {
        loginForm.SetActive(isShow);
    }
}
