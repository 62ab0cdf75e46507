/*
 * Holds the cards chosen for a match in a fixed grid of RSBE.cardGridSize slots, with a running
 * Count of filled slots and the match id once assignToMatch is called. addCard and removeCard keep
 * each card's position equal to its slot index. ReturnCardToStock moves a card from its slot back
 * into the stock list for its type in Static.playerData.
 */
using System.Text;
using UnityEngine;
public class CardSelection {
    public CardData[] cards {get; private set;}
    public string matchID {get; private set;}
    private bool assigned { get { return matchID != null; } }
    public int Count { get; private set; }

    public CardSelection() {
        cards = new CardData[RSBE.cardGridSize];
        Count = 0;
    }

    public void assignToMatch(string id) {
        matchID = id;
    }

    /// <summary>
    /// A taken slot leaves the card as it is and returns false.
    /// </summary>
    public bool addCard(CardData card, int position) {
        if (cards[position] != null) {
            return false;
        }
        cards[position] = card;
        card.Select(position);
        Count++;
        return true;
    }

    /// <summary>
    /// Expects a filled slot; an empty one leaves temp null, so the Deselect call throws and Count
    /// is not changed.
    /// </summary>
    public CardData removeCard(int position) {
        CardData temp = cards[position];
        temp.Deselect();
        cards[position] = null;
        Count--;
        return temp;
    }

    /// <summary>
    /// Replaces the array instead of emptying it, so cards that were in it keep their old position
    /// values.
    /// </summary>
    public void Clear() {
        cards = new CardData[RSBE.cardGridSize];
        Count = 0;
    }

    /// <summary>
    /// A new selection on each call (a match removes its played cards from it), filling every slot
    /// with negative ids, for example -10, -20, -30, so they never clash with real ones.
    /// </summary>
    public static CardSelection Placeholder {
        get {
            var placeholder = new CardSelection();
            for (int i = 0; i < RSBE.cardGridSize; ++i) {
                CardData temp = new CardData((i + 1) * -10, RSBE.TYPE.NONE, "placeholder");
                placeholder.addCard(temp, i);
            }
            return placeholder;
        }
    }

    public void ReturnCardToStock(int index) {
        CardData temp = cards[index];
        if (temp == null) {
            return;
        }
        Debug.Log(string.Format("Return card {0}, {1} to stock", temp.id, temp.type));
        // Removes by the card's own position, which addCard set equal to index, then appends the
        // card to the end of the stock list for its type.
        removeCard(temp.position);
        Static.playerData.stock[temp.type].Add(temp);
    }

    public void ReturnAllCards() {
        // Slots are set to null during the loop; this is allowed because foreach over an array
        // does not detect changes to its elements.
        foreach (CardData card in cards) {
            if (card != null) {
                ReturnCardToStock(card.position);
            }
        }
    }

    /// <summary>
    /// Example for three slots holding ids 5, empty and 7: " | 5 | ___ | 7 |  Count: 2".
    /// </summary>
    public override string ToString() {
        StringBuilder allIDs = new StringBuilder(" | ");
        foreach (CardData card in cards) {
            if (card == null) {
                allIDs.Append("___");
            }
            else {
                allIDs.Append(card.id.ToString());
            }
            allIDs.Append(" | ");
        }
        allIDs.Append(" Count: " + Count);
        return allIDs.ToString();
    }

}
