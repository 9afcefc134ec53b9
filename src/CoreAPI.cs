using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using CasinoMiniJSON;

/// <summary>
/// Posts API requests to the game server and downloads pictures. Every request carries the session;
/// a reply with an "errorMessage" is a refused request.
/// </summary>
public class CoreAPI
{
    public delegate void APICallback(APIResponse response);
    public delegate APIResponse APIResponseParser(string jsonText);

    public static CoreAPI instance;

    public CoreAPI()
    {
        instance = this;
    }

    public IEnumerator SendRequestToServer(APIRequest request)
    {
        request.AddData("sessionId", StaticData.sessionId);

        WWW www = new WWW(NetworkConfig.apiUrl + request.apiName, request.formData);
        yield return www;

        APIResponse response;
        Dictionary<string, object> json = Json.Deserialize(www.text) as Dictionary<string, object>;
        if (!string.IsNullOrEmpty(www.error) || json == null)
        {
            response = new APIResponse();
            response.isConnect = false;
            response.isError = true;
            response.errorMessage = string.IsNullOrEmpty(www.error) ? "INVALID SERVER RESPONSE" : www.error;
        }
        else if (!string.IsNullOrEmpty(json.GetString("errorMessage")))
        {
            response = new APIResponse();
            response.isConnect = true;
            response.isError = true;
            response.errorMessage = json.GetString("errorMessage");
        }
        else
        {
            response = request.parser(www.text);
            response.isConnect = true;
            response.isError = false;
        }

        if (request.callback != null)
        {
            request.callback(response);
        }
    }

    /// <summary>
    /// Puts the picture on image, when given, and hands the sprite (null on failure) to callback.
    /// With isSaveLocal the picture is kept in the local image folder and read from there next time.
    /// </summary>
    public IEnumerator LoadImage(string url, Action<Sprite> callback, Image image = null, bool isSaveLocal = false)
    {
        string localPath = Path.Combine(ImageUtility.localImageDirectory, GameSecurity.GetMd5Hash(url ?? string.Empty));
        bool isLocal = isSaveLocal && File.Exists(localPath);

        WWW www = new WWW(isLocal ? "file://" + localPath : url);
        yield return www;

        Sprite sprite = null;
        if (string.IsNullOrEmpty(www.error))
        {
            if (isSaveLocal && !isLocal)
            {
                File.WriteAllBytes(localPath, www.bytes);
            }

            Texture2D texture = www.texture;
            sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            if (image != null)
            {
                image.sprite = sprite;
            }
        }
        else
        {
            Debug.Log("Load image failed " + url + " : " + www.error);
        }

        if (callback != null)
        {
            callback(sprite);
        }
    }
}
