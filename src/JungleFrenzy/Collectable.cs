using System.Collections;
using UnityEngine;

namespace JungleFrenzy
{
    /// <summary>
    /// A coin or gem on the course. Type 1 is a small score, type 2 a large score and type 3 a
    /// life; value is the score or the number of lives it gives.
    /// </summary>
    public class Collectable : MonoBehaviour
    {
        public int pickupType = 1;
        public int value = 10;

        Coroutine moveAnim;

        /// <summary>
        /// Stops the turning and wobble it shows while it waits on the course.
        /// </summary>
        public void StopIdleAnim()
        {
            var spriteAnim = GetComponent<SpriteAnim>();
            if (spriteAnim != null) spriteAnim.paused = true;
            var wobble = GetComponent<MonsterWobble>();
            if (wobble != null) wobble.enabled = false;
        }

        /// <summary>
        /// Moves the object in world space to the target and scales it over the given time, then
        /// hides it so the pool can hand it out again.
        /// </summary>
        public void StartAnim(Vector3 targetPos, Vector3 targetScale, float time)
        {
            if (moveAnim != null) StopCoroutine(moveAnim);
            moveAnim = StartCoroutine(MoveToTarget(targetPos, targetScale, time));
        }

        IEnumerator MoveToTarget(Vector3 targetPos, Vector3 targetScale, float time)
        {
            Vector3 startPos = transform.position;
            Vector3 startScale = transform.localScale;
            float timer = 0f;
            while (timer < time)
            {
                timer += Time.deltaTime;
                float t = Mathf.SmoothStep(0f, 1f, timer / time);
                transform.position = Vector3.Lerp(startPos, targetPos, t);
                transform.localScale = Vector3.Lerp(startScale, targetScale, t);
                yield return null;
            }
            moveAnim = null;
            gameObject.SetActive(false);
        }
    }
}
