using UnityEngine;
using UnityEngine.UI;

namespace Games.HoneycombHex
{
    /// <summary>
    /// Score label that flies into the score display, then adds its points to the shown score and
    /// plays the sound.
    /// </summary>
    public class ScoreToBeAdded : MonoBehaviour
    {
        private float delay;
        private HoneycombHexGameManager manager;
        private float originalHeight;
        private Vector2 originalPosition;
        private float progress;
        private int score;
        private float targetHeight;
        private Vector2 targetPosition;
        private Text textComponent;

        public void Initialize(Vector2 targetPosition, float targetHeight, int score, float delay)
        {
            this.targetPosition = targetPosition;
            textComponent.text = score.ToString();
            this.targetHeight = targetHeight;
            this.delay = delay;
            this.score = score;
        }

        public void Awake()
        {
            manager = Camera.main.GetComponent<HoneycombHexGameManager>();
            originalPosition = transform.localPosition;
            textComponent = GetComponent<Text>();
            // Start position and height are taken in Awake, before Initialize, so they come from
            // where the label was spawned.
            originalHeight = textComponent.rectTransform.rect.height;
            // Each new label resets the manager's point step counter.
            manager.pointAddStep = 0;
        }

        private void Update()
        {
            // Initialize must be called with a delay above zero; the flight lasts delay seconds.
            float change = Time.deltaTime / delay;
            progress += change;

            if (progress < 1)
            {
                // Squared progress makes the label start slowly and speed up; at half time it has
                // covered a quarter of the way.
                transform.localPosition = Vector2.Lerp(originalPosition, targetPosition, Mathf.Pow(progress, 2));
                textComponent.rectTransform.sizeDelta = new Vector2(160, Mathf.Lerp(originalHeight, targetHeight, Mathf.Pow(progress, 2)));

                // Fading begins when progress passes 1.5 minus the current alpha, so at full alpha
                // it starts at half time and the threshold keeps moving as alpha drops.
                if (progress > 1 - textComponent.color.a + 0.5f)
                    textComponent.color = textComponent.color - new Color(0, 0, 0, change * 2);
            }
            else
            {
                manager.AddToShownScore(score);
                manager.PlayPointsAddSound();
                Destroy(gameObject);
            }
        }
    }
}
