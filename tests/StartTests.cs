// Loading, agent code, login, registration, avatar.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test builds its own Game in a using block, so it is disposed when the test ends, and the
/// tests check the StaticData fields the app fills while it runs.
/// </summary>
public class StartTests
{
    [Fact]
    public void LoadingFetchesDefaultDataZonesAndAvatarsThenOpensLogin()
    {
        using (Game game = new Game())
        {
            // These counts come from the data the test server serves: five game entries, four
            // default avatars and three banks. No exception may be recorded.
            Assert.Equal(5, StaticData.listGame.Count);
            Assert.Equal(4, StaticData.listDefaultAvatar.Count);
            Assert.Equal(3, StaticData.listBank.Count);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void LoadingChecksTheVersionOnceAndShowsTheUpdateNoticeForANewerAppVersion()
    {
        // The setting makes the server's app version 1.10.0. With false, the test starts the app
        // itself through FreshStart, whose callback sets the installed version.
        using (Game game = new Game(new Dictionary<string, string> { ["ADUQ_APP_VERSION"] = "1.10.0" }, false))
        {
            int checks = 0;
            // The Debug hook adds one for each logged line that starts with "Server Version", so
            // checks ends as the number of version checks.
            UnityEngine.Debug.output = line => checks += line.StartsWith("Server Version") ? 1 : 0;
            // The notice is expected even though "1.9.0" sorts after "1.10.0" as text. Compared
            // part by part, 9 is below 10.
            game.FreshStart(false, () => StaticData.installedAppVersion = "1.9.0");
            game.UntilShown("NEW VERSION AVAILABLE", 15);
            // One more frame gives a second version check the chance to be logged before the count
            // is checked. The scene must still be loading while the notice is open.
            game.Player.RunFrames(1);
            Assert.Equal("Loading AduQ", game.Scene);
            Assert.Equal(1, checks);
        }
    }

    [Fact]
    public void LoadingRetriesAndShowsTryToConnectAfterThreeFailures()
    {
        using (Game game = new Game(null, false))
        {
            // With the server stopped before the start, every loading request fails, so the wait
            // allows a longer limit of 15.
            game.StopServer();
            game.FreshStart(false);
            game.UntilShown("UNABLE TO CONNECT", 15);
            Assert.Equal("Loading AduQ", game.Scene);
        }
    }

    [Fact]
    public void AgentCodeFormVerifiesTheCodeBeforeTheLoginForm()
    {
        using (Game game = new Game(null, false))
        {
            // The callback sets the WhiteLabel publish type. With it, the agent code form is shown
            // and the user ID field is not.
            game.FreshStart(true, () => StaticData.publishType = EnumData.PublishType.WhiteLabel);
            Assert.True(game.Find<InputField>("agentForm/inputAgentCode").gameObject.activeInHierarchy);
            Assert.DoesNotContain("inputFieldUserID", game.Screen);

            // An empty code is refused in the same step, with no wait. An unknown code needs
            // UntilShown because its answer comes back from the server.
            game.Do("click AduQLoginSystem.SubmitAgentCode");
            Assert.Contains("PLEASE FILL THE CODE", game.Screen);
            game.Do("click AduQLoginPopUp.BtnYesWarning\ntype inputAgentCode nobody\nclick AduQLoginSystem.SubmitAgentCode");
            game.UntilShown("AGENT CODE NOT FOUND");

            // The code is typed as AgentOne but kept as agentone, and the kept logo URL ends with
            // that lower-case code.
            game.Do("click AduQLoginPopUp.BtnYesWarning\ntype inputAgentCode AgentOne\nclick AduQLoginSystem.SubmitAgentCode");
            game.UntilShown("inputFieldUserID");
            Assert.Equal("agentone", StaticData.agentCode);
            Assert.EndsWith("agentone-logo.png", StaticData.agentLogoUrl);
            Assert.DoesNotContain("inputAgentCode", game.Screen);
        }
    }

    [Fact]
    public void LoginWarnsRefusesAWrongPasswordAndOpensTheLobbyAfterTheAnnouncement()
    {
        using (Game game = new Game())
        {
            // The promo image loads after the login form opens, so the test waits for its sprite
            // before checking the panel.
            game.Until(() => Game.The<AduQLoginPopUp>().promoImage.sprite != null);
            Assert.True(Game.The<AduQLoginPopUp>().promoPanel.activeSelf);
            game.Do("click AduQLoginSystem.BtnLogin");
            Assert.Contains("Please Fill Username and Password", game.Screen);

            // Each line of a Do script is one step. After the wrong password, the warning appears
            // and the login form stays on screen.
            game.Do("click AduQLoginPopUp.BtnYesWarning\ntype inputFieldUserID player1\ntype inputFieldUserPassword wrong\nclick AduQLoginSystem.BtnLogin");
            game.UntilShown("WRONG USERNAME OR PASSWORD");
            Assert.Contains("inputFieldUserID", game.Screen);

            // Remember me is switched on before the good login, so the FreshStart below finds both
            // fields filled with the player1 credentials that Login uses by default.
            game.Do("click AduQLoginPopUp.BtnYesWarning\ntoggle toggleRememberMe on");
            game.Login();
            Assert.Equal(1001, StaticData.playerId);
            Assert.False(string.IsNullOrEmpty(StaticData.sessionId));
            Assert.Equal("Budi", StaticData.playerData.nickName);
            Assert.Equal("1234567890", StaticData.playerBankAccount.accountNumber);
            game.UntilShown("upperHUD.txtProfileName: Budi");

            // In Screen, the bracketed value after an input's name is the text the input holds.
            game.FreshStart();
            Assert.Contains("inputFieldUserID: [player1]", game.Screen);
            Assert.Contains("inputFieldUserPassword: [secret1]", game.Screen);
            Assert.Empty(game.Exceptions);

            // The server is lost between the login and its bank info (no frame runs while the login's reply
            // waits, so the bank info is asked only after the server stops): the form comes back with a warning.
            game.PauseServer(true);
            game.Do("click AduQLoginSystem.BtnLogin");
            game.PauseServer(false);
            // The two-second sleep gives the resumed server time to answer the login before
            // StopServer runs.
            System.Threading.Thread.Sleep(2000);
            game.StopServer();
            game.UntilShown("Unable to get bank info");
            Assert.Contains("inputFieldUserID", game.Screen);
        }
    }

    [Fact]
    public void RegistrationNeedsTheFormAndTheCaptchaThenTheNewAccountLogsIn()
    {
        using (Game game = new Game())
        {
            game.Do("click AduQLoginSystem.BtnRegister");
            game.UntilScene("Registration");
            // The captcha text arrives after the scene opens, so the test waits for it and keeps
            // it to type back.
            game.Until(() => game.Find<Text>("txtCaptcha").text.Length > 0);
            string captcha = game.Find<Text>("txtCaptcha").text;

            // Only the username is filled, so the form refuses the request without a server
            // answer.
            game.Do("type inputFieldUsername player1\nclick RegistrationFormSystem.BtnRegister");
            Assert.Contains("PLEASE FILL ALL FIELDS", game.Screen);

            // player1 is an existing account, so even with every field and the right captcha, the
            // server refuses the name.
            game.Do("click RegistrationPopUp.BtnNotificationYes\ntype inputFieldPassword secret9\ntype inputFieldEmail me@example.org\n"
                + "type inputFieldPhoneNumber 0812\ntype inputFieldCaptcha " + captcha + "\nclick RegistrationFormSystem.BtnRegister");
            game.UntilShown("USERNAME IS ALREADY TAKEN");

            // After the refusal the captcha changes, and the old one would fail. Only the username
            // and the new captcha are retyped; the other fields keep their values.
            game.Until(() => game.Find<Text>("txtCaptcha").text != captcha);
            game.Do("click RegistrationPopUp.BtnNotificationYes\ntype inputFieldUsername newcomer\ntype inputFieldCaptcha " + game.Find<Text>("txtCaptcha").text
                + "\nclick RegistrationFormSystem.BtnRegister");
            game.UntilShown("REGISTRATION SUCCESSFUL");

            game.Do("click RegistrationPopUp.BtnSuccessYes");
            game.UntilScene("Login AduQ");
            // Login's third argument is the scene the login must reach. For the new account, that
            // is the avatar scene rather than the lobby.
            game.Login("newcomer", "secret9", "Avatar AduQ");
        }
    }

    [Fact]
    public void AvatarChecksTheNicknameAndCreatesTheAvatarWithAGalleryPicture()
    {
        using (Game game = new Game())
        {
            game.Login("player2", "secret2", "Avatar AduQ");
            AduQAvatarSystem avatar = Game.The<AduQAvatarSystem>();
            game.Do("click AduQAvatarSystem.BtnArrowRight");
            // The test waits until the arrow's Button is enabled again. By then, the avatar shown
            // is expected to be one pixel wide.
            game.Until(() => avatar.btnArrowRight.GetComponent<Button>().enabled);
            Assert.Equal(1, avatar.imageAvatar.sprite.texture.width);

            // A picture red on the left half and blue on the right.
            Texture2D photo = new Texture2D(300, 200);
            Color[] pixels = new Color[300 * 200];
            // i % 300 is the column within a 300-pixel row, so columns 0 to 149 are red and 150 to
            // 299 are blue.
            for (int i = 0; i < pixels.Length; i++) pixels[i] = i % 300 < 150 ? new Color(1, 0, 0) : new Color(0, 0, 1);
            photo.SetPixels(pixels);
            string picture = Path.Combine(Path.GetTempPath(), "aduq-picture.jpg");
            File.WriteAllBytes(picture, photo.EncodeToJPG());
            // The variable points at the saved JPEG, which the edit button below is expected to
            // pick.
            Environment.SetEnvironmentVariable("PICKER_IMAGE", picture);
            game.Do("click AduQAvatarSystem.BtnEditAvatar");

            // The first nickname has 3 characters, under the minimum of 5. The second has an
            // underscore, which fails the alphanumeric rule. The third passes both checks.
            game.Do("type inputFieldNickname Bob\nclick AduQAvatarSystem.BtnYes");
            Assert.Contains("NICKNAME MUST BE AT LEAST 5 CHARACTERS", game.Screen);
            game.Do("click AduQAvatarPopUp.BtnYesWarning\ntype inputFieldNickname Bob_Marley\nclick AduQAvatarSystem.BtnYes");
            Assert.Contains("NICKNAME MUST BE ALPHANUMERIC ONLY", game.Screen);

            game.Do("click AduQAvatarPopUp.BtnYesWarning\ntype inputFieldNickname BobMarley\nclick AduQAvatarSystem.BtnYes");
            game.UntilScene("Lobby AduQ");
            Assert.Equal("BobMarley", StaticData.playerData.nickName);
            Assert.Contains("/upload/", StaticData.playerData.avatar);

            // The server keeps the picture at half its size, red left and blue right.
            Texture2D stored = new Texture2D(2, 2);
            using (HttpClient client = new HttpClient()) Assert.True(stored.LoadImage(client.GetByteArrayAsync(StaticData.playerData.avatar).Result));
            // The 300 by 200 picture comes back 150 wide. Index 50 * 150 + 20 is row 50, column
            // 20, in the red half; column 130 is in the blue half. The 0.9 and 0.1 bounds allow
            // for JPEG loss.
            Assert.Equal(150, stored.width);
            Color left = stored.GetPixels()[50 * 150 + 20], right = stored.GetPixels()[50 * 150 + 130];
            Assert.True(left.r > 0.9f && left.b < 0.1f && right.b > 0.9f && right.r < 0.1f);
        }
    }
}
