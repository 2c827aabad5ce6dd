using System.Collections.Generic;
using UnityEngine;

namespace Games.HoneycombHex
{
    /// <summary>
    /// Dragged onto a crystal to crush all crystals within a radius and push the crystals above
    /// outward.
    /// </summary>
    public class SmartBombDynamite : SmartBombBase, IDraggable
    {
        public override void Start()
        {
            base.Start();

            GetComponent<SpriteRenderer>().sprite = manager.smartBombSprites[(int)HoneycombHexGameManager.SmartBombType.Dynamite];
        }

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
            // Rock crystals can be targeted, only boundary crystals are excluded.
            if (c != null && !DragTargetRestrictions(c))
                manager.smartBombDragTarget = c;
            else
                manager.smartBombDragTarget = null;
        }

        public override void Release()
        {
            UpdateSelection();

            if (manager.smartBombDragTarget != null && manager.smartBombSelectedCrystals.Count > 0 && !manager.gameOver && !manager.gamePaused)
            {
                manager.hasBombUsed = true;
                manager.inventory[slot].Remove(this);
                manager.ActionAfterUserInput();
                // Kept before the loop because the drag target is cleared when the drag ends.
                Crystal dynamiteTarget = manager.smartBombDragTarget;

                foreach (Crystal c in manager.smartBombSelectedCrystals)
                {
                    if (c == null || c.destroyed)
                        continue;

                    if (c.rockLevel > 0)
                        StartCoroutine(c.AlterScale(1, 0, true));

                    c.Crush();
                }
                manager.ActionAfterCrushingSeveralCrystals(manager.smartBombSelectedCrystals, false);

                //push the crystals above the explosion away
                foreach (Crystal c in manager.activeCrystals.FindAll(x => !x.fallingDown))
                {
                    if (c == null || c.destroyed)
                        continue;

                    // Only crystals above the blast are pushed; those below keep their velocity.
                    if (c.transform.localPosition.y > dynamiteTarget.transform.localPosition.y)
                    {
                        Vector2 distance = c.transform.localPosition - dynamiteTarget.transform.localPosition;
                        // The push reaches further than the blast itself, 6 extra hexagon radii
                        // beyond dynamiteRadius.
                        float triggerRadius = manager.shortestHexagonRadius * (6 + manager.dynamiteRadius);
                        float forceMultiplier = 4;
                        float minimalForce = manager.shortestHexagonRadius * 4;

                        if (distance.magnitude < triggerRadius)
                            c.GetComponent<Rigidbody2D>().velocity = distance.normalized * (minimalForce + (triggerRadius - distance.magnitude)) * forceMultiplier + c.GetComponent<Rigidbody2D>().velocity;
                    }
                    // Set inside the loop, so it happens only when there is at least one crystal
                    // not falling.
                    manager.dynamiteUsedTime = Time.time;
                    manager.freezeGenerationAfterExplosion = true;
                }

                manager.smartBombSelectedCrystals.Clear();
                StartCoroutine(Destroy());
                manager.PlayExplosionSound(true);
                manager.StartCameraShake(2f, 0.75f);
            }
            else
                StartCoroutine(Return());
        }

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
                    if (c == null || c.destroyed)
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
            return c.boundaryType > 0;
        }

        private bool ConditionsToAddToSelections(Crystal c)
        {
            // Covers every crystal within dynamiteRadius hexagon widths of the target; the 0.05
            // margin absorbs small position errors so edge crystals are not missed.
            return (manager.smartBombDragTarget.transform.localPosition - c.transform.localPosition).magnitude <= manager.dynamiteRadius * manager.shortestHexagonRadius * 2 + 0.05f;
        }

        private bool ConditionsToRemoveFromSelections(Crystal c)
        {
            return !ConditionsToAddToSelections(c);
        }
    }
}
