using System;
using UnityEngine;

namespace Games.HoneycombHex
{
    /// <summary>
    /// Bar showing a countdown; currentTime is a fraction from 0 to 1 of the full length, not
    /// seconds.
    /// </summary>
    public class Timer : MonoBehaviour
    {
        public enum Type {Mono, SloMo, RockOn, Freeze};

        public float timerIconDistance;
        public float timerLength;
        public float currentTime;
        public Sprite iconSprite;
        public Color color;
        public Vector3 defaultPosition;
        public Vector3 requiredPosition;
        public HoneycombHexGameManager manager;
        public Type type;

        private float totalTime;
        private bool countdownOn = false;

        private void Awake()
        {
            manager = Camera.main.GetComponent<HoneycombHexGameManager>();
        }

        private void Start()
        {
            transform.Find("Icon").GetComponent<SpriteRenderer>().sprite = iconSprite;
            transform.Find("LeftEnd").GetComponent<SpriteRenderer>().color = color;
            transform.Find("Middle").GetComponent<SpriteRenderer>().color = color;
            transform.Find("RightEnd").GetComponent<SpriteRenderer>().color = color;
        }

        private void Update()
        {
            // Slides toward requiredPosition at 20 units per second, snapping on the last step so
            // it never overshoots.
            float speed = 20.0f;
            Vector3 moveVector;
            if (transform.position != requiredPosition)
            {
                float distanceToMove = (requiredPosition - transform.position).magnitude;
                if (distanceToMove > 0)
                {
                    moveVector = speed * Time.deltaTime * (requiredPosition - transform.position).normalized;
                    if (distanceToMove > moveVector.magnitude)
                        transform.position += moveVector;
                    else
                        transform.position = requiredPosition;
                }
            }
            if (countdownOn)
            {
                if(currentTime > 0)
                    currentTime -= Time.deltaTime / totalTime;
                // At zero the timer unregisters from the manager before destroying itself, so the
                // manager never holds a destroyed timer.
                if (currentTime <= 0)
                {
                    manager.RemoveTimer(this);
                    Destroy(gameObject);
                }
            }
            // Clamped so SetCountDown with a value above totalTime cannot draw a bar longer than
            // timerLength.
            if (currentTime > 1)
                currentTime = 1;
            if(currentTime <= 0)
            {
                currentTime = 0;
                transform.Find("LeftEnd").GetComponent<Renderer>().enabled = false;
                transform.Find("Middle").GetComponent<Renderer>().enabled = false;
                transform.Find("RightEnd").GetComponent<Renderer>().enabled = false;
            }
            else
            {
                transform.Find("LeftEnd").GetComponent<Renderer>().enabled = true;
                transform.Find("Middle").GetComponent<Renderer>().enabled = true;
                transform.Find("RightEnd").GetComponent<Renderer>().enabled = true;
            }

            transform.Find("LeftEnd").transform.localPosition = new Vector3(timerIconDistance, 0, 0);
            // Middle is centred halfway along the filled length, offset by 0.5 for the left end
            // cap; with timerLength 4 at half time it sits at timerIconDistance + 1.5.
            transform.Find("Middle").transform.localPosition = new Vector3(timerIconDistance + 0.5f + (timerLength * currentTime) / 2, 0, 0);
            transform.Find("Middle").transform.localScale = new Vector3(timerLength * currentTime, 1, 1);
            transform.Find("RightEnd").transform.localPosition = new Vector3(timerIconDistance + 1.0f + timerLength * currentTime, 0, 0);
        }

        public void Initialize(Color color, Sprite iconSprite)
        {
            // Alpha is lowered by 0.3 so the bar is drawn partly transparent.
            this.color = color + new Color(0, 0, 0, -0.3f);
            this.iconSprite = iconSprite;
        }

        public void StartCountdown(float totalTime)
        {
            this.totalTime = totalTime;
            // currentTime is reset to totalTime, not 1; the clamp in Update brings it to a full
            // bar on the next frame.
            currentTime = totalTime;
            countdownOn = true;
        }

        public void PauseCountDown(bool pause)
        {
            countdownOn = !pause;
        }

        /// <summary>
        /// Takes seconds and converts to a fraction; only valid after StartCountdown has set
        /// totalTime.
        /// </summary>
        public void SetCountDown(float value)
        {
            // Zero ends the timer on the next Update while the countdown runs.
            currentTime = value / totalTime;
        }
    }
}
