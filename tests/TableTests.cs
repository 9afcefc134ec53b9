// The table games (AduQ, Adu Dadu, SaKong, Bandar), chat and emoticons, game history.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Most tests get a seated player from Seated and read chip amounts as text with a dot between
/// thousands, so 20000 shows as 20.000.
/// </summary>
public class TableTests
{
    /// <summary>Logs in, joins the zone's table and sits on the seat (from 1) with the typed buy-in, else the minimum.</summary>
    static Game Seated(int zone, string table, int seat, bool bandar = false, System.Action beforeSeat = null, string buyIn = null,
        Dictionary<string, string> settings = null)
    {
        // The settings dictionary is passed to the Game as it is, so a test can change values such
        // as the bet time before anything starts.
        Game game = new Game(settings);
        game.Login();
        game.Do("click AduQGame#" + zone + ".BtnGame");
        game.UntilScene("Table Selection AduQ");
        // The table list fills after the scene opens, so the helper waits for the ID. Its position
        // in the list is the row index of the AduQTable to join.
        game.Until(() => Game.Texts("/txtTableID").Contains(table));
        int row = System.Array.IndexOf(Game.Texts("/txtTableID"), table);
        game.Do("click AduQTable#" + row + ".BtnJoin");
        // The scene to wait for follows the zone's game type: Dice leads to Adu Dadu, SaKong to
        // SaKong, and every other type, bandar zones included, to AduQ.
        game.UntilScene(StaticData.selectedZoneData.gameType == EnumData.GameVariantType.Dice ? "InGame Adu Dadu"
            : StaticData.selectedZoneData.gameType == EnumData.GameVariantType.SaKong ? "InGame SaKong" : "InGame AduQ", 15);
        game.UntilShown("playerNickname: Bot");
        // beforeSeat runs after joining but before the seat is chosen, so the chip or warning
        // values it sets are in place when the buy-in is made.
        beforeSeat?.Invoke();
        // Seats count from 1 but spectator buttons from 0, so seat 3 clicks PlayerSpectator#2.
        game.Do("click PlayerSpectator#" + (seat - 1) + ".BtnSeatHere");
        if (buyIn != null) game.Do("type inputField " + buyIn);
        // Bandar tables use their own buy-in popup. Without a typed amount, the popup's own amount
        // is confirmed.
        game.Do(bandar ? "click AduQInGameBuyInBandarPopup.BtnYes" : "click AduQInGameBuyInPopup.BtnYes");
        game.UntilShown("Seat " + seat + "/", 1);
        game.UntilShown("currentPlayer/playerNickname: Budi");
        return game;
    }

    static string Text(string path)
    {
        // Reads the text of the Text component that GamePlayer.Find returns for the path.
        return GamePlayer.Find<Text>(path).text;
    }

