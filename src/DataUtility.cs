/*
 * Two groups of keys live in PlayerPrefs: the player record (sessionId, playerId, nickName,
 * avatar, username, chip), which is written and read as a whole, and single settings, each with
 * its own Save and Load pair. LoadPlayerData rebuilds StaticData.playerData from the record and
 * then calls FillStaticData, so the session id is in place for later requests. ClearSaveData
 * removes only the record's keys and leaves the login, agent code and sound settings stored.
 */
using UnityEngine;

/// <summary>
/// What the client keeps on the device, through PlayerPrefs: the remembered player and login, the
/// agent code and the sound settings.
/// </summary>
public static class DataUtility
{
    public static void SavePlayerData()
    {
        AduQPlayerData data = StaticData.playerData;
        PlayerPrefs.SetString("sessionId", data.sessionId);
        PlayerPrefs.SetString("playerId", data.playerId);
        PlayerPrefs.SetString("nickName", data.nickName);
        PlayerPrefs.SetString("avatar", data.avatar);
        PlayerPrefs.SetString("username", data.username);
        PlayerPrefs.SetInt("chip", data.chip);
    }

    public static void LoadPlayerData()
    {
        // The record counts as present only when sessionId is stored; any other key that is
        // missing reads as the PlayerPrefs default, an empty string or 0.
        if (PlayerPrefs.HasKey("sessionId"))
        {
            AduQPlayerData data = new AduQPlayerData();
            data.sessionId = PlayerPrefs.GetString("sessionId");
            data.playerId = PlayerPrefs.GetString("playerId");
            data.nickName = PlayerPrefs.GetString("nickName");
            data.avatar = PlayerPrefs.GetString("avatar");
            data.username = PlayerPrefs.GetString("username");
            data.chip = PlayerPrefs.GetInt("chip");
            StaticData.playerData = data;
            FillStaticData(data);
        }
    }

    public static void ClearSaveData()
    {
        PlayerPrefs.DeleteKey("sessionId");
        PlayerPrefs.DeleteKey("playerId");
        PlayerPrefs.DeleteKey("nickName");
        PlayerPrefs.DeleteKey("avatar");
        PlayerPrefs.DeleteKey("username");
        PlayerPrefs.DeleteKey("chip");
    }

    /// <summary>
    /// The session and the player's id, which the requests and the socket send.
    /// </summary>
    public static void FillStaticData(AduQPlayerData data)
    {
        // A playerId that is not a number leaves StaticData.playerId at 0, because TryParse writes
        // 0 on failure.
        int.TryParse(data.playerId, out StaticData.playerId);
        StaticData.sessionId = data.sessionId;
    }

    public static void SaveUsername(string username)
    {
        PlayerPrefs.SetString("loginUsername", username);
    }

    public static string LoadUsername()
    {
        // Returns an empty string when no username has been saved.
        return PlayerPrefs.GetString("loginUsername");
    }

    public static void SavePassword(string password)
    {
        PlayerPrefs.SetString("loginPassword", password);
    }

    public static string LoadPassword()
    {
        return PlayerPrefs.GetString("loginPassword");
    }

    public static void SaveAgentCode(string agentCode)
    {
        PlayerPrefs.SetString("agentCode", agentCode);
    }

    public static string LoadAgentCode()
    {
        return PlayerPrefs.GetString("agentCode");
    }

    public static void SaveSettingBGM(bool isMute)
    {
        // 1 stands for true, and a key that was never saved reads as 0, so each Load of these
        // settings returns false until a Save has run.
        PlayerPrefs.SetInt("settingBGM", isMute ? 1 : 0);
    }

    public static bool LoadSettingBGM()
    {
        return PlayerPrefs.GetInt("settingBGM") == 1;
    }

    public static void SaveSettingSFX(bool isMute)
    {
        PlayerPrefs.SetInt("settingSFX", isMute ? 1 : 0);
    }

    public static bool LoadSettingSFX()
    {
        return PlayerPrefs.GetInt("settingSFX") == 1;
    }

    public static void SaveSettingEffect(bool isOff)
    {
        PlayerPrefs.SetInt("settingEffect", isOff ? 1 : 0);
    }

    public static bool LoadSettingEffect()
    {
        return PlayerPrefs.GetInt("settingEffect") == 1;
    }
}
