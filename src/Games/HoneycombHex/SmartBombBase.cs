using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Games.HoneycombHex
{
    /// <summary>
    /// Shared input handling for smart bombs: a subclass marked IDraggable is dragged onto
    /// crystals, one marked IClickable acts on a click.
    /// </summary>
    public class SmartBombBase : MonoBehaviour
    {
        protected HoneycombHexGameManager manager;

        [HideInInspector] public int slot;

        protected bool isDragged;
        protected Vector3 originalPosition;

        private void OnGUI()
        {
        }

        public virtual void Awake()
        {
            manager = Camera.main.GetComponent<HoneycombHexGameManager>();
        }

        public virtual void Start()
        {
        }

        /// <summary>
        /// A bomb disabled mid-drag snaps back to where the drag began and becomes clickable again.
        /// </summary>
        public void OnDisable()
        {
            //reset selection
            if (isDragged)
            {
                transform.position = originalPosition;
                GetComponent<BoxCollider2D>().enabled = true;
            }
        }

        public void OnMouseUpAsButton()
        {
            OnPointerUpAsButton();
        }

        public void OnMouseDown()
        {
            OnPointerDown();
        }

        public void OnMouseUp()
        {
            OnPointerUp();
        }

        /// <summary>
        /// Drags only continue while the manager still reports one in progress, so a drag cancelled
        /// by pause or game over stops following the pointer.
        /// </summary>
        public void OnMouseDrag()
        {
            if (this is IDraggable)
            {
                if (!manager.smartBombDraggingInProgress)
                    return;

                Vector2 ray = Camera.main.ScreenToWorldPoint(PointerPosition());
                RaycastHit2D hitInfo = Physics2D.Raycast(ray, Vector2.zero);
                if (hitInfo && hitInfo.transform.gameObject.GetComponent<Crystal>() != null)
                    Drag(hitInfo.transform.gameObject.GetComponent<Crystal>());
                else
                    Drag(null);

                MoveBomb();
            }
        }

        private void MoveBomb()
        {
            transform.position = Camera.main.ScreenToWorldPoint(PointerPosition());
            // Keeps the dragged bomb 2 units in front of its slot, and in front of every bomb
            // still stacked there.
            transform.position = new Vector3(transform.position.x, transform.position.y, manager.inventory[slot].transform.position.z - 2 + 0.001f - 0.001f * manager.inventory[slot].items.Count);
        }

        public void OnPointerUpAsButton()
        {
            if (manager.gameOver || manager.gamePaused)
                return;

            // Bombs cannot be used while the board is waiting for crystals to settle.
            if (manager.waitToRest && !manager.allSnapped)
                return;

            if (this is IClickable)
                ClickAction();
        }

        public virtual void ClickAction()
        {
        }

        public void OnPointerDown()
        {
            if (manager.gameOver || manager.gamePaused)
                return;

            if (manager.waitToRest && !manager.allSnapped)
                return;

            if (this is IDraggable)
            {
                originalPosition = transform.position;
                manager.smartBombDraggingInProgress = true;
                isDragged = true;
                // The collider is turned off so the raycast in OnMouseDrag hits the crystal under
                // the pointer rather than the bomb itself.
                GetComponent<BoxCollider2D>().enabled = false;

                // Crystals are frozen during the drag so the selection does not move, and released
                // again in OnPointerUp.
                if (manager.waitToRest)
                    manager.FreezeCrystals(true);

                PickUp();
            }

            // Touching a bomb cancels a pending crystal swap, shrinking the last selected crystal
            // back to normal scale.
            if (manager.switchControlInProgress)
            {
                manager.switchControlInProgress = false;

                StartCoroutine(manager.switchControlFirstSelected[manager.switchControlFirstSelected.Count - 1].AlterScale(1f, 3, true));
                manager.switchControlFirstSelected.Remove(manager.switchControlFirstSelected[manager.switchControlFirstSelected.Count - 1]);
            }
        }

        public virtual void PickUp()
        {
        }

        protected Vector3 PointerPosition()
        {
            return Input.mousePosition;
        }

        public virtual void Drag(Crystal c)
        {
        }

        public void OnPointerUp()
        {
            if (this is IDraggable)
            {
                // Skips release if the drag was already cancelled by UpdateSelection.
                if (!manager.smartBombDraggingInProgress)
                    return;

                Release();

                manager.smartBombDragTarget = null;
                manager.smartBombDraggingInProgress = false;
                isDragged = false;

                if (manager.waitToRest)
                    manager.FreezeCrystals(false);
            }
        }

        public virtual void Release()
        {
        }

        /// <summary>
        /// The bomb is hidden at once but kept alive for 5 seconds, letting coroutines it started
        /// on itself finish before the object is destroyed and counted as used.
        /// </summary>
        protected IEnumerator Destroy()
        {
            GetComponent<Renderer>().enabled = false;
            GetComponent<BoxCollider2D>().enabled = false;
            yield return new WaitForSeconds(5f);
            manager.numberOfBombsUsed++;
            Destroy(gameObject);
        }

        protected IEnumerator Return()
        {
            //speed of the return movement, normalized to time scale
            float speed = 500 / Time.timeScale;

            Vector3 rest = originalPosition - transform.position;
            while (rest.magnitude > 0)
            {
                Vector3 toMove = speed * Time.deltaTime * (originalPosition - transform.position).normalized;

                // The last step lands exactly on the start position instead of overshooting it.
                if (rest.magnitude > toMove.magnitude)
                    rest = originalPosition - (transform.position + toMove);
                else
                {
                    toMove = rest;
                    rest = Vector3.zero;
                }

                transform.position = transform.position + toMove;
                yield return null;
            }
            // The collider is restored only once the bomb is back in its slot.
            GetComponent<BoxCollider2D>().enabled = true;
        }
    }
}
