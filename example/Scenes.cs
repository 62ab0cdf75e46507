// The engine's part that the editor and the scene files do in Unity: the game's objects with their
// serialized fields wired, for the first scene and the scenes that sign-in goes through. The tests
// build their other scenes beside these.
using System;
using Roshambo.Blockchain;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the components the scene builders create, so the caller can drive them afterwards; for
/// example, Program opens loginSub and types into login's Email and Password fields. The fields
/// filled by MainMenu or GameMenu stay null until that builder has run.
/// </summary>
public static class Scenes
{
    public static Modal modal;
    public static MainMenuController mainMenu;
    /// <summary>
    /// The login, register and crypto sub menus sit on the same GameObjects as their forms. mainSub
    /// has its own "Main" object.
    /// </summary>
    public static SubMenu mainSub, loginSub, registerSub, cryptoSub;
    public static LoginMenu login;
    public static RegisterMenu register;
    public static CryptoRegistrationController crypto;
    public static ResetController reset;
    public static GameMenuController gameMenu;
    /// <summary>
    /// activeMatchesMenu shares its GameObject with activeMatches, which is added there before the
    /// Menu component.
    /// </summary>
    public static Menu gameModeMenu, activeMatchesMenu, matchSelectMenu;
    public static ActiveMatchController activeMatches;

