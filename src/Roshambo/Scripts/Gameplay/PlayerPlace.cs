/*
 * A drop zone for the player's cards. Overlapping card colliders set or clear their drag target.
 * When a card is dropped here, dragging is locked, the card's home moves to this place so it
 * settles here, and the move is recorded through GamePlayer.place, which triggers its submission.
 */
using UnityEngine;


namespace Roshambo.Scripts.Gameplay
{
    public class PlayerPlace : DropPlace
    {
        [SerializeField]
        GameplayManager gameplayManager;

        void OnTriggerEnter2D(Collider2D obj)
        {
            if (obj.gameObject.tag == "Card")
            {
                obj.gameObject.GetComponent<DragAndDrop>().SetTarget(this);
            }
        }

        void OnTriggerExit2D(Collider2D obj)
        {
            if (obj.gameObject.tag == "Card")
            {
                obj.gameObject.GetComponent<DragAndDrop>().ClearTarget();
            }
        }

        public override void CardIsPlaced(DragAndDrop dropped)
        {
            Static.mouseCanDrag = false;
            Card card = dropped.card;

            dropped.homePos = transform.localPosition;

            Debug.Log(string.Format("Player places: {0}", card.data));

            gameplayManager.player.place(card.data);
        }
    }
}
