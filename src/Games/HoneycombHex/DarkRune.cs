using UnityEngine;

namespace Games.HoneycombHex
{
    /// <summary>
    /// The rune shown where a dark rune fires or a crystal ends the game: it rises at speed units
    /// per second and fades out over its lifetime, then removes itself.
    /// </summary>
    public class DarkRune : MonoBehaviour
    {
        public float speed = 2f;
        public float lifetime = 1f;

        private float age;
        private SpriteRenderer spriteRenderer;

        private void Awake()
        {
            spriteRenderer = GetComponent<SpriteRenderer>();
        }

        private void Update()
        {
            age += Time.deltaTime;
            transform.position += Vector3.up * speed * Time.deltaTime;

            Color c = spriteRenderer.color;
            c.a = Mathf.Clamp01(1 - age / lifetime);
            spriteRenderer.color = c;

            if (age >= lifetime)
                Destroy(gameObject);
        }
    }
}
