using System.Collections.Generic;

/// <summary>
/// A captcha the player copies into the registration form; captchaId tells the server which one.
/// </summary>
public class CaptchaData
{
    public string captchaId;
    public string captchaText;

    public CaptchaData(Dictionary<string, object> rawData)
    {
        captchaId = GLXJSONUtility.GetString(rawData, "captchaId");
        captchaText = GLXJSONUtility.GetString(rawData, "captcha");
    }
}
