/*
 * Exercises the card selection scene, which Open builds by hand: it signs in, waits for the match
 * list, resets the controller's static index and registers a factory that creates the grid, the
 * selector, a rock drag handle and the match dropdown from prefabs, wiring their serialized fields
 * through Scenes.Wire. Drags are simulated by pointer-down on the rock handle and mouse messages
 * sent to a drop zone and the controller, and the tests read stock counts, grid cards and the
 * player's selections.
 */
using System.Linq;
using System.Reflection;
using Roshambo.Scripts.Gameplay;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CardSelectTests : MatchTest
{
    /// <summary>
    /// These are assigned by the scene factory in Open and are null until that has run.
    /// </summary>
    CardSelectController ctl;
    CardGrid grid;
    CardFace dragFace;
    TextMeshProUGUI rock, label;
    DragHandeler rockDrag;
    TMP_Dropdown matches;

    public CardSelectTests(ServerFixture s) : base(s) { }

    /// <summary>
    /// CardFace needs an Animator in its anim field; the SpriteRenderer is added for the face
    /// sprite.
    /// </summary>
    static CardFace Face(string name, Component parent)
    {
        var go = Scenes.Obj(name, parent);
        go.AddComponent<SpriteRenderer>();
        return Scenes.Wire(go.AddComponent<CardFace>(), "anim", go.AddComponent<Animator>());
    }

    void Open(string user)
    {
        SignIn(user);
        Host.Frame();
        Assert.True(Host.RunUntil(() => !Roshambo.Networking.ServerManager.waitingForMatchesUpdate));
        // currentIndex is static, so it outlives a test; setting it to 0 makes every test start on
        // the first dropdown entry.
        typeof(CardSelectController).GetField("currentIndex", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
        Host.RegisterScene("CardSelect", () =>
        {
            var root = Scenes.Obj("CardSelect").transform;
            var card = Host.Prefab("Card");
            card.AddComponent<SpriteRenderer>();
            var back = Scenes.Obj("cardBack", card.transform);
            back.AddComponent<SpriteRenderer>();
            var returnIcon = Host.Prefab("ReturnIcon");
            returnIcon.AddComponent<ReturnIcon>();
            Scenes.Wire(card.AddComponent<DragAndDrop>(), "ReturnPrefab", returnIcon);
            grid = Scenes.Wire(Scenes.Add<CardGrid>("Grid", root), "spotPrefab", Host.Prefab("Spot"), "dropZonePrefab", Host.Prefab("DropZone").AddComponent<DropZone>(),
                "cardPrefab", Scenes.Wire(card.AddComponent<Card>(), "cardBack", back, "cardFace", Face("CardFace", card.transform)), "selectionGrid", true, "removeableCards", true);
            var selector = Scenes.Wire(Scenes.Add<CardSelector>("Selector", root), "RockCount", rock = Scenes.Add<TextMeshProUGUI>("Rock", root),
                "PaperCount", Scenes.Add<TextMeshProUGUI>("Paper", root), "ScissorsCount", Scenes.Add<TextMeshProUGUI>("Scissors", root), "draggingFace", dragFace = Face("Dragging", root));
            rockDrag = Scenes.Wire(Scenes.Add<DragHandeler>("RockDrag", root), "selector", selector, "type", RSBE.TYPE.ROCK);
            matches = Scenes.Add<TMP_Dropdown>("Matches", root);
            ctl = Scenes.Wire(Scenes.Add<CardSelectController>("CardSelectController", root), "CardSelectMenu", Scenes.Add<Menu>("Menu", root), "SelectionGrid", grid,
                "cardSelector", selector, "matchSelector", matches, "startMatchButton", Scenes.Add<Button>("Start", root), "startMatchLabel", label = Scenes.Add<TextMeshProUGUI>("Label", root));
            // Setting matches.value in a test reaches the controller only through this listener.
            matches.onValueChanged.AddListener(ctl.MatchSelected);
        });
        Scenes.gameMenu.OpenCardSelect();
        // Start refreshes the connection; the player's reply comes back before any drag.
        Assert.True(Host.RunUntil(() => Host.ActiveScene == "CardSelect" && Logs.Count(l => l.StartsWith("Connection:")) == 2));
        // One more frame lets the scene finish setting up after the replies.
        Host.Frame();
    }

    /// <summary>
    /// Holding the rock, entering the zone, releasing on the controller and leaving the zone, in
    /// that order, is one complete drop; the frame lets it settle.
    /// </summary>
    void Drop(int position)
    {
        rockDrag.OnPointerDown(null);
        grid.dropZones[position].SendMessage("OnMouseEnter");
        ctl.SendMessage("OnMouseUp");
        grid.dropZones[position].SendMessage("OnMouseExit");
        Host.Frame();
    }

    [Fact]
    public void DraggingARockFromStockOntoTheGridSelectsIt()
    {
        Open("dave");
        // Dave starts with three rocks, so the count is "3" before any drop and "2" after one.
        Assert.Equal("3", rock.text);
        Assert.Equal(Lang.Say("New Match"), label.text);
        rockDrag.OnPointerDown(null);
        Assert.True(dragFace.gameObject.activeSelf);
        Assert.Contains("ROCK", dragFace.GetComponent<Animator>().triggers);
        grid.dropZones[4].SendMessage("OnMouseEnter");
        ctl.SendMessage("OnMouseUp");
        // Drop zone 4 becomes position 4 in both the player's selection and the grid card.
        Assert.Equal(RSBE.TYPE.ROCK, Static.playerData.nextCardSelection.cards[4].type);
        Assert.Equal("2", rock.text);
        Assert.Equal(4, grid.CardList.Single().data.position);
        Assert.False(dragFace.gameObject.activeSelf);
    }

    [Fact]
    public void MissedDropsAndLongPressReturnCardsToStock()
    {
        Open("dave");
        rockDrag.OnPointerDown(null);
        // Releasing without entering a zone places nothing, and the second drop onto the taken
        // spot 0 adds nothing either: one card stays and the count stays "2".
        ctl.SendMessage("OnMouseUp");
        Drop(0);
        Drop(0);
        Assert.Equal(1, Static.playerData.nextCardSelection.Count);
        Assert.Equal("2", rock.text);
        var card = grid.CardList.Single().gameObject;
        // Half a second of holding shows the return icon, and releasing early removes it again;
        // holding for 1.1 seconds destroys the card and returns the rock to stock.
        card.SendMessage("OnMouseDown");
        Host.RunSeconds(0.5f);
        Assert.NotNull(card.GetComponentInChildren<ReturnIcon>());
        card.SendMessage("OnMouseUp");
        Host.RunSeconds(1);
        Assert.True(card && card.GetComponentInChildren<ReturnIcon>() == null);
        card.SendMessage("OnMouseDown");
        Host.RunSeconds(1.1f);
        Assert.False(card);
        Assert.Empty(grid.CardList);
        Assert.Equal(0, Static.playerData.nextCardSelection.Count);
        Assert.True(Host.RunUntil(() => rock.text == "3"));
    }

    [Fact]
    public void MatchDropdownMarksSelectionsAndStartsOrEntersMatches()
    {
        var id = NewMatch();
        Open("dave");
        Drop(0);
        int i = matches.options.FindIndex(o => o.text == id.Substring(0, 5) + "... vs.gina");
        // Index 0 is the new-match entry, so an existing match must be found after it.
        Assert.True(i > 0);
        matches.value = i;
        // Choosing a match switches the button to Enter Match and shows that match's own empty
        // selection.
        Assert.Equal(Lang.Say("Enter Match"), label.text);
        Assert.Empty(grid.CardList);
        Drop(1);
        // A "* " prefix marks a match that has cards selected for it.
        Assert.Equal("* " + id.Substring(0, 5) + "... vs.gina", matches.options[i].text);
        Assert.Equal(1, Static.playerData.CardSelectionsByMatchID[id].Count);
        ctl.StartMatchPressed();
        Assert.True(Host.RunUntil(() => Static.nextMatch.id == id));
        matches.value = 0;
        Assert.Equal(Lang.Say("new_match"), label.text);
        // Going back to index 0 brings back the new-match selection made earlier, at position 0.
        Assert.Equal(0, grid.CardList.Single().data.position);
        ctl.StartMatchPressed();
        Assert.True(Host.RunUntil(() => Host.ActiveScene == "GameMenu" && Scenes.matchSelectMenu.gameObject.activeSelf));
        Assert.Equal(1, Static.playerData.nextCardSelection.Count);
        Scenes.gameMenu.OpenCardSelect();
        Assert.True(Host.RunUntil(() => Host.ActiveScene == "CardSelect"));
        // The chosen match ends: the rebuilt list no longer holds it, and Start begins a new match.
        matches.value = i;
        // Srv counts server log lines, so waiting for the count to grow ensures gina's End_Game
        // has been handled.
        int n = Srv("socket End_Game gina");
        gina.Emit("End_Game", D(id));
        Assert.True(Host.RunUntil(() => Srv("socket End_Game gina") > n));
        // Leaving, visiting Active Matches and reopening makes the dropdown be rebuilt without the
        // ended match, with its value reset to 0.
        ctl.onBackButton();
        Assert.True(Host.RunUntil(() => Host.ActiveScene == "GameMenu"));
        Scenes.gameMenu.OpenActiveMatches();
        Assert.True(Host.RunUntil(() => Scenes.activeMatchesMenu.gameObject.activeSelf));
        Scenes.gameMenu.OpenCardSelect();
        Assert.True(Host.RunUntil(() => Host.ActiveScene == "CardSelect"));
        Assert.DoesNotContain(matches.options, o => o.text.Contains(id.Substring(0, 5)));
        Assert.Equal(0, matches.value);
        ctl.StartMatchPressed();
        Assert.True(Host.RunUntil(() => Host.ActiveScene == "GameMenu" && Scenes.matchSelectMenu.gameObject.activeSelf));
    }
}
