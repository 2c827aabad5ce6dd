using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace JungleFrenzy
{
    /// <summary>
    /// Changes the ground sprite to the current season's art only once the piece has scrolled near
    /// the right edge, so it never visibly changes on screen.
    /// </summary>
    public class SwapGroundForSeason : MonoBehaviour
    {
        public Sprite[] seasonSprites;
        private void OnEnable()
        {
            StartCoroutine(SetSeasonSprite());
        }

        IEnumerator SetSeasonSprite()
        {
            //Wait until this element is close to being off screen
            do
            {
                yield return new WaitForSeconds(0.1f);
            }
            while (Camera.main.WorldToViewportPoint(transform.position).x > 1.15f);

            //Swap sprite
            GetComponent<Image>().sprite = seasonSprites[GameManager.Instance.currentSeason];
        }
    }
}
