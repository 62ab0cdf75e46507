/*
 * Plays the opponent side on a timer. Start picks a move time near the middle of the round, and
 * Update places a random card from the opponent's next selection once the remaining time drops
 * below that time. Activate switches it on or off.
 */
using System;
using UnityEngine;
using Roshambo.Networking;
using Roshambo.Scripts.Gameplay;

namespace Roshambo.Scripts.Gameplay
{
    public class AIOpponent : MonoBehaviour
    {
        [SerializeField] private GameplayManager gm;

        private GamePlayer self;
        private int makeMoveTime;
        private bool playersMovedFlag = false; // first player to make move ?
        /// <summary>
        /// Whole-number fractions of the round length. For a round of 30 they are 15, 7 and 3, so
        /// the first move time falls from 8 to 21, since the upper bound of Random.Range is
        /// exclusive.
        /// </summary>
        int halfRound;
        int quarterRound;
        int eighthRound;

        bool activated;
        
        void Start()
        {
            self = gm.opponent;
            halfRound = gm.match.roundLength / 2; 
            quarterRound = halfRound/2;
            eighthRound = quarterRound/2;
            makeMoveTime = halfRound + UnityEngine.Random.Range(-quarterRound,quarterRound);
            Debug.Log($"Make move time {makeMoveTime}");
        }
        
        void Update()
        {
            if (!activated) return;
            if (self.hasPlaced) return;
            
            // once the player has placed, plan to move within an eighth to a quarter of the round
            if (!playersMovedFlag && gm.player.hasPlaced)
            {
                int t = (int)(gm.remainingTime) - UnityEngine.Random.Range(eighthRound,quarterRound);
                // Remaining time counts down, so keeping the larger value means moving sooner.
                // With 20 left and a draw of 5 the target becomes at least 15.
                makeMoveTime = Mathf.Max(t, makeMoveTime);
            }
            
            if (gm.remainingTime < makeMoveTime)
            {
                makeMove();
            }
            
            
        }

        public void Activate(bool active) => activated = active;

        void makeMove()
        {
            self = gm.opponent; // get updated cardselection
            CardData card = null;
            // Picks random grid slots until one holds a card; the all-null check ends the loop
            // when no card is left.
            while (!self.data.nextCardSelection.cards.IsAllNull() && card == null)
            {
                card = self.data.nextCardSelection.cards[UnityEngine.Random.Range(0, RSBE.cardGridSize)];
            }

            if (card == null)
            {
                Debug.Log("No More Cards");
                return;
            }

            self.place(card);
        }
    }
}
