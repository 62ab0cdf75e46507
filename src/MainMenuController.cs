/*
 * Runs the start screen's submenus and the registration entry flow. ShowMenu tracks the current
 * and previous submenu and swaps their visibility. OpenRegistration picks a path: when user data
 * is stored, it runs a two-step replace confirmation that shows the wallet keys before clearing
 * them; otherwise it opens crypto registration for an existing wallet, or asks which kind of
 * wallet to use.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using Roshambo.Networking;
using Roshambo.Blockchain;

public class MainMenuController : MonoBehaviour
{
    [SerializeField]
    private GameObject MainMenu, LogRegWindow, Logo;
    [SerializeField]
    private GameMenuController GameMenu;
    [SerializeField]
    private SubMenu Main, LoginMenu, RegisterMenu, CryptoRegMenu;
    [SerializeField]
    private Button Login, Register, LogRegWithCrytpo;
    [SerializeField]
    private TextMeshProUGUI version;
    
    private SubMenu currentMenu, previousMenu;

    private void Start()
    {
        currentMenu = Main;
        Main.Display(true);
        // For example, version numbers 1, 2 and 3 give "Example Studio - Version 1.2.3".
        version.text = "Example Studio - Version " + string.Format("{0}.{1}.{2}", 
            Static.MajorVersion, Static.MinorVersion, Static.Revision);


    }

    IEnumerator blockTest()
    {
        Static.modal.ShowBlockchainProcess("Testing");
        yield return new WaitForSeconds(3f);
        Static.modal.EndBlockchainProcess();
    }

    internal void ShowRegistrationMenu()
    {
        ShowMenu(RegisterMenu);
    }

    public void ShowMenu(SubMenu menu)
    {
        // Calling this with the current menu hides it and then shows it again, so it stays
        // visible.
        previousMenu = currentMenu;
        currentMenu = menu;
        previousMenu.Display(false);
        menu.Display(true);
    }

    public void HideMenu(SubMenu menu) { menu.Display(false); }

    public void showLogReg(bool display)
    {
        Logo.SetActive(display);
        LogRegWindow.SetActive(display);
    }

    public void OpenRegistration(bool existingWallet)
    {
        //check if exisiting user
        if (Storage.UserDataExists())
        {
            StartCoroutine(askToReplaceUser(existingWallet));
        }
        else if (existingWallet)
        {
            ShowMenu(CryptoRegMenu);
        }
        else
        {
            StartCoroutine(askForWalletAndOpenReg());
        }
    }

    IEnumerator askForWalletAndOpenReg()
    {
        Option opt = new Option(Lang.Say("EXISTING"), Lang.Say("CREATE NEW"));
        Static.modal.ShowOption(Lang.Say("REGISTRATION"), Lang.Say("new_or_existing_wallet"), opt);
        while (opt.choice == 0)
            yield return null;
        // Choice 2 is the second option, CREATE NEW, which opens plain registration. EXISTING goes
        // to crypto registration.
        if (opt.choice == 2)
            ShowRegistrationMenu();
        else
        {
            ShowMenu(CryptoRegMenu);
        }
            
    }

    IEnumerator askToReplaceUser(bool existingWallet)
    {
        Option replaceUser = new Option("NO", "YES");

        Static.modal.ShowOption("Existing User: " + Static.username,
            "There is already a registered user on this device. " +
            "Would you like to replace, " + Static.username + "?\n" +
            "(You will be given a chance to record the wallet keys before replacing the account)", replaceUser);
        while (replaceUser.choice == 0)
            yield return null;
        // Anything other than YES ends the flow and leaves the stored user untouched.
        if (replaceUser.choice != 2)
            yield break;

        Option areYouSure = new Option("Cancel", "Delete From Device");
        Static.modal.ShowOption("Keys Will Be Replaced", "", areYouSure);
        // The keys are shown under the second question, so they can be recorded before the delete
        // is confirmed.
        Static.modal.ShowKeyOutput();
        while (areYouSure.choice == 0)
            yield return null;
        if (areYouSure.choice == 1)
            yield break;
        if (areYouSure.choice == 2)
        {
            // The stored identity and keys are cleared and saved, so the flow then continues as it
            // would with no stored user.
            Static.email = "";
            Static.username = "";
            
            Static.walletAddress = "";
            Static.privateKey = "";
            Storage.SaveUserKeyData();

            if (existingWallet)
                ShowMenu(CryptoRegMenu);
            else
                StartCoroutine(askForWalletAndOpenReg());
        }
    }

    public void StartGameplay()
    {
        SceneManager.LoadScene("Gameplay");
    }

    public void QuickLogin()
    {
        // Logs in with the remembered email and a fixed password.
        StartCoroutine(ServerManager.automateLogin(Static.email, "qwert"));
    }

}
