using UnityEngine;

namespace Games.HoneycombHex
{
    public class TopBoundary : MonoBehaviour
    {
        private HoneycombHexGameManager manager;

        private void Start()
        {
            // Collisions are only checked once the object has started.
            GetComponent<Collider2D>().enabled = true;
        }

        private void Awake()
        {
            manager = Camera.main.GetComponent<HoneycombHexGameManager>();
        }

        private void OnCollisionEnter2D(Collision2D collision)
        {
            Check(collision);
        }

        private void OnCollisionStay2D(Collision2D collision)
        {
            Check(collision);
        }

        private void Check(Collision2D collision)
        {
            // In puzzle mode reaching the top never ends the round.
            if (manager.puzzleModeEnabled)
                return;
            // Assumes every colliding object has a Crystal; causedGameOver stops one crystal being
            // processed every frame it stays in contact.
            if (collision.gameObject.GetComponent<Crystal>().IsConnectedToTheGround() && !collision.gameObject.GetComponent<Crystal>().causedGameOver)
            {
                // GameOver runs once; later crystals are only blackened and get their own dark
                // rune.
                if (!manager.gameOver)
                {
                    manager.GameOver();
                    // Moved up by four shortest radii after game over, away from the crystals
                    // below.
                    transform.localPosition = transform.localPosition + new Vector3(0, manager.shortestHexagonRadius * 4);
                }
                collision.gameObject.transform.Find("SpriteChild").GetComponent<SpriteRenderer>().color = Color.black;
                collision.gameObject.GetComponent<Crystal>().color = Color.black;
                collision.gameObject.GetComponent<Crystal>().causedGameOver = true;
                GameObject darkRune = GameObject.Instantiate(manager.darkRunePrefab);
                // Keeps the prefab's own z so the rune keeps its draw depth.
                darkRune.transform.position = new Vector3(collision.gameObject.transform.position.x, collision.gameObject.transform.position.y, darkRune.transform.position.z);
                darkRune.GetComponent<DarkRune>().speed = 5;
                darkRune.GetComponent<SpriteRenderer>().color = Color.black;
            }
        }
    }
}
