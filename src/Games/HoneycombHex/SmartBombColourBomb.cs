using System.Collections.Generic;
using UnityEngine;

namespace Games.HoneycombHex
{
    /// <summary>
    /// Dragged onto a crystal to crush every crystal of that colour which has no rock.
    /// </summary>
    public class SmartBombColourBomb : SmartBombBase, IDraggable
    {
        public override void Start()
        {
            base.Start();
            GetComponent<SpriteRenderer>().sprite = manager.smartBombSprites[(int)HoneycombHexGameManager.SmartBombType.ColourBomb];
        }

        /// <summary>
        /// The selection is rebuilt every frame because the crystals under and around the pointer
        /// keep moving.
        /// </summary>
        private void Update()
        {
            if (manager.smartBombDraggingInProgress && isDragged)
                UpdateSelection();
        }

        public override void PickUp()
        {
        }

        public override void Drag(Crystal c)
        {
            // Rock and boundary crystals cannot be targeted.
            if (c != null && !DragTargetRestrictions(c))
                manager.smartBombDragTarget = c;
            else
                manager.smartBombDragTarget = null;
        }

        public override void Release()
        {
            UpdateSelection();

            // The bomb is spent only when a valid target with at least one selected crystal exists
            // and play is running; otherwise it returns to its slot.
            if (manager.smartBombDragTarget != null && manager.smartBombSelectedCrystals.Count > 0 && !manager.gameOver && !manager.gamePaused)
            {
                manager.hasColourBombUsed = true;
                // Removed from the slot before crushing so the slot count and the next bomb's
                // visibility update at once.
                manager.inventory[slot].Remove(this);
                manager.ActionAfterUserInput();

                foreach (Crystal c in manager.smartBombSelectedCrystals)
                {
                    if (c == null)
                        continue;

                    // Rock crystals restore their scale before being crushed.
                    if (c.rockLevel > 0)
                        StartCoroutine(c.AlterScale(1, 0, true));

                    c.Crush();
                }
                manager.ActionAfterCrushingSeveralCrystals(manager.smartBombSelectedCrystals, false);
                manager.smartBombSelectedCrystals.Clear();
                manager.PlayColorBombSound();
                StartCoroutine(Destroy());
            }
            else
                StartCoroutine(Return());
        }

        /// <summary>
        /// Cancels the drag on pause or game over, clears the selection without a target, and
        /// otherwise adds or removes crystals so the selection matches the target's colour.
        /// </summary>
        private void UpdateSelection()
        {
            if (manager.gameOver || manager.gamePaused)
            {
                if (manager.smartBombDraggingInProgress && isDragged)
                {
                    StartCoroutine(Return());
                    manager.smartBombDraggingInProgress = false;
                    isDragged = false;
                }
                manager.smartBombDragTarget = null;
            }

            if (manager.smartBombDragTarget == null)
            {
                foreach (Crystal c in manager.smartBombSelectedCrystals)
                {
                    if (c == null)
                        continue;

                    StartCoroutine(c.AlterScale(1, 0, true));
                }
                manager.smartBombSelectedCrystals.Clear();
            }
            else
            {
                foreach (Crystal c in manager.activeCrystals)
                {
                    if (c == null || c.destroyed)
                        continue;

                    int itemPosition = manager.smartBombSelectedCrystals.FindIndex(x => x == c);
                    if (ConditionsToAddToSelections(c) && itemPosition == -1)
                    {
                        manager.smartBombSelectedCrystals.Add(c);
                        // Selected crystals shrink to show they are chosen; dropping out of the
                        // selection restores scale 1.
                        c.StartCoroutine(c.AlterScale(manager.cDrawMiniatureFactor, 0, true));
                    }
                    else if (ConditionsToRemoveFromSelections(c) && itemPosition != -1)
                    {
                        manager.smartBombSelectedCrystals.Remove(c);
                        StartCoroutine(c.AlterScale(1, 0, true));
                    }
                }
            }
        }

        private bool DragTargetRestrictions(Crystal c)
        {
            return c.rockLevel > 0 || c.boundaryType > 0;
        }

        private bool ConditionsToAddToSelections(Crystal c)
        {
            return c.color == manager.smartBombDragTarget.color && c.rockLevel == 0;
        }

        private bool ConditionsToRemoveFromSelections(Crystal c)
        {
            return c.color != manager.smartBombDragTarget.color || c.rockLevel > 0;
        }
    }
}
