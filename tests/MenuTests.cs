// Mail, deposit and withdraw, transaction history, settings, profile, disconnect.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The counts in these tests use Split(text).Length - 1, the number of times a text appears in the
/// screen dump.
/// </summary>
public class MenuTests
{
    [Fact]
    public void MailReadsDeletesWritesAndDeletesAll()
    {
        using (Game game = new Game())
        {
            game.Login();
            game.Do("click HUDManager.BtnMail");
            game.UntilScene("Mail AduQ");
            game.Until(() => Game.Texts("Mail(Clone)/txtTitle").Length == 2);
            // Two inbox mails, of which exactly one is marked NEW.
            Assert.Equal(1, game.Screen.Split("unreadStatus/label: NEW").Length - 1);
            game.Do("click AduQMailSystem.BtnOutbox");
            Assert.Contains("NO MAIL", game.Screen);
            game.Do("click AduQMailSystem.BtnInbox");

            game.Do("click AduQMail#1.BtnRead");
            Assert.Contains("txtMailContent: Your weekly bonus has arrived.", game.Screen);
            // Reading the mail shows its content, and the NEW mark then goes away, so the test
            // waits for it.
            game.Until(() => !game.Screen.Contains("label: NEW"));
            game.Do("click AduQMailPopUp.BtnOpenMailDelete");
            // Deleting the open mail leaves only WELCOME in the inbox.
            game.Until(() => Game.Texts("Mail(Clone)/txtTitle").SequenceEqual(new[] { "WELCOME" }));

            game.Do("click AduQMailSystem.BtnSendMessage\nclick AduQMailPopUp.BtnWriteMailSend");
            // Sending with empty title and content is refused with a warning.
            Assert.Contains("ALL FIELD MUST BE FILLED", game.Screen);
            game.Do("click AduQMailPopUp.BtnWarningWriteMailYes\ntype inputFieldMailTitle Deposit\ntype inputFieldMailContent Please check my deposit\n"
                + "click AduQMailPopUp.BtnWriteMailSend");
            // The write pop-up closes once the mail is sent; the outbox then lists its title.
            game.Until(() => !game.Screen.Contains("inputFieldMailTitle"));
            game.Do("click AduQMailSystem.BtnOutbox");
            game.Until(() => Game.Texts("Mail(Clone)/txtTitle").SequenceEqual(new[] { "Deposit" }));

            // Delete all asks first and empties the list after Yes.
            game.Do("click AduQMailSystem.BtnDeleteAll\nclick AduQMailPopUp.BtnDeleteAllMailYes");
            game.UntilShown("NO MAIL");
            game.Do("key Escape");
            game.UntilScene("Lobby AduQ");
        }
    }

    [Fact]
    public void DepositAndWithdrawRegisterTheBankAccountAndListTheRequests()
    {
        using (Game game = new Game())
        {
            // player2 has no nickname yet, so the login ends in the avatar scene, where one is
            // typed.
            game.Login("player2", "secret2", "Avatar AduQ");
            game.Do("type inputFieldNickname Newcomer\nclick AduQAvatarSystem.BtnYes");
            game.UntilScene("Lobby AduQ");
            game.Do("click AduQLobbySystem.BtnDeposit");
            Assert.Contains("txtBankName: BCA", game.Screen);
            game.Do("click BankAccountPopUp.BtnRegister");
            // Registering with empty fields is refused.
            Assert.Contains("PLEASE FILL ALL FIELDS", game.Screen);
            // The next-bank button moves from BCA to BNI; the account then shows as bank, holder
            // and number.
            game.Do("click BankAccountPopUp.BtnNotificationYes\nclick BankAccountPopUp.BtnNextBank\ntype inputFieldAccountNumber 555000\n"
                + "type inputFieldAccountHolderName NEW COMER\nclick BankAccountPopUp.BtnRegister");
            game.UntilShown("txtAccount: BNI - NEW COMER - 555000");
            game.Do("click BankAccountPopUp.BtnContinue");
            game.UntilScene("Deposit Withdraw AduQ");
            Assert.Contains("deposit/txtTransferAccount: BCA - 8800112233 / ADUQ GAMES", game.Screen);

            game.Do("click AduQDepositWithdrawSystem.BtnYes");
            // A request with no amount is refused.
            Assert.Contains("PLEASE FILL ALL FIELD", game.Screen);
            // "5x0000" is typed; the history shows 50.000, so the x is dropped, leaving 50000,
            // which is grouped with a dot for thousands.
            game.Do("click AduQDepositWithdrawPopUp.BtnNotificationYes\ntype inputFieldDepositAmount 5x0000\n"
                + "click AduQDepositWithdrawSystem.BtnYes");
            game.UntilShown("DEPOSIT REQUEST SENT");
            game.UntilShown("parentDepositHistory/Transaction(Clone)/txtTotal: 50.000");
            // A new deposit is listed as pending.
            Assert.Contains("txtStatus: PENDING", game.Screen);

            game.Do("click AduQDepositWithdrawPopUp.BtnNotificationYes\nclick AduQDepositWithdrawSystem.BtnWithdraw\ntype inputFieldWithdrawAmount 2.0000");
            // "2.0000" becomes 20.000 in the field: the dot is dropped, leaving 20000, which is
            // grouped again.
            Assert.Contains("inputFieldWithdrawAmount: [20.000]", game.Screen);
            game.Do("click AduQDepositWithdrawSystem.BtnYes");
            game.UntilShown("WITHDRAW REQUEST SENT");
            game.UntilShown("withdraw/txtBalance: 480.000");
            game.UntilShown("parentWithdrawHistory/Transaction(Clone)/txtTotal: 20.000");
            // The withdrawal page and the HUD show the same total, 480.000, so the HUD follows the
            // new balance.
            Assert.Contains("upperHUD.txtTotalChip: 480.000", game.Screen);

            // Terms opens its own pop-up; closing it and the page returns to the lobby.
            game.Do("click AduQDepositWithdrawPopUp.BtnNotificationYes\nclick AduQDepositWithdrawSystem.BtnTerms");
            Assert.Contains("txtTerms: DEPOSITS AND WITHDRAWALS", game.Screen);
            game.Do("click AduQDepositWithdrawPopUp.BtnTermsYes\nclick AduQDepositWithdrawSystem.BtnClose");
            game.UntilScene("Lobby AduQ");
        }
    }

