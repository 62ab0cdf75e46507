/*
 * Lets the player drag a card with the mouse and hands it to a drop place on release. While the
 * card is held, Update keeps it under the pointer; otherwise it eases the card back toward
 * homePos, which a drop place may move. Drop places register through SetTarget and ClearTarget as
 * colliders overlap, and OnMouseUp places the card if a target is set. A card that cannot be
 * dragged may instead start a long press, which shows a ReturnIcon and runs LongPressAction once
 * the hold lasts longer than longPressLimit.
 */
using System;
using UnityEngine;

namespace Roshambo.Scripts.Gameplay
{
    public class DragAndDrop : MonoBehaviour
    {
        public Card card { get; private set; }
        private Vector3 mouseOffset;
        public Vector3 homePos;
        private DropPlace target = null;

        //LongPress
        public bool longPressRemovable;
        /// <summary>
        /// Static, so a single hold timer is shared by every card; it is reset at the start and end
        /// of each press.
        /// </summary>
        static float longPressCounter = 0f;
        static readonly float longPressLimit = 1f;
        bool longPressActive = false;
        public Action LongPressAction;
        public GameObject ReturnPrefab;
        ReturnIcon returnIcon;
        void Start()
        {
            card = gameObject.GetComponent<Card>();
            homePos = transform.position;
        }

        void Update()
        {
            if (card.held)
            {     
                     // The offset recorded in OnMouseDown is computed the same way, so the card
                     // does not jump to the pointer on the first frame.
                     transform.localPosition = getMousePos() + mouseOffset;               
            }
            else if ((transform.position - homePos).magnitude > 0.01)
            {
                returnToHome();
            }

            if (longPressRemovable && longPressActive)
            { 
                longPressCounter += Time.deltaTime;
                // Progress fraction; for example, 0.5 after half a second against the 1 second
                // limit.
                returnIcon.SetCompletionPercent(longPressCounter / longPressLimit);
                if (longPressCounter > longPressLimit)
                {
                    LongPressAction.Invoke();
                    clearLongPress();                
                }
            }
        }

        void OnMouseDown()
        {
            // Placed cards, and cards pressed while the manager has disabled dragging, fall
            // through to the long-press branch.
            if (!card.placed && Static.mouseCanDrag)
            {
                // Remember where inside the card the pointer grabbed it.
                mouseOffset = transform.localPosition - getMousePos();
                card.pickUp();

                card.SetSortingLayer("Top Card");
            }
            else
            {
                if(longPressRemovable)
                {
                    Debug.Log("Long Press activate\n" + Time.time);
                    longPressCounter = 0f;
                    longPressActive = true;
                    GameObject obj = Instantiate(ReturnPrefab, transform);
                    returnIcon = obj.GetComponent<ReturnIcon>();
                    returnIcon.SetCompletionPercent(0f);
                }          
            }        

        }

        void OnMouseUp()
        {
            card.putDown();        
            if (target != null)
            {
                setPlace();
            }
            if(longPressActive)
            {
                clearLongPress();
                Debug.Log("LongPress canceled\n" + Time.time);
            }
        }

        void clearLongPress()
        {
            longPressCounter = 0f;
            longPressActive = false;
            // returnIcon is always set while longPressActive is true, because OnMouseDown assigns
            // both together.
            Destroy(returnIcon.gameObject);
            returnIcon = null;
        }

        Vector3 getMousePos()
        {
            Vector3 mousePos = Input.mousePosition;
            mousePos = Camera.main.ScreenToWorldPoint(mousePos);
            return mousePos;
        }

        void returnToHome()
        {
            card.SetSortingLayer("Card Grid");
            // Covers deltaTime / 0.1 of the remaining distance each frame, about a sixth at 60
            // fps; at 10 fps or slower Lerp clamps t to 1 and the card snaps home.
            transform.position = Vector3.Lerp(transform.position, homePos, Time.deltaTime / 0.1f);
        }

        void setPlace()
        {
            if (target != null)
            {
                // The card is marked placed before the drop place records the move.
                card.Place();              
                target.CardIsPlaced(this);            
            }
        }


        //on trigger enter setPlace to target, on trigger exit remove target, check these against the card list on release
        public void SetTarget(DropPlace place)
        {
            target = place;
        }
        public void ClearTarget()
        {
            target = null;
        }

        public override string ToString()
        {
            return "Drag and Drop component\n of Card: " + card.data;
        }
    }
}
