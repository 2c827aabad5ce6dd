using System;
using System.Collections.Generic;
using UnityEngine;

namespace Games.HoneycombHex
{
    public class SmartBombSloMo : SmartBombBase, IClickable
    {
        public override void Start()
        {
            base.Start();
            GetComponent<SpriteRenderer>().sprite = manager.smartBombSprites[(int)HoneycombHexGameManager.SmartBombType.SloMo];
        }

        public override void ClickAction()
        {
            manager.StartSlowMotion(true);
            manager.PlaySlowMoSound(true);
            // Timer length is the duration scaled by the slow-motion time scale, so the bar runs
            // out with the effect.
            manager.AddTimer(manager.slowMotionDuration * manager.slowMotionTimeScale, new Color(0.5f, 1.0f, 0.5f), GetComponent<SpriteRenderer>().sprite, Timer.Type.SloMo);
            manager.hasTimeWarpUsed = true;
            // Removed from its inventory slot before the destroy coroutine starts.
            manager.inventory[slot].Remove(this);
            StartCoroutine(Destroy());
        }
    }
}
