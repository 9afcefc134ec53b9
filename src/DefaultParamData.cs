/*
 * Holds the server's default parameters, all read in the constructor from a parsed JSON
 * dictionary: round and reveal timings, the terms and help texts, the allowed app version with its
 * store link, and four feature switches.
 */
using System.Collections.Generic;

public class DefaultParamData
{
    public int pingTimeLimit;
    public float revealCardDelay;
    public float winChipStayTime;
    public int roundTime;
    public string tnc;
    public string help;
    public string allowedAppVersion;
    public string googlePlayUrl;
    public bool isHistoryTransactionEnabled;
    public bool isEmoticonEnabled;
    public bool isRegisterDisabled;
    public bool isWDDisabled;

    public DefaultParamData(Dictionary<string, object> rawData)
    {
        // Each field is read through GLXJSONUtility under a key of the same name, so what a
        // missing key yields depends on those helpers.
        pingTimeLimit = GLXJSONUtility.GetInt(rawData, "pingTimeLimit");
        revealCardDelay = GLXJSONUtility.GetFloat(rawData, "revealCardDelay");
        winChipStayTime = GLXJSONUtility.GetFloat(rawData, "winChipStayTime");
        roundTime = GLXJSONUtility.GetInt(rawData, "roundTime");
        tnc = GLXJSONUtility.GetString(rawData, "tnc");
        help = GLXJSONUtility.GetString(rawData, "help");
        allowedAppVersion = GLXJSONUtility.GetString(rawData, "allowedAppVersion");
        googlePlayUrl = GLXJSONUtility.GetString(rawData, "googlePlayUrl");
        isHistoryTransactionEnabled = GLXJSONUtility.GetBool(rawData, "isHistoryTransactionEnabled");
        isEmoticonEnabled = GLXJSONUtility.GetBool(rawData, "isEmoticonEnabled");
        isRegisterDisabled = GLXJSONUtility.GetBool(rawData, "isRegisterDisabled");
        isWDDisabled = GLXJSONUtility.GetBool(rawData, "isWDDisabled");
    }
}
