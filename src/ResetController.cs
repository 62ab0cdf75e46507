using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.Networking;
using UnityEngine.UI;
using SimpleJSON;
using Roshambo.Networking;

/// <summary>
/// Holds the fields of the password reset form.
/// </summary>
public class ResetController : MonoBehaviour
{
    [SerializeField]
    private Button submit;
    [SerializeField]
    private TMP_InputField verifyCode, newPassword, passwordRepeat;
    [SerializeField]
    private TextMeshProUGUI validationMessage;
    [SerializeField]
    private Spinner spinner;

    /// <summary>
    /// Checks the new password as the other forms do (minimum length, matching repeat), then sends
    /// the code and the hashed password for the email that the code was requested for.
    /// </summary>
    public void submitPressed()
    {
        if (newPassword.text.Length < RSBE.PASSWORD_MIN_LENGTH)
        {
            ShowValidationMessage(Lang.Say("password_length_error"));
        }
        else if (newPassword.text != passwordRepeat.text)
        {
            ShowValidationMessage(Lang.Say("password_mismatch"));
        }
        else
        {
            ShowValidationMessage("");
            submit.gameObject.SetActive(false);
            spinner.Spin();
            StartCoroutine(ServerManager.PasswordResetConfirmation(Static.email, verifyCode.text, Hasher.Hash(newPassword.text), () =>
            {
                spinner.Stop();
                submit.gameObject.SetActive(true);
                ShowValidationMessage(Lang.Say("password_reset_sent"));
            }));
        }
    }

    public void ShowValidationMessage(string msg)
    {
        validationMessage.text = msg;
    }

}
