// The player's scene table, in place of Unity's scene files: for each scene, its root components,
// what each prefab field instantiates, the panels that start hidden (with what they hold), the list
// sizes the code indexes and the listeners of the toggles, sliders and input fields. Every other
// inspector field is left to the engine, which fills it with a blank object of its type; art is
// blank placeholders.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each scene builder is handed to Engine.RegisterScene under its scene name; the object names
/// chosen here are the paths that show prints and that Find matches for the type and toggle
/// commands.
/// </summary>
public static class SceneTable
{
    /// <summary>
    /// GamePlayer.Start calls this after Engine.Reset and before Engine.Start, so FirstScene and
    /// the scene command can use only the names registered here.
    /// </summary>
    public static void Register()
    {
        Engine.RegisterScene("Loading AduQ", Loading);
        Engine.RegisterScene("Login AduQ", Login);
        Engine.RegisterScene("Registration", Registration);
        Engine.RegisterScene("Avatar AduQ", Avatar);
        Engine.RegisterScene("Lobby AduQ", Lobby);
        Engine.RegisterScene("Server AduQ", ServerList);
        Engine.RegisterScene("Table Selection AduQ", TableSelection);
        // The three table games share one builder and differ only in seat count and cards per
        // hand: 9 and 2, 8 and 2, 6 and 3.
        Engine.RegisterScene("InGame AduQ", () => Game(9, 2));
        Engine.RegisterScene("InGame Adu Dadu", () => Game(8, 2));
        Engine.RegisterScene("InGame SaKong", () => Game(6, 3));
        Engine.RegisterScene("Mail AduQ", Mail);
        Engine.RegisterScene("Setting AduQ", Setting);
        Engine.RegisterScene("Deposit Withdraw AduQ", DepositWithdraw);
        Engine.RegisterScene("Transaction History AduQ", TransactionHistory);
        // Resources are registered by path, here under "Prefab/"; this one is a prefab whose
        // GameHistoryIconManager gets three blank named sprites.
        Engine.RegisterResource("Prefab/Game History Detail Icon Manager", () => Engine.Prefab("Game History Detail Icon Manager", go =>
        {
            GameHistoryIconManager icons = go.AddComponent<GameHistoryIconManager>();
            icons.doubleSix = Art("double six");
            icons.tripleAce = Art("triple ace");
            icons.tripleKong = Art("triple kong");
        }));
        // A prefab holding only an AnimEffectEmot, with no fields set.
        Engine.RegisterResource("Prefab/Emot Effect", () => Engine.Prefab("Emot Effect", go => go.AddComponent<AnimEffectEmot>()));
    }

    // ---------- helpers ----------
    static T Root<T>(string name) where T : Component
    {
        // The new object has no parent, so its name becomes the first segment of every path under
        // it, as in "LoginSystem/uiManager/loginForm".
        return new GameObject(name).AddComponent<T>();
    }

    static GameObject Obj(Component parent, string name, bool active = true)
    {
        // The overloads take either a component or an object as parent and all resolve to the
        // GameObject version below.
        return Obj(parent.gameObject, name, active);
    }

    static GameObject Obj(GameObject parent, string name, bool active = true)
    {
        GameObject go = new GameObject(name);
        // With worldPositionStays false the local position, rotation and scale stay as set instead
        // of being adjusted to keep the world pose.
        go.transform.SetParent(parent.transform, false);
        // Activity is set after parenting; an inactive object and everything below it are skipped
        // by show, Find and Click alike.
        go.SetActive(active);
        return go;
    }

    /// <summary>A panel that starts hidden.</summary>
    static GameObject Panel(Component parent, string name)
    {
        // Panels start inactive, so their contents stay off screen and out of Find's reach until
        // something activates them.
        return Obj(parent, name, false);
    }

    static GameObject Panel(GameObject parent, string name)
    {
        return Obj(parent, name, false);
    }

    static T Add<T>(Component parent, string name, bool active = true) where T : Component
    {
        return Add<T>(parent.gameObject, name, active);
    }

    static T Add<T>(GameObject parent, string name, bool active = true) where T : Component
    {
        GameObject go = Obj(parent, name, active);
        // Selectables such as Button, Toggle, InputField and Slider also get an Image on the same
        // object, added before the component itself; Text and Image get none.
        if (typeof(Selectable).IsAssignableFrom(typeof(T))) go.AddComponent<Image>();
        return go.AddComponent<T>();
    }

    /// <summary>An object used as a button: it holds a Button and its Image.</summary>
    static GameObject ButtonObj(Component parent, string name, bool active = true)
    {
        return ButtonObj(parent.gameObject, name, active);
    }

    static GameObject ButtonObj(GameObject parent, string name, bool active = true)
    {
        // Returns the object rather than the Button, for fields typed as GameObject.
        return Add<Button>(parent, name, active).gameObject;
    }

    static void Label(GameObject parent, string text)
    {
        // A fixed caption in a child named "label", so show prints it as "<parent path>/label:
        // TEXT" once every ancestor is active; no field refers to it.
        Add<Text>(parent, "label").text = text;
    }