    [Fact]
    public void TransactionHistoryListsADayLoadsMoreAndTellsOfAnEmptyDay()
    {
        using (Game game = new Game())
        {
            game.Login();
            game.Do("click HUDManager.BtnSetting");
            game.UntilScene("Setting AduQ");
            game.Do("click AduQSettingSystem.BtnTransaction");
            game.UntilScene("Transaction History AduQ");
            // This counts "/txtDate: 20" lines outside Transaction(Clone) rows, provided every
            // row's date also begins with 20; the test expects seven such date lines.
            Assert.Equal(7, game.Screen.Split("/txtDate: 20").Length - 1 - game.Screen.Split("Transaction(Clone)/txtDate").Length + 1);
            game.UntilShown("LOAD MORE");
            // The first page holds five BONUS rows and a LOAD MORE button; loading more brings
            // seven and removes the button.
            Assert.Equal(5, game.Screen.Split("txtCategory: BONUS").Length - 1);
            game.Do("click HistoryTransactionSystem.LoadMoreHistory");
            game.Until(() => game.Screen.Split("txtCategory: BONUS").Length - 1 == 7);
            Assert.DoesNotContain("LOAD MORE", game.Screen);

            // The day chosen last shows only its own rows, though the day before it answers later.
            game.PauseServer(true);
            // Both requests go out while the server is stopped, so neither answer is handled
            // before the second click.
            game.Do("click HistoryTransactionDatePrefab#0.SelectElement\nclick HistoryTransactionDatePrefab#1.SelectElement");
            game.PauseServer(false);
            game.UntilShown("No Transaction History");
            // One more frame gives a late answer for the first day time to be drawn; no category
            // text shows that it was not.
            game.Player.RunFrames(1);
            Assert.DoesNotContain("txtCategory", game.Screen);
            game.Do("key Escape");
            game.UntilScene("Setting AduQ");
        }
    }

    [Fact]
    public void SettingsAreKeptAcrossARestartThePasswordChangesAndLogoutLeads()
    {
        using (Game game = new Game())
        {
            game.Login();
            game.Do("click HUDManager.BtnSetting");
            game.UntilScene("Setting AduQ");
            AduQSettingSystem setting = Game.The<AduQSettingSystem>();
            game.Do("click AduQSettingSystem.BtnMusic\nclick AduQSettingSystem.BtnEffect");
            // Music is off after one click; the effect toggle is clicked as well, and the restart
            // below checks both.
            Assert.Equal("toggle off", setting.btnMusic.image.sprite.name);

            game.Do("click AduQSettingSystem.BtnPassword\ntype inputfieldOld wrong\ntype inputfieldNew secret2\ntype inputfieldConfirmNew secret3\n"
                + "click AduQSettingPopUp.BtnPasswordYes");
            // The old password is wrong here too, yet the mismatch is what is reported, so the
            // confirmation is checked first.
            Assert.Contains("PASSWORD CONFIRMATION MISSMATCH", game.Screen);
            game.Do("click AduQSettingPopUp.BtnNotificationYes\ntype inputfieldConfirmNew secret2\nclick AduQSettingPopUp.BtnPasswordYes");
            // With the confirmation matching, the wrong old password is reported by the server's
            // answer, hence the wait.
            game.UntilShown("YOUR OLD PASSWORD IS WRONG");
            game.Do("click AduQSettingPopUp.BtnNotificationYes\ntype inputfieldOld secret1\nclick AduQSettingPopUp.BtnPasswordYes");
            game.UntilShown("PASSWORD SUCCESSFULLY CHANGED");

            game.Do("click AduQSettingPopUp.BtnNotificationYes\nclick AduQSettingSystem.BtnLogout\nclick AduQSettingPopUp.BtnLogoutYes");
            game.UntilScene("Login AduQ");
            // A fresh start brings the static fields back to their launch values. The same data
            // folder is kept, so the settings below must come from what the game saved there.
            game.FreshStart();
            Assert.True(StaticData.isBGMMute);
            Assert.False(StaticData.isSFXMute);
            // The effect click turned the effect off but left sound effects unmuted.
            Assert.True(StaticData.isEffectOff);
            // Logging in with the new password shows that the server kept the change.
            game.Login("player1", "secret2");
        }
    }

