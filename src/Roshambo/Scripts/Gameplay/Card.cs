/*
 * Shows one card whose face comes from its CardData; while the back object is active, the face is
 * hidden. A flip switches at once or through an animated squeeze. Scale also shows state: pickUp
 * and Place enlarge the card to 1.3 and putDown restores it to 1.0. The sorting layer is set on
 * the card, back and face renderers together.
 */
using static RSBE;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Roshambo.Scripts.Gameplay
{
    public class Card : MonoBehaviour
    {
        [SerializeField] private GameObject cardBack;
        [SerializeField] private CardFace cardFace;
        public CardData data { get; private set; }
        private Coroutine flipping;
        /// <summary>
        /// Cards on the PLAYER side start face up and all others face down.
        /// </summary>
        [SerializeField] private SIDE side;
        private bool showing; // is the face of the card showing ?

        public bool held { get; private set; }
        public bool placed { get; set; }

        void Start()
        {
            showFace(side == SIDE.PLAYER);
            held = false;
            SetSortingLayer("Card Grid");
        }

        public void setCardData(CardData data)
        {
            this.data = data;
            cardFace.setFace(data.type);
        }

        public void showFace(bool show)
        {
            showing = show;
            cardBack.SetActive(!show);
        }

        public void flip()
        {
            showFace(!showing);
        }

        public void AnimatedFlip()
        {
            // A flip already running is not restarted; the routine clears flipping when it ends.
            if (flipping == null)
                flipping = StartCoroutine(AnimatedFlipRoutine());
        }

        IEnumerator AnimatedFlipRoutine()
        {
            var scale = transform.localScale;
            // The card narrows toward 0.1 wide, swaps faces when it is near edge-on, then widens
            // again.
            while (transform.localScale.x > 0.1f + 0.01f * scale.x)
            {
                transform.localScale = Vector3.Lerp(transform.localScale, new Vector3(0.1f, scale.y, scale.z), Time.deltaTime / 0.1f);
                yield return null;
            }

            flip();

            while (transform.localScale.x < 0.99f * scale.x)
            {
                transform.localScale = Vector3.Lerp(transform.localScale, scale, Time.deltaTime / 0.1f);
                yield return null;
            }

            // Snaps to the saved scale, since the widening loop stops at 99% of it.
            transform.localScale = scale;

            flipping = null;
        }

        public void SetSortingLayer(string slName)
        {
            GetComponent<SpriteRenderer>().sortingLayerName = slName;
            cardBack.GetComponent<SpriteRenderer>().sortingLayerName = slName;
            this.cardFace.gameObject.GetComponent<SpriteRenderer>().sortingLayerName = slName;
        }
        public void pickUp()
        {
            transform.localScale = new Vector3(1.3f, 1.3f, 1f);
            held = true;
        }
        public void putDown()
        {
            transform.localScale = new Vector3(1.0f, 1.0f, 1f);
            held = false;
        }

        public void Place()
        {
            placed = true;
            transform.localScale = new Vector3(1.3f, 1.3f, 1f);
        }

        public void Burn()
        {
            Destroy(gameObject);
        }

        /// <summary>
        /// Does nothing when the card has no DragAndDrop component.
        /// </summary>
        public void SetRemoveable()
        {
            var dragAndDrop = GetComponent<DragAndDrop>();
            if (dragAndDrop == null) return;
            dragAndDrop.longPressRemovable = true;
        }
    }
}
