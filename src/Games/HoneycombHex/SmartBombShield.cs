using System;
using System.Collections.Generic;
using UnityEngine;

namespace Games.HoneycombHex
{
    public class SmartBombShield : SmartBombBase, IClickable
    {
        public override void Start()
        {
            base.Start();
            GetComponent<SpriteRenderer>().sprite = manager.smartBombSprites[5];
        }

        public override void ClickAction()
        {
            // Only one effect is cancelled: the later one by activation time, so whichever of Mono
            // or RockOn was started last is undone.
            if (manager.monoTimeActivated > manager.rockOnTimeActivated)
            {
                manager.monoTimeActivated = 0.0f;

                // A missing timer is tolerated; the state flag is still cleared.
                Timer t = manager.timers.Find(x => (x.type == Timer.Type.Mono));
                if (t != null)
                    t.SetCountDown(0);
            }
            else
            {
                // Only crystals rocked by the current activation are reverted, so crystals from an
                // older RockOn are left alone.
                foreach(Crystal crystal in manager.activeCrystals.FindAll(x => x.timeOfLastRockOn == manager.rockOnTimeActivated && x.rockAdded))
                {
                    if (crystal == null || crystal.destroyed)
                        continue;

                    crystal.RockOn(false);
                }
                manager.rockOnTimeActivated = 0.0f;

                Timer timer = manager.timers.Find(x => (x.type == Timer.Type.RockOn));
                if (timer != null)
                    timer.SetCountDown(0);
            }

            // Remove from the inventory slot before the destroy coroutine starts so the bomb
            // cannot be counted or clicked again.
            manager.inventory[slot].Remove(this);
            StartCoroutine(Destroy());
        }
    }
}
