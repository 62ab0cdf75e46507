/*
 * A single modal window that Start registers as Static.modal and then hides. It offers a message
 * with a confirm button, a two-option prompt, a menu, the key output window and a blockchain
 * progress view. Each Show method turns on only its own parts. Close hides every part, including
 * an open key window, before deactivating the object. ShowOption stores the caller's Option, and
 * ChooseOption writes the picked number into its choice field.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
public class Modal : MonoBehaviour {
    [SerializeField] private GameObject Prompt;
    [SerializeField] private GameObject Menu;
    [SerializeField] private KeyOutputManager KeyOutput;
    [SerializeField] private TextMeshProUGUI Header;
    [SerializeField] private TextMeshProUGUI Message;
    [SerializeField] private Button optionButton1;
    [SerializeField] private Button optionButton2;
    [SerializeField] private TextMeshProUGUI option1Text;
    [SerializeField] private TextMeshProUGUI option2Text;
    [SerializeField] private BlockchainProcess blockchainProcess;

    [SerializeField] private Button xOut;
    [SerializeField] private Button okay;
    [SerializeField] private GameObject panel;
    [SerializeField] private Canvas canvas;
    
    public bool open = false; 

    public Option option = new Option("", "");

    // Start is called before the first frame update
    void Start() {
        Static.modal = this;
        Close();
    }

    private void RevealPrompt() {
        canvas.worldCamera = Camera.current;
        Prompt.SetActive(true);
        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// Hide leaves xOut as it is; each Show method that opens a view sets xOut itself.
    /// </summary>
    private void Hide() {
        optionButton1.gameObject.SetActive(false);
        optionButton2.gameObject.SetActive(false);
        okay.gameObject.SetActive(false);
        Prompt.SetActive(false);
        Menu.SetActive(false);
        blockchainProcess.gameObject.SetActive(false);
        if(KeyOutput.isOpen) {
            KeyOutput.CloseWindow();
        }
        this.gameObject.SetActive(false);
    }

    public void ShowOption(string header, string message, Option option) {
        this.option = option;
        xOut.gameObject.SetActive(false);
        this.Header.text = header;
        this.Message.text = message;
        this.optionButton1.gameObject.SetActive(true);
        this.optionButton2.gameObject.SetActive(true);
        this.option1Text.text = option.option1;
        this.option2Text.text = option.option2;
        RevealPrompt();
    }

    public void ShowMenu(){
        xOut.gameObject.SetActive(true);
        this.gameObject.SetActive(true);
        Menu.SetActive(true);
    }

    public void ChooseOption(int num) {
        option.choice = num;
    }

    public void ShowMessage(string header, string message, string response) {
        // Only ShowMessage and ShowBlockchainProcess set open to true; ShowOption and ShowMenu
        // leave it unchanged.
        open = true;
        xOut.gameObject.SetActive(true);
        okay.gameObject.SetActive(true);
        // Looks up a child named "text" under the okay button on every call, so renaming that
        // child breaks this line.
        okay.transform.Find("text").gameObject.GetComponent<TextMeshProUGUI>().text = response;
        this.Header.text = header;
        this.Message.text = message;
        RevealPrompt();
    }

    public void ShowMessage(string header, string message) {
        ShowMessage(header, message, Lang.Say("OK"));
    }

    public void ShowKeyOutput() {
        KeyOutput.ShowWindow();
    }

    public void OpenKeyOutput() {
        // Opens an empty-bodied message titled with the localized crypto_wallet text, then the key
        // window over it; closing the modal also closes the key window through Hide.
        ShowMessage(Lang.Say("crypto_wallet"), "");
        ShowKeyOutput();
    }

    public void ShowBlockchainProcess(string message) {
        open = true;
        // With the close button hidden, the view stays up until EndBlockchainProcess stops the
        // process and closes the whole modal.
        xOut.gameObject.SetActive(false);
        this.gameObject.SetActive(true);
        blockchainProcess.gameObject.SetActive(true);
        blockchainProcess.StartProcess(message);
    }

    public void EndBlockchainProcess() {
        blockchainProcess.EndProcess();
        Close();
    }

    public void SetBlockchainProcessMessage(string message) {
        blockchainProcess.SetMessage(message);
    }

    public void Close() {
        open = false;
        Hide();
    }
}