    /// <summary>
    /// With no parent, the new object stays at the scene root. Otherwise its transform goes under
    /// the parent component's transform.
    /// </summary>
    public static GameObject Obj(string name, Component parent = null)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform);
        return go;
    }

    /// <summary>
    /// Creates a child object holding one component and returns that component. The object is then
    /// reached through it, as the builders below do when they pass the result straight into Wire.
    /// </summary>
    public static T Add<T>(string name, Component parent = null) where T : Component
    {
        return Obj(name, parent).AddComponent<T>();
    }

    /// <summary>The input field of a form's child by name.</summary>
    public static TMP_InputField Input(Component form, string name)
    {
        // The name must be the one given to Add when the form was built, such as "Email" or
        // "Password" under the Login object. Program reaches the login fields this way.
        return form.transform.Find(name).GetComponent<TMP_InputField>();
    }

    /// <summary>Sets the named serialized fields, given as name, value pairs.</summary>
    public static T Wire<T>(T target, params object[] fields) where T : UnityEngine.Object
    {
        // The values are read in pairs: an even index holds the field name, cast to string, and
        // the next index holds its value. The count must therefore be even, or fields[i + 1] runs
        // past the end. Returning target lets a call be assigned and wired in one expression.
        for (int i = 0; i < fields.Length; i += 2) Host.Set(target, (string)fields[i], fields[i + 1]);
        return target;
    }

    public static void Register()
    {
        // The names are the ones Program waits for in Host.ActiveScene. The first scene is built
        // by Boot instead.
        Host.RegisterScene("MainMenu", MainMenu);
        Host.RegisterScene("GameMenu", GameMenu);
    }

    /// <summary>The first scene: Main and its persistant object with the shared pieces.</summary>
    public static void Boot()
    {
        // Main is added last, so every object it is wired to (persistant, bg, bgAnim, routines)
        // already exists when Wire sets its fields.
        Host.Build(() =>
        {
            var persistant = new GameObject("Persistant");
            var routines = persistant.AddComponent<Routines>();
            persistant.AddComponent<SocketIOClient>();
            persistant.AddComponent<CardFunctions>();
            persistant.AddComponent<MarketFunctions>();
            persistant.AddComponent<TransferStars>();
            // "MainCamera" is the tag Camera.main looks up, and UTools.getMousePos goes through
            // Camera.main.
            Obj("Main Camera", persistant.transform).AddComponent<Camera>().gameObject.tag = "MainCamera";
            var bg = Obj("Background", persistant.transform);
            var bgAnim = bg.AddComponent<Animator>();
            modal = BuildModal(persistant.transform);
            var debug = Obj("DebugPanel", persistant.transform);
            Wire(debug.AddComponent<DebugPanel>(), "panel", Obj("Panel", debug.transform), "textBox", Add<Text>("Text", debug.transform));
            Wire(Add<Main>("Main"), "persistant", persistant, "BG", bg, "bgAnim", bgAnim, "routines", routines);
        });
    }

    /// <summary>
    /// The returned component is what LoginMenu, RegisterMenu and ResetController get in their
    /// "spinner" field. The RectTransform is added onto the object before the Spinner component.
    /// </summary>
    public static Spinner Spinner(Component parent)
    {
        var go = Obj("Spinner", parent);
        go.AddComponent<RectTransform>();
        return go.AddComponent<Spinner>();
    }

    /// <summary>
    /// The text sits on a child named "text". BuildModal reads it back with GetComponentInChildren
    /// for option1Text and option2Text.
    /// </summary>
    static Button ButtonWithText(string name, Component parent)
    {
        var button = Add<Button>(name, parent);
        Add<TextMeshProUGUI>("text", button);
        return button;
    }

    /// <summary>
    /// The pieces (the prompt with its buttons, the menu, the key output and the blockchain
    /// process) are built first, then the Modal is wired to all of them. ModalMenu needs the Modal
    /// back, so it can only be wired once the Modal exists.
    /// </summary>
    static Modal BuildModal(Transform parent)
    {
        var go = Obj("Modal", parent);
        var prompt = Obj("Prompt", go.transform);
        var option1 = ButtonWithText("Option1", prompt.transform);
        var option2 = ButtonWithText("Option2", prompt.transform);
        var menu = Obj("Menu", go.transform);
        var modalMenu = menu.AddComponent<ModalMenu>();

        // Each call to ClipboardPrefab makes a new prefab, so this key output gets its own.
        var keyGo = Obj("KeyOutput", go.transform);
        var keyOutput = Wire(keyGo.AddComponent<KeyOutputManager>(),
            "privateKey", Add<TMP_InputField>("PrivateKey", keyGo.transform),
            "publicKey", Add<TMP_InputField>("PublicKey", keyGo.transform),
            "authentication", Obj("Authentication", keyGo.transform),
            "password", Add<TMP_InputField>("Password", keyGo.transform),
            "placeholder", Add<TextMeshProUGUI>("Placeholder", keyGo.transform),
            "clipboardPrefab", ClipboardPrefab(),
            "keyoutContainer", Obj("KeyoutContainer", keyGo.transform));

        var processGo = Obj("BlockchainProcess", go.transform);
        var process = Wire(processGo.AddComponent<BlockchainProcess>(),
            "blocks", Add<Image>("Blocks", processGo.transform), "message", Add<TextMeshProUGUI>("Message", processGo.transform));

        // The "okay" button is created here under Prompt, beside Option1 and Option2. The Canvas
        // goes on the modal's own object.
        var modal = Wire(go.AddComponent<Modal>(),
            "Prompt", prompt, "Menu", menu, "KeyOutput", keyOutput,
            "Header", Add<TextMeshProUGUI>("Header", prompt.transform),
            "Message", Add<TextMeshProUGUI>("Message", prompt.transform),
            "optionButton1", option1, "optionButton2", option2,
            "option1Text", option1.GetComponentInChildren<TextMeshProUGUI>(),
            "option2Text", option2.GetComponentInChildren<TextMeshProUGUI>(),
            "blockchainProcess", process,
            "xOut", Add<Button>("XOut", go.transform),
            "okay", ButtonWithText("Okay", prompt.transform),
            "panel", Obj("Panel", go.transform),
            "canvas", go.AddComponent<Canvas>());
        // ModalMenu was added before the Modal existed, so its modalWindow can only be set now.
        Wire(modalMenu, "modalWindow", modal);
        return modal;
    }

    public static GameObject ClipboardPrefab()
    {
        // The prefab gets a SpriteRenderer and a ClipboardNotify on top of what Host.Prefab gives
        // it.
        var prefab = Host.Prefab("Clipboard");
        prefab.AddComponent<SpriteRenderer>();
        prefab.AddComponent<ClipboardNotify>();
        return prefab;
    }

    /// <summary>
    /// The controller comes first, so each form can be wired to it. The sub menus are then added
    /// onto the form objects, and the controller itself is wired last, once all four sub menus
    /// exist.
    /// </summary>
    static void MainMenu()
    {
        var root = Obj("MainMenu");
        var controllerGo = Obj("MainMenuController", root.transform);
        mainMenu = controllerGo.AddComponent<MainMenuController>();

        // The forms come first so their spinners wake before the sub menus hide them.
        var loginGo = Obj("Login", root.transform);
        login = Wire(loginGo.AddComponent<LoginMenu>(),
            "mainMenuController", mainMenu,
            "validationMessage", Add<TextMeshProUGUI>("Validation", loginGo.transform),
            "username", Add<TMP_InputField>("Username", loginGo.transform),
            "email", Add<TMP_InputField>("Email", loginGo.transform),
            "password", Add<TMP_InputField>("Password", loginGo.transform),
            "loginButton", Add<Button>("LoginButton", loginGo.transform),
            "spinner", Spinner(loginGo.transform),
            "resetButton", Add<Button>("ResetButton", loginGo.transform));
        var mainGo = Obj("Main", root.transform);
        // The main sub menu still gets a Back button, but usesBackButton is set to false.
        mainSub = Wire(mainGo.AddComponent<SubMenu>(), "BackIcon", Add<Button>("Back", mainGo.transform), "usesBackButton", false);

        var registerGo = Obj("Register", root.transform);
        // The register form is wired to mainSub as well as the controller, so mainSub has to be
        // built before this line.
        register = Wire(registerGo.AddComponent<RegisterMenu>(),
            "mainMenuController", mainMenu, "mainMenu", mainSub,
            "validationMessage", Add<TextMeshProUGUI>("Validation", registerGo.transform),
            "username", Add<TMP_InputField>("Username", registerGo.transform),
            "email", Add<TMP_InputField>("Email", registerGo.transform),
            "password", Add<TMP_InputField>("Password", registerGo.transform),
            "passwordRepeat", Add<TMP_InputField>("PasswordRepeat", registerGo.transform),
            "registerButton", Add<Button>("RegisterButton", registerGo.transform),
            "spinner", Spinner(registerGo.transform));

        var cryptoGo = Obj("CryptoRegistration", root.transform);
        crypto = Wire(cryptoGo.AddComponent<CryptoRegistrationController>(),
            "mainMenuController", mainMenu,
            "privateKey", Add<TMP_InputField>("PrivateKey", cryptoGo.transform),
            "submit", Add<Button>("Submit", cryptoGo.transform),
            "explanation", Add<TextMeshProUGUI>("Explanation", cryptoGo.transform),
            "validationMessage", Add<TextMeshProUGUI>("Validation", cryptoGo.transform));

        var resetGo = Obj("Reset", root.transform);
        // Unlike the other forms, the reset form gets no mainMenuController, and no SubMenu is
        // added to its object.
        reset = Wire(resetGo.AddComponent<ResetController>(),
            "submit", Add<Button>("Submit", resetGo.transform),
            "verifyCode", Add<TMP_InputField>("Code", resetGo.transform),
            "newPassword", Add<TMP_InputField>("NewPassword", resetGo.transform),
            "passwordRepeat", Add<TMP_InputField>("PasswordRepeat", resetGo.transform),
            "validationMessage", Add<TextMeshProUGUI>("Validation", resetGo.transform),
            "spinner", Spinner(resetGo.transform));

        // Each SubMenu shares its GameObject with the form built above. That is why Program can
        // show loginSub and then type into login's inputs.
        loginSub = Wire(loginGo.AddComponent<SubMenu>(), "BackIcon", Add<Button>("Back", loginGo.transform));
        registerSub = Wire(registerGo.AddComponent<SubMenu>(), "BackIcon", Add<Button>("Back", registerGo.transform));
        cryptoSub = Wire(cryptoGo.AddComponent<SubMenu>(), "BackIcon", Add<Button>("Back", cryptoGo.transform));

        // The field names are passed exactly as the controller declares them, including
        // "LogRegWithCrytpo". The Login, Register and Crypto buttons are direct children of the
        // scene root.
        Wire(mainMenu,
            "MainMenu", root, "LogRegWindow", Obj("LogRegWindow", root.transform), "Logo", Obj("Logo", root.transform),
            "Main", mainSub, "LoginMenu", loginSub, "RegisterMenu", registerSub, "CryptoRegMenu", cryptoSub,
            "Login", Add<Button>("LoginButton", root.transform), "Register", Add<Button>("RegisterButton", root.transform),
            "LogRegWithCrytpo", Add<Button>("CryptoButton", root.transform),
            "version", Add<TextMeshProUGUI>("Version", root.transform));
    }

    /// <summary>
    /// addFirst runs on the new object before the Menu component is added, so whatever it adds
    /// (ActiveMatchController for the active matches menu) comes first. The Back, MenuButton and
    /// Title children are created after it.
    /// </summary>
    static Menu Menu(string name, Component parent, Action<GameObject> addFirst = null)
    {
        var go = Obj(name, parent);
        addFirst?.Invoke(go);
        return Wire(go.AddComponent<Menu>(), "BackButton", Add<Button>("Back", go.transform), "MenuButton", Add<Button>("MenuButton", go.transform),
            "title", Add<TextMeshProUGUI>("Title", go.transform));
    }

    /// <summary>
    /// Each text child is named after the MatchListing field it fills, for example a child
    /// "matchName" for the field matchName.
    /// </summary>
    public static GameObject MatchListingPrefab()
    {
        var prefab = Host.Prefab("MatchListing");
        var listing = prefab.AddComponent<MatchListing>();
        foreach (var field in new[] { "matchName", "startDate", "matchType", "rounds", "roundLength", "opponentName" })
            Host.Set(listing, field, Add<TextMeshProUGUI>(field, prefab.transform));
        return prefab;
    }

    /// <summary>
    /// Four menus are built under the GameMenu root, then the controller is wired to them.
    /// matchDetailsMenu is kept only in a local variable, since no static field holds it.
    /// </summary>
    static void GameMenu()
    {
        var root = Obj("GameMenu");
        gameModeMenu = Menu("GameMode", root.transform);
        activeMatchesMenu = Menu("ActiveMatches", root.transform, go =>
        {
            // ScrollContent gets a RectTransform and is handed to ActiveMatchController together
            // with a new listing prefab.
            var content = Obj("ScrollContent", go.transform);
            content.AddComponent<RectTransform>();
            activeMatches = Wire(go.AddComponent<ActiveMatchController>(),
                "ListingPrefab", MatchListingPrefab(), "ScrollContent", content,
                "noMatchesMessage", Add<TextMeshProUGUI>("NoMatches", go.transform));
        });
        var matchDetailsMenu = Menu("MatchDetails", root.transform);
        matchSelectMenu = Menu("MatchSelect", root.transform);
        gameMenu = Wire(Add<GameMenuController>("GameMenuController", root.transform),
            "GameMode", gameModeMenu, "ActiveMatchesMenu", activeMatchesMenu, "MatchDetails", matchDetailsMenu, "MatchSelect", matchSelectMenu);
    }
}
