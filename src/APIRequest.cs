using UnityEngine;

/// <summary>
/// One call to the game server's API: the form posted to apiName, the parser that reads the reply
/// and the callback that gets the parsed response.
/// </summary>
public class APIRequest
{
    public string apiName;
    public WWWForm formData = new WWWForm();
    public CoreAPI.APIResponseParser parser;
    public CoreAPI.APICallback callback;

    public void AddData(string key, string value)
    {
        formData.AddField(key, value);
    }
}
