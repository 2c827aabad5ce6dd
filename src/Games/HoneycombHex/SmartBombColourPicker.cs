using UnityEngine;

namespace Games.HoneycombHex
{
    /// <summary>
    /// Dragged onto a crystal to repaint every crystal of that colour without rock to this picker's
    /// colour; a quick click instead cycles the colour.
    /// </summary>
    public class SmartBombColourPicker : SmartBombBase, IDraggable
    {
        public Color pickedColor;
        public int pickedIndex;
        private float timeOfPickUp;

        public override void Start()
        {
            base.Start();
            GetComponent<SpriteRenderer>().sprite = manager.smartBombSprites[(int)HoneycombHexGameManager.SmartBombType.ColourPicker];
            // The colour comes from the slot, so every picker in a slot shares one colour.
            pickedIndex = manager.inventory[slot].pickedColorNumber;
            pickedColor = manager.selectedColorOptions[pickedIndex];
            GetComponent<SpriteRenderer>().color = Color.white;
        }

        private void Update()
        {
            if (manager.smartBombDraggingInProgress && isDragged)
                UpdateSelection();
        }

        public override void PickUp()
        {
            // Recorded so Release can tell a quick click from a drag.
            timeOfPickUp = Time.time;
        }

        public override void Drag(Crystal c)
        {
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
                manager.hasHexPickerUsed = true;
                manager.inventory[slot].Remove(this);
                manager.ActionAfterUserInput();

                foreach (Crystal c in manager.smartBombSelectedCrystals)
                {
                    if (c == null)
                        continue;

                    c.color = pickedColor;
                    c.hexSpriteIndex = pickedIndex;
                    // Colour, sprite index and sprite are changed together so the crystal looks
                    // like the colour it now holds.
                    c.gameObject.transform.Find("SpriteChild").GetComponent<SpriteRenderer>().sprite = manager.hexSprites[c.hexSpriteIndex];
                    StartCoroutine(c.AlterScale(1, 0, true));
                }
                manager.PlaySwapSound();
                manager.smartBombSelectedCrystals.Clear();
                StartCoroutine(Destroy());
            }
            else
            {
                StartCoroutine(Return());

                //a quick click cycles the colour of the pickers in this slot
                if (Time.time < timeOfPickUp + 0.3f * Time.timeScale)
                {
                    // Wraps back to the first colour after the last; with 4 colours, 3 goes to 0.
                    manager.inventory[slot].pickedColorNumber = (manager.inventory[slot].pickedColorNumber + 1) % manager.nbOfColours;
                    // Every item in this slot is cast to a picker, so the slot must hold only
                    // pickers.
                    foreach (SmartBombColourPicker c in manager.inventory[slot].items)
                    {
                        c.pickedIndex = manager.inventory[slot].pickedColorNumber;
                        c.pickedColor = manager.selectedColorOptions[c.pickedIndex];
                        c.GetComponent<SpriteRenderer>().color = Color.white;
                        c.GetComponent<SpriteRenderer>().sprite = manager.hexSprites[c.pickedIndex];
                    }
                }
            }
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
            // Crystals already in the picked colour cannot be targeted, since repainting them
            // would change nothing.
            return c.rockLevel > 0 || c.boundaryType > 0 || c.color == pickedColor;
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
