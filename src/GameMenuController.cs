/*
 * Switches between panels of the game menu scene and starts scene changes or server requests from
 * its buttons. Awake registers this instance in ServerManager and sets GameMode as the current
 * panel before Start or ShowMenu use it. Only one panel is visible at a time, because ShowMenu
 * hides the current one before showing the next. New-match actions check first that the player's
 * next card selection is not empty. A public match also needs at least three stars. Starting a
 * match fetches the full match data and only then loads gameplay.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Roshambo.Networking;
using BestHTTP.SocketIO;
using System.Collections;

public class GameMenuController : MonoBehaviour
{
    public MatchData nextMatch;
    private Menu currentMenu;
    [SerializeField]
    private Menu GameMode, ActiveMatchesMenu, MatchDetails, MatchSelect;
    private ActiveMatchController activeMatchController;
    private Socket socket;
    void Awake()
    {
        // The static LoadWithNewMatchMenu reaches the menu through this reference, so each newly
        // loaded scene replaces it here.
        ServerManager.gameMenuController = this;
        socket = ServerManager.socket;
        currentMenu = GameMode;
    }
    void Start()
    {
        ShowGamemode();
        Static.mainBg.SetActive(true);
        ServerManager.GetMatchDetails();
        activeMatchController = ActiveMatchesMenu.GetComponent<ActiveMatchController>();
        DebugPanel.Watch("Next Card Selection Count", Static.playerData.nextCardSelection);
        DebugPanel.Watch("MouseCanDrag", Static.mouseCanDrag);
    }
    public static IEnumerator LoadWithNewMatchMenu()
    {
        // LoadScene completes on the next frame, so waiting one frame lets the new scene's Awake
        // replace ServerManager.gameMenuController. The coroutine has to run on an object that
        // outlives the scene change.
        SceneManager.LoadScene("Gamemenu");
        yield return null;
        GameMenuController gameMenuController = ServerManager.gameMenuController;
        gameMenuController.ShowMenu(gameMenuController.MatchSelect);
    }
    public void ShowMenu(Menu menu)
    {
        // If menu is already current, it is hidden and then shown again, so it ends up visible.
        currentMenu.gameObject.SetActive(false);
        menu.gameObject.SetActive(true);
        currentMenu = menu;
    }
    public void ShowGamemode()
    {
        ShowMenu(GameMode);
    }
    public void OpenCardSelect()
    {
        SceneManager.LoadScene("CardSelect");
    }
    public void OpenProfile()
    {
        SceneManager.LoadScene("Profile");
    }
    public void OpenMarketPlace()
    {
        SceneManager.LoadScene("MarketPlace");
    }
    public void StartMatch()
    {
        // Static.currentMatch is set and Gameplay is loaded only after the server returns the data
        // for Static.nextMatch.id.
        StartCoroutine(ServerManager.GetMatchData(Static.nextMatch.id, (MatchData nextMatch) => {
            Static.currentMatch = nextMatch;
            this.nextMatch = null;
            SceneManager.LoadScene("Gameplay");
        }));
    }
    public void OpenActiveMatches()
    {
        // Match history is refreshed before listings are built, so the panel opens with current
        // data.
        StartCoroutine(ServerManager.UpdateMatchHistory(() =>
        {
            activeMatchController.LoadMatchListings();
            ShowMenu(ActiveMatchesMenu);
        }));
    }
    #region newmatch

    public void NewMatchPressed()
    {
        checkForNextCards(Static.playerData.nextCardSelection, ()=>ShowMenu(MatchSelect));
    }

    public void PublicMatchPressed()
    {
        Debug.Log("Stars are: " + Static.playerData.stars);
        checkForNextCards(Static.playerData.nextCardSelection, () => {
            int starsNeeded = 3;
            // With 2 stars the player sees the not-enough-stars message, whose body ends with the
            // required count, 3.
            if (Static.playerData.stars >= starsNeeded)
                JoinRandomMatch();
            else
                Static.modal.ShowMessage(Lang.Say("not_enough_stars_header"), string.Format("{0}{1}", Lang.Say("not_enough_stars_body"), starsNeeded));
        });
    }

    private void checkForNextCards(CardSelection selection, System.Action action)
    {
        // With no cards chosen, the action never runs: the player gets a message and is sent to
        // the card select scene.
        if (selection.Count == 0)
        {
            Static.modal.ShowMessage(Lang.Say("no_cards_selected_header"), Lang.Say("no_cards_selected"));
            OpenCardSelect();
        }
        else
            action.Invoke();
    }
    private void JoinRandomMatch()
    {
        Dictionary<string, string> data = new Dictionary<string, string>()
        {
            { "jwt_token", Static.sessionToken },
            { "match_type", "short" },
            { "publickey", Static.walletAddress },
            { "username", Static.username },
        };
        // The request carries the session token and wallet address. Opening active matches
        // afterwards refreshes the history, where the requested match can appear.
        socket.Emit("Public", data);
        Debug.Log(string.Format("Request public match - Stars: {0}", Static.playerData.stars));
        OpenActiveMatches();

    }
    #endregion

}
