/*
 * Plays Roshambo matches between the signed-in client as alice and a socket opponent, bob, in a
 * Gameplay scene built in code by Register. Register also builds a Result scene, and each scene
 * builder sets this class's fields again whenever the scene loads. Make sets up a started match on
 * the server, and Join signs alice in and enters it. Bob plays through Move, while Play drags
 * alice's card onto her place by sending Unity messages in order. Fake and Load run local matches,
 * with no server, for the clock, star arc and computer opponent tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Roshambo.Networking;
using Roshambo.Scripts.Gameplay;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static RSBE;
using static Scenes;

public class GameplayTests : GameTest
{
    public GameplayTests(ServerFixture server) : base(server) { }

    GameplayManager gm;
    CardGrid pGrid, oGrid;
    PlayerPlace place;
    GameObject oPlace;
    StarArc pArc, oArc;
    Text rock, scissor;
    TextMeshProUGUI extra, clock, pName, oName, round, msg, result;
    AIOpponent ai;
    string id;
    ResultController resultCtl;

    /// <summary>
    /// Turns alternating key and value arguments into a payload; an odd count throws on kv[i + 1].
    /// </summary>
    static Dictionary<string, object> D(params object[] kv)
    {
        var d = new Dictionary<string, object>();
        for (int i = 0; i < kv.Length; i += 2) d[(string)kv[i]] = kv[i + 1];
        return d;
    }

    static GameObject Back(Card c) => c.transform.Find("cardBack").gameObject;

    /// <summary>
    /// An arc's star count is its number of child objects.
    /// </summary>
    static int Stars(StarArc a) => a.transform.childCount;

    /// <summary>
    /// Card prefab: a root tagged "Card" with a Collider2D, a cardBack child, and a CardFace child
    /// whose Animator records face triggers.
    /// </summary>
    static Card CardPrefab(string side)
    {
        var p = Host.Prefab("Card");
        p.tag = "Card";
        p.AddComponent<SpriteRenderer>();
        p.AddComponent<Collider2D>();
        Obj("cardBack", p.transform).AddComponent<SpriteRenderer>();
        var face = Obj("CardFace", p.transform);
        face.AddComponent<SpriteRenderer>();
        var cf = Wire(face.AddComponent<CardFace>(), "anim", face.AddComponent<Animator>());
        var card = Wire(p.AddComponent<Card>(), "cardBack", p.transform.Find("cardBack").gameObject, "cardFace", cf, "side", side);
        // An opponent card is moved by AutoCardDrag only.
        if (side == "PLAYER") p.AddComponent<DragAndDrop>();
        return card;
    }

    /// <summary>
    /// The builders run on every load of their scene, so gm, the grids, the texts and resultCtl
    /// always refer to the most recently loaded scene.
    /// </summary>
    void Register()
    {
        Host.RegisterScene("Gameplay", () =>
        {
            var spot = Host.Prefab("Spot");
            gm = Add<GameplayManager>("GameplayManager");
            pGrid = Wire(Add<CardGrid>("PlayerGrid"), "spotPrefab", spot, "cardPrefab", CardPrefab("PLAYER"), "side", "PLAYER");
            oGrid = Wire(Add<CardGrid>("OpponentGrid"), "spotPrefab", spot, "cardPrefab", CardPrefab("OPPONENT"), "side", "OPPONENT");
            oPlace = Obj("OpponentPlace");
            // The opponent's place is far from its grid so that a card gliding there can be
            // measured.
            oPlace.transform.position = new Vector3(20, 20, 0);
            Wire(oGrid.gameObject.AddComponent<AutoCardDrag>(), "target", oPlace, "grid", oGrid);
            place = Wire(Add<PlayerPlace>("PlayerPlace"), "gameplayManager", gm);
            var star = Host.Prefab("Star");
            pArc = Wire(Add<StarArc>("PlayerStars"), "starPrefab", star, "side", "PLAYER", "extraCounter", extra = Add<TextMeshProUGUI>("Extra"));
            oArc = Wire(Add<StarArc>("OpponentStars"), "starPrefab", star, "side", "OPPONENT", "extraCounter", Add<TextMeshProUGUI>("Extra"));
            var counter = Wire(Add<Counter>("Counter"), "rockCount", rock = Add<Text>("R"), "paperCount", Add<Text>("P"), "scissorCount", scissor = Add<Text>("S"));
            var msgGo = Obj("GameMessage");
            msgGo.AddComponent<Animator>();
            msg = msgGo.AddComponent<TextMeshProUGUI>();
            ai = Wire(Add<AIOpponent>("AI"), "gm", gm);
            Wire(gm, "playerGrid", pGrid, "opponentGrid", oGrid, "playerPlace", place.gameObject, "opponentPlace", oPlace,
                "playerStarArc", pArc, "opponentStarArc", oArc, "counter", counter, "countdownClock", clock = Add<TextMeshProUGUI>("Clock"),
                "gameMessage", msgGo.AddComponent<GameMessage>(), "AI", ai, "PlayerName", pName = Add<TextMeshProUGUI>("PN"),
                "OpponentName", oName = Add<TextMeshProUGUI>("ON"), "RoundText", round = Add<TextMeshProUGUI>("Round"));
        });
        Host.RegisterScene("Result", () => resultCtl = Wire(Add<ResultController>("Result"), "ResultText", result = Add<TextMeshProUGUI>("Text")));
    }

    static void Select(int step)
    {
        var pd = Static.playerData;
        foreach (var t in new[] { TYPE.ROCK, TYPE.PAPER, TYPE.SCISSORS })
            Assert.True(pd.AutoSelectCard(t, pd.nextCardSelection.Count * step, pd.nextCardSelection));
    }

    /// <summary>bob (player1) and alice (player2) make a match over their own sockets.</summary>
    void Make(Opponent bob)
    {
        var a = new Opponent("alice");
        // Bob's Public must have reached the server before alice's, so bob is queued first and
        // becomes player1.
        int n = Srv("socket Public bob");
        bob.Emit("Public", D());
        Assert.True(Host.RunUntil(() => Srv("socket Public bob") > n));
        a.Emit("Public", D());
        Assert.True(Host.RunUntil(() => a.Got("new_match_response")));
        id = (string)a.Last("new_match_response")["gameid"];
        a.Emit("start_match", D("gameid", id));
        Assert.True(Host.RunUntil(() => a.Got("start_match_response")));
        bob.Emit("start_match", D("gameid", id));
        Assert.True(Host.RunUntil(() => bob.Got("start_match_response")));
        // Alice's socket is closed before Join signs the client in as alice.
        a.Close();
    }

    /// <summary>alice signs in and enters the match as from the active match list.</summary>
    void Join()
    {
        SignIn("alice");
        Register();
        Select(4);
        // Enters the match by id, as the active match list does. One frame passes after the load
        // so the scene can set itself up.
        ServerManager.EnterMatch(id);
        Assert.True(Host.RunUntil(() => Host.ActiveScene == "Gameplay"));
        Host.Frame();
    }

    /// <summary>
    /// The card is either a card number or "NONE", with position -1 for no move.
    /// </summary>
    void Move(Opponent bob, object card, int pos) =>
        bob.Emit("move", D("gameid", id, "card_number", card, "card_position", pos));

    /// <summary>
    /// Order matters: the press, a frame, entering the place's trigger and then the release.
    /// Releasing without the trigger leaves the card unplaced, as
    /// PlayingACardSendsTheMoveAndLocksDragging shows.
    /// </summary>
    void Play(Card c)
    {
        c.SendMessage("OnMouseDown");
        Host.Frame();
        place.SendMessage("OnTriggerEnter2D", c.GetComponent<Collider2D>());
        c.SendMessage("OnMouseUp");
    }

    static int Count(Opponent o, string ev) => o.Received.Count(r => r.Key == ev);

    [Fact]
    public void AWholeMatchEndsOnTheResultScreen()
    {
        SignIn("alice");
        Register();
        Select(1);
        var bob = new Opponent("bob");
        int n = Srv("socket Public bob");
        bob.Emit("Public", D());
        Assert.True(Host.RunUntil(() => Srv("socket Public bob") > n));
        int started = Srv("socket start_match alice");
        // Bob is already queued, so alice's Public Match pairs them. Once alice's start has
        // reached the server, bob starts with the gameid from his own reply.
        gameMenu.PublicMatchPressed();
        Assert.True(Host.RunUntil(() => Srv("socket start_match alice") > started, 30));
        bob.Emit("start_match", D("gameid", id = (string)bob.Last("new_match_response")["gameid"]));
        Assert.True(Host.RunUntil(() => Host.ActiveScene == "Gameplay"));
        Host.Frame();
        // ROCK, PAPER, SCISSORS against SCISSOR, SCISSOR, PAPER: won, lost, won.
        var bobCards = new[] { 16, 17, 13 };
        // Each round: alice plays her r-th card, bob is told of it, and then bob answers. Before
        // rounds 2 and 3 the test waits for the next round number and for alice's placed flag to
        // clear.
        for (int r = 0; r < 3; r++)
        {
            int got = Count(bob, "move_response");
            Play(pGrid.CardList[r]);
            Assert.True(Host.RunUntil(() => Count(bob, "move_response") > got));
            Move(bob, bobCards[r], r);
            if (r < 2) Assert.True(Host.RunUntil(() => gm.match.currentRound == r + 2 && !gm.player.hasPlaced));
        }
        Assert.True(Host.RunUntil(() => Host.ActiveScene == "Result"));
        Host.Frame();
        Assert.Equal("YOU WIN", result.text);
        // A finished match must not leave the no-opponent prompt in the modal.
        Assert.NotEqual("No Opponent", Scenes.modal.transform.Find("Prompt/Header").GetComponent<TMPro.TextMeshProUGUI>().text);
        resultCtl.Exit();
        Assert.True(Host.RunUntil(() => Host.ActiveScene == "GameMenu"));
    }

    [Fact]
    public void GameplaySetsUpTheServersMatch() => AwayFromUtc(() =>
    {
        var bob = new Opponent("bob");
        Make(bob);
        int n = Srv("socket roundetails alice " + id);
        Join();
        Assert.True(Host.RunUntil(() => Logged("Server time offset")));
        // The offset from the server clock must be within five seconds either way.
        Assert.InRange(Static.serverTimeOffset.TotalSeconds, -5, 5);
        Host.Frame();
        Assert.InRange(gm.remainingTime, 1, 35);
        Assert.Equal(id, gm.match.id);
        Assert.Equal(3, pGrid.CardList.Count);
        // Player cards are laid out in steps of (5, -5).
        Assert.Equal(new Vector3(5, -5, 0), pGrid.CardList[1].transform.localPosition);
        Assert.Equal(new Vector3(10, -10, 0), pGrid.CardList[2].transform.localPosition);
        Assert.Contains("PAPER", pGrid.CardList[1].transform.Find("CardFace").GetComponent<Animator>().triggers);
        Assert.All(pGrid.CardList, c => Assert.False(Back(c).activeSelf));
        Assert.Equal(9, oGrid.CardList.Count);
        Assert.All(oGrid.CardList, c => Assert.True(Back(c).activeSelf && c.transform.localScale.z == -1));
        // Besides its three cards the player grid holds nine other children.
        Assert.Equal(9, pGrid.transform.childCount - 3);
        Assert.Equal(new[] { "alice", "bob", "ROUND 1" }, new[] { pName.text, oName.text, round.text });
        Assert.Matches("^0:[0-3][0-9]$", clock.text);
        Assert.Equal(3, Stars(pArc));
        Assert.Equal(3, Stars(oArc));
        // The opponent's arc is mirrored by a negative x scale.
        Assert.Equal(-1, oArc.transform.localScale.x);
        // A rise in the roundetails count shows alice's client asked for this match's round
        // details.
        Assert.True(Host.RunUntil(() => Srv("socket roundetails alice " + id) > n));
    });

    [Fact]
    public void PlayingACardSendsTheMoveAndLocksDragging()
    {
        var bob = new Opponent("bob");
        Make(bob);
        Join();
        var c = pGrid.CardList[0];
        c.SendMessage("OnMouseDown");
        Assert.True(c.held);
        c.SendMessage("OnMouseUp");
        Host.Frame();
        // Released without entering the place, the card is neither placed nor sent as a move.
        Assert.False(c.placed || Logged("Submit move"));
        Play(c);
        // Placing a card turns off dragging for all cards, so the next card below cannot be picked
        // up.
        Assert.True(c.placed && !Static.mouseCanDrag);
        Assert.Same(c.data, gm.player.move);
        Assert.True(Host.RunUntil(() => bob.Got("move_response")));
        Assert.Equal("alice", bob.Last("move_response")["username"]);
        Assert.Equal(0L, Convert.ToInt64(bob.Last("move_response")["card_position"]));
        bob.Emit("fetch_match_details", D());
        Assert.True(Host.RunUntil(() => bob.Got("match_details")));
        var m = ((List<object>)bob.Received.Last(r => r.Key == "match_details").Value).Cast<Dictionary<string, object>>().First(x => (string)x["gameid"] == id);
        // Alice is player2, so her move sits under "player2" in round 0.
        var mv = (Dictionary<string, object>)((Dictionary<string, object>)((List<object>)m["Rounds"])[0])["player2"];
        Assert.Equal("ROCK", mv["card_type"]);
        Assert.Equal((long)c.data.id, Convert.ToInt64(mv["card_number"]));
        var next = pGrid.CardList[1];
        next.SendMessage("OnMouseDown");
        Assert.False(next.held);
    }

    [Fact]
    public void TheOpponentsMoveGlidesItsCardToThePlace()
    {
        var bob = new Opponent("bob");
        Make(bob);
        Join();
        var c = oGrid.CardList[4];
        // Bob plays card 13 in slot 4. That card glides to within 0.1 of the place but stays face
        // down, and the round does not end because alice has not moved.
        Move(bob, 13, 4);
        Assert.True(Host.RunUntil(() => c.placed));
        Assert.True(Vector3.Distance(c.transform.position, oPlace.transform.position) <= 0.1f);
        Assert.Same(c.data, gm.opponent.move);
        Assert.True(Back(c).activeSelf);
        Assert.False(gm.player.hasPlaced);
        Assert.False(Logged("ROUND IS OVER"));
    }

    [Fact]
    public void BothMovesEndTheRoundWithTheServersResult()
    {
        var bob = new Opponent("bob");
        Make(bob);
        // Bob moves before alice joins, and on joining the client shows his card already placed.
        // Alice then plays PAPER against bob's SCISSORS and loses, which moves her from three
        // stars to two and bob from three to four.
        Move(bob, 16, 2);
        Join();
        var o = oGrid.CardList[2];
        Assert.True(Host.RunUntil(() => o.placed));
        var p = pGrid.CardList[1];
        Play(p);
        Assert.True(Host.RunUntil(() => msg.text != ""));
        Assert.Equal("YOU LOSE", msg.text);
        Assert.Contains("FadeIn", msg.GetComponent<Animator>().triggers);
        Host.Frame();
        Assert.Equal(TYPE.SCISSORS, o.data.type);
        Assert.Equal(16, o.data.id);
        Assert.False(Back(o).activeSelf);
        Assert.Equal(2, Stars(pArc));
        Assert.Equal(4, Stars(oArc));
        rock.text = scissor.text = "";
        // The cards remain for 3.5 seconds after the result. Once the next round begins they have
        // been removed, dragging is allowed again, and the counters have new values.
        Host.RunSeconds(3.5f);
        Assert.True(p && o && gm.player.hasPlaced);
        Assert.True(Host.RunUntil(() => !gm.player.hasPlaced));
        Host.Frame();
        Assert.True(!p && !o && Static.mouseCanDrag);
        Assert.Equal("ROUND 2", round.text);
        Assert.Equal(new[] { "24k", "23k" }, new[] { rock.text, scissor.text });
    }

    [Fact]
    public void NoMoveRepeatQuitAndHome()
    {
        var bob = new Opponent("bob");
        Make(bob);
        Join();
        gm.GetServerTime();
        Assert.True(Logged("Offset"));
        gm.MakeNoMove();
        Assert.True(Host.RunUntil(() => Logged("Move response")));
        gm.MakeNoMove();
        Assert.True(Host.RunUntil(() => Logged("alice has already moved this round")));
        Move(bob, 10, 0);
        Assert.True(Host.RunUntil(() => msg.text == "YOU LOSE"));
        gm.quitMatch();
        Assert.True(Host.RunUntil(() => Logged("End_Game_response")));
        bob.Emit("fetch_match_details", D());
        Assert.True(Host.RunUntil(() => bob.Got("match_details")));
        var m = ((List<object>)bob.Received.Last(r => r.Key == "match_details").Value).Cast<Dictionary<string, object>>().First(x => (string)x["gameid"] == id);
        Assert.Equal("aborted", m["status"]);
        Assert.Equal("1", m["winner"]);
        gm.GoHome();
        Assert.True(Host.RunUntil(() => Host.ActiveScene == "GameMenu" && Logged("Leave game")));
    }

    /// <summary>
    /// Each log line containing " , End " marks a round that has begun. Logs is locked while it is
    /// counted.
    /// </summary>
    int RoundsBegun() { lock (Logs) return Logs.Count(l => l.Contains(" , End ")); }

    [Fact]
    public void RoundsWithANoMoveEndForThePlayerAndTheNextRoundStarts()
    {
        var bob = new Opponent("bob");
        Make(bob);
        Join();
        // Only the opponent makes no move: the player's card wins the round.
        int begun = RoundsBegun();
        Play(pGrid.CardList[2]); // SCISSORS: the other tests spend alice's ROCK and PAPER cards
        Assert.True(Host.RunUntil(() => bob.Got("move_response")));
        Move(bob, "NONE", -1);
        Assert.True(Host.RunUntil(() => msg.text == "YOU WIN"));
        Assert.True(Host.RunUntil(() => RoundsBegun() > begun && !gm.player.hasPlaced && round.text == "ROUND 2"));
        // Bob gets exactly one round_results for the round.
        Assert.Equal(1, Count(bob, "round_results"));
        // Both make no move: a draw, then the third round.
        begun = RoundsBegun();
        gm.MakeNoMove();
        Move(bob, "NONE", -1);
        Assert.True(Host.RunUntil(() => msg.text == "DRAW"));
        Assert.True(Host.RunUntil(() => RoundsBegun() > begun && round.text == "ROUND 3"));
    }

    /// <summary>
    /// A local match whose start_date lies secondsAgo in the past; the round clock is worked out
    /// from that date.
    /// </summary>
    MatchData Fake(string id, double secondsAgo, int p1Stars = 3, int p2Stars = 3, params object[] rounds) =>
        MatchData.FromDictionary(D("TotalRounds", 3, "gameid", id, "match_type", "short", "status", "active", "player1", D("username", "bob"),
            "player2", D("username", "alice"), "stars_of_player1", p1Stars, "stars_of_player2", p2Stars, "Rounds", rounds.ToList(),
            "winner", "", "round", 0, "start_date", DateTime.UtcNow.AddSeconds(-secondsAgo).ToString("o")));

    void Load(MatchData m)
    {
        // currentMatch has to be set before the scene loads, because the wait below needs gm to
        // have taken this exact match.
        Static.currentMatch = m;
        SceneManager.LoadScene("Gameplay");
        Assert.True(Host.RunUntil(() => gm && gm.match == m));
        Host.Frame();
    }

    [Fact]
    public void TheComputerOpponentMovesBelowItsMarkAndSoonerAfterThePlayer()
    {
        SignIn("alice");
        Register();
        Select(4);
        // Started 100 seconds ago, the round's time has run out. The computer makes no move by
        // itself in 20 frames; once activated it places a "placeholder" move.
        Load(Fake("ai1", 100));
        Host.RunFrames(20);
        Assert.False(gm.opponent.hasPlaced);
        ai.Activate(true);
        Host.Frame();
        Assert.Equal("placeholder", gm.opponent.move.owner);
        Load(Fake("ai1", 5));
        ai.Activate(true);
        // In a match only 5 seconds old, the computer answers alice's move within the limit, and
        // more than 21 seconds of the round are still left.
        gm.player.place(pGrid.CardList[0].data);
        Assert.True(Host.RunUntil(() => gm.opponent.hasPlaced, 10));
        Assert.True(gm.remainingTime > 21);
    }

    [Fact]
    public void CardFlipsLiftsPlacesAndBurns()
    {
        Card c = null;
        // An opponent card starts face down on the "Card Grid" sorting layer.
        Host.Build(() => c = UnityEngine.Object.Instantiate(CardPrefab("OPPONENT")));
        Host.Frame();
        Assert.True(Back(c).activeSelf);
        Assert.Equal("Card Grid", c.GetComponent<SpriteRenderer>().sortingLayerName);
        c.flip();
        Assert.False(Back(c).activeSelf);
        c.showFace(false);
        Assert.True(Back(c).activeSelf);
        c.AnimatedFlip();
        Host.Frame();
        c.AnimatedFlip();
        // Partway through the animated flip the x scale is below 1. The flip ends back at 1 with
        // the face showing.
        Assert.True(c.transform.localScale.x < 1);
        Assert.True(Host.RunUntil(() => c.transform.localScale.x == 1, 5));
        Assert.False(Back(c).activeSelf);
        c.pickUp();
        // Picking up scales the card to 1.3. Placing keeps that size, and Burn destroys the card
        // by the next frame.
        Assert.True(c.held && c.transform.localScale == new Vector3(1.3f, 1.3f, 1));
        c.putDown();
        Assert.True(!c.held && c.transform.localScale == Vector3.one);
        c.Place();
        Assert.True(c.placed && c.transform.localScale.x == 1.3f);
        c.Burn();
        Host.Frame();
        Assert.True(c == null);
    }

    [Fact]
    public void ClockAndStarArcsShowTheMatch()
    {
        SignIn("alice");
        Register();
        Load(Fake("c", 20, 1, 5));
        // Started 20 seconds ago, a 30-second round shows 0:14 or 0:15. Alice is player2, so her
        // arc shows 5 stars and bob's shows 1.
        Assert.Matches("^0:1[45]$", clock.text);
        Assert.Equal(new[] { 5, 1 }, new[] { Stars(pArc), Stars(oArc) });
        gm.SetUpMatch(Fake("c", 0));
        // A start time of now shows 0:30, and one 100 seconds ago shows 0:00 rather than a
        // negative time.
        Assert.Equal("0:30", clock.text);
        gm.SetUpMatch(Fake("c", 100));
        Assert.Equal("0:00", clock.text);
        // Eight stars show as six on the arc with "+2" on the counter, and two stars clear that
        // counter.
        pArc.SetStarCount(8);
        Host.Frame();
        Assert.Equal(6, Stars(pArc));
        Assert.Equal("+2", extra.text);
        pArc.SetStarCount(2);
        Host.Frame();
        Assert.Equal(2, Stars(pArc));
        Assert.Equal("", extra.text);
    }
}
