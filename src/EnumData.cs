namespace EnumData
{
    public enum PublishType
    {
        LANVEDORGames,
        AduLive,
        WhiteLabel,
        DraviVex,
        TelleVia
    }

    public enum PlatformID
    {
        Windows32 = 1,
        Android = 2
    }

    /// <summary>
    /// The "variantId" of a zone.
    /// </summary>
    public enum GameVariantType
    {
        QQ = 1,
        Dice = 2,
        SaKong = 3
    }

    public enum ZoneStatusType
    {
        Inactive = 0,
        Active = 1,
        ComingSoon = 2,
        Maintenance = 3
    }

    /// <summary>
    /// A round runs from Wait (betting) through EndBetting and the dealing to Play, when it is
    /// over; the game scripts compare these values as numbers.
    /// </summary>
    public enum TableState
    {
        Restart = 0,
        Wait = 1,
        EndBetting = 2,
        DealingCard = 3,
        DealingCardEnd = 4,
        Play = 5,
        Maintenance = 6
    }

    public enum GameStatusType
    {
        Waiting = 0,
        Active = 1
    }

    public enum DealerType
    {
        NotDealer = 0,
        PassiveDealer = 1,
        ActiveDealer = 2
    }

    /// <summary>
    /// Top and TOP are one position.
    /// </summary>
    public enum BetPosition
    {
        Top = 0,
        TOP = Top,
        Bottom = 1
    }

    public enum PlayerType
    {
        Spectator,
        OtherPlayer,
        CurrentPlayer
    }

    public enum EmotType
    {
        Emot = 1,
        Gift = 2
    }

    public enum HistoryDetailDisplayType
    {
        Point = 0,
        Double6 = 1,
        TripleAce = 2,
        TripleKong = 3
    }

    public enum HistorySummaryType
    {
        NoWinner = 0,
        OnePlayerWin = 1,
        MultiplePlayerWin = 2,
        DealerWin = 3
    }

    public enum RevealCardStyle
    {
        OneByOne,
        SpreadPlayer
    }

    public enum ShopType
    {
        Deposit = 1,
        Withdraw = 2
    }

    public enum MailType
    {
        Inbox,
        Outbox
    }

    public enum MailActionType
    {
        Read = 1,
        Delete = 2
    }

    public enum SFXType
    {
        Win
    }
}
