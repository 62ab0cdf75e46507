/*
 * Fills the profile screen from the Static player data, then updates the balance and star count
 * when their server requests call back. Other buttons copy the wallet address, open the key view
 * or run transfer and signing tests.
 */
using Roshambo.Networking;
using Roshambo.Blockchain;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;


public class Profile : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI username, email, stars;
    [SerializeField]
    private TMP_InputField pubAddress;
    [SerializeField]
    private GameObject clipboardPrefab;

    [SerializeField]
    private TextMeshProUGUI balance;

    // Start is called before the first frame update
    void Start()
    {
        username.text = Static.username;
        email.text = Static.email;
        pubAddress.text = Static.walletAddress;
        // The placeholder stays until getAccountBalance calls back with the balance.
        balance.text = "Please wait...";
        getWalletBalance();
        // Stars are shown only after the cards-and-stars refresh completes, not from the value
        // held at load.
        StartCoroutine(ServerManager.CardsAndStars(() => {
            stars.text = Static.playerData.stars.ToString();
        }));
    }

    private void getWalletBalance()
    {
        StartCoroutine(WalletManager.getAccountBalance(Static.walletAddress, (decimal bal) => {
            balance.text = bal.ToString();
        }));
    }

    public void BackButton()
    {
        SceneManager.LoadScene("GameMenu");
    }
    public void MenuButton()
    {
        Static.modal.ShowMenu();
    }

    public void ViewKeys()
    {
        Static.modal.OpenKeyOutput();
    }

    public void ClickOnPublicKey()
    {
        // Copies the field's current text and spawns the fading notification at the world origin.
        UTools.Clipboard = pubAddress.text;
        Debug.Log("Copied pubkey");
        Instantiate(clipboardPrefab, new Vector3(0, 0, 0), Quaternion.identity);
    }

    public void TestTransfer()
    {
        TransferResult result = new TransferResult();
        // Starts a transfer of 1 star through the shared TransferStars instance.
        StartCoroutine(TransferStars.Instance.StarTransaction(result, 1));
    }

    public async void TestSigning()
    {
        await OfflineSigning.Transaction();
    }

}
