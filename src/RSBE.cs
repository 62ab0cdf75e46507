/*
 * Static helpers and shared state for a rock-paper-scissors game: conversions between card types,
 * match statuses and their server strings, random card picks and round decisions. The other
 * classes call StringToType and StringToStatus when parsing server data and DecideRound to judge a
 * round. The static fields hold match-wide values that any class can read or change.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Text;

public class RSBE {
	public static string serverURL  = "";
	


	public enum TYPE { NONE, ROCK, PAPER, SCISSORS, STAR };

	public static bool matchState;
	public static bool playerPlaced = false;
	public static bool opponentPlaced = false;
	
	public static float matchTimeStart;
	public static float RoundLength;

	public static int cardGridSize = 9;

	public static int PASSWORD_MIN_LENGTH = 5;

	/// <summary>
	/// Uses the singular SCISSOR spelling, the same one TypeToName returns and StringToType
	/// accepts.
	/// </summary>
	public static string[] CardStringTypes = new string[] {"ROCK", "PAPER", "SCISSOR"};

	/// <summary>
	/// STAR and NONE reach the default, which logs and returns an empty string.
	/// </summary>
	public static string TypeToName(TYPE type) {
		switch(type) {
		case TYPE.ROCK:
			return "ROCK";
		case TYPE.PAPER:
			return "PAPER";	
		case TYPE.SCISSORS:
			return "SCISSOR";
		default:
			Debug.Log("Invaild Type for Name");
			return "";
		}
	}

	/// <summary>
	/// Only the three upper-case names map to a type; anything else, including null, logs an error
	/// and gives NONE.
	/// </summary>
	public static TYPE StringToType (string cardType) {
		switch (cardType) {
			case "ROCK":
				return TYPE.ROCK;

			case "PAPER":
				return TYPE.PAPER;

			case "SCISSOR":
				return TYPE.SCISSORS;

			default:
				Debug.LogError("Invaild Card Type String " + cardType + " not recognized.");
				return TYPE.NONE;
		}
	}


	/// <summary>
	/// Matching is case-sensitive and the cases differ: COMPLETED is upper-case while the others
	/// are lower-case. Unknown strings give NONE, and SETUP and BETWEEN_ROUNDS have no string at
	/// all.
	/// </summary>
	public static MATCH_STATUS StringToStatus (string status) {
		switch (status) {
			case "waiting":
				return MATCH_STATUS.WAITING;
			case "active":
				return MATCH_STATUS.ACTIVE;
			case "COMPLETED":
				return MATCH_STATUS.COMPLETE;
			case "aborted":
				return MATCH_STATUS.ABORTED;
			default:
				return MATCH_STATUS.NONE;
		}
	}

	public static TYPE RandomCardType() {
		var types = new TYPE [] {TYPE.ROCK, TYPE.PAPER, TYPE.SCISSORS};
		// Unity's integer Random.Range excludes its upper bound, so indices 0 to 2 are drawn.
		return types[Random.Range(0,3)];
	}

	/// <summary>
	/// Only SHORT and LONG add text, so PUBLIC or PRIVATE give an empty string.
	/// </summary>
	public static string MatchTypeAndRulesString (MATCH_TYPE type,  List<MATCH_RULE> rules) {
		var builder = new StringBuilder();
		switch (type) {
			case MATCH_TYPE.SHORT:
				builder.Append("Short ");
				break;

			case MATCH_TYPE.LONG:
				builder.Append("Long ");
				break;
		}	

		return builder.ToString();
	}

	public enum MATCH_STATUS {
		WAITING, SETUP, ACTIVE, ABORTED, BETWEEN_ROUNDS,  COMPLETE, NONE,
	}

	public enum DECISION {
		NONE, WIN, LOSE, DRAW,
	}



	public enum MATCH_TYPE {
		SHORT, LONG, PUBLIC, PRIVATE
	}

	public enum MATCH_ENDGAME {
		ALL_CARDS, ROUNDS,
	}


	public enum MATCH_RULE {
	    WINER_TAKES_ALL,
	}

	public enum SIDE {
		PLAYER, OPPONENT
	}

	internal static string MatchTypeToString(MATCH_TYPE type)
	{
		switch(type) {
			case MATCH_TYPE.SHORT:
				return "short";
			case MATCH_TYPE.LONG:
				return "long";
			default:
				return "invalid";
		}
	}

	

	/// <summary>
	/// The checks run in order: equal moves draw (even NONE against NONE), a missing client move
	/// loses, a missing opponent move wins, then the usual cycle applies. For example, PAPER
	/// against ROCK wins and PAPER against SCISSORS loses. A client STAR against any other real
	/// type reaches the default and returns NONE.
	/// </summary>
	internal static DECISION DecideRound(TYPE clientMove, TYPE opponentMove)
	{
		if (clientMove == opponentMove) {
			return DECISION.DRAW;
		}

		if (clientMove == TYPE.NONE) {
			return DECISION.LOSE;
		}
		
		if (opponentMove == TYPE.NONE) {
			return DECISION.WIN;
		}


		switch (clientMove) {
			case TYPE.ROCK:
				switch(opponentMove) {
					case TYPE.SCISSORS:
						return DECISION.WIN;

					default:
						return DECISION.LOSE;
				}

			case TYPE.PAPER:
				switch(opponentMove) {
					case TYPE.ROCK:
						return DECISION.WIN;

					default:
						return DECISION.LOSE;
				}


			case TYPE.SCISSORS:
				switch(opponentMove) {
					case TYPE.PAPER: 
						return DECISION.WIN;

					default:
						return DECISION.LOSE;
				}
			default:
				break;

			
		}

		return DECISION.NONE;
	}

    /// <summary>
    /// Numbers ROCK, PAPER and SCISSORS as 1 to 3; any other type logs an error and returns -1.
    /// </summary>
    internal static int TypeToInt(TYPE type) {
        switch(type) {
            case TYPE.ROCK:
                return 1;
            case TYPE.PAPER:
                return 2;
            case TYPE.SCISSORS:
                return 3;
            default:
                Debug.LogError("Invaild RSBE Type: TypeToInt(type)");
                return -1;
        }
    }
}
