/*
 * Holds one player's counters and a stock of unplaced cards, kept as one list per type. It also
 * holds card selections: the one being built and those already tied to match ids. AutoSelectCard
 * moves the first stock card of a type into a free slot of a selection. assignNextCardsToMatch
 * files the current selection under a match id and starts a new one.
 */
using System.Collections.Generic;
using UnityEngine;
public class PlayerData {

    public string username {get; private set;}
    public string email {get; private set;}
    public Dictionary<RSBE.TYPE, List<CardData>> stock {get; private set;}
    public int stars {get; set;}
    public int cards {get; set;}
    public int number {get; set;}

    public Dictionary<string, CardSelection> CardSelectionsByMatchID = new Dictionary<string, CardSelection>();
    public CardSelection nextCardSelection = new CardSelection();

    public PlayerData(string username) {
        this.username = username;
        stock = new Dictionary<RSBE.TYPE, List<CardData>>();
        
        // Only ROCK, PAPER and SCISSORS get lists, so AddCard, RemoveCard or AutoSelectCard with
        // any other type, such as NONE, throws KeyNotFoundException.
        stock[RSBE.TYPE.ROCK] = new List<CardData>();
        stock[RSBE.TYPE.PAPER] = new List<CardData>();
        stock[RSBE.TYPE.SCISSORS] = new List<CardData>();
        number = 0;
        stars = 0;
        cards = 0;
    }

    public void AddCard(CardData card) {
        stock[card.type].Add(card);
    }

    public void RemoveCard(CardData card) {
        stock[card.type].Remove(card);
    }

    public void assignNextCardsToMatch(string matchID) {
        nextCardSelection.assignToMatch(matchID);
        // Indexer assignment replaces any selection already stored under the same match id.
        CardSelectionsByMatchID[matchID] = nextCardSelection;
        nextCardSelection = new CardSelection();
    }

    public bool AutoSelectCard(RSBE.TYPE type, int position, CardSelection selection) {
        // A taken slot returns false before stock is touched, so no card leaves the stock.
        if(selection.cards[position] != null) {
            return false;
        }
        if (stock[type].Count > 0) {
            CardData card = stock[type][0];
            card.Select(position);
            selection.addCard(card, position);
            stock[type].RemoveAt(0);
            Debug.Log(string.Format("Selecting {0} at position {1}", card.id, position));
            return true;
        }
        Debug.Log("NO CARD FOUND FOR SELECTION");
        return false;
    }

    public override string ToString() {
        return string.Format("Player {0} num: {1}", username, number);
    }
}
