/*
 * A window that shows the stored private key and wallet address only after the player types their
 * password again. RevealPressed checks the length, and Authenticate posts the email and hashed
 * password to the sign-in endpoint. A 201 response swaps the password view for the read-only key
 * fields; any other result clears the field and shows a failure hint. CloseWindow wipes all three
 * fields, and Awake calls it so the window starts hidden and empty.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using TMPro;
using System.Collections.Generic;

using System.Collections;

public class KeyOutputManager : MonoBehaviour {
    [SerializeField] private TMP_InputField privateKey, publicKey;
    [SerializeField] private GameObject authentication;
    [SerializeField] private TMP_InputField password;
    [SerializeField] private TextMeshProUGUI placeholder;
    [SerializeField] private GameObject clipboardPrefab;
    [SerializeField] private Canvas canvas;
    [SerializeField] private GameObject keyoutContainer;
    public bool isOpen = false;
    public void ShowWindow() {
        isOpen = true;
        this.gameObject.SetActive(true);
        authentication.SetActive(true);
        setHint();
        keyoutContainer.SetActive(false);
    }

    public void CloseWindow() {
        privateKey.text = "";
        publicKey.text = "";
        password.text = "";
        isOpen = false;
        this.gameObject.SetActive(false);
    }

    private void Awake() {
        CloseWindow();
    }

    public void setHint() {
        placeholder.text = "PASSWORD FOR " + Static.username;
    }

    public void ShowKeys() {
        keyoutContainer.SetActive(true);
        authentication.SetActive(false);
        privateKey.text = Static.privateKey;
        publicKey.text = Static.walletAddress;

        privateKey.readOnly = true;
        publicKey.readOnly = true;
    }
    
    public void RevealPressed() {
        // Shorter input never reaches the server; the field is cleared and the hint shows the
        // localized length error.
        if (password.text.Length >= RSBE.PASSWORD_MIN_LENGTH) {
            StartCoroutine(Authenticate(password.text));
        }
        else {
            password.text = "";
            placeholder.text = Lang.Say("password_length_error");
        }
        
    }

    IEnumerator Authenticate(string _password) {
        Dictionary<string, string> signin = new Dictionary<string, string>();
        signin["email"] = Static.email;
        signin["password"] = Hasher.Hash(_password);
        var req = UnityWebRequest.Post(API.SIGNIN, new JSONObject(signin));
        // The field is cleared as soon as the request is built, so the typed password does not
        // stay on screen while the request is waiting.
        password.text = "";
        placeholder.text = "Please Wait...";
        
        yield return req.SendWebRequest();

        if (req.isHttpError || req.isNetworkError) {
            password.text = "";
            placeholder.text = Lang.Say("password_fail") + Static.username;
            Debug.LogError("Web request failed at Signin");
        }
        else if (req.responseCode == 201) {
            this.ShowKeys(); 
        }
        else {
            password.text = "";
            placeholder.text = Lang.Say("password_fail") + Static.username;
            Debug.Log("Response " + req.responseCode);
        }
        yield return null;
    }

    public void ClickField(TMP_InputField field) {
        UTools.Clipboard = field.text;
        Instantiate(clipboardPrefab, field.transform);
    }
}
