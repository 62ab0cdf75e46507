/*
 * Shows one match in the match list and lets the player enter or quit it by the match's id.
 */
using Roshambo.Networking;
using System;
using TMPro;
using UnityEngine;

public class MatchListing : MonoBehaviour
{
    private string id;
    [SerializeField]
    private TextMeshProUGUI matchName, startDate, matchType, rounds, roundLength, opponentName;

    public MatchData match { get; private set; }

    public void LoadMatch(MatchData match)
    {
        id = match.id;
        this.match = match;

        // Only the first 8 characters of the id are shown; Substring throws if the id is shorter.
        matchName.text = match.id.Substring(0, 8) + "...";
        matchType.text = RSBE.MatchTypeAndRulesString(match.type, match.rules);
        rounds.text = match.rounds.ToString();
        roundLength.text = UTools.timeString(match.roundLength);
        opponentName.text = match.GetOpponentName();
        // DateTime.MinValue marks a match that has not started, which shows the waiting text
        // instead of a date.
        startDate.text = match.startDate != DateTime.MinValue ? match.startDate.ToString() : Lang.Say("waiting_to_start");
    }

    public void EnterMatch() {
        ServerManager.EnterMatch(id);
    }
    public void QuitMatch() {
        // Ends the match, so the list's next refresh drops it.
        ServerManager.EndGame(id);
    }
}
