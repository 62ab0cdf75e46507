/*
 * Validates the registration form, makes sure a wallet exists, creates the account, then signs in
 * with the same credentials. Wallet creation runs on a background thread that a coroutine polls
 * each frame. If the form is abandoned, the thread is aborted and a fresh one is made, because a
 * Thread cannot be started twice. A successful sign-up saves the user data locally. A sign-in
 * failure after that resets the form and returns to the main submenu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.Networking;
using System.Collections.Generic;
using SimpleJSON;
using System.Threading;
using Roshambo.Networking;
using Roshambo.Blockchain;

public class RegisterMenu : MonoBehaviour
{
    [SerializeField]
    private MainMenuController mainMenuController;
    [SerializeField]
    private SubMenu mainMenu;
    [SerializeField]
    private TextMeshProUGUI validationMessage;
    [SerializeField]
    private TMP_InputField username, email, password, passwordRepeat;
    [SerializeField]
    private Button registerButton;
    [SerializeField]
    private Spinner spinner;
    [SerializeField]
    private float regisrtationSuccessMessageTime = 2f;
    private Thread walletCreation;

    void Start()
    {
        // The thread is created here but started only when a registration is submitted.
        walletCreation = new Thread(new ThreadStart(createWallet));
    }

    public void BackButtonPressed()
    {
        // A running creation is aborted, so leaving the form never leaves a wallet being built in
        // the background.
        if (walletCreation.IsAlive)
        { 
            Debug.Log("Abort wallet creation");
            resetWalletCreation();
        }
            
        resetForm();
        mainMenuController.ShowMenu(mainMenu);
    }

    private void resetForm()
    {
        username.text = "";
        email.text = "";
        password.text = "";
        passwordRepeat.text = "";
        spinner.Stop();
        registerButton.gameObject.SetActive(true);
        ShowValidationMessage("");
    }

    public void Register()
    {
        // Checks run in order (username at least 3 characters, non-empty email, email format,
        // password length, matching repeat), and only the first failure is shown.
        if (username.text.Length >= 3)
        {
            if (email.text.Length > 0)
            {
                if (UTools.IsValidEmail(email.text))
                {

                    if (password.text.Length >= RSBE.PASSWORD_MIN_LENGTH)
                    {

                        if (password.text == passwordRepeat.text)
                        {
                            ShowValidationMessage("");
                            SubmitRegistration();
                            return;
                        }
                        else
                            ShowValidationMessage(Lang.Say("password_mismatch"));
                    }
                    else
                        ShowValidationMessage(Lang.Say("password_length_error"));
                }
                else
                    ShowValidationMessage(Lang.Say("email_invalid"));
            }
            else
                ShowValidationMessage(Lang.Say("email_empty"));
        }
        else
            ShowValidationMessage(Lang.Say("username_length_error"));
    }

    private void SubmitRegistration()
    {
        registerButton.gameObject.SetActive(false);
        spinner.Spin();
        StartCoroutine(WaitForWalletAndRegister());
    }

    #region wallet management coroutines
    

    private void createWallet()
    {
        try
        {
            WalletManager.CreateAccount(password.text);
        }
        catch (System.Threading.ThreadAbortException) //this is the only one that will work
        {
            Static.walletAddress = null;
            Static.privateKey = null;
        }
        Debug.Log("Wallet Creation addr: " + Static.walletAddress);
        
    }

    public void resetWalletCreation()
    {
        // A new Thread is needed after Abort, because a Thread object can be started only once.
        walletCreation.Abort();
        walletCreation = new Thread(new ThreadStart(createWallet));
    }

    private IEnumerator WaitForWalletAndRegister()
    {
        if (walletCreation.IsAlive)
            resetWalletCreation();
        // A wallet is created only when there is no address (empty, or null after an aborted
        // creation), otherwise the existing address is reused; the loop polls once per frame.
        if (string.IsNullOrEmpty(Static.walletAddress))
        {
            walletCreation.Start();
            ShowValidationMessage(Lang.Say("creating_wallet"));
            while (walletCreation.IsAlive) yield return null;
        }
        
        // This message appears both after a new wallet is made and when an existing address is
        // reused.
        ShowValidationMessage(Lang.Say("reg_new_wallet_success"));
        // The username and email are lowercased and the password hashed. The same dictionary is
        // later posted to sign-in.
        Dictionary<string, string> data = new Dictionary<string, string>()
        {
            { "username", username.text.ToLower() },
            { "email", email.text.ToLower() },
            { "publickey", Static.walletAddress },
            { "password", Hasher.Hash(password.text) },
        };
        
        UnityWebRequest req = UnityWebRequest.Post(API.CREATE_USER, new JSONObject(data));
        yield return req.SendWebRequest();
        // The body is parsed before the status is checked, so the log shows the server message on
        // failures too.
        JSONNode response = JSON.Parse(req.downloadHandler.text);
        Debug.Log("CreateUser response: " + req.responseCode + " : " + response["message"]);
        if (req.isHttpError || req.isNetworkError)
        {
            // Error
            Debug.LogError("Web request failed at Registration");
            ShowValidationMessage(Lang.Say("reg_failed_network"));
            spinner.Stop();
            registerButton.gameObject.SetActive(true);
        }
        else if (req.responseCode == 201)
        {
            Debug.Log("Response: " + response["message"]);
            // 201 alone is not enough: the body message must match exactly, a status of 400 in
            // the body shows the server's own message, and any other body fails as a catchall.
            if (response["message"] == "Signup Successful") 
            {
                ShowValidationMessage(Lang.Say("reg_new_wallet_success"));
                Static.username = data["username"];
                Static.email = data["email"];
                // The account exists at this point, so the user data is saved before sign-in is
                // tried.
                Storage.SaveUserKeyData();
                StartCoroutine(Login(data));
            }
            else if (response["status"] == 400)
            {
                // Shows the nested message text that the server returned in the body.
                ShowValidationMessage(response["response"]["message"]);
                spinner.Stop();
                registerButton.gameObject.SetActive(true);
            }
            else
            {
                ShowValidationMessage(Lang.Say("reg_failed"));
                spinner.Stop();
                registerButton.gameObject.SetActive(true);
            }
        }
            
        else
        {
            // Catchall
            ShowValidationMessage(Lang.Say("reg_failed"));
            spinner.Stop();
            registerButton.gameObject.SetActive(true);
        }
    }

    private IEnumerator Login(Dictionary<string, string> data)
    {
        // Posts the whole registration dictionary, including username and public key, to the
        // sign-in endpoint.
        UnityWebRequest req = UnityWebRequest.Post(API.SIGNIN, new JSONObject(data));
        yield return req.SendWebRequest();
        JSONNode response = JSON.Parse(req.downloadHandler.text);


        if (req.isHttpError || req.isNetworkError)
        {
            // Error
            Debug.LogError("Web request failed at Signin");
            ShowValidationMessage(Lang.Say("login_failed"));
            spinner.Stop();
            LoginIssueAfterRegistration();
        }
        else
        {
            if (req.responseCode == 201)
            {
                //User signed in successfully
                Static.sessionToken = req.downloadHandler.text;
                Static.email = data["email"];
                ShowValidationMessage(Lang.Say("login_success"));
                spinner.Stop();
                ServerManager.ConfirmSessionToken();
                // The success message stays on screen for regisrtationSuccessMessageTime seconds,
                // 2 by default, before the game menu loads.
                yield return new WaitForSeconds(regisrtationSuccessMessageTime);
                SceneManager.LoadScene("GameMenu");
            }
            else
            {
                // Error
                ShowValidationMessage(Lang.Say("catchall_error"));
                Debug.Log("Response " + req.responseCode);
                spinner.Stop();
                LoginIssueAfterRegistration();
            }
        }

        yield return null;
    }

    void LoginIssueAfterRegistration()
    {
        // The account was already created, so this only clears the form and returns to the main
        // submenu for a later login.
        BackButtonPressed();
    }
    #endregion

    #region UI
    public void ShowValidationMessage(string msg)
    {
        validationMessage.text = msg;
    }
    #endregion

}
