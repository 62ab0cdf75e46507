/*
 * Drives the account screens: login, registration, private-key import, password reset, the wallet
 * key output and the modal menu, each through a booted scene and a running game server. Each test
 * calls the form's handler directly, then reads back child texts and active flags through the
 * small helpers at the top. Server replies arrive asynchronously, so the results are awaited with
 * Host.RunUntil, which steps frames until its condition holds. State is shared through the static
 * Static fields and ZPlayerPrefs, so several tests set Static values or save storage before Boot
 * to stage a remembered user.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

public class AccountTests : GameTest
{
    public AccountTests(ServerFixture server) : base(server) { }

    static void Fill(Component form, params string[] pairs)
    {
        for (int i = 0; i < pairs.Length; i += 2) Input(form, pairs[i]).text = pairs[i + 1];
    }

    /// <summary>
    /// Each form shows its validation and server messages in a child text named Validation, so this
    /// is what the rule checks compare against.
    /// </summary>
    static string Msg(Component form) => Find<TextMeshProUGUI>(form, "Validation").text;
    /// <summary>
    /// Paths are relative to the modal's Prompt child, for example "Header", "Message" or
    /// "Okay/text".
    /// </summary>
    static string Prompt(string part) => Find<TextMeshProUGUI>(Scenes.modal, "Prompt/" + part).text;
    /// <summary>
    /// activeSelf reads only the object's own flag, so a child counts as on even when a parent is
    /// hidden.
    /// </summary>
    static bool On(Component c, string child = null) => (child == null ? c.transform : c.transform.Find(child)).gameObject.activeSelf;
    static KeyOutputManager Keys => Find<KeyOutputManager>(Scenes.modal, "KeyOutput");
    static ModalMenu ModalMenu => Find<ModalMenu>(Scenes.modal, "Menu");
    /// <summary>
    /// Both the scene and the loaded username must match; the null-conditional keeps the check
    /// false instead of throwing while playerData is not loaded yet.
    /// </summary>
    static bool At(string scene, string user) => Host.RunUntil(() => Host.ActiveScene == scene && Static.playerData?.username == user, 60);
    /// <summary>
    /// "newuser" plus the first 8 hex digits of a GUID, for example newuser3f2a9c1d, so each
    /// registration uses a name the server has not seen.
    /// </summary>
    static string NewName() => "newuser" + Guid.NewGuid().ToString("N").Substring(0, 8);

    /// <summary>
    /// The delegate is invoked only after Boot, so the Scenes field is read once the scene is
    /// loaded; the frame lets the menu switch take effect.
    /// </summary>
    static void OpenForm(Func<SubMenu> menu)
    {
        Boot();
        Scenes.mainMenu.ShowMenu(menu());
        Host.Frame();
    }

    static void FillRegister(string name, string mail, string pass, string repeat) =>
        Fill(Scenes.register, "Username", name, "Email", mail, "Password", pass, "PasswordRepeat", repeat);

    /// <summary>Forgot password for the email typed in the login form, then the reset form with the code the server printed.</summary>
    static void ResetErin(string pass, string remembered)
    {
        Boot();
        Static.email = remembered; // the email this device remembers
        Scenes.mainMenu.ShowMenu(Scenes.loginSub);
        Host.Frame();
        // The login form starts with the email the device remembers, which is then overwritten
        // with erin's so the reset targets the typed address.
        Assert.Equal(remembered, Input(Scenes.login, "Email").text);
        Fill(Scenes.login, "Email", (string)User("erin")["email"]);
        int seen;
        // Counting the output lines first lets the search below skip codes printed by earlier
        // requests.
        lock (ServerFixture.Output) seen = ServerFixture.Output.Count;
        Scenes.login.ResetPressed();
        Assert.Equal(Lang.Say("reset_header"), Prompt("Header"));
        // The second option of the reset prompt sends the request.
        Scenes.modal.ChooseOption(2);
        string line = null;
        Assert.True(Host.RunUntil(() =>
        {
            // The newest matching line is taken, and the last six characters of it are used as the
            // code below.
            lock (ServerFixture.Output) line = ServerFixture.Output.Skip(seen).LastOrDefault(l => l.StartsWith("reset code for erin@"));
            return line != null && Prompt("Message") == Lang.Say("reset_confirmation");
        }));
        Fill(Scenes.reset, "Code", line.Substring(line.Length - 6), "NewPassword", pass, "PasswordRepeat", pass);
        Scenes.reset.submitPressed();
        // Submit is hidden while the request is in flight and comes back with the success message.
        Assert.False(On(Scenes.reset, "Submit"));
        Assert.True(Host.RunUntil(() => Msg(Scenes.reset) == Lang.Say("password_reset_sent") && On(Scenes.reset, "Submit")));
    }

    [Fact]
    public void LogInLoadsThePlayerIntoTheGameMenu()
    {
        SignIn("carol");
        Assert.NotEqual("", Static.sessionToken);
        Assert.Equal("carol@example.com", Static.email);
        // Carol's account holds three cards of every type, and her scissors include card 25.
        Assert.All(Static.playerData.stock.Values, s => Assert.Equal(3, s.Count));
        Assert.Contains(Static.playerData.stock[RSBE.TYPE.SCISSORS], c => c.id == 25);
    }

    [Fact]
    public void LoginFormRulesAndWrongPassword()
    {
        OpenForm(() => Scenes.loginSub);
        var l = Scenes.login;
        // ResetButton depends on an email being known, and a fresh device has none.
        Assert.False(On(l, "ResetButton")); // no email is known on a fresh device
        // Each row breaks one rule: "ab" is too short as a username, "carol" is not an email, and
        // "abc" is too short as a password.
        foreach (var (mail, pass, key) in new[] { ("ab", "carolpass", "username_length_error"), ("carol", "carolpass", "email_invalid"), ("carol@example.com", "abc", "password_length_error") })
        {
            Fill(l, "Email", mail, "Password", pass);
            l.LoginPressed();
            Assert.Equal(Lang.Say(key), Msg(l));
        }
        // With an email filled in, the reset button shows only while the password is empty;
        // InputTextChange is what rechecks it.
        Fill(l, "Password", "");
        l.InputTextChange();
        Assert.True(On(l, "ResetButton"));
        Fill(l, "Password", "wrongpass");
        l.InputTextChange();
        Assert.False(On(l, "ResetButton"));
        l.LoginPressed();
        // The login button stays hidden until the server answers.
        Assert.False(On(l, "LoginButton"));
        Assert.True(Host.RunUntil(() => Msg(l) == Lang.Say("login_failed") && On(l, "LoginButton")));
        Assert.Equal("MainMenu", Host.ActiveScene);
        l.resetForm();
        // Concatenating the three texts proves all of them are empty in one assertion.
        Assert.Equal("", Input(l, "Email").text + Input(l, "Password").text + Msg(l));
        Fill(l, "Email", "bad");
        // ResetPressed checks the email before sending anything.
        l.ResetPressed();
        Assert.Equal(Lang.Say("email_invalid"), Msg(l));
    }

    [Fact]
    public void RegisterMakesAWalletSignsUpAndSignsIn()
    {
        OpenForm(() => Scenes.registerSub);
        var name = NewName();
        // The name is typed upper-case and the email domain capitalized; the assertions below
        // expect both lower-cased.
        FillRegister(name.ToUpper(), name + "@Example.com", "qwert", "qwert");
        Scenes.register.Register();
        Assert.Equal(Lang.Say("creating_wallet"), Msg(Scenes.register));
        Assert.True(At("GameMenu", name));
        // A wallet address is 0x followed by 40 hex digits.
        Assert.Matches("^0x[0-9a-fA-F]{40}$", Static.walletAddress);
        Assert.Contains("\"address\":\"" + Static.walletAddress, Static.encryptedJSON);
        Assert.Equal(name + "@example.com", ZPlayerPrefs.GetString(Storage.EMAIL));
        // The key is saved encrypted in preferences, and reading it back must give the same text.
        Assert.Equal(Static.privateKey, ZPlayerPrefs.GetString(Storage.PRIVATE_KEY));
    }

    [Fact]
    public void RegistrationRulesTakenNameBackAndBadKey()
    {
        OpenForm(() => Scenes.registerSub);
        var r = Scenes.register;
        // Each row breaks exactly one rule, in the order username length, empty email, email
        // without a dot, four-character password, repeat that differs; "qwert" passes the length
        // check.
        foreach (var (u, m, p, q, key) in new[] {
            ("ab", "a@b.co", "qwert", "qwert", "username_length_error"), ("abc", "", "qwert", "qwert", "email_empty"),
            ("abc", "a@b", "qwert", "qwert", "email_invalid"), ("abc", "a@b.co", "abcd", "abcd", "password_length_error"),
            ("abc", "a@b.co", "qwert", "qwery", "password_mismatch") })
        {
            FillRegister(u, m, p, q);
            r.Register();
            Assert.Equal(Lang.Say(key), Msg(r));
        }
        // An existing wallet (as after the key import) skips wallet creation.
        Static.walletAddress = (string)User("carol")["wallet"];
        FillRegister("carol", NewName() + "@example.com", "qwert", "qwert");
        r.Register();
        // The taken-name message comes from the server, so it is compared as literal text rather
        // than through Lang.
        Assert.True(Host.RunUntil(() => Msg(r) == "Username already taken" && On(r, "RegisterButton")));

        // Clearing the address makes registration create a wallet, which is then interrupted by
        // going back.
        Static.walletAddress = "";
        FillRegister(NewName(), NewName() + "@example.com", "qwert", "qwert");
        r.Register();
        Assert.Equal(Lang.Say("creating_wallet"), Msg(r));
        Assert.True(Host.RunUntil(() => Static.walletAddress != ""));
        // Going back while the wallet is being created aborts it, clears every field and returns
        // to the main submenu.
        r.BackButtonPressed();
        Assert.True(Logged("Abort wallet creation"));
        Assert.Equal("", Input(r, "Username").text + Input(r, "Email").text + Input(r, "Password").text + Input(r, "PasswordRepeat").text + Msg(r));
        Assert.True(On(Scenes.mainSub) && !On(Scenes.registerSub) && On(r, "RegisterButton"));
        Assert.True(Host.RunUntil(() => Static.walletAddress == null));
        Assert.Equal("", Static.encryptedJSON);
        // After twenty more frames no late message from the aborted creation may appear on the
        // form.
        Host.RunFrames(20);
        Assert.Equal("", Msg(r));

        Scenes.mainMenu.ShowMenu(Scenes.cryptoSub);
        Host.Frame();
        // A text that is not a valid key leaves the crypto menu open and sets no wallet.
        Fill(Scenes.crypto, "PrivateKey", "0x1234nokey");
        Scenes.crypto.OnSubmitPressed();
        Assert.Equal(Lang.Say("invalid_private_key"), Msg(Scenes.crypto));
        Assert.True(On(Scenes.cryptoSub));
        Assert.Null(Static.walletAddress);

        // Registering again after backing out creates the new account's own wallet.
        Scenes.mainMenu.ShowMenu(Scenes.registerSub);
        var name = NewName();
        FillRegister(name, name + "@example.com", "qwert", "qwert");
        r.Register();
        Assert.Equal(Lang.Say("creating_wallet"), Msg(r));
        Assert.True(At("GameMenu", name));
        Assert.Matches("^0x[0-9a-fA-F]{40}$", Static.walletAddress);
        Assert.Contains("\"address\":\"" + Static.walletAddress, Static.encryptedJSON);
        Assert.Equal(Static.privateKey, ZPlayerPrefs.GetString(Storage.PRIVATE_KEY));
    }

    [Fact]
    public void FailedSignInAfterRegistrationReturnsToTheMainMenu()
    {
        OpenForm(() => Scenes.registerSub);
        Static.walletAddress = (string)User("carol")["wallet"];
        // The sign-in endpoint fails (404) while the sign-up succeeds.
        var signin = typeof(API).GetField("SIGNIN");
        var url = API.SIGNIN;
        signin.SetValue(null, Static.serverUrl + "/app/nosignin");
        try
        {
            var name = NewName();
            FillRegister(name, name + "@example.com", "qwert", "qwert");
            Scenes.register.Register();
            Assert.True(Host.RunUntil(() => On(Scenes.mainSub)));
        }
        finally { signin.SetValue(null, url); }
        Assert.True(Logged("Web request failed at Signin"));
        // After the failed sign-in the register menu is closed and its message cleared.
        Assert.False(On(Scenes.registerSub));
        Assert.Equal("", Msg(Scenes.register));
        Assert.Equal("MainMenu", Host.ActiveScene);
    }

    [Fact]
    public void ExistingKeyOpensTheRegistrationMenu()
    {
        OpenForm(() => Scenes.cryptoSub);
        Fill(Scenes.crypto, "PrivateKey", (string)User("carol")["privateKey"]);
        Scenes.crypto.OnSubmitPressed();
        // Importing a known key fills in the wallet and key, then moves on to registration.
        Assert.Equal((string)User("carol")["wallet"], Static.walletAddress);
        Assert.Equal((string)User("carol")["privateKey"], Static.privateKey);
        Assert.True(On(Scenes.registerSub) && !On(Scenes.cryptoSub));
    }

    [Fact]
    public void OpenRegistrationReplacesTheSavedUserAndAsksForAWallet()
    {
        var carol = User("carol");
        Static.username = "carol";
        Static.email = (string)carol["email"];
        Static.walletAddress = (string)carol["wallet"];
        Static.privateKey = (string)carol["privateKey"];
        // Saving carol's data first makes OpenRegistration find an existing user and prompt about
        // it.
        Storage.Init();
        Storage.SaveUserKeyData();
        Boot();
        var m = Scenes.modal;
        Scenes.mainMenu.OpenRegistration(false);
        Assert.Equal("Existing User: carol", Prompt("Header"));
        m.ChooseOption(2);
        Host.Frame();
        // Choosing the second option leads to a warning with the key output shown, so the keys can
        // be copied before they are wiped.
        Assert.Equal("Keys Will Be Replaced", Prompt("Header"));
        Assert.True(Keys.isOpen && On(Keys));
        m.ChooseOption(2);
        Host.Frame();
        // Confirming removes the stored user; both reads fall back to the default "", so their
        // concatenation is empty.
        Assert.False(Storage.UserDataExists());
        Assert.Equal("", ZPlayerPrefs.GetString(Storage.PRIVATE_KEY) + ZPlayerPrefs.GetString(Storage.USERNAME));
        Assert.Equal(Lang.Say("new_or_existing_wallet"), Prompt("Message"));
        m.ChooseOption(2);
        Host.Frame();
        Assert.True(On(Scenes.registerSub));
    }

    [Fact]
    public void OpenRegistrationBranches()
    {
        Boot();
        // All four values set to "x" count as an existing user; choosing option 1 keeps the data
        // and opens no key import.
        Static.username = Static.email = Static.walletAddress = Static.privateKey = "x";
        Scenes.mainMenu.OpenRegistration(true);
        Scenes.modal.ChooseOption(1);
        Host.Frame();
        Assert.True(Storage.UserDataExists() && !On(Scenes.cryptoSub));
        Static.username = "";
        // With an empty username, OpenRegistration(true) goes straight to the crypto menu without
        // a prompt.
        Scenes.mainMenu.OpenRegistration(true);
        Assert.True(On(Scenes.cryptoSub));
        // With false the prompt appears, and option 1 opens the crypto menu rather than
        // registration.
        Scenes.mainMenu.OpenRegistration(false);
        Scenes.modal.ChooseOption(1);
        Host.Frame();
        Assert.True(On(Scenes.cryptoSub) && !On(Scenes.registerSub));
    }

    [Fact]
    public void ForgotAndResetPasswordThenQuickLoginWithTheNewOne()
    {
        // The device remembers another user; the reset goes to the email typed in the login form.
        ResetErin("qwert", (string)User("carol")["email"]);
        // QuickLogin ends as erin, so after the reset the device remembers erin's account instead
        // of carol's.
        Scenes.mainMenu.QuickLogin();
        Assert.True(At("GameMenu", "erin"));
    }

    [Fact]
    public void ResetFormRules()
    {
        Boot();
        Static.email = (string)User("erin")["email"];
        var r = Scenes.reset;
        // The seven-character code is not rejected in the form; the password rules are checked
        // first.
        Fill(r, "Code", "000000x", "NewPassword", "abcd", "PasswordRepeat", "abcd");
        r.submitPressed();
        Assert.Equal(Lang.Say("password_length_error"), Msg(r));
        Fill(r, "NewPassword", "erinnew2");
        r.submitPressed();
        Assert.Equal(Lang.Say("password_mismatch"), Msg(r));
        Fill(r, "PasswordRepeat", "erinnew2");
        r.submitPressed();
        // With valid passwords the request is sent, and the server refuses the code.
        Assert.True(Host.RunUntil(() => Logged("Password Reset Request failed")));
    }

    [Fact]
    public void WalletKeysRevealCopyAndWipe()
    {
        SignIn("carol");
        Scenes.modal.OpenKeyOutput();
        var k = Keys;
        // The password placeholder names the signed-in user.
        Assert.Equal("PASSWORD FOR carol", Find<TextMeshProUGUI>(k, "Placeholder").text);
        Fill(k, "Password", "carolpass");
        k.RevealPressed();
        // The password field is emptied as soon as Reveal is pressed.
        Assert.Equal("", Input(k, "Password").text);
        Assert.True(Host.RunUntil(() => Input(k, "PrivateKey").text == (string)User("carol")["privateKey"]));
        Assert.Equal((string)User("carol")["wallet"], Input(k, "PublicKey").text);
        Assert.True(On(k, "KeyoutContainer") && !On(k, "Authentication"));
        // Clicking a key field copies its text to the system clipboard and adds a Clipboard object
        // under that field.
        k.ClickField(Input(k, "PrivateKey"));
        Assert.Equal(Static.privateKey, GUIUtility.systemCopyBuffer);
        Assert.NotNull(k.transform.Find("PrivateKey/Clipboard(Clone)"));
        // Closing the modal clears both key fields as well as hiding the output.
        Scenes.modal.Close();
        Assert.False(k.isOpen || On(k));
        Assert.Equal("", Input(k, "PrivateKey").text + Input(k, "PublicKey").text);
    }

    [Fact]
    public void WalletKeysRefuseShortAndWrongPasswords()
    {
        SignIn("carol");
        Scenes.modal.OpenKeyOutput();
        var k = Keys;
        Fill(k, "Password", "abcd");
        k.RevealPressed();
        // Errors show in the password placeholder, not in a validation text.
        Assert.Equal(Lang.Say("password_length_error"), Find<TextMeshProUGUI>(k, "Placeholder").text);
        Fill(k, "Password", "wrongpass");
        k.RevealPressed();
        // The failure message is password_fail followed by the username.
        Assert.True(Host.RunUntil(() => Find<TextMeshProUGUI>(k, "Placeholder").text == Lang.Say("password_fail") + "carol"));
        Assert.Equal("", Input(k, "PrivateKey").text);
        Assert.False(On(k, "KeyoutContainer"));
    }

    [Fact]
    public void LogOutEndsTheSessionAndReturnsToTheMainMenu()
    {
        SignIn("carol");
        Scenes.gameModeMenu.OpenModalMenu();
        Assert.True(On(Scenes.modal, "Menu") && On(Scenes.modal, "XOut"));
        ModalMenu.LogOutPressed();
        // The session token is cleared at once; the scene change and the logoff log follow
        // asynchronously.
        Assert.Equal("", Static.sessionToken);
        Assert.True(Host.RunUntil(() => Host.ActiveScene == "MainMenu" && Logged("Logoff event")));
        Assert.False(On(Scenes.modal) || Scenes.modal.open);
    }

    [Fact]
    public void TutorialClosesTheModalAndGoesHome()
    {
        SignIn("carol");
        TutorialController tutorial = null;
        // The factory keeps the controller it builds, so the test can press Home on it after the
        // scene loads.
        Host.RegisterScene("Tutorial", () => tutorial = Scenes.Add<TutorialController>("Tutorial"));
        Scenes.gameModeMenu.OpenModalMenu();
        ModalMenu.TutorialPressed();
        Assert.True(Host.RunUntil(() => Host.ActiveScene == "Tutorial"));
        Assert.False(On(Scenes.modal));
        tutorial.HomePressed();
        Assert.True(Host.RunUntil(() => Host.ActiveScene == "GameMenu"));
    }

    [Fact]
    public void MainMenusAndModalMessages()
    {
        Boot();
        var mm = Scenes.mainMenu;
        // The Back button shows only on submenus, not on the main one.
        Assert.True(On(Scenes.mainSub) && !On(Scenes.mainSub, "Back"));
        mm.ShowMenu(Scenes.loginSub);
        Assert.True(!On(Scenes.mainSub) && On(Scenes.loginSub) && On(Scenes.loginSub, "Back"));
        mm.HideMenu(Scenes.loginSub);
        Assert.False(On(Scenes.loginSub) || On(Scenes.loginSub, "Back"));
        mm.showLogReg(false);
        // showLogReg(false) hides the Logo and LogRegWindow siblings of the main menu.
        Assert.False(On(mm.transform.parent, "Logo") || On(mm.transform.parent, "LogRegWindow"));
        Scenes.modal.ShowMessage("Head", "Body");
        Assert.True(Scenes.modal.open && On(Scenes.modal) && On(Scenes.modal, "Prompt/Okay"));
        // ShowMessage fills the header and message and labels the button "OK".
        Assert.Equal("HeadBodyOK", Prompt("Header") + Prompt("Message") + Prompt("Okay/text"));
        Scenes.modal.Close();
        Assert.False(Scenes.modal.open || On(Scenes.modal));
    }
}
