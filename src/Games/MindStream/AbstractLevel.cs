using UnityEngine;

namespace Games.MindStream
{
    public class AbstractLevel
    {
        private const float GOOD = 0.9f;
        private const float AVERAGE = 0.75f;
        private const float BAD = 0.4f;

        public int levelNumber;
        public float levelPercentage;
        public int levelPlays;
        public LevelStatus status;
        public int win_consecutive;

        public void addLevelComplete(float new_score)
        {
            // Running mean: with 3 plays at 0.8 and a new score of 1.0, the mean becomes
            // (3*0.8+1.0)/4 = 0.85.
            levelPercentage = (levelPlays * levelPercentage + new_score) / (levelPlays + 1);
            levelPlays++;

            classify();
        }
        public void classify()
        {
            // Levels with 3 or fewer plays stay undefined; the thresholds are strict, so exactly
            // 0.9 is average and exactly 0.75 is bad. BAD is never used.
            if (levelPlays > 3)
            {
                if (levelPercentage > GOOD)
                {
                    status = LevelStatus.LEVEL_GOOD;
                }
                else if (levelPercentage > AVERAGE)
                {
                    status = LevelStatus.LEVEL_AVERAGE;
                }
                else
                {
                    status = LevelStatus.LEVEL_BAD;
                }
            }
            else
            {
                status = LevelStatus.LEVEL_UNDEFINED;
            }
        }

        public void RandomLevel(int level_num)
        {
            levelNumber = level_num;
            // The integer Random.Range excludes its upper bound, giving 0 to 999 plays and a
            // percentage from 0 to 0.999.
            levelPlays = Random.Range(0, 1000);
            levelPercentage = Random.Range(0, 1000) / 1000f;
            win_consecutive = Random.Range(0, 5);

            classify();
        }
    }
}
