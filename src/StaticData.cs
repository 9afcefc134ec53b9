using System;
using System.Collections.Generic;

/// <summary>
/// The client's state shared across scenes: the build's settings, what the server's default data
/// says, the logged-in player and the chosen zone and table.
/// </summary>
public static class StaticData
{
    // BUILD
    /// <summary>
    /// The build's flavour; a setting (ADUQ_PUBLISH_TYPE) so one build runs as any of them.
    /// </summary>
    public static EnumData.PublishType publishType = ReadPublishType();
    public static string installedAppVersion = "1.0.0";

    // DEFAULT DATA
    public static string appVersion = string.Empty;
    public static string googlePlayUrl = string.Empty;
    public static string tnc = string.Empty;
    public static string gameHelp = string.Empty;
    public static bool isHistoryTransactionEnabled;
    public static bool isEmoticonEnabled = true;
    public static bool isRegisterDisabled;
    public static bool isWDDisabled;
    public static float revealCardDelay = 1f;
    public static float winChipStayTime = 5f;
    public static int roundTime = 15;
    public static List<BankData> listBank = new List<BankData>();
    public static List<string> listDefaultAvatar = new List<string>();
    public static List<AduQGameData> listGame = new List<AduQGameData>();
    public static List<AduQEventData> listEvent = new List<AduQEventData>();
    public static List<AduQEmotData> listTopEmot = new List<AduQEmotData>();
    public static List<AduQEmotData> listTopItem = new List<AduQEmotData>();
    public static List<AduQEmotData> listEmotItem = new List<AduQEmotData>();

    // AGENT
    public static string agentCode = string.Empty;
    public static string agentLogoUrl = string.Empty;

    // PLAYER
    public static int playerId;
    public static string sessionId = string.Empty;
    public static AduQPlayerData playerData;
    public static List<AduQServerData> listServer = new List<AduQServerData>();
    public static bool isAuthenticated;
    public static bool isLoggedInOnce;
    public static BankAccountData playerBankAccount;
    public static BankAccountData aduqBankAccount;

    // SETTING
    public static bool isBGMMute;
    public static bool isSFXMute;
    public static bool isEffectOff;

    // NAVIGATION
    public static string lastScene = string.Empty;
    public static string zoneId = string.Empty;
    public static AduQGameData selectedZoneData;
    public static AduQTableData selectedTableData;
    public static EnumData.ShopType shopType = EnumData.ShopType.Deposit;

    // GAME
    public static int cardCount = 2;
    public static int minTimeToJoin = 5;
    public static float chatDelay = 3f;
    public static int playerChipRatioWarning = 5;
    public static int dealerChipRatioWarning = 20;
    public static EnumData.RevealCardStyle revealCardSytle = EnumData.RevealCardStyle.OneByOne;

    static EnumData.PublishType ReadPublishType()
    {
        EnumData.PublishType type;
        return Enum.TryParse(Environment.GetEnvironmentVariable("ADUQ_PUBLISH_TYPE"), out type) ? type : EnumData.PublishType.LANVEDORGames;
    }
}
