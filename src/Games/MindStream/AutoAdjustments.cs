using System.Collections.Generic;
using UnityEngine;

namespace Games.MindStream
{
    /// <summary>
    /// Builds a simulated history of 100 levels numbered 0 to 99 with random statistics.
    /// </summary>
    public class AutoAdjustments
    {
        List<AbstractLevel> levels;

        public void GenerateRandomPlayerHistory()
        {
            levels = new List<AbstractLevel>();
            for (int lvl = 0; lvl < 100; lvl++)
            {
                AbstractLevel level = new AbstractLevel();
                level.RandomLevel(lvl);
                levels.Add(level);
            }
        }



    }
}
