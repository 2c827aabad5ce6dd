/*
 * Plays the game manager's alarm when a crystal with a free boundary that is connected to the
 * ground enters this trigger, at most about once per second. The manager comes from the main
 * camera in Awake, and the collider is switched on in Start.
 */
using UnityEngine;

namespace Games.HoneycombHex {
    public class AlertBoundary : MonoBehaviour
    {
        HoneycombHexGameManager manager;

        private float resetTimer;

        void Start()
        {
            GetComponent<Collider2D>().enabled = true;
        }

        void Awake()
        {
            this.manager = Camera.main.GetComponent<HoneycombHexGameManager>();
        }

        void OnTriggerEnter2D(Collider2D collider)
        {
            if (Time.time > resetTimer)
            {
                Crystal crystal = collider.gameObject.GetComponent<Crystal>();

                // alert only for normal boundaries
                if (crystal.boundaryType == Crystal.BoundaryType.free && crystal.IsConnectedToTheGround())
                {
                    this.manager.PlayAlarmSound();
                    // Pushing the timer one second ahead ignores further entries until then, so
                    // several crystals crossing together sound a single alarm.
                    resetTimer = Time.time + 1.0f;
                }
            }
        }
    }
}
