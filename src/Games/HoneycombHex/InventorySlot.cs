using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Games.HoneycombHex
{
    /// <summary>
    /// One inventory slot holding a stack of smart bombs of a single type, with a buy button and a
    /// cooldown shade that grows back down after each purchase.
    /// </summary>
    public class InventorySlot : MonoBehaviour
    {

        private bool shaderLoadingFinished = true;

        public float disableDuration;
        public int maxItems;
        public int price;
        public HoneycombHexGameManager.SmartBombType type;

        [HideInInspector] public List<SmartBombBase> items;

        public int number;

        public bool unlocked;

        [HideInInspector] public int pickedColorNumber;

        private Button plusButton;
        private HoneycombHexGameManager manager;
        private Text numberOfItemsText;
        private RawImage shaderRawImage;

        private void Awake()
        {
            // The game manager must sit on the main camera; every slot and bomb looks it up there.
            manager = Camera.main.GetComponent<HoneycombHexGameManager>();

            numberOfItemsText = transform.Find("NumberOfItemsText").GetComponent<Text>();
            plusButton = transform.Find("PlusButton").GetComponent<Button>();
            shaderRawImage = transform.Find("ShaderQuad").GetComponent<RawImage>();

            // Locked slots show the locked sprite and hide their count, buy button, shade and
            // price.
            Lock(!unlocked);

            //basic design of slot in coloring
            GetComponent<SpriteRenderer>().color = new Color(0.3f, 0.3f, 0.3f);
        }

        private void Lock(bool locked)
        {
            if (locked)
            {
                GetComponent<SpriteRenderer>().sprite = manager.lockedInventorySlotSprite;
                numberOfItemsText.gameObject.SetActive(false);
                plusButton.gameObject.SetActive(false);
                shaderRawImage.gameObject.SetActive(false);
                transform.Find("PriceText").gameObject.SetActive(false);
            }
            else
            {
                GetComponent<SpriteRenderer>().sprite = manager.smartBombSprites[(int)type];
                numberOfItemsText.gameObject.SetActive(true);
                plusButton.gameObject.SetActive(true);
                shaderRawImage.gameObject.SetActive(true);
                transform.Find("PriceText").gameObject.SetActive(true);
                transform.Find("PriceText").GetComponent<Text>().text = price.ToString();
            }
        }

        public void Start()
        {
            // Set only in Awake, so null here means no manager was found on the main camera and
            // the slot stays in its Awake state.
            if (manager == null)
            {
                Debug.Log("NULL:Type: " + type);
                return;
            }

            //deactivate slot elements when the inventory is disabled
            if (!manager.inventoryEnabled)
            {
                Lock(true);
                GetComponent<Renderer>().enabled = false;
            }
            else
            {
                // A locked slot is left locked even when the inventory is enabled.
                if (unlocked)
                {
                    Lock(false);
                }
                GetComponent<Renderer>().enabled = true;
            }
        }

        /// <summary>
        /// Buying adds one bomb and starts the cooldown, which blocks the buy button until
        /// disableDuration has passed.
        /// </summary>
        public void Buy()
        {
            if (!Available())
                return;

            AddSmartBomb();
            StartCoroutine(ShaderLoading());
        }

        public void AddSmartBomb()
        {
            if (!manager.inventoryEnabled)
                return;

            if (Available())
            {
                GameObject obj = Instantiate(manager.smartBombPrefab);
                SmartBombBase newSmartBomb = manager.NewSmartBomb(obj, type);
                // Each new bomb sits 0.001 closer to the camera than the last, so the newest is
                // drawn on top and gets the click; with 3 items held the fourth goes to z offset
                // -1.003.
                newSmartBomb.transform.position = transform.position + new Vector3(0, 0, -1 - 0.001f * items.Count);
                newSmartBomb.slot = number;
                Add(newSmartBomb);
            }
        }

        public bool Available()
        {
            return unlocked && items.Count < maxItems;
        }

        public void Add(SmartBombBase item)
        {
            items.Add(item);
            numberOfItemsText.text = items.Count.ToString();
            UpdateRenderers();
            UpdateButtonDisability();

            SoundManager.Instance.PlaySFX(SoundManager.buttonClick);
        }

        public void Remove(SmartBombBase item)
        {
            items.Remove(item);
            numberOfItemsText.text = items.Count.ToString();
            UpdateRenderers();
            UpdateButtonDisability();
        }

        /// <summary>
        /// Every bomb is shown first, then all but the top two that still rest on the slot are
        /// hidden, so a bomb being dragged away leaves the next one visible underneath.
        /// </summary>
        public void UpdateRenderers()
        {
            //security against technical inconsistencies
            foreach (SmartBombBase b in items)
            {
                b.GetComponent<Renderer>().enabled = true;
            }
             
             // With 5 items, indexes 0 to 2 may be hidden and 3 and 4 stay visible; with 2 or
             // fewer the loop does not run.
             for (int i = 0; i < items.Count-2; i++)
            {
                if (items[i].transform.position.x == transform.position.x && items[i].transform.position.y == transform.position.y)
                    items[i].GetComponent<Renderer>().enabled = false;
            }
        }

        public void UpdateButtonDisability()
        {
            if (!unlocked)
                return;

            // The button is disabled during cooldown, at full capacity and while the game is over
            // or paused.
            if (!shaderLoadingFinished || items.Count == maxItems || manager.gameOver || manager.gamePaused)
                plusButton.interactable = false;
            else
                plusButton.interactable = true;
        }

        /// <summary>
        /// Clears the list without destroying the bomb objects; pickedColorNumber returns to the
        /// first colour option.
        /// </summary>
        public void Reset()
        {
            items.Clear();
            pickedColorNumber = 0;

            //reset stun shade
            shaderRawImage = transform.Find("ShaderQuad").GetComponent<RawImage>();
            shaderRawImage.rectTransform.sizeDelta = new Vector2(100f, 0f);
            shaderLoadingFinished = true;
            UpdateButtonDisability();
        }

        /// <summary>
        /// Shrinks the shade from full height 100 to 0 over disableDuration seconds of unscaled
        /// time.
        /// </summary>
        private IEnumerator ShaderLoading()
        {
            shaderLoadingFinished = false;
            UpdateButtonDisability();
            float offset = 0f;

            // Ending the game stops the cooldown early and frees the button.
            while (offset < disableDuration && !manager.gameOver)
            {
                while (manager.gamePaused)
                    yield return null;

                // Dividing by timeScale keeps the cooldown in real seconds; at timeScale 0.5 a
                // 0.02 s frame counts as 0.04. A timeScale of zero would make this infinite.
                offset += Time.deltaTime / Time.timeScale;
                // Halfway through a 10 s cooldown the shade is 50 units high.
                shaderRawImage.rectTransform.sizeDelta = new Vector2(100f, (disableDuration - offset) / disableDuration * 100f);
                yield return null;
            }
            shaderRawImage.rectTransform.sizeDelta = new Vector2(100f, 0f);
            shaderLoadingFinished = true;
            UpdateButtonDisability();
        }
    }
}
