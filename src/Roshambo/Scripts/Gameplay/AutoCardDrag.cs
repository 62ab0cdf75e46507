/*
 * Moves a card from a CardGrid to a target object, either by an animated glide that marks it
 * placed on arrival or by an instant jump that leaves its placed state alone.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Roshambo.Scripts.Gameplay
{
    public class AutoCardDrag: MonoBehaviour
    {
        [SerializeField] private GameObject target;
        [SerializeField] private CardGrid grid;

        public Card dragCardToTarget(int position)
        {
            var card = grid.CardList[position];
            card.SetSortingLayer("Card Grid");
            StartCoroutine(dragRoutine(card));

            return card;
        }

        public void placeCardOnTarget(int position)
        {
            var card = grid.CardList[position];
            card.SetSortingLayer("Card Grid");
            card.transform.position = target.transform.position;

        }

        IEnumerator dragRoutine(Card card)
        {
            var pos = target.transform.position;

            // Each frame covers a deltaTime/0.1 share of the remaining gap, so the card eases in
            // and stops within 0.1 units of the target position, which is read once at the start.
            while (Vector3.Distance(card.transform.position, pos) > 0.1f)
            {
                card.transform.position = Vector3.Lerp(card.transform.position, pos, Time.deltaTime / 0.1f);
                yield return null;
            }

            card.Place();

            yield return null;
        }

    }
}