    static Sprite Art(string name)
    {
        // A 64 by 64 blank texture with a centred pivot; only the name tells these sprites apart.
        Sprite sprite = Sprite.Create(new Texture2D(64, 64), new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));
        sprite.name = name;
        return sprite;
    }

    static List<Sprite> Sprites(string name, int count)
    {
        List<Sprite> list = new List<Sprite>();
        // Names run from zero, so Sprites("signal", 6) gives "signal 0" through "signal 5".
        for (int i = 0; i < count; i++) list.Add(Art(name + " " + i));
        return list;
    }

    static HUDManager Hud(Component owner)
    {
        // Every HUD is a child named "hud"; upperHUD is a plain object created with new and given
        // the six signal sprites.
        HUDManager hud = Add<HUDManager>(owner, "hud");
        hud.upperHUD = new UpperHUD();
        hud.upperHUD.listSpriteSignal = Sprites("signal", 6);
        return hud;
    }

    static GameObject Prefab<T>(string name, Action<T> setup) where T : Component
    {
        // Adds T to the prefab's root object and hands it to setup, which builds the children; the
        // GameObject, not the component, is returned.
        return Engine.Prefab(name, go => setup(go.AddComponent<T>()));
    }

    // ---------- scenes ----------
    static void Loading()
    {
        // The loading scene builds three roots: GlobalSystem with its pop-ups and bank dialog,
        // SoundManager, and LoadingSystem.
        GlobalSystem global = Root<GlobalSystem>("GlobalSystem");
        // The pop-up object itself starts inactive, so a panel under it stays off screen even when
        // activated until the pop-up object is active too.
        AduQGlobalPopUp popup = global.popup = Add<AduQGlobalPopUp>(global, "popup", false);
        popup.overlay = Add<Image>(popup, "overlay", false);
        popup.exit = Panel(popup, "exit");
        // Messages that change at run time get a Text field; fixed ones, like the log-out
        // question, get a label instead.
        popup.txtExit = Add<Text>(popup.exit, "txtExit");
        popup.logOut = Panel(popup, "logOut");
        Label(popup.logOut, "DO YOU WANT TO LOG OUT?");
        popup.version = Panel(popup, "version");
        popup.txtVersion = Add<Text>(popup.version, "txtVersion");
        popup.disconnected = Panel(popup, "disconnected");
        Label(popup.disconnected, "DISCONNECTED FROM THE SERVER");
        popup.reconnect = Panel(popup, "reconnect");
        Label(popup.reconnect, "RECONNECTING...");
        popup.session = Panel(popup, "session");
        popup.txtSessionMessage = Add<Text>(popup.session, "txtSessionMessage");

        // The profile pop-up shares the global pop-up's object and overlay.
        AduQProfilePopUp profile = global.profilePopUp = popup.gameObject.AddComponent<AduQProfilePopUp>();
        // The profile panel hangs under the same pop-up object, so it is hidden until that object
        // is active as well.
        profile.profile = Panel(popup, "profile");
        profile.profilePicture = Add<Image>(profile.profile, "profilePicture");
        profile.txtProfileID = Add<Text>(profile.profile, "txtProfileID");
        profile.txtProfileNickname = Add<Text>(profile.profile, "txtProfileNickname");
        profile.btnEditAvatar = Obj(profile.profile, "btnEditAvatar");
        profile.btnArrowLeft = ButtonObj(profile.profile, "btnArrowLeft");
        profile.btnArrowRight = ButtonObj(profile.profile, "btnArrowRight");

        // The bank component is active but its popUp panel is hidden; account and register inside
        // it are active, so they show as soon as popUp does.
        BankAccountPopUp bank = global.bankAccountPopUp = Add<BankAccountPopUp>(global, "bankAccountPopUp");
        bank.popUp = Panel(bank, "popUp");
        bank.account = Obj(bank.popUp, "account");
        bank.txtAccount = Add<Text>(bank.account, "txtAccount");
        bank.register = Obj(bank.popUp, "register");
        bank.txtBankName = Add<Text>(bank.register, "txtBankName");
        // The account number and holder fields sit in register, so the type command reaches them
        // by name while popUp is shown.
        bank.inputFieldAccountNumber = Add<InputField>(bank.register, "inputFieldAccountNumber");
        bank.inputFieldAccountHolderName = Add<InputField>(bank.register, "inputFieldAccountHolderName");
        bank.notification = Panel(bank.popUp, "notification");
        bank.txtNotification = Add<Text>(bank.notification, "txtNotification");
        global.listSpriteSignal = Sprites("signal", 6);

        Root<SoundManagerSystem>("SoundManager");

        AduQLoadingSystem loading = Root<AduQLoadingSystem>("LoadingSystem");
        loading.uiManager = Add<LoadingUIManager>(loading, "uiManager");
        // Created with a RectTransform so sizeDelta and the offset below apply; the bar is 400
        // wide and 20 high.
        RectTransform bar = new GameObject("loadingBar", typeof(RectTransform)).transform as RectTransform;
        bar.SetParent(loading.uiManager.transform, false);
        bar.sizeDelta = new Vector2(400, 20);
        // The bar starts one full width to the left.
        bar.localPosition = new Vector3(-400, 0, 0);
        loading.uiManager.loadingBar = bar;
        // Hidden until needed; its label is the only text show prints for it.
        loading.tryToConnectPopUp = Panel(loading, "tryToConnectPopUp");
        Label(loading.tryToConnectPopUp, "UNABLE TO CONNECT, TRYING AGAIN...");
    }

    static void Login()
    {
        AduQLoginSystem login = Root<AduQLoginSystem>("LoginSystem");
        // The agent-code form starts hidden, so its field and toggle are out of reach until it is
        // shown.
        login.agentForm = Panel(login, "agentForm");
        login.inputAgentCode = Add<InputField>(login.agentForm, "inputAgentCode");
        login.toggleRemberCode = Add<Toggle>(login.agentForm, "toggleRemberCode");
        login.uiManager = Add<LoginUIManager>(login, "uiManager");
        // The login form is a hidden panel under uiManager, so its field paths run
        // "LoginSystem/uiManager/loginForm/...".
        GameObject form = login.uiManager.loginForm = Panel(login.uiManager, "loginForm");
        // With Find's suffix match, "type inputFieldUserID abc" is enough once the form shows,
        // since no other object in this scene has that name.
        login.uiManager.inputFieldUserID = Add<InputField>(form, "inputFieldUserID");
        login.uiManager.inputFieldUserPassword = Add<InputField>(form, "inputFieldUserPassword");
        login.toggleRememberMe = Add<Toggle>(form, "toggleRememberMe");
        // The listener drops the new value and calls BtnRememberMe with no argument, so turning
        // the toggle on or off reaches the same handler.
        login.toggleRememberMe.onValueChanged.AddListener(isOn => login.BtnRememberMe());
        // A plain object without a Button; the click command reaches handlers by component method
        // name, not through objects like this.
        login.btnRegister = Obj(form, "btnRegister");

        AduQLoginPopUp popup = login.popup = Add<AduQLoginPopUp>(login, "popup");
        popup.overlay = Add<Image>(popup, "overlay", false);
        // Each login pop-up panel starts hidden, with btnYes and the warning text inside warning
        // and a promo Image inside promoPanel.
        popup.warning = Panel(popup, "warning");
        popup.btnYes = Obj(popup.warning, "btnYes");
        popup.txtWarning = Add<Text>(popup.warning, "txtWarning");
        popup.annoucement = Panel(popup, "annoucement");
        popup.txtAnnouncement = Add<Text>(popup.annoucement, "txtAnnouncement");
        popup.promoPanel = Panel(popup, "promoPanel");
        popup.promoImage = Add<Image>(popup.promoPanel, "promoImage");
    }

    static void Registration()
    {
        RegistrationFormSystem registration = Root<RegistrationFormSystem>("RegistrationSystem");
        RegistrationPopUp popup = registration.popup = Add<RegistrationPopUp>(registration, "popup");
        // Here the overlay is a hidden panel object rather than an Image as in most other pop-ups.
        popup.overlay = Panel(popup, "overlay");
        popup.notification = Panel(popup, "notification");
        popup.txtNotification = Add<Text>(popup.notification, "txtNotification");
        // The success message is a fixed label inside its hidden panel.
        popup.registerSuccess = Panel(popup, "registerSuccess");
        Label(popup.registerSuccess, "REGISTRATION SUCCESSFUL, PLEASE LOGIN");
    }

    static void Avatar()
    {
        AduQAvatarSystem avatar = Root<AduQAvatarSystem>("AvatarSystem");
        // Two blank sprites, told apart only by their names.
        avatar.spriteMale = Art("male");
        avatar.spriteFemale = Art("female");
        // The arrow buttons sit directly under AvatarSystem and are active from the start.
        avatar.btnArrowLeft = ButtonObj(avatar, "btnArrowLeft");
        avatar.btnArrowRight = ButtonObj(avatar, "btnArrowRight");
        AduQAvatarPopUp popup = avatar.popup = Add<AduQAvatarPopUp>(avatar, "popup");
        popup.overlay = Add<Image>(popup, "overlay", false);
        popup.warning = Panel(popup, "warning");
        popup.txtWarning = Add<Text>(popup.warning, "txtWarning");
    }

    static void Lobby()
    {
        AduQLobbySystem lobby = Root<AduQLobbySystem>("LobbySystem");
        lobby.hud = Hud(lobby);
        // The game entry prefab carries its Button, AduQGame and Image on one object, with that
        // Image also assigned to imageGame.
        lobby.prefabAduQGame = Engine.Prefab("Game", go =>
        {
            go.AddComponent<Button>();
            go.AddComponent<AduQGame>().imageGame = go.AddComponent<Image>();
        });
        AduQLobbyPopUp popup = lobby.popup = Add<AduQLobbyPopUp>(lobby, "popup");
        popup.overlay = Add<Image>(popup, "overlay", false);
        popup.eventPopUp = Panel(popup, "eventPopUp");
        // PopUpEvent is a plain object made with new, holding references into the hidden
        // eventPopUp.
        PopUpEvent events = popup.popupEvent = new PopUpEvent();
        events.eventAvailable = Obj(popup.eventPopUp, "eventAvailable");
        events.eventNoAvailable = Obj(popup.eventPopUp, "eventNoAvailable");
        Label(events.eventNoAvailable, "NO EVENT AT THE MOMENT");
        // The event thumbnail prefab holds an AduQEvent with nothing set.
        events.prefabEventThumbnail = Prefab<AduQEvent>("Event", e => { });
        // parentEventThumbnail is an empty object under eventAvailable, stored as its Transform.
        events.parentEventThumbnail = Obj(events.eventAvailable, "parentEventThumbnail").transform;
        events.imageEvent = Add<Image>(events.eventAvailable, "imageEvent");
        events.txtEventDescription = Add<Text>(events.eventAvailable, "txtEventDescription");
        // The announcement panel and its Text sit beside eventPopUp, both hidden.
        popup.announcementPopUp = Panel(popup, "announcementPopUp");
        popup.txtAnnouncement = Add<Text>(popup.announcementPopUp, "txtAnnouncement");
    }

    static void ServerList()
    {
        AduQServerSystem servers = Root<AduQServerSystem>("ServerSystem");
        // The server scene sets only its prefab, whose AduQServer gets one Text child named
        // txtServerName.
        servers.prefabAduQServer = Prefab<AduQServer>("Server", server => server.txtServerName = Add<Text>(server, "txtServerName"));
    }

    static void TableSelection()
    {
        AduQTableSystem tables = Root<AduQTableSystem>("TableSystem");
        // The table list gets a HUD, as the lobby, mail, setting, deposit and history scenes do.
        tables.hud = Hud(tables);
        // Each table row holds a maintenance label and two groups, normal and bandar, each with
        // its own Texts; all start active within the prefab.
        tables.prefabTable = Prefab<AduQTable>("Table", row =>
        {
            row.txtTableID = Add<Text>(row, "txtTableID");
            row.txtMaintenance = Obj(row, "txtMaintenance");
            Label(row.txtMaintenance, "MAINTENANCE");
            row.normal = Obj(row, "normal");
            row.txtNormalStakes = Add<Text>(row.normal, "txtNormalStakes");
            row.txtNormalMinBuyIn = Add<Text>(row.normal, "txtNormalMinBuyIn");
            row.txtNormalPlayers = Add<Text>(row.normal, "txtNormalPlayers");
            row.bandar = Obj(row, "bandar");
            row.txtBandarPlayers = Add<Text>(row.bandar, "txtBandarPlayers");
            row.txtBandarBuyIn = Add<Text>(row.bandar, "txtBandarBuyIn");
            row.txtBandarMinStakes = Add<Text>(row.bandar, "txtBandarMinStakes");
            row.txtBandarMaxStakes = Add<Text>(row.bandar, "txtBandarMaxStakes");
        });
        // A seat holds two active groups, playerAvailable and playerNoAvailable, each with its own
        // Texts.
        tables.prefabPlayer = Prefab<AduQTablePlayer>("Seat", seat =>
        {
            seat.playerAvailable = Obj(seat, "playerAvailable");
            seat.playerProfilePicture = Add<Image>(seat.playerAvailable, "playerProfilePicture");
            seat.txtPlayerName = Add<Text>(seat.playerAvailable, "txtPlayerName");
            seat.txtPlayerChip = Add<Text>(seat.playerAvailable, "txtPlayerChip");
            seat.playerNoAvailable = Obj(seat, "playerNoAvailable");
            seat.txtSlotStatus = Add<Text>(seat.playerNoAvailable, "txtSlotStatus");
        });
        // tableAvailable is hidden and holds the parents for table rows and seat entries;
        // tableNoAvailable and cantJoinTable are hidden fixed messages.
        tables.tableAvailable = Panel(tables, "tableAvailable");
        tables.parentTable = Obj(tables.tableAvailable, "parentTable").transform;
        tables.parentPlayer = Obj(tables.tableAvailable, "parentPlayer").transform;
        tables.tableNoAvailable = Panel(tables, "tableNoAvailable");
        Label(tables.tableNoAvailable, "NO TABLE AVAILABLE");
        tables.cantJoinTable = Panel(tables, "cantJoinTable");
        Label(tables.cantJoinTable, "YOU CAN'T JOIN: THE LAST SEAT NEEDS THE DEALER BUY-IN");
        // The array both creates the four sort buttons and assigns them to their fields, so the
        // loop fills those same objects with their three sprites.
        foreach (SortTableButton button in new[] { tables.buttonTableID = new SortTableButton(), tables.buttonPlayer = new SortTableButton(),
            tables.buttonCapacity = new SortTableButton(), tables.buttonStakes = new SortTableButton() })
        {
            button.buttonOff = Art("sort off");
            button.buttonAscending = Art("sort ascending");
            button.buttonDescending = Art("sort descending");
        }
    }

    /// <summary>The table game with its seats (9 AduQ, 8 Adu Dadu, 6 SaKong) and cards per hand.</summary>
    static void Game(int seatCount, int cardCount)
    {
        // Builds two roots: GameSystem with seats, prefabs, HUD, table, cards and pop-ups, and
        // Gameplay with socket and gameplay components and no fields set.
        AduQSystem game = Root<AduQSystem>("GameSystem");
        GameObject gameplay = new GameObject("Gameplay");
        gameplay.AddComponent<QQSocketManager>();
        gameplay.AddComponent<QQGameplaySystem>();

        // Seats are spread evenly on an ellipse 400 wide and 250 high around the centre; object
        // names start at "Seat 1" while list indexes start at zero.
        for (int i = 0; i < seatCount; i++)
        {
            // For nine seats, seat 1 at angle 0 lands at (0, -250), the bottom centre; seat 2 at
            // 40 degrees lands near (257, -192).
            float angle = 2f * (float)Math.PI * i / seatCount;
            Vector3 position = new Vector3(400f * (float)Math.Sin(angle), -250f * (float)Math.Cos(angle), 0);
            // Indexing with i right after each Add relies on both lists being empty before the
            // loop.
            game.listParentPlayer.Add(Obj(game, "Seat " + (i + 1)).transform);
            game.listParentPlayer[i].localPosition = position;
            game.listParentChat.Add(Obj(game, "Chat " + (i + 1)).transform);
            // Each chat anchor sits 80 units above its seat.
            game.listParentChat[i].localPosition = position + new Vector3(0, 80, 0);
        }
        game.cardBackDefault = Art("card back");
        // Left and right player prefabs are built alike and differ only in name.
        game.prefabPlayerLeft = PlayerPrefab("Player Left");
        game.prefabPlayerRight = PlayerPrefab("Player Right");
        // The spectator's btnSeat is a Button, so Add also gives it an Image.
        game.prefabSpectator = Prefab<PlayerSpectator>("Spectator", spectator => spectator.btnSeat = Add<Button>(spectator, "btnSeat"));
        game.prefabChat = Prefab<AduQChat>("Chat", chat => chat.txtChat = Add<Text>(chat, "txtChat"));
        // The blur prefab has left and right halves, each with a blur object and a Text.
        game.prefabBlur = Prefab<BlurCard>("Blur", blur =>
        {
            blur.left = Obj(blur, "left");
            blur.blurLeft = Obj(blur.left, "blurLeft");
            blur.txtLeft = Add<Text>(blur.left, "txtLeft");
            blur.right = Obj(blur, "right");
            blur.blurRight = Obj(blur.right, "blurRight");
            blur.txtRight = Add<Text>(blur.right, "txtRight");
        });
        // Both win effects are EffectSelfDestroy prefabs that differ only in their fixed label.
        game.prefabBigWinner = Prefab<EffectSelfDestroy>("Big Winner", effect => Label(effect.gameObject, "YOU WIN!"));
        game.prefabSmallWinner = Prefab<EffectSelfDestroy>("Small Winner", effect => Label(effect.gameObject, "WIN"));
        game.prefabBettingChip = Prefab<AnimBettingChip>("Betting Chip", chip => { });
        game.prefabWinningPot = Prefab<AnimWinningPot>("Winning Pot", pot => pot.txtChip = Add<Text>(pot, "txtChip"));
        game.prefabWinningChip = Prefab<AnimWinningChip>("Winning Chip", chip => chip.txtChip = Add<Text>(chip, "txtChip"));

        // Each HUD toggle calls its handler from onValueChanged and drops the value, so the toggle
        // command reaches BtnStandUp, BtnLobby or BtnSameGame when it changes isOn.
        AduQHUDInGame hud = game.hud = Add<AduQHUDInGame>(game, "hud");
        hud.listSpriteSignal = Sprites("signal", 6);
        hud.toggleStandUp = Add<Toggle>(hud, "toggleStandUp");
        hud.toggleStandUp.onValueChanged.AddListener(isOn => hud.BtnStandUp());
        hud.toggleLobby = Add<Toggle>(hud, "toggleLobby");
        hud.toggleLobby.onValueChanged.AddListener(isOn => hud.BtnLobby());
        hud.toggleSameGame = Add<Toggle>(hud, "toggleSameGame");
        hud.toggleSameGame.onValueChanged.AddListener(isOn => hud.BtnSameGame());
        hud.chat = Obj(hud, "chat");
        // The chat field sits inside an active chat object under the HUD.
        hud.inputFieldChat = Add<InputField>(hud.chat, "inputFieldChat");

        // The pot and history summary start shown; the timer, the three waiting notices, bet
        // confirmation and void notice start hidden.
        AduQTableInGame table = game.table = Add<AduQTableInGame>(game, "table");
        table.pot = Obj(table, "pot");
        table.txtPot = Add<Text>(table.pot, "txtPot");
        table.timer = Panel(table, "timer");
        table.txtTimer = Add<Text>(table.timer, "txtTimer");
        table.waitingBandar = Panel(table, "waitingBandar");
        Label(table.waitingBandar, "WAITING FOR BANDAR");
        table.waitingBet = Panel(table, "waitingBet");
        Label(table.waitingBet, "WAITING FOR BETS");
        table.waitingResult = Panel(table, "waitingResult");
        Label(table.waitingResult, "WAITING FOR RESULT");
        table.confirmBet = Panel(table, "confirmBet");
        table.txtConfirmBet = Add<Text>(table.confirmBet, "txtConfirmBet");
        table.voidGame = Panel(table, "voidGame");
        Label(table.voidGame, "GAME VOID");
        table.historySummary = Obj(table, "historySummary");
        // History summary entries use the summary object itself as their parent.
        table.parentHistorySummary = table.historySummary.transform;
        table.prefabHistorySummary = Prefab<HistorySummary>("History Summary", summary => summary.txtWinner = Add<Text>(summary, "txtWinner"));

        AduQCardInGame card = game.card = Add<AduQCardInGame>(game, "card");
        // The cards per hand for this scene: 2 for AduQ and Adu Dadu, 3 for SaKong.
        card.maxCardCount = cardCount;
        // Card and strength prefabs are a bare Image and a bare Text with no children.
        card.prefabCard = Prefab<Image>("Card", image => { });
        // Each dice holds a diceImage and a diceAnimation, both children of the prefab.
        card.prefabDice = Prefab<DicePrefab>("Dice", dice =>
        {
            dice.diceImage = Add<Image>(dice, "diceImage");
            dice.diceAnimationObject = Add<SingleSpritesheetAnimation>(dice, "diceAnimation");
        });
        card.prefabCardStrength = Prefab<Text>("Strength", text => { });

        AduQPopUp popUp = game.popUp = Add<AduQPopUp>(game, "popUp");
        // Here the overlay is a hidden object carrying a Button and its Image.
        popUp.overlay = ButtonObj(popUp, "overlay", false);
        popUp.exitTable = Panel(popUp, "exitTable");
        popUp.txtConfirmationExit = Add<Text>(popUp.exitTable, "txtConfirmationExit");
        popUp.runningOutChips = Panel(popUp, "runningOutChips");
        popUp.txtConfirmationRunningOutChips = Add<Text>(popUp.runningOutChips, "txtConfirmationRunningOutChips");
        // Both buy-in pop-ups start inactive and each has a child named inputField, so the bare
        // name matches whichever is first in hierarchy order; "buyInNormal/inputField" or
        // "buyInBandar/inputField" picks one.
        AduQInGameBuyInPopup buyIn = popUp.buyInNormal = Add<AduQInGameBuyInPopup>(popUp, "buyInNormal", false);
        buyIn.inputField = Add<InputField>(buyIn, "inputField");
        // The type command ends with onEndEdit, so typing an amount runs UpdateSlider; a slider
        // change runs UpdateInputField in turn.
        buyIn.inputField.onEndEdit.AddListener(text => buyIn.UpdateSlider());
        buyIn.slider = Add<Slider>(buyIn, "slider");
        buyIn.slider.onValueChanged.AddListener(value => buyIn.UpdateInputField());
        AduQInGameBuyInBandarPopup buyInBandar = popUp.buyInBandar = Add<AduQInGameBuyInBandarPopup>(popUp, "buyInBandar", false);
        buyInBandar.inputField = Add<InputField>(buyInBandar, "inputField");
        buyInBandar.inputField.onEndEdit.AddListener(text => buyInBandar.UpdateSlider());
        buyInBandar.slider = Add<Slider>(buyInBandar, "slider");
        buyInBandar.slider.onValueChanged.AddListener(value => buyInBandar.UpdateInputField());
        popUp.history = Add<HistoryPopUp>(popUp, "history", false);
        // Each history detail gets one HistoryDetailInfo per seat with one Image per card, so
        // SaKong gets 6 seats of 3 cards, 18 card Images; listHistoryInfo follows seat order.
        popUp.history.prefabHistoryDetail = Prefab<HistoryDetail>("History Detail", detail =>
        {
            // The lambda captures this scene's seat and card counts, so each game scene's prefab
            // matches its own table.
            for (int i = 0; i < seatCount; i++)
            {
                HistoryDetailInfo info = Add<HistoryDetailInfo>(detail, "Seat " + (i + 1));
                info.cards = new Image[cardCount];
                for (int c = 0; c < cardCount; c++) info.cards[c] = Add<Image>(info, "card " + c);
                detail.listHistoryInfo.Add(info);
            }
        });
        // The settings panel holds the music and sound icons; the four on and mute sprites are
        // stored on the pop-up itself.
        popUp.setting = Panel(popUp, "setting");
        popUp.iconMusic = Add<Image>(popUp.setting, "iconMusic");
        popUp.iconSound = Add<Image>(popUp.setting, "iconSound");
        popUp.spriteMusicNormal = Art("music on");
        popUp.spriteMusicMute = Art("music off");
        popUp.spriteSoundNormal = Art("sound on");
        popUp.spriteSoundMute = Art("sound off");
        popUp.profile = Panel(popUp, "profile");
        popUp.profilePicture = Add<Image>(popUp.profile, "profilePicture");
        popUp.txtProfileID = Add<Text>(popUp.profile, "txtProfileID");
        popUp.txtProfileName = Add<Text>(popUp.profile, "txtProfileName");
        // The stake pop-up starts inactive; its slider calls UpdateSlider when its value changes.
        BandarQBetSystem stakes = popUp.stakesBandar = Add<BandarQBetSystem>(popUp, "stakesBandar", false);
        stakes.sliderStakes = Add<Slider>(stakes, "sliderStakes");
        stakes.sliderStakes.onValueChanged.AddListener(value => stakes.UpdateSlider());
        // Four stake entries in ascending order, 1000 to 50000; only stakeValue is set on each.
        foreach (int stake in new[] { 1000, 5000, 10000, 50000 })
        {
            popUp.stakesBandar.listStakes.Add(new StakesSprite { stakeValue = stake });
        }
        popUp.emotRound = Add<AduQInGameEmotRoundPopup>(popUp, "emotRound", false);
        // Four separate EmotRound entries go into each list, none shared between them.
        for (int i = 0; i < 4; i++)
        {
            popUp.emotRound.listEmot.Add(new EmotRound());
            popUp.emotRound.listItem.Add(new EmotRound());
        }
        // The emot prefab holds an AduQEmot with nothing set.
        popUp.emotRectangle = Add<AduQInGameEmotRectanglePopup>(popUp, "emotRectangle", false);
        popUp.emotRectangle.prefabEmot = Prefab<AduQEmot>("Emot", emot => { });
        // The help panel and its Text start hidden like the other pop-up panels.
        popUp.help = Panel(popUp, "help");
        popUp.txtHelp = Add<Text>(popUp.help, "txtHelp");
    }

    static GameObject PlayerPrefab(string name)
    {
        // Each player prefab holds spectator, otherPlayer, currentPlayer and bandar objects, all
        // active when built; the two player objects get the same layout.
        return Prefab<AduQPlayer>(name, player =>
        {
            player.spectator = Obj(player, "spectator");
            player.otherPlayer = Obj(player, "otherPlayer");
            player.otherPlayerUI = SeatLayout(player.otherPlayer);
            player.currentPlayer = Obj(player, "currentPlayer");
            player.currentPlayerUI = SeatLayout(player.currentPlayer);
            player.bandar = Obj(player, "bandar");
            Label(player.bandar, "BANDAR");
        });
    }

    /// <summary>
    /// Builds one seat layout inside the given object and returns a plain AduQPlayerUI holding its
    /// references.
    /// </summary>
    static AduQPlayerUI SeatLayout(GameObject layout)
    {
        AduQPlayerUI ui = new AduQPlayerUI();
        ui.overlay = Obj(layout, "overlay");
        Label(ui.overlay, "WAITING");
        // Nickname and chip Texts sit directly in the layout object.
        ui.playerNickname = Add<Text>(layout, "playerNickname");
        ui.playerChip = Add<Text>(layout, "playerChip");
        ui.currentBetTopTransform = Obj(layout, "currentBetTop").transform;
        ui.currentBetBottomTransform = Obj(layout, "currentBetBottom").transform;
        // currentBet is placed under currentBetBottom; its txtBet Text has no field and is reached
        // only through the hierarchy.
        ui.currentBet = Obj(ui.currentBetBottomTransform.gameObject, "currentBet");
        Add<Text>(ui.currentBet, "txtBet");
        return ui;
    }

    static void Mail()
    {
        // The mail scene has a HUD, a pop-up with reading, writing, delete-all and warning panels,
        // and hidden mail list panels.
        AduQMailSystem mail = Root<AduQMailSystem>("MailSystem");
        mail.hud = Hud(mail);
        AduQMailPopUp popup = mail.popup = Add<AduQMailPopUp>(mail, "popup");
        popup.overlay = ButtonObj(popup, "overlay", false);
        popup.openMail = Panel(popup, "openMail");
        popup.txtMailTitle = Add<Text>(popup.openMail, "txtMailTitle");
        popup.txtMailDateReceived = Add<Text>(popup.openMail, "txtMailDateReceived");
        popup.txtMailContent = Add<Text>(popup.openMail, "txtMailContent");
        popup.btnReplyMail = Obj(popup.openMail, "btnReplyMail");
        popup.writeMail = Panel(popup, "writeMail");
        popup.inputFieldMailTitle = Add<InputField>(popup.writeMail, "inputFieldMailTitle");
        popup.inputFieldMailContent = Add<InputField>(popup.writeMail, "inputFieldMailContent");
        popup.deleteAllMail = Panel(popup, "deleteAllMail");
        popup.txtWarningDeleteAllMail = Add<Text>(popup.deleteAllMail, "txtWarningDeleteAllMail");
        popup.warningWriteMail = Panel(popup, "warningWriteMail");
        popup.txtWarningWriteMail = Add<Text>(popup.warningWriteMail, "txtWarningWriteMail");
        // Both list states start hidden: mailUnavailable with its fixed label and mailAvailable
        // holding the list parent.
        mail.mailUnavailable = Panel(mail, "mailUnavailable");
        Label(mail.mailUnavailable, "NO MAIL");
        mail.mailAvailable = Panel(mail, "mailAvailable");
        mail.parentMail = Obj(mail.mailAvailable, "parentMail").transform;
        // Each mail row has title and date Texts, a NEW label under unreadStatus, and a
        // read-background sprite held as a value rather than a child.
        mail.prefabMail = Prefab<AduQMail>("Mail", item =>
        {
            item.txtTitle = Add<Text>(item, "txtTitle");
            item.txtDateReceived = Add<Text>(item, "txtDateReceived");
            item.unreadStatus = Obj(item, "unreadStatus");
            Label(item.unreadStatus, "NEW");
            item.backgroundAlreadyRead = Art("mail read");
        });
        // Sprite pairs are added in order, inbox at index 0 and outbox at index 1.
        mail.listSpriteToggle.Add(new SpriteToggle { spriteOn = Art("inbox on"), spriteOff = Art("inbox off") });
        mail.listSpriteToggle.Add(new SpriteToggle { spriteOn = Art("outbox on"), spriteOff = Art("outbox off") });
    }

    static void Setting()
    {
        // The setting scene stores on and off toggle sprites and a pop-up whose language, logout,
        // password and notification panels all start hidden.
        AduQSettingSystem setting = Root<AduQSettingSystem>("SettingSystem");
        setting.hud = Hud(setting);
        setting.toggleON = Art("toggle on");
        setting.toggleOFF = Art("toggle off");
        AduQSettingPopUp popup = setting.popup = Add<AduQSettingPopUp>(setting, "popup");
        popup.overlay = ButtonObj(popup, "overlay", false);
        popup.language = Panel(popup, "language");
        popup.logout = Panel(popup, "logout");
        popup.txtLogoutMessage = Add<Text>(popup.logout, "txtLogoutMessage");
        popup.password = Panel(popup, "password");
        // The three password fields get no listeners here.
        popup.inputfieldOld = Add<InputField>(popup.password, "inputfieldOld");
        popup.inputfieldNew = Add<InputField>(popup.password, "inputfieldNew");
        popup.inputfieldConfirmNew = Add<InputField>(popup.password, "inputfieldConfirmNew");
        popup.notification = Panel(popup, "notification");
        popup.txtNotificationMessage = Add<Text>(popup.notification, "txtNotificationMessage");
    }

    static void DepositWithdraw()
    {
        // Deposit and withdraw are sibling hidden panels, each with its own history parent.
        AduQDepositWithdrawSystem shop = Root<AduQDepositWithdrawSystem>("DepositWithdrawSystem");
        shop.hud = Hud(shop);
        shop.spDepositSelected = Art("deposit selected");
        shop.spWithdrawSelected = Art("withdraw selected");
        AduQDepositWithdrawPopUp popup = shop.popup = Add<AduQDepositWithdrawPopUp>(shop, "popup");
        popup.overlay = Panel(popup, "overlay");
        popup.terms = Panel(popup, "terms");
        popup.txtTerms = Add<Text>(popup.terms, "txtTerms");
        popup.notification = Panel(popup, "notification");
        popup.txtNotification = Add<Text>(popup.notification, "txtNotification");
        shop.deposit = Panel(shop, "deposit");
        shop.txtTransferAccount = Add<Text>(shop.deposit, "txtTransferAccount");
        // The day, month and year fields get no listeners; only the two amount fields call back.
        shop.inputFieldDay = Add<InputField>(shop.deposit, "inputFieldDay");
        shop.inputFieldMonth = Add<InputField>(shop.deposit, "inputFieldMonth");
        shop.inputFieldYear = Add<InputField>(shop.deposit, "inputFieldYear");
        shop.inputFieldDepositAmount = Add<InputField>(shop.deposit, "inputFieldDepositAmount");
        // The type command ends with onEndEdit, so typing a deposit amount calls SetDeposit, and
        // the withdraw amount calls SetWithdraw the same way.
        shop.inputFieldDepositAmount.onEndEdit.AddListener(text => shop.SetDeposit());
        shop.parentDepositHistory = Obj(shop.deposit, "parentDepositHistory").transform;
        shop.withdraw = Panel(shop, "withdraw");
        shop.txtBalance = Add<Text>(shop.withdraw, "txtBalance");
        shop.inputFieldWithdrawAmount = Add<InputField>(shop.withdraw, "inputFieldWithdrawAmount");
        shop.inputFieldWithdrawAmount.onEndEdit.AddListener(text => shop.SetWithdraw());
        shop.parentWithdrawHistory = Obj(shop.withdraw, "parentWithdrawHistory").transform;
        // Both histories use this one row prefab, with date, total and status Texts.
        shop.prefabDepositWithdrawHistory = Prefab<DepositWithdrawHistory>("Transaction", row =>
        {
            row.txtDate = Add<Text>(row, "txtDate");
            row.txtTotal = Add<Text>(row, "txtTotal");
            row.txtStatus = Add<Text>(row, "txtStatus");
        });
    }

    static void TransactionHistory()
    {
        HistoryTransactionSystem history = Root<HistoryTransactionSystem>("TransactionHistorySystem");
        history.hud = Hud(history);
        // LOAD MORE is an active plain object with a label.
        history.btnMoreHistory = Obj(history, "btnMoreHistory");
        Label(history.btnMoreHistory, "LOAD MORE");
        // Date headers and transaction rows are separate prefabs; a row has six Texts, from date
        // to ref.
        history.prefabHistoryDate = Prefab<HistoryTransactionDatePrefab>("Date", date => date.txtDate = Add<Text>(date, "txtDate"));
        history.prefabHistoryTransaction = Prefab<HistoryTransaction>("Transaction", row =>
        {
            row.txtDate = Add<Text>(row, "txtDate");
            row.txtCategory = Add<Text>(row, "txtCategory");
            row.txtBefore = Add<Text>(row, "txtBefore");
            row.txtChange = Add<Text>(row, "txtChange");
            row.txtAfter = Add<Text>(row, "txtAfter");
            row.txtRef = Add<Text>(row, "txtRef");
        });
    }
}
