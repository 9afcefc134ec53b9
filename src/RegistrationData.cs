using UnityEngine;

/// <summary>
/// A filled registration form; the password goes as its MD5, as at login.
/// </summary>
public class RegistrationData
{
    public string username;
    public string password;
    public string email;
    public string phoneNumber;
    public string captchaId;
    public string captchaText;

    public WWWForm GenerateRegistrationForm()
    {
        WWWForm form = new WWWForm();
        form.AddField("username", username);
        form.AddField("password", GameSecurity.GetMd5Hash(password));
        form.AddField("email", email);
        form.AddField("phoneNumber", phoneNumber);
        form.AddField("captchaId", captchaId);
        form.AddField("captcha", captchaText);
        return form;
    }
}