    [Fact]
    public void TheProfilePopUpChangesTheAvatarFromTheDefaultsOrAPicture()
    {
        using (Game game = new Game())
        {
            game.Login();
            // Waits for the player's profile picture to load before opening the profile.
            game.Until(() => GlobalSystem.instance.playerProfileSprite != null);
            game.Do("click HUDManager.BtnProfile");
            Assert.Contains("txtProfileID: player1", game.Screen);
            Assert.Contains("txtProfileNickname: Budi", game.Screen);

            string picture = Path.Combine(Path.GetTempPath(), "aduq-profile.jpg");
            // A 200 by 120 JPG is written, and PICKER_IMAGE names it, so the picker stub returns
            // it when the change button browses for an image.
            File.WriteAllBytes(picture, new Texture2D(200, 120).EncodeToJPG());
            Environment.SetEnvironmentVariable("PICKER_IMAGE", picture);
            game.Do("click AduQProfilePopUp.BtnProfileEdit\nclick AduQProfilePopUp.BtnProfileChange");
            HUDManager hud = Game.The<HUDManager>();
            // The HUD picture ends up 100 wide, not the 200 of the file.
            game.Until(() => hud.upperHUD.imageProfilePicture.sprite.texture.width == 100);
            // The profile pop-up closes after the change.
            Assert.DoesNotContain("txtProfileNickname", game.Screen);

            game.Do("click HUDManager.BtnProfile\nclick AduQProfilePopUp.BtnArrowRight");
            AduQProfilePopUp profile = Game.The<AduQProfilePopUp>();
            // The right arrow shows a default avatar whose texture is 1 wide; choosing it puts
            // that avatar into the HUD.
            game.Until(() => profile.profilePicture.sprite.texture.width == 1);
            game.Do("click AduQProfilePopUp.BtnProfileChange");
            game.Until(() => hud.upperHUD.imageProfilePicture.sprite.texture.width == 1);
        }
    }

    [Fact]
    public void ALostServerSendsTheGameBackToTableSelectionAndRetryReconnects()
    {
        // An extra server setting, added to the defaults.
        using (Game game = new Game(new Dictionary<string, string> { ["ADUQ_PING_TIME_LIMIT"] = "2" }))
        {
            game.Login();
            game.Do("click AduQGame#0.BtnGame");
            game.UntilScene("Table Selection AduQ");
            game.Until(() => game.Screen.Contains("txtTableID"));
            game.Do("click AduQTable#0.BtnJoin");
            game.UntilScene("InGame AduQ", 15);
            game.Player.RunFrames(3);

            // With the server stopped, the game reports the lost server within 15 seconds and goes
            // back to table selection.
            game.PauseServer(true);
            game.UntilShown("DISCONNECTED FROM THE SERVER", 15);
            game.UntilScene("Table Selection AduQ");
            game.PauseServer(false);
            // With the server running again, Retry clears the notice, and the table list loads
            // again.
            game.Do("click AduQGlobalPopUp.BtnDisconnectedRetry");
            game.Until(() => !game.Screen.Contains("DISCONNECTED"), 15);
            game.Until(() => game.Screen.Contains("txtTableID"));
        }
    }

    [Fact]
    public async Task AnExpiredSessionShowsTheSessionPopUpAndReturnsToLogin()
    {
        using (Game game = new Game())
        {
            game.Login();
            game.Do("click AduQGame#0.BtnGame");
            game.UntilScene("Table Selection AduQ");
            game.Until(() => game.Screen.Contains("txtTableID"));
            // A second login for player1, made over HTTP from outside the game, with the
            // password's MD5 hash from GameSecurity. After it, the game's next request is expected
            // to find its own session expired.
            using (HttpClient client = new HttpClient())
            {
                (await client.PostAsync("http://localhost:" + game.Port + "/axhLogin.php", new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    ["userId"] = "player1", ["password"] = GameSecurity.GetMd5Hash("secret1")
                }))).EnsureSuccessStatusCode();
            }
            // Joining after that leads back to the login scene, which shows the session message.
            game.Do("click AduQTable#0.BtnJoin");
            game.UntilScene("Login AduQ");
            Assert.Contains("txtSessionMessage: YOUR SESSION HAS EXPIRED", game.Screen);
        }
    }
}