    [Fact]
    public void AnAduQRoundBetsRevealsPaysAndIsKeptInTheHistory()
    {
        using (Game game = Seated(0, "AQ-01", 3))
        {
            string seat = "Seat 3/Player Right(Clone)/currentPlayer/";
            // The default buy-in seats the player with 20.000 chips.
            Assert.Equal("20.000", Text(seat + "playerChip"));
            HistoryPopUp history = Game.The<AduQSystem>().popUp.history;
            // The row count is taken before the round, so the new round shows up as one extra row.
            int rounds = history.parentHistoryDetail.childCount;

            game.UntilShown("txtConfirmBet: 1.000", 30);
            // The confirmed bet of 1.000 lowers the seat from 20.000 to 19.000.
            Assert.Equal("19.000", Text(seat + "playerChip"));
            game.UntilShown("Strength 2: ", 15);
            game.UntilShown("Winning Chip(Clone)/txtChip", 15);
            game.Until(() => history.parentHistoryDetail.childCount == rounds + 1, 10);

            // The newest round is the first child. Its rows follow the seats from 0, so index 2 is
            // seat 3.
            HistoryDetailInfo mine = history.parentHistoryDetail.GetChild(0).GetComponent<HistoryDetail>().listHistoryInfo[2];
            Assert.Equal("Budi", mine.txtNickname.text);
            // The dots are removed before parsing, so a change shown as -1.000 parses to -1000 and
            // the seat should show 19.000.
            int change = int.Parse(mine.txtChip.text.Replace(".", string.Empty));
            Assert.Equal((20000 + change).ChipFormatConverter(), Text(seat + "playerChip"));
            Assert.Equal(Text("Strength 2"), mine.txtCardStrength.text);

            game.Do("toggle toggleStandUp on");
            game.Until(() => !game.Screen.Contains("currentPlayer/playerNickname"), 30);
            // After standing up, the player's chip total is expected to be 1007000 plus the
            // round's change.
            game.Until(() => StaticData.playerData.chip == 1007000 + change);
            game.Do("click AduQHUDInGame.BtnHistory");
            Assert.Contains("History Detail(Clone)/txtHistoryDetailNumber", game.Screen);
            // The two Escapes close what is open before the exit is confirmed, which returns to
            // table selection.
            game.Do("key Escape\nkey Escape\nclick AduQPopUp.BtnYesExit");
            game.UntilScene("Table Selection AduQ");
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void ATypedBuyInSeatsWithThatAmount()
    {
        using (Game game = Seated(0, "AQ-02", 4, false, null, "150000"))
        {
            // The typed 150000 becomes the seat's chips, shown as 150.000.
            Assert.Equal("150.000", Text("Seat 4/Player Right(Clone)/currentPlayer/playerChip"));
        }
    }

    [Theory]
    [InlineData(2, "AD-01")]
    [InlineData(3, "SK-01")]
    public void DiceAndSaKongRoundsRunToTheirEndOnTheirOwnSeats(int zone, string table)
    {
        using (Game game = Seated(zone, table, 3))
        {
            game.UntilShown("txtConfirmBet: 1.000", 30);
            game.UntilShown("Winning Chip(Clone)/txtChip", 20);
            // Adu Dadu tables are expected to have 8 seats and SaKong tables 6.
            int seats = Game.The<AduQSystem>().listParentPlayer.Count;
            if (zone == 2)
            {
                Assert.Equal(8, seats);
                // A die's sprite is named after its face, 1 to 6. A card's sprite is named 1 to
                // 52.
                Assert.InRange(int.Parse(GamePlayer.Find<DicePrefab>("Dice 2.1").diceImage.sprite.name), 1, 6);
            }
            else
            {
                Assert.Equal(6, seats);
                Assert.InRange(int.Parse(GamePlayer.Find<Image>("Card 2.2").sprite.name), 1, 52);
            }
            // A second confirmed bet shows that the next round started after the first one ended.
            game.UntilShown("txtConfirmBet: 1.000", 30);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void ABandarRoundTakesTheStakeFromTheSliderAndSettlesTheDealer()
    {
        using (Game game = Seated(1, "BQ-01", 4, true))
        {
            Assert.True(StaticData.selectedZoneData.isBandar);
            BandarQBetSystem stakes = Game.The<AduQSystem>().popUp.stakesBandar;
            game.Until(() => stakes.gameObject.activeSelf, 40);
            // The stake starts at 1.000. Button 1 raises it to 6.000.
            Assert.Equal("1.000", Text("txtCurrent"));
            game.Do("click BandarQBetSystem.BtnUpdateStakes 1");
            Assert.Equal("6.000", Text("txtCurrent"));
            // After clearing the stake, button 0 and confirming give a bet of 2.000, and the stake
            // panel closes.
            game.Do("click BandarQBetSystem.BtnClear\nclick BandarQBetSystem.BtnUpdateStakes 0\nclick BandarQBetSystem.BtnConfirm");
            game.UntilShown("txtConfirmBet: 2.000");
            Assert.False(stakes.gameObject.activeSelf);

            // The dealer's chips on seat 1 are read before the round settles, to compare with the
            // result below.
            string dealerChip = Text("Seat 1/Player Right(Clone)/otherPlayer/playerChip");
            HistoryPopUp history = Game.The<AduQSystem>().popUp.history;
            int rounds = history.parentHistoryDetail.childCount;
            game.Until(() => history.parentHistoryDetail.childCount == rounds + 1, 20);
            List<HistoryDetailInfo> rows = history.parentHistoryDetail.GetChild(0).GetComponent<HistoryDetail>().listHistoryInfo;
            // Row 0 is the dealer's seat and carries the dealer marker. Row 3 is the player's seat
            // 4.
            int dealerChange = int.Parse(rows[0].txtChip.text.Replace(".", string.Empty));
            int mine = int.Parse(rows[3].txtChip.text.Replace(".", string.Empty));
            Assert.True(rows[0].dealer.activeSelf);
            // The player either loses the whole 2000 or wins 1900, which is 95 percent of the
            // stake.
            Assert.Contains(mine, new[] { -2000, 1900 });
            // Six frames give the dealer seat's chip text time to take the settlement.
            game.Player.RunFrames(6);
            int before = int.Parse(dealerChip.Replace(".", string.Empty));
            // For example, a dealer at 50.000 who wins 1.900 must show 51.900.
            Assert.Equal((before + dealerChange).ChipFormatConverter(), Text("Seat 1/Player Right(Clone)/otherPlayer/playerChip"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void ABandarTableWhoseMaximumStakeIsItsBlindBetsTheBlind()
    {
        using (Game game = Seated(1, "BQ-03", 4, true))
        {
            BandarQBetSystem stakes = Game.The<AduQSystem>().popUp.stakesBandar;
            game.Until(() => stakes.gameObject.activeSelf, 40);
            // On this table the stake cannot rise above the blind, so button 1 leaves it at 1.000.
            game.Do("click BandarQBetSystem.BtnUpdateStakes 1");
            Assert.Equal("1.000", Text("txtCurrent"));
            game.Do("click BandarQBetSystem.BtnConfirm");
            game.UntilShown("txtConfirmBet: 1.000");
        }
    }

    [Fact]
    public void ChatShowsInTheSendersBubbleAndAGiftFliesToTheSeat()
    {
        using (Game game = Seated(0, "AQ-01", 3))
        {
            // Twelve emoticon items are expected to be loaded.
            Assert.Equal(12, StaticData.listEmotItem.Count);
            game.Do("type inputFieldChat hello table\nclick AduQHUDInGame.BtnSendChat");
            // The chat bubble appears under the sender's seat, Chat 3, for seat 3.
            game.UntilShown("Chat 3/Chat(Clone)/txtChat: hello table");

            // AduQPlayer#2 is the player's own seat 3, counted from 0. Its menu lists item 0 at a
            // price of 1000.
            game.Do("click AduQPlayer#2.BtnPlayer");
            Assert.Contains("listItem[0].txtPrice: 1000", game.Screen);
            // An emoticon sent while the gift flies leaves the gift to land.
            game.Do("click AduQInGameEmotRoundPopup.BtnItem 0\nclick AduQPlayer#2.BtnPlayer\nclick AduQInGameEmotRoundPopup.BtnEmot 0");
            AduQPlayerUI seat = Game.The<AduQSystem>().listPlayer[2].currentPlayerUI;
            // The seat's next redraw hides the item again, so the landing is read from its sprite.
            game.Until(() => seat.playerItem.sprite != null && seat.playerItem.sprite.name == "icon_rose");
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheHistoryPopUpListsTheTablesRoundsAndTheHistoryApiFetchesThem()
    {
        // Chips of exactly the table minimum are enough to take a seat.
        using (Game game = Seated(0, "AQ-01", 3, false, () => StaticData.playerData.chip = StaticData.selectedTableData.minBuyIn))
        {
            game.Do("click AduQHUDInGame.BtnHistory");
            // The popup lists the round SEED3. The table's history summary is hidden while the
            // popup is open and shown again once it closes.
            Assert.Contains("txtHistoryDetailNumber: SEED3", game.Screen);
            Assert.False(Game.The<AduQSystem>().table.historySummary.activeSelf);
            game.Do("click AduQPopUp.BtnCloseHistory");
            Assert.True(Game.The<AduQSystem>().table.historySummary.activeSelf);

            List<HistoryData> fetched = null;
            // The API is called directly, and the test waits for its callback to fill fetched.
            GameHistoryAPI.Instance.SendRequestToServer(list => fetched = list);
            game.Until(() => fetched != null);
            // The first three rounds must come in the order SEED1, SEED2, SEED3, and the first
            // must have nine detail rows.
            Assert.Equal(new[] { "SEED1", "SEED2", "SEED3" }, fetched.Take(3).Select(h => h.historyRound));
            Assert.Equal(9, fetched[0].listHistoryDetailData.Count);
        }
    }

    [Fact]
    public void APlayerRunningOutOfChipsIsOfferedMoreBuyIn()
    {
        using (Game game = Seated(0, "AQ-01", 3, false, () => StaticData.playerChipRatioWarning = 25))
        {
            game.UntilShown("YOU ARE RUNNING OUT OF CHIPS", 40);
            // The buy-in is recorded before accepting more chips. Accepting adds another 20000 to
            // it.
            int chip = Game.The<QQGameplaySystem>().GetCurrentPlayerBuyIn();
            game.Do("click AduQPopUp.BtnYesRunningOutChip\nclick AduQInGameBuyInPopup.BtnYes");
            game.Until(() => Game.The<QQGameplaySystem>().GetCurrentPlayerBuyIn() == chip + 20000);
        }
    }

    [Fact]
    public void ALoginWaitsWhileThePreviousGameIsActive()
    {
        // Betting lasts long enough for the app's restart and login to happen while the round runs.
        using (Game game = Seated(0, "AQ-01", 3, settings: new Dictionary<string, string> { ["ADUQ_BET_TIME"] = "15" }))
        {
            game.UntilShown("txtConfirmBet: 1.000", 30);
            // The app restarts while the round is still running, and the same account logs in
            // again.
            game.FreshStart();
            game.Do("type inputFieldUserID player1\ntype inputFieldUserPassword secret1\nclick AduQLoginSystem.BtnLogin");
            game.UntilShown("txtAnnouncement");
            game.Do("click AduQLoginPopUp.BtnYesAnnouncement");
            game.UntilShown("WAITING FOR PREVIOUS GAME TO COMPLETE");
            // The waiting notice ends when the previous game completes and the lobby opens, within
            // a limit of 30.
            game.UntilScene("Lobby AduQ", 30);
        }
    }
}
