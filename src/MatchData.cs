/*
 * Holds one match between two players, built either from server data by FromDictionary or from
 * settings by the four-argument constructor. It answers questions from the client's point of view:
 * clientRole, set by comparing player1 with Static.username, decides which side is the player and
 * which the opponent in GetOpponentName, getStars, OpponentsLastMove and GetLastResult. Round
 * history stays in RoundList as raw dictionaries. lastCompletedRound finds the newest round
 * holding both players' moves, and the move helpers parse that round with MoveData.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MatchData
{
	public string id { get; private set; }
	public string title { get; private set; }
	public RSBE.MATCH_TYPE type { get; private set; }
	public RSBE.MATCH_ENDGAME endgame { get; private set; }
	public List<RSBE.MATCH_RULE> rules { get; private set; }
	public int rounds { get; private set; }
	public int roundLength { get; private set; }

	public List<object> RoundList { get; private set; }

	public int currentRound { get; set; }
	public string player1 { get; private set; }
	public string player2 { get; private set; }
	public int p1Stars { get; private set; }
	public int p2Stars { get; private set; }
	public int clientRole { get; private set; }
	public RSBE.MATCH_STATUS status { get; set; }
	public DateTime startDate { get; set; }
	public bool BothJoined { get; private set; }
	public string winner { get; private set; }

	/// <summary>
	/// Created lazily behind nullMatch and then shared, so every caller gets the same object and a
	/// change to its settable properties is seen by all of them.
	/// </summary>
	private static MatchData nullObject;

	public string json_string { get; set; }

	public MatchData(string id, RSBE.MATCH_TYPE type, int roundLength, int rounds) {
		this.id = id;
		this.type = type;
		this.roundLength = roundLength;
		this.rounds = rounds;
		this.endgame = RSBE.MATCH_ENDGAME.ROUNDS;
		this.rules = new List<RSBE.MATCH_RULE>();
		this.RoundList = new List<object>();
		this.status = RSBE.MATCH_STATUS.WAITING;
	}

	public MatchData(){}

	public static MatchData FromDictionary (Dictionary<string, object> data) {
		
		// Only this read is guarded: if TotalRounds is missing or not convertible, the shared
		// nullMatch is returned in place of a new match.
		int totalRounds;
		try {
			totalRounds = Convert.ToInt32(data["TotalRounds"]);
		}
		catch {
			return nullMatch;
		}

		
		// The server's zero-based round becomes a one-based currentRound, so round 2 gives 3.
		// roundLength is fixed at 30, and BothJoined only checks that a player_joined key is
		// present, not its value.
		MatchData match = new MatchData() {
			id = data["gameid"] as string,
			type = ((data["match_type"] as string) == "short") ? RSBE.MATCH_TYPE.SHORT : RSBE.MATCH_TYPE.LONG,
			status = RSBE.StringToStatus(data["status"] as string),
			player1 = ((data["player1"] as Dictionary<string, object>)["username"] as string),
			player2 = ((data["player2"] as Dictionary<string, object>)["username"] as string),
			p1Stars = Convert.ToInt32(data["stars_of_player1"]),
			p2Stars = Convert.ToInt32(data["stars_of_player2"]),

			RoundList = (data["Rounds"] as List<object>),

			winner = data["winner"] as string,
		
			roundLength = 30,
			rounds = totalRounds,
			BothJoined = data.ContainsKey("player_joined"),
			currentRound = Convert.ToInt32(data["round"]) + 1,
			
		};

		// start_date is parsed and adjusted to UTC. A null date gives DateTime.MinValue, which
		// LastMoveTime then returns when no round is complete.
		var dateString = data["start_date"];
		if (dateString != null) {
			match.startDate = DateTime.Parse(dateString as string, null, System.Globalization.DateTimeStyles.AdjustToUniversal);
		}
		else {
			match.startDate = DateTime.MinValue;
		}


		
		

		// Any username other than player1's yields role 2, including one that matches neither
		// player.
		match.clientRole = ((match.player1 == Static.username) ? 1 : 2);
		return match;
	}

	/// <summary>
	/// The placeholder has WAITING status, SHORT type, an empty id and zero rounds.
	/// </summary>
	public static MatchData nullMatch {
		get {
			if (nullObject == null) {
				nullObject = new MatchData("", RSBE.MATCH_TYPE.SHORT, 0, 0);
			}
			return nullObject;
		}
	}

	public string GetOpponentName() {
		return clientRole == 1 ? player2 : player1;
	}

	/// <summary>
	/// LastMoveTime returns the DateTime representing when
	/// the last move to be submitted in this match was 
	/// timestamped.
	/// </summary>
	/// <returns>The move time.</returns>
	public DateTime LastMoveTime () {
		var moveData = LastCompleteRoundMove();
		if (moveData == null) {
			
			return startDate;
		} 
		
		return moveData.timeStamp;
	}
	
	/// <summary>
	/// Reads the move stored under the other player's key in the newest complete round and wraps it
	/// as a CardData tagged with the opponent's name. Returns null when no round is complete.
	/// </summary>
	public CardData OpponentsLastMove () {
		if (RoundList.Count == 0) {
			return null;
		}

		var rIndex = lastCompletedRound();
		if (rIndex == -1) {
			return null;
		}
	
		var lastRound = RoundList[rIndex] as Dictionary<string, object>;
		
		if (clientRole == 1) {
			var p2Data = lastRound["player2"] as Dictionary<string, object>;
			var moveData = MoveData.FromDictionary(p2Data);
			var cardData = new CardData(moveData.cardID, moveData.type, this.GetOpponentName());

			Debug.Log(string.Format("Last Opponents Move  {0}", moveData));
			return cardData;
		
		} else {
			var p1Data = lastRound["player1"] as Dictionary<string, object>;
			var moveData = MoveData.FromDictionary(p1Data);
			var cardData = new CardData(moveData.cardID, moveData.type, this.GetOpponentName());

			Debug.Log(string.Format("Last Opponents Move  {0}", moveData));
			return cardData;
		}

	
	}

	/// <summary>
	/// Of the two moves in the newest complete round, returns the one with the later timestamp,
	/// with player1 winning ties. A parse failure is logged and yields null.
	/// </summary>
	public MoveData LastCompleteRoundMove() {
		if (RoundList.Count == 0) {
			return null;
		}

		var rIndex = lastCompletedRound();
		if (rIndex == -1) {
			return null;
		}

		var lastRound = RoundList[rIndex] as Dictionary<string, object>;
		try {
		var player1MoveData = MoveData.FromDictionary(lastRound["player1"] as Dictionary<string, object>);
		var player2MoveData = MoveData.FromDictionary(lastRound["player2"] as Dictionary<string, object>);

		return ((player1MoveData.timeStamp.CompareTo(player2MoveData.timeStamp)) >= 0) ? player1MoveData : player2MoveData;

		} catch {
			Debug.LogError(string.Format("Failed to get move data for round index {0}", rIndex));
		}

		return null;
		
	}

	/// <summary>
	/// Scans from the end so that the newest round with both player1 and player2 keys wins. With
	/// rounds [both, both, player1 only] it returns 1; it returns -1 when no round qualifies.
	/// </summary>
	int lastCompletedRound () {
		if (RoundList.Count == 0) {
			return -1;
		}

		for (int i = RoundList.Count-1; i >= 0; i--) {
			var round = RoundList[i] as Dictionary<string, object>;
			if (round.ContainsKey("player1") && round.ContainsKey("player2")) {
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Judges the newest complete round from the client's side, so WIN means the client's card beat
	/// the opponent's. Returns NONE when no round is complete.
	/// </summary>
	public RSBE.DECISION GetLastResult () {
		int roundIndex = lastCompletedRound();
		if (roundIndex < 0) {
			return RSBE.DECISION.NONE;
		}

		string playerKey = (clientRole == 1) ? "player1" : "player2";
		string opponentKey = (clientRole == 1) ? "player2" : "player1";

		var lastRound = RoundList[roundIndex] as Dictionary<string, object>;
		var playerMove = MoveData.FromDictionary(lastRound[playerKey] as Dictionary<string, object>);
		var opponentMove = MoveData.FromDictionary(lastRound[opponentKey] as Dictionary<string, object>);

		return RSBE.DecideRound(playerMove.type, opponentMove.type);
	}

	public void addRule(RSBE.MATCH_RULE rule) {
		this.rules.Add(rule);
	}

	/// <summary>
	/// Maps a client-relative side to p1Stars or p2Stars; for role 2, PLAYER gives p2Stars and
	/// OPPONENT gives p1Stars.
	/// </summary>
	public int getStars(RSBE.SIDE side) {
		if(side == RSBE.SIDE.PLAYER) {
			return (this.clientRole == 1) ? p1Stars : p2Stars;
		} else {
			return (this.clientRole == 1) ? p2Stars : p1Stars;
		}
	}

	/// <summary>
	/// Returns json_string, which stays null unless a caller sets it.
	/// </summary>
	public override string ToString() {
		return json_string;
	}

	public void RoundsTest() {
		var move = LastCompleteRoundMove();
		if(move != null) {
			Debug.Log(String.Format("Last move {0} {1} {2}", move.timeStamp, move.type, move.cardID));
		} else {
			Debug.Log("No moves, match started at " +  startDate);
		}
	}
	
}
