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

    public void submitPressed()
    {
        Debug.LogWarning("Submit Reset Confirmation (Not Implemented)");
    }

    
}
