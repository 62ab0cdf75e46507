using UnityEngine;

using static RSBE;

namespace Roshambo.Scripts.Gameplay
{
    /// <summary>
    /// All participants in a match have access to a GamePlayer object.
    /// Their hands may choose to <see cref="place(CardData)"/> a particular <see cref="CardData"/>.
    /// </summary>
    public class GamePlayer
    {
        public GameplayManager gm;

        public PlayerData data { get; private set; }
        public SIDE side { get; private set; }
        public CardData move { get; private set; }
 
        /// <summary>
        /// NoCard marks an empty move; clearMove resets to it between rounds.
        /// </summary>
        public bool hasPlaced { get { return move != CardData.NoCard; } }
        public GamePlayer(PlayerData data, SIDE side)
        {
            this.data = data;
            this.side = side;
            move = CardData.NoCard;
        }

        public void place(CardData card)
        {
            Debug.Log(string.Format("{0} has placed {1}, pos: {2}", data.username, card, card.position));
            this.move = card;


            // Only the local player reports to the manager here; opponent moves come in through
            // setCurrentMove.
            if (side == SIDE.PLAYER)
            {
                gm.onMoveMade(side, card.position);
            }
        }

        public void clearMove()
        {
            move = CardData.NoCard;
        }


        
    }
}
