/*
 * Start asks for a captcha as soon as the scene opens, and each reply becomes the captchaData used
 * by the next submit. BtnRegister refuses to send until a captcha has arrived and every field is
 * filled. A failed registration clears the typed captcha and requests a fresh one. Both Escape and
 * ChangeToLoginScene go to the login scene and record this scene in the back history.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The Registration scene: fetches a captcha, sends the filled form and shows the notice on an
/// error or the success pop-up, whose button goes back to login.
/// </summary>
public class RegistrationFormSystem : MonoBehaviour
{
    public static RegistrationFormSystem Instance;

    public InputField inputFieldUsername;
    public InputField inputFieldPassword;
    public InputField inputFieldEmail;
    public InputField inputFieldPhoneNumber;
    public InputField inputFieldCaptcha;
    public Text txtCaptcha;

    public RegistrationPopUp popup;

    CaptchaData captchaData;

    void Start()
    {
        Instance = this;
        RequestCaptcha();
    }

    void OnDestroy()
    {
        // Clearing it keeps the static reference from pointing at a destroyed scene object.
        Instance = null;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            ChangeToLoginScene();
        }
    }

    void RequestCaptcha()
    {
        RequestCaptchaAPI.Instance.SendRequestToServer(CaptchaCallback);
    }

    void CaptchaCallback(CaptchaData data)
    {
        captchaData = data;
        // A null reply leaves captchaData null, and BtnRegister keeps refusing until a later
        // captcha arrives.
        if (data != null)
        {
            txtCaptcha.TextColor(data.captchaText, ExtensionMethods.ColorType.White);
        }
    }

    void RegisterCallback(string errorMessage)
    {
        // A null or empty error message counts as success.
        if (string.IsNullOrEmpty(errorMessage))
        {
            popup.ShowPopUpSuccess();
        }
        else
        {
            popup.ShowPopUpNotification(errorMessage);
            inputFieldCaptcha.text = string.Empty;
            RequestCaptcha();
        }
    }

    public void BtnRegister()
    {
        if (captchaData == null || string.IsNullOrEmpty(inputFieldUsername.text) || string.IsNullOrEmpty(inputFieldPassword.text)
            || string.IsNullOrEmpty(inputFieldEmail.text) || string.IsNullOrEmpty(inputFieldPhoneNumber.text)
            || string.IsNullOrEmpty(inputFieldCaptcha.text))
        {
            popup.ShowPopUpNotification("Please fill all fields");
        }
        else
        {
            RegistrationData data = new RegistrationData();
            data.username = inputFieldUsername.text;
            data.password = inputFieldPassword.text;
            data.email = inputFieldEmail.text;
            data.phoneNumber = inputFieldPhoneNumber.text;
            data.captchaId = captchaData.captchaId;
            data.captchaText = inputFieldCaptcha.text;
            RegistrationAPI.Instance.SendRequestToServer(data, RegisterCallback);
        }
    }

    public void ChangeToLoginScene()
    {
        // Passes the current scene name so SceneUtility records it before loading login.
        SceneUtility.ChangeScene(Application.loadedLevelName, "Login AduQ");
    }
}
