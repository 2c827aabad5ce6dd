using UnityEngine;
using UnityEngine.UI;

namespace Games.HoneycombHex
{
    /// <summary>
    /// Floating score label that rises 30 units over one second, fades during the second half, then
    /// destroys itself.
    /// </summary>
    public class LocalScore : MonoBehaviour
    {
        private readonly float delay = 1f;
        private readonly float length = 30f;

        private float progress;
        private Text textComponent;

        public void Initialize(Vector2 position, Color color, int score)
        {
            transform.localPosition = position;
            textComponent.text = score.ToString();
            textComponent.color = color;
        }

        public void Awake()
        {
            textComponent = GetComponent<Text>();
        }

        private void Update()
        {
            float change = Time.deltaTime / delay;
            progress += change;

            if (progress < 1)
            {
                transform.localPosition = transform.localPosition + (Vector3)Vector2.up * change * length;
                // Alpha drops by twice the progress step, so it falls from full to zero over the
                // last half second.
                if (progress > 0.5f)
                    textComponent.color = textComponent.color - new Color(0, 0, 0, change * 2);
            }
            else
                Destroy(gameObject);
        }
    }
}
