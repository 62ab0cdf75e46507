/*
 * Validates the login form, posts the credentials and stores the returned session token. The login
 * button and spinner swap while a request is in flight, and every failure path restores the
 * button. A separate reset path asks the player to confirm, then requests a password reset code
 * for the typed email and records it as Static.email for the reset form.
 */
using UnityEngine;
using TMPro;
using System.Collections;
using UnityEngine.UI;
using Roshambo.Networking;
using UnityEngine.Networking;
using System.Collections.Generic;

public class LoginMenu : MonoBehaviour
{
    [SerializeField]
    private MainMenuController mainMenuController;
    [SerializeField]
    private TextMeshProUGUI validationMessage;
    [SerializeField]
    private TMP_InputField username, email, password;
    [SerializeField]
    private Button loginButton; //Normal state with wallet connect
    [SerializeField]
    private Spinner spinner;
    [SerializeField]
    private float SuccessMsgTime = 2f;
    [SerializeField]
    private Button resetButton; //shown when email exsits and password is empty

    private void Start()
    {
        // A remembered email is filled in. Without one, the reset button starts hidden until
        // InputTextChange shows it.
        if (!string.IsNullOrEmpty(Static.email))
        {
            email.text = Static.email;
        } else
        {
            resetButton.gameObject.SetActive(false);
        }
    }

    public void LoginPressed()
    {
        //Ready to send to login table
        if (email.text.Length > 3)
        {
            if (UTools.IsValidEmail(email.text))
            {
                if (password.text.Length >= RSBE.PASSWORD_MIN_LENGTH)
                {
                    ShowValidationMessage("");
                    SubmitLogin();
                    return;
                }
                else
                    ShowValidationMessage(Lang.Say("password_length_error"));
            }
            else
                ShowValidationMessage(Lang.Say("email_invalid"));
        }
        else
            ShowValidationMessage(Lang.Say("username_length_error"));
    }

    private void SubmitLogin()
    {
        loginButton.gameObject.SetActive(false);
        spinner.Spin();
        StartCoroutine(RequestLogin());
    }

    private IEnumerator RequestLogin()
    {
        // The email is lowercased and the password is hashed before sending, and the same
        // lowercased email is stored on success.
        Dictionary<string, string> data = new Dictionary<string, string>()
        {
            { "email", email.text.ToLower() },
            { "password", Hasher.Hash(password.text) },
        };

        UnityWebRequest req = UnityWebRequest.Post(API.SIGNIN, new JSONObject(data));
        yield return req.SendWebRequest();

        if (req.isHttpError || req.isNetworkError)
        {
            // Error
            Debug.LogError("Web request failed at Signin, Response Code: " + req.responseCode);
            ShowValidationMessage(Lang.Say("login_failed"));
            spinner.Stop();
            loginButton.gameObject.SetActive(true);
        }
        else
        {
            // Only 201 counts as success. Any other non-error status falls through to the catchall
            // message.
            if (req.responseCode == 201)
            {
                //User signed in successfully
                Static.sessionToken = req.downloadHandler.text;
                Static.email = data["email"];
                Debug.Log("Login good - response: " + Static.sessionToken);
                ShowValidationMessage(Lang.Say("login_success"));
                spinner.Stop();
                // The button stays hidden after success, because ConfirmSessionToken carries the
                // flow on.
                ServerManager.ConfirmSessionToken();
            }
            else
            {
                // Error
                ShowValidationMessage(Lang.Say("catchall_error"));
                Debug.Log("Response " + req.responseCode);
                spinner.Stop();
                loginButton.gameObject.SetActive(true);
            }
        }
        
        yield return null;
    }
    #region UI 
    public void resetForm()
    {
        username.text = "";
        email.text = "";
        password.text = "";
        spinner.Stop();
        loginButton.gameObject.SetActive(true);
        ShowValidationMessage("");
    }
        public void ShowValidationMessage(string msg)
    {
        validationMessage.text = msg;
    }

    public void ShowResetButton(bool showing)
    {
        resetButton.gameObject.SetActive(showing);
    }

    public void InputTextChange()
    {
        // The reset button appears only while the email is filled and the password is empty.
        ShowResetButton(password.text == "" && email.text != "");
    }
    #endregion
    public void ResetPressed()
    {
        if (UTools.IsValidEmail(email.text))
        {
            StartCoroutine(ConfirmReset());
        } else
        {
            
            ShowValidationMessage(Lang.Say("email_invalid"));
        }
    }

    public IEnumerator ConfirmReset()
    {
        Option confirmation = new Option(Lang.Say("Cancel"), Lang.Say("Reset"));

        Static.modal.ShowOption(Lang.Say("reset_header"), Lang.Say("reset_message") + email.text ,confirmation);
        // A choice of 0 means the modal is still open, so it is polled once per frame; 1 is Cancel
        // and 2 is Reset.
        while (confirmation.choice == 0) { yield return null; }

        if (confirmation.choice == 1)
        {
            yield break;
        } else if (confirmation.choice == 2)
        {
            // The reset form sends the code for this email, so it becomes the known email.
            Static.email = email.text.ToLower();
            // The request uses the email as typed, while Static.email holds its lowercased form.
            StartCoroutine(ServerManager.PasswordForgotRequest(email.text, () =>
            {
                Static.modal.ShowMessage(Lang.Say("reset_header"), Lang.Say("reset_confirmation"));
            }));
        }
    }

}
