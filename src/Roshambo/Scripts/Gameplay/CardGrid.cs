/*
 * Lays out a 3-by-3 grid. loadGrid places a spot at each of cardGridSize positions, plus a
 * numbered DropZone on a selection grid. loadCards rebuilds Card objects from cardSelection at the
 * same positions and tracks them both by id and in CardList. On a grid with removable cards, a
 * long press returns a card to the player's stock and redraws the grid.
 */
using Roshambo.Networking;
using static RSBE;
using System.Collections.Generic;
using UnityEngine;

namespace Roshambo.Scripts.Gameplay
{
    public class CardGrid : MonoBehaviour
    {
        [SerializeField] private GameObject spotPrefab;
        [SerializeField] private Card cardPrefab;
        [SerializeField] private DropZone dropZonePrefab;
        [SerializeField] private bool selectionGrid;
        [SerializeField] private bool removeableCards;
        public Vector2 gridSpacing = new Vector2(5, 5);

        public List<DropZone> dropZones { get; private set; }
        public CardSelection cardSelection;
        public Dictionary<int, Card> cardsById = new Dictionary<int, Card>();
        public List<Card> CardList = new List<Card>(); // dont use this for selectionGrid

        private int rows = 3;
        private int cols = 3;
        public SIDE side;

        void Start()
        {
            // dropZones stays null on a grid that is not a selection grid.
            if (selectionGrid) dropZones = new List<DropZone>();
            loadGrid();
        }

        public void loadGrid()
        {
            for (int i = 0; i < cardGridSize; i++)
            {
                // Slot i maps to column i % cols and to row i / rows, going downward. For example,
                // i = 5 with spacing 5 gives x = 10 and y = -5.
                float x = i % cols * gridSpacing.x;
                float y = -i / rows * gridSpacing.y;
                var pos = new Vector3(x, y, 0);

                var spot = Instantiate(spotPrefab, transform);
                spot.transform.localPosition = pos;

                if (selectionGrid)
                {
                    var dropZone = Instantiate(dropZonePrefab, transform);
                    dropZone.position = i;
                    dropZone.transform.localPosition = pos;
                    dropZones.Add(dropZone);
                }
            }
        }

        public void ClearCards()
        {
            // Destroys every tracked card object before both collections are cleared.
            if (cardsById.Count > 0)
            {
                foreach (var card in cardsById.Values)
                    Destroy(card.gameObject);

                cardsById.Clear();
            }

            CardList.Clear();
        }

        public void loadCards()
        {
            Debug.Log($"Load Cards {cardSelection}\n{Time.time}");
            ClearCards();

            var cards = cardSelection.cards;

            // A null slot keeps its position but gets no card, so CardList holds only filled
            // slots, in slot order.
            for (int i = 0; i < cards.Length; i++)
            {
                float x = i % cols * gridSpacing.x;
                float y = -i / rows * gridSpacing.y;
                var pos = new Vector3(x, y, 0);

                var data = cards[i];

                if (data != null)
                {
                    var card = Instantiate(cardPrefab, transform);
                    card.setCardData(data);
                    // Add throws if two slots hold the same card id.
                    cardsById.Add(card.data.id, card);
                    CardList.Add(card);
                    card.transform.localPosition = pos;
                    card.transform.localScale = new Vector3(1, 1, (side == SIDE.OPPONENT ? -1 : 1));

                    if (removeableCards)
                    {
                        card.SetRemoveable();
                        card.placed = true;
                        // Marks the card placed and wires its long press to ReturnCardToStock.
                        card.GetComponent<DragAndDrop>().LongPressAction = () => ReturnCardToStock(card);
                    }
                    card.SetSortingLayer("CardGrid");
                }
            }
        }

        /// <summary>
        /// Removes the card from the selection by its data position, adds its data back to the
        /// stock for its type, then rebuilds all cards so the grid matches the selection.
        /// </summary>
        private void ReturnCardToStock(Card card)
        {
            Debug.Log($"Return card {card.data.id}, {card.data.type} to stock");
            cardSelection.removeCard(card.data.position);
            Static.playerData.stock[card.data.type].Add(card.data);
            loadCards();
        }
    }
}
