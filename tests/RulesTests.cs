/*
 * Checks game rules that need no screen: RSBE round decisions and string, int and enum
 * conversions, card selection against a player's stock, and MatchData read from a server-shaped
 * dictionary. R reaches RSBE's non-public statics by name through reflection. The MatchData test
 * builds one dictionary, parses it from each player's side, and relies on the parsed match sharing
 * its rounds list with that dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Xunit;
using D = System.Collections.Generic.Dictionary<string, object>;

public class RulesTests : GameTest
{
    public RulesTests(ServerFixture s) : base(s) { }

    const BindingFlags NP = BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;
    /// <summary>
    /// Passes null as the target, so only static RSBE methods can be called this way.
    /// </summary>
    static object R(string m, params object[] a) => typeof(RSBE).GetMethod(m, NP).Invoke(null, a);
    /// <summary>
    /// card_number is given as a double, the same form as the other numbers in these match
    /// dictionaries.
    /// </summary>
    static D Move(string type, int n, string ts) => new D { ["card_type"] = type, ["card_number"] = (double)n, ["timestamp"] = ts };

    [Fact]
    public void RsbeRules()
    {
        var t = new[] { RSBE.TYPE.ROCK, RSBE.TYPE.PAPER, RSBE.TYPE.SCISSORS };
        // w[i][j] is the first letter of the decision for t[i] against t[j]. For example, "DLW"
        // for ROCK means rock draws rock, loses to paper and beats scissors.
        var w = new[] { "DLW", "WDL", "LWD" };
        for (int i = 0; i < 3; i++)
            for (int j = 0; j < 3; j++) Assert.Equal(w[i][j], R("DecideRound", t[i], t[j]).ToString()[0]);
        // Raw enum values cast from 0 and 1 decide the same way: 0 loses to 1, 1 beats 0, and 0
        // draws 0.
        Assert.Equal("LWD", string.Concat(new[] { (0, 1), (1, 0), (0, 0) }.Select(p => R("DecideRound", (RSBE.TYPE)p.Item1, (RSBE.TYPE)p.Item2).ToString()[0])));
        // "SCISSOR" maps to SCISSORS; matching is case-sensitive, so "rock" gives NONE, and null
        // also gives NONE.
        Assert.Equal(t.Concat(new[] { RSBE.TYPE.NONE, RSBE.TYPE.NONE }), new[] { "ROCK", "PAPER", "SCISSOR", "rock", null }.Select(RSBE.StringToType));
        // Lowercase words map to statuses, but completion is recognised only as "COMPLETED";
        // lowercase "completed" gives NONE.
        Assert.Equal("WAITING ACTIVE COMPLETE ABORTED NONE", string.Join(" ", new[] { "waiting", "active", "COMPLETED", "aborted", "completed" }.Select(RSBE.StringToStatus)));
        Assert.Equal(new object[] { 1, 2, 3, -1 }, t.Concat(new[] { RSBE.TYPE.NONE }).Select(x => R("TypeToInt", x)));
        Assert.Equal(new object[] { "short", "long", "invalid" }, new[] { RSBE.MATCH_TYPE.SHORT, RSBE.MATCH_TYPE.LONG, RSBE.MATCH_TYPE.PUBLIC }.Select(x => R("MatchTypeToString", x)));
        // Hasher.Hash is expected to return the SHA-256 digest of "abc" as uppercase hex.
        Assert.Equal("BA7816BF8F01CFEA414140DE5DAE2223B00361A396177A9CB410FF61F20015AD", Hasher.Hash("abc"));
    }

    [Fact]
    public void SelectionAndStockRules()
    {
        var p = Static.playerData = new PlayerData("amy");
        var s = p.nextCardSelection;
        // rocks is the live stock list, so its Count follows cards taken out and returned.
        var rocks = p.stock[RSBE.TYPE.ROCK];
        var r1 = new CardData(1, RSBE.TYPE.ROCK, "amy");
        p.AddCard(r1);
        p.AddCard(new CardData(2, RSBE.TYPE.ROCK, "amy"));
        // Selecting a rock into slot 4 takes r1, the first rock added. It sets r1's position to 4
        // and leaves one rock in stock.
        Assert.True(p.AutoSelectCard(RSBE.TYPE.ROCK, 4, s));
        Assert.Equal((r1, 4, 1, 1), (s.cards[4], r1.position, s.Count, rocks.Count));
        // Slot 4 is already filled, so this fails; the PAPER select fails because amy has no paper
        // cards.
        Assert.False(p.AutoSelectCard(RSBE.TYPE.ROCK, 4, s));
        Assert.False(p.AutoSelectCard(RSBE.TYPE.PAPER, 5, s));
        s.ReturnCardToStock(4);
        // A second return of the now-empty slot changes nothing: r1 is back at the end of stock
        // with position -1.
        s.ReturnCardToStock(4);
        Assert.Equal((null, -1, 0, r1), (s.cards[4], r1.position, s.Count, rocks.Last()));
        p.AutoSelectCard(RSBE.TYPE.ROCK, 0, s);
        p.AutoSelectCard(RSBE.TYPE.ROCK, 8, s);
        // ReturnAllCards empties both filled slots, bringing the rock stock back to 2.
        s.ReturnAllCards();
        Assert.Equal((0, 2), (s.Count, rocks.Count));
        // The current selection is filed under "m1" and given that match id, and a new selection
        // takes its place as nextCardSelection.
        p.assignNextCardsToMatch("m1");
        Assert.Equal((s, "m1"), (p.CardSelectionsByMatchID["m1"], s.matchID));
        Assert.NotSame(s, p.nextCardSelection);
        var ph = CardSelection.Placeholder;
        // The placeholder fills all 9 slots, with id -10 in the first slot and -90 in the last.
        Assert.Equal((9, -10, -90), (ph.Count, ph.cards[0].id, ph.cards[8].id));
    }

    [Fact]
    public void MatchDataReadsTheServerMatchAndItsRounds() => AwayFromUtc(() =>
    {
        // bea is player2, so the parsed match gets client role 2, her own 5 stars as PLAYER and
        // al's 3 as OPPONENT.
        Static.username = "bea";
        D U(string n) => new D { ["username"] = n };
        var d = new D { ["gameid"] = "g1", ["match_type"] = "short", ["status"] = "active", ["player1"] = U("al"), ["player2"] = U("bea"),
            ["stars_of_player1"] = 3.0, ["stars_of_player2"] = 5.0, ["Rounds"] = new List<object>(), ["winner"] = "", ["TotalRounds"] = 9.0,
            ["round"] = 0.0, ["start_date"] = "2024-01-02T03:04:05Z" };
        var m = MatchData.FromDictionary(d);
        // round 0 in the dictionary reads as currentRound 1. BothJoined is false because
        // player_joined is absent.
        Assert.Equal(("g1", RSBE.MATCH_TYPE.SHORT, RSBE.MATCH_STATUS.ACTIVE, 2, 9, 1, false), (m.id, m.type, m.status, m.clientRole, m.rounds, m.currentRound, m.BothJoined));
        Assert.Equal((5, 3), (m.getStars(RSBE.SIDE.PLAYER), m.getStars(RSBE.SIDE.OPPONENT)));
        // Run under a New York time zone, the start time still reads 03:04:05, so it is not
        // converted to local time.
        Assert.Equal(new DateTime(2024, 1, 2, 3, 4, 5), m.LastMoveTime());
        Assert.Null(m.OpponentsLastMove());
        Assert.Equal(RSBE.DECISION.NONE, m.GetLastResult());
        // m.RoundList is the same list as d["Rounds"], so these rounds are still present when d is
        // parsed again below.
        m.RoundList.Add(new D { ["player1"] = Move("ROCK", 7, "2024-01-02T03:05:00Z"), ["player2"] = Move("PAPER", 8, "2024-01-02T03:05:09Z") });
        m.RoundList.Add(new D { ["player1"] = Move("SCISSOR", 9, "2024-01-02T03:06:00Z") });
        // Round 2 has only player1's move, so the last move time, 03:05:09, is round 1's later
        // move rather than round 2's 03:06:00.
        Assert.Equal(new DateTime(2024, 1, 2, 3, 5, 9), m.LastMoveTime());
        var o = m.OpponentsLastMove();
        Assert.Equal((7, RSBE.TYPE.ROCK, "al"), (o.id, o.type, o.owner));
        // The opponent's move and the result both come from round 1: bea's PAPER beats al's ROCK
        // 7.
        Assert.Equal(RSBE.DECISION.WIN, m.GetLastResult());

        Static.username = "al";
        // From al's side: role 1, his own 3 stars, BothJoined set by player_joined, and a null
        // start_date read as DateTime.MinValue.
        d["player_joined"] = true;
        d["start_date"] = null;
        m = MatchData.FromDictionary(d);
        o = m.OpponentsLastMove();
        Assert.Equal((1, 3, true, DateTime.MinValue), (m.clientRole, m.getStars(RSBE.SIDE.PLAYER), m.BothJoined, m.startDate));
        // The same round 1 from al's side gives bea's PAPER 8 as the opponent's move and a LOSE.
        Assert.Equal((8, RSBE.TYPE.PAPER, "bea", RSBE.DECISION.LOSE), (o.id, o.type, o.owner, m.GetLastResult()));
        // A dictionary without match fields yields the shared nullMatch instance.
        Assert.Same(MatchData.nullMatch, MatchData.FromDictionary(new D()));
    });

}
