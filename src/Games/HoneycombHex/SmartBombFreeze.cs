using System.Collections.Generic;
using UnityEngine;

namespace Games.HoneycombHex
{
    /// <summary>
    /// Clicked to freeze play for freezeDuration, shown by a blue freeze timer.
    /// </summary>
    public class SmartBombFreeze : SmartBombBase, IClickable
    {
        public override void Start()
        {
            base.Start();
            GetComponent<SpriteRenderer>().sprite = manager.smartBombSprites[(int)HoneycombHexGameManager.SmartBombType.Freeze];
        }

        public override void ClickAction()
        {
            manager.StartFreezeAction(true);
            // The timer shows this bomb's sprite, so it is read before the bomb is hidden by
            // Destroy.
            manager.AddTimer(manager.freezeDuration, new Color(0.3f, 0.4f, 1), GetComponent<SpriteRenderer>().sprite, Timer.Type.Freeze);
            manager.freezeUsed++;
            manager.inventory[slot].Remove(this);
            StartCoroutine(Destroy());
        }
    }
}
