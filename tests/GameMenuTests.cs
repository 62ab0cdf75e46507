/*
 * Drives the game menu against a live match server. The signed-in client works alongside Opponent
 * sockets that act as other players. MatchTest supplies the shared steps: queue a waiting player,
 * wait until a socket's earlier events have been handled, and make a match before the client
 * connects. GameMenuTests covers panel switching, scene loads from the menu, the Public Match
 * flow, and the active match list with paging, refresh and quitting. The Public Match flow covers
 * star payment, the waiting dialog, the no-opponent retry, a start that comes while the client is
 * still paying, and transfer and balance failures. Opponent events arrive in Received and are
 * awaited with Host.RunUntil, and Srv counts are read before an emit so a later rise can be waited
 * for.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using Roshambo.Blockchain;
using Roshambo.Networking;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Base for tests that set up matches on the server through Opponent sockets.
/// </summary>
public abstract class MatchTest : GameTest
{
    /// <summary>
    /// Set by Waiting and NewMatch so a test can later make gina start the match or check what she
    /// received.
    /// </summary>
    protected Opponent gina;
    protected MatchTest(ServerFixture s) : base(s) { }

    /// <summary>
    /// Builds an empty socket payload, or one holding only "gameid".
    /// </summary>
    protected static Dictionary<string, object> D(string id = null) => id == null ? new Dictionary<string, object>() : new Dictionary<string, object> { { "gameid", id } };
    /// <summary>
    /// Reads a TextMeshPro text inside the modal dialog by child path, such as "Prompt/Header" or
    /// "BlockchainProcess/Message".
    /// </summary>
    protected static string Text(string path) => Scenes.modal.transform.Find(path).GetComponent<TextMeshProUGUI>().text;
    /// <summary>
    /// Registers a scene whose content is just an empty object of that name, so loading it can be
    /// seen through Host.ActiveScene.
    /// </summary>
    protected static void Scene(string name) => Host.RegisterScene(name, () => new GameObject(name));
    /// <summary>
    /// Auto-selects n ROCK cards, at indices 0 to n-1, into the player's next card selection.
    /// </summary>
    protected static void Select(int n) { for (int i = 0; i < n; i++) Static.playerData.AutoSelectCard(RSBE.TYPE.ROCK, i, Static.playerData.nextCardSelection); }

    // A twice-sent Public leaves the player queued whatever the queue held; the fetch makes sure it was handled.
    protected static Opponent Waiting(string name)
    {
        var o = new Opponent(name);
        o.Emit("Public", D()); o.Emit("Public", D());
        return Sync(o);
    }

    protected static Opponent Sync(Opponent o)
    {
        // The count taken before the fetch makes the wait below need a new match_details reply,
        // not one left over from earlier. The opponent is returned so calls can be chained.
        int n = o.Received.Count(r => r.Key == "match_details");
        o.Emit("fetch_match_details", D());
        Assert.True(Host.RunUntil(() => o.Received.Count(r => r.Key == "match_details") > n));
        return o;
    }

    // A waiting match of dave and gina, made before dave's client connects (the server tells every socket of a player).
    protected string NewMatch()
    {
        gina = Waiting("gina");
        var d = new Opponent("dave");
        // With gina already queued, dave's single Public pairs them, and the reply carries the
        // gameid. Dave's socket is closed before the test signs dave's client in.
        d.Emit("Public", D());
        Assert.True(Host.RunUntil(() => d.Got("new_match_response")));
        d.Close();
        return (string)d.Last("new_match_response")["gameid"];
    }
}

public class GameMenuTests : MatchTest
{
    public GameMenuTests(ServerFixture s) : base(s) { }

    /// <summary>
    /// Looks at activeSelf only, so a panel whose parent is hidden still counts as shown.
    /// </summary>
    static bool Shown(Component c) => c.gameObject.activeSelf;
    /// <summary>
    /// Inactive rows are included, so rows on other pages are still counted and ordered.
    /// </summary>
    static MatchListing[] Rows() => Scenes.activeMatches.GetComponentsInChildren<MatchListing>(true);
    /// <summary>
    /// Reads a player's star balance from the server's register endpoint, using the wallet from
    /// User, and blocks on .Result.
    /// </summary>
    static int Stars(string name) => (int)JObject.Parse(new HttpClient().GetStringAsync(Static.serverUrl + "/app/register/" + User(name)["wallet"]).Result)["stars"];

    [Fact]
    public void MenuShowsGamemodeAndOpensPanelsAndScenes()
    {
        SignIn("dave");
        Host.Frame();
        // Right after sign-in only the game mode panel is visible.
        Assert.True(Shown(Scenes.gameModeMenu) && !Shown(Scenes.activeMatchesMenu) && !Shown(Scenes.matchSelectMenu));
        Scenes.gameMenu.OpenActiveMatches();
        Assert.True(Host.RunUntil(() => Shown(Scenes.activeMatchesMenu)));
        Assert.False(Shown(Scenes.gameModeMenu));
        Scenes.gameMenu.ShowGamemode();
        Assert.True(Shown(Scenes.gameModeMenu) && !Shown(Scenes.activeMatchesMenu));
        foreach (var name in new[] { "Profile", "MarketPlace", "CardSelect" })
        {
            Scene(name);
            // Calls OpenProfile, OpenMarketPlace and OpenCardSelect by reflection, and each must
            // load the scene of the same name. GameMenu is loaded again each time so the next call
            // starts from the menu.
            typeof(GameMenuController).GetMethod("Open" + name).Invoke(Scenes.gameMenu, null);
            Assert.True(Host.RunUntil(() => Host.ActiveScene == name));
            SceneManager.LoadScene("GameMenu");
            Assert.True(Host.RunUntil(() => Host.ActiveScene == "GameMenu"));
        }
    }

    [Fact]
    public void NewMatchWithCardsOpensMatchSelect()
    {
        SignIn("dave");
        // One selected card is enough for New Match to go straight to match select.
        Select(1);
        Scenes.gameMenu.NewMatchPressed();
        Assert.True(Shown(Scenes.matchSelectMenu) && !Shown(Scenes.gameModeMenu));
    }

    [Fact]
    public void NewMatchWithoutCardsGoesToCardSelectAndComesBackToMatchSelect()
    {
        SignIn("dave");
        Scene("CardSelect");
        Scenes.gameMenu.NewMatchPressed();
        // With no cards selected, New Match shows the no-cards prompt and then moves the client to
        // CardSelect.
        Assert.Equal(Lang.Say("no_cards_selected_header"), Text("Prompt/Header"));
        Assert.Equal(Lang.Say("no_cards_selected"), Text("Prompt/Message"));
        Assert.True(Host.RunUntil(() => Host.ActiveScene == "CardSelect"));
        // LoadWithNewMatchMenu brings the client back to GameMenu with match select open. The two
        // extra frames check that the game mode panel does not reappear over it once the scene has
        // settled.
        Static.routines.StartCoroutine(GameMenuController.LoadWithNewMatchMenu());
        Assert.True(Host.RunUntil(() => Host.ActiveScene == "GameMenu" && Shown(Scenes.matchSelectMenu)));
        Host.RunFrames(2);
        Assert.True(Shown(Scenes.matchSelectMenu) && !Shown(Scenes.gameModeMenu));
    }

    /// <summary>gina is queued; dave's client presses Public Match and starts paying.</summary>
    string PressPublicMatch()
    {
        gina = Waiting("gina");
        SignIn("dave");
        Scene("Gameplay");
        Select(1);
        Scenes.gameMenu.PublicMatchPressed();
        // Waits both for gina to be paired and for the client's modal to show the star transfer
        // message. The gameid is then taken from gina's reply.
        Assert.True(Host.RunUntil(() => gina.Got("new_match_response") && Text("BlockchainProcess/Message") == Lang.Say("star_transfer_message")));
        return (string)gina.Last("new_match_response")["gameid"];
    }

    /// <summary>Both players start the same match, and no dialog is left up on the client.</summary>
    void BothStart(string id)
    {
        // The limit of 60 leaves room for the payment. Gina's start_match_response naming dave
        // shows that dave's start reached the server for this match.
        Assert.True(Host.RunUntil(() => Host.ActiveScene == "Gameplay" && gina.Last("start_match_response")["username"] as string == "dave", 60));
        Assert.Equal(id, Static.currentMatch.id);
        Assert.True(Static.currentMatch.BothJoined);
        // A few frames pass so a late dialog would have time to appear before the modal is
        // checked.
        Host.RunFrames(5);
        Assert.False(Scenes.modal.gameObject.activeSelf);
    }

    [Fact]
    public void PublicMatchClientFirstPaysWaitsRetriesAndStartsWhenTheOpponentJoins()
    {
        // Entry costs three stars, checked below as stars - 3 once the client has moved on to
        // waiting.
        int stars = Stars("dave");
        var id = PressPublicMatch();
        Assert.True(Host.RunUntil(() => Text("BlockchainProcess/Message") == Lang.Say("waiting_for_opponent"), 60));
        Assert.Equal(id, Static.nextMatch.id);
        Assert.Equal(stars - 3, Stars("dave"));
        // Gina has not started yet, so dave's wait runs out and the no-opponent prompt appears.
        Assert.False(gina.Got("start_match_response"));
        Assert.True(Host.RunUntil(() => Text("Prompt/Header") == Lang.Say("no_opponent_header")));
        // RETRY: the waiting dialog and the time limit start anew.
        Scenes.modal.ChooseOption(1);
        Assert.True(Host.RunUntil(() => Find<BlockchainProcess>(Scenes.modal, "BlockchainProcess").gameObject.activeSelf));
        Assert.Equal(Lang.Say("waiting_for_opponent"), Text("BlockchainProcess/Message"));
        // The wait ends again with the choice back at 0 and the same prompt, showing that the
        // retry restarted the time limit. Choosing 1 once more keeps dave waiting until gina
        // starts.
        Assert.True(Host.RunUntil(() => Scenes.modal.option.choice == 0 && Text("Prompt/Header") == Lang.Say("no_opponent_header")));
        Scenes.modal.ChooseOption(1);
        Host.Frame();
        gina.Emit("start_match", D(id));
        BothStart(id);
    }

    [Fact]
    public void PublicMatchOpponentStartsWhileTheClientPays()
    {
        var id = PressPublicMatch();
        int n = Srv("socket start_match gina");
        gina.Emit("start_match", D(id));
        // No frame runs until the server has taken gina's start, so the client is still paying then.
        Assert.True(System.Threading.SpinWait.SpinUntil(() => Srv("socket start_match gina") > n, 20000));
        Assert.True(Host.RunUntil(() => gina.Got("start_match_response")));
        Assert.Equal("gina", gina.Last("start_match_response")["username"]);
        // Gina's start was answered, but the client is still paying and so has not loaded Gameplay
        // yet.
        Assert.NotEqual("Gameplay", Host.ActiveScene);
        BothStart(id);
    }

    [Fact]
    public void PublicMatchReportsAFailedTransferAndTooFewStars()
    {
        SignIn("gina");
        var spend = new TransferResult();
        // The client itself spends all but two of gina's stars. Its cached balance still shows the
        // old amount, so the next Public Match tries to pay and the transfer fails.
        Static.routines.StartCoroutine(TransferStars.Instance.StarTransaction(spend, Static.playerData.stars - 2));
        Assert.True(Host.RunUntil(() => spend.value == TRANSFER_RESULT.SUCCESS, 60));
        var dave = Waiting("dave");
        Select(1);
        Scenes.gameMenu.PublicMatchPressed();
        Assert.True(Host.RunUntil(() => Text("Prompt/Header") == Lang.Say("star_transfer_fail_header"), 90));
        Assert.Equal(Lang.Say("star_transfer_fail_body"), Text("Prompt/Message"));
        // After the failed transfer nextMatch goes back to nullMatch, and dave is never started.
        Assert.Equal(MatchData.nullMatch, Static.nextMatch);
        Assert.False(dave.Got("start_match_response"));
        // Refreshing the connection brings the cached balance down to 2. The next press is then
        // refused before any transfer, and the message ends with the cost, 3.
        ServerManager.RefreshConnection();
        Assert.True(Host.RunUntil(() => Static.playerData.stars == 2));
        Select(1);
        Scenes.gameMenu.PublicMatchPressed();
        Assert.Equal(Lang.Say("not_enough_stars_header"), Text("Prompt/Header"));
        Assert.Equal(Lang.Say("not_enough_stars_body") + "3", Text("Prompt/Message"));
        dave.Close();
    }

    [Fact]
    public void ActiveMatchesListsAMatchAndEntersIt()
    {
        var id = NewMatch();
        SignIn("dave");
        Scenes.gameMenu.OpenActiveMatches();
        Assert.True(Host.RunUntil(() => Shown(Scenes.activeMatchesMenu)));
        // Exactly one row must carry the new match's id.
        var row = Rows().Single(r => r.match.id == id);
        Assert.Equal("gina", Find<TextMeshProUGUI>(row, "opponentName").text);
        // A match that has not started shows waiting_to_start in its startDate field. Entering it
        // leads to the same waiting dialog as Public Match.
        Assert.Equal(Lang.Say("waiting_to_start"), Find<TextMeshProUGUI>(row, "startDate").text);
        row.EnterMatch();
        Assert.True(Host.RunUntil(() => Text("BlockchainProcess/Message") == Lang.Say("waiting_for_opponent")));
        Assert.Equal(id, Static.nextMatch.id);
        Assert.False(gina.Got("start_match_response"));
    }

    [Fact]
    public void ActiveMatchesPagesRefreshesQuitsAndShowsTheEmptyMessage()
    {
        var d = Sync(new Opponent("dave"));
        // Every match dave already has on the server is ended first, so the list holds only the
        // two made next. The following Sync waits until those End_Game events have been handled.
        foreach (Dictionary<string, object> m in (List<object>)d.Received.Last(r => r.Key == "match_details").Value) d.Emit("End_Game", D((string)m["gameid"]));
        Sync(d);
        var ids = new[] { NewMatch(), NewMatch() };
        SignIn("dave");
        // With one listing per page the two rows split into two pages: page 0 shows only the first
        // row and page 1 only the second.
        Host.Set(Scenes.activeMatches, "listingsPerPage", 1);
        Scenes.gameMenu.OpenActiveMatches();
        Assert.True(Host.RunUntil(() => Shown(Scenes.activeMatchesMenu)));
        Host.RunFrames(2);
        var content = Scenes.activeMatches.transform.Find("ScrollContent").GetComponent<RectTransform>();
        var empty = Find<TextMeshProUGUI>(Scenes.activeMatches, "NoMatches").gameObject;
        Assert.Equal(ids, Rows().Select(r => r.match.id));
        Assert.Equal(new[] { true, false }, Rows().Select(r => r.gameObject.activeSelf));
        // The content height is 510 with two rows and 170 with none.
        Assert.Equal(510, content.sizeDelta.y);
        Assert.False(empty.activeSelf);
        Scenes.activeMatches.getPageOfListings(1);
        Assert.Equal(new[] { false, true }, Rows().Select(r => r.gameObject.activeSelf));
        // Quitting from the list ends the match, so the next refresh drops its row.
        Rows()[0].QuitMatch();
        Assert.True(Host.RunUntil(() => Rows().Select(r => r.match.id).SequenceEqual(new[] { ids[1] })));
        // Ending the last match from dave's own socket empties the list, and the NoMatches text
        // appears.
        d.Emit("End_Game", D(ids[1]));
        Assert.True(Host.RunUntil(() => Rows().Length == 0 && empty.activeSelf));
        Assert.Equal(170, content.sizeDelta.y);
        d.Close();
    }

    [Fact]
    public void StartMatchFetchesTheNextMatchAndLoadsGameplay()
    {
        var id = NewMatch();
        SignIn("dave");
        Scene("Gameplay");
        // MatchHistory fills only after sign-in has fetched the matches, so the test waits for
        // this match before picking it as nextMatch.
        Assert.True(Host.RunUntil(() => Static.MatchHistory.Any(m => m.id == id)));
        Static.nextMatch = Static.MatchHistory.First(m => m.id == id);
        Scenes.gameMenu.StartMatch();
        Assert.True(Host.RunUntil(() => Host.ActiveScene == "Gameplay"));
        Assert.Equal(id, Static.currentMatch.id);
    }
}
