// Lobby and events, table selection and joining, the server list.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LobbyTests
{
    /// <summary>
    /// The table ID texts of the active rows, in hierarchy order, which is the order the list shows
    /// them.
    /// </summary>
    static string[] TableNames()
    {
        return Game.Texts("/txtTableID");
    }

    [Fact]
    public void LobbyListsTheZonesShowsEventsAndOpensTheBankAccountPopUpAndTheExitPopUp()
    {
        using (Game game = new Game())
        {
            game.Login();
            AduQLobbySystem lobby = Game.The<AduQLobbySystem>();
            // The lobby's zones in this order; "AduQGame#n" in the commands picks the n-th of
            // them, so #1 is bandarq and #4 is aduqvip.
            Assert.Equal(new[] { "aduq", "bandarq", "adudadu", "sakong", "aduqvip" }, lobby.listGame.Select(g => g.imageGame.sprite.name));

            // The events arrive after the lobby opens, so the test waits until both are loaded.
            game.Until(() => StaticData.listEvent.Count == 2);
            game.Do("click AduQLobbySystem.BtnEvent");
            Assert.Contains("txtEventDescription: WEEKEND DOUBLE BONUS", game.Screen);
            game.Do("key Escape\nclick AduQLobbySystem.BtnEvent");
            // The pop-up is closed and opened again, yet it holds exactly two Event clones, so
            // reopening it does not add a second row for each event.
            Assert.Equal(2, GamePlayer.Objects().Count(o => o.Item1.EndsWith("/Event(Clone)")));
            game.Do("key Escape");
            Assert.DoesNotContain("txtEventDescription", game.Screen);

            // Withdraw opens the bank account pop-up with the registered account and records the
            // shop type as Withdraw.
            game.Do("click AduQLobbySystem.BtnWithdraw");
            Assert.Contains("txtAccount: BCA - BUDI SANTOSO - 1234567890", game.Screen);
            Assert.Equal(EnumData.ShopType.Withdraw, StaticData.shopType);
            // With the pop-up closed, Escape in the lobby opens the exit question; a second Escape
            // closes it.
            game.Do("click BankAccountPopUp.BtnClose\nkey Escape");
            Assert.Contains("txtExit: DO YOU WANT TO EXIT THE GAME?", game.Screen);
            game.Do("key Escape");
            Assert.DoesNotContain("txtExit", game.Screen);

            game.Do("click AduQGame#1.BtnGame");
            game.UntilScene("Table Selection AduQ");
            Assert.True(StaticData.selectedZoneData.isBandar);
        }
    }

    [Fact]
    public void TheLobbyHidesDepositAndWithdrawWhenTheServerDisablesThem()
    {
        using (Game game = new Game())
        {
            // Set after the constructor's reset and before login, so the reset does not undo it
            // and the lobby reads it when it starts.
            StaticData.isWDDisabled = true;
            game.Login();
            AduQLobbySystem lobby = Game.The<AduQLobbySystem>();
            Assert.False(lobby.btnDeposit.activeSelf);
            Assert.False(lobby.btnWithdraw.activeSelf);
        }
    }

    [Fact]
    public void TableSelectionListsSortsAndShowsTheSeatsOfATable()
    {
        using (Game game = new Game())
        {
            game.Login();
            game.Do("click AduQGame#0.BtnGame");
            game.UntilScene("Table Selection AduQ");
            game.Until(() => TableNames().Length == 2);
            // The list first shows AQ-02 before AQ-01. Each click on a sort button flips the
            // order, as the next asserts trace: table ID gives AQ-01 first, a second click AQ-02
            // first, and stakes puts AQ-01 first.
            Assert.Equal(new[] { "AQ-02", "AQ-01" }, TableNames());

            game.Do("click AduQTableSystem.BtnSortTableID");
            Assert.Equal(new[] { "AQ-01", "AQ-02" }, TableNames());
            game.Do("click AduQTableSystem.BtnSortTableID");
            Assert.Equal(new[] { "AQ-02", "AQ-01" }, TableNames());
            game.Do("click AduQTableSystem.BtnSortStakes");
            Assert.Equal(new[] { "AQ-01", "AQ-02" }, TableNames());
            game.Do("click AduQTableSystem.BtnSortStakes\nclick AduQTableSystem.BtnSortTableID");
            Assert.Equal(new[] { "AQ-01", "AQ-02" }, TableNames());

            game.Do("click AduQTable#1.BtnSelectTable");
            string screen = game.Screen;
            // Split gives one more part than there are matches, so the count here is three player
            // names and six empty slots on row 1's table.
            Assert.Equal(3, screen.Split("txtPlayerName").Length - 1);
            Assert.Equal(6, screen.Split("txtSlotStatus: [Empty]").Length - 1);

            game.Do("click AduQTableSystem.BtnRefresh");
            // Refresh loads the list again in the server's first order.
            game.Until(() => TableNames().SequenceEqual(new[] { "AQ-02", "AQ-01" }));
            game.Do("key Escape");
            game.UntilScene("Lobby AduQ");
        }
    }

    [Fact]
    public void AZoneWithoutTablesShowsTheEmptyNotice()
    {
        using (Game game = new Game())
        {
            game.Login();
            // Zone #4 has no tables, so the list shows its notice instead of rows.
            game.Do("click AduQGame#4.BtnGame");
            game.UntilScene("Table Selection AduQ");
            game.UntilShown("NO TABLE AVAILABLE");
        }
    }

    [Theory]
    [InlineData(0, "InGame AduQ")]
    [InlineData(2, "InGame Adu Dadu")]
    [InlineData(3, "InGame SaKong")]
    public void JoiningATableOpensTheGameSceneOfTheZone(int zone, string scene)
    {
        using (Game game = new Game())
        {
            game.Login();
            game.Do("click AduQGame#" + zone + ".BtnGame");
            game.UntilScene("Table Selection AduQ");
            game.Until(() => TableNames().Length > 0);
            game.Do("click AduQTable#0.BtnJoin");
            game.UntilScene(scene, 15);
            // The bot's nickname shows that the game scene has received the table's players over
            // the socket. The next asserts check that the socket is connected and that the engine
            // recorded no exception along the way.
            game.UntilShown("playerNickname: Bot");
            Assert.True(SocketManager.instance.IsConnected);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TakingTheLastSeatOfABandarTableWithoutTheDealerBuyInCannotJoin()
    {
        using (Game game = new Game())
        {
            game.Login();
            game.Do("click AduQGame#1.BtnGame");
            game.UntilScene("Table Selection AduQ");
            game.Until(() => TableNames().Contains("BQ-02"));
            // The row is found by its text, because the list order comes from the server.
            int row = System.Array.IndexOf(TableNames(), "BQ-02");
            game.Do("click AduQTable#" + row + ".BtnJoin");
            // The refusal shows up within the same click, before any frame runs; one frame later
            // the scene is still table selection.
            Assert.Contains("YOU CAN'T JOIN", game.Screen);
            game.Player.RunFrames(1);
            Assert.Equal("Table Selection AduQ", game.Scene);
        }
    }

    [Fact]
    public void TheServerListOpensTheLobby()
    {
        using (Game game = new Game())
        {
            game.Login();
            // The player's scene command loads the server list directly; it has a single entry.
            game.Do("scene Server AduQ");
            game.UntilScene("Server AduQ");
            Assert.Equal(new[] { "Server 1" }, Game.Texts("/txtServerName"));
            game.Do("click AduQServer#0.BtnServer");
            game.UntilScene("Lobby AduQ");
        }
    }
}
