using UnityEngine;

// fixes hexagonal collider and gives every collider the correct size (are deformed by scale)

[ExecuteInEditMode]
public class FixCollider : MonoBehaviour {

    /// <summary>
    /// a is the hex's longest radius at a scale of 1.
    /// </summary>
    public float a;     // initial default value as scale of 1
    public float threshold;

	void Start () {
	}
	void Update () {
        // b is half the radius and c is √3·threshold, so b·c is the hex's half height. With a=1
        // and threshold=1, the corners are (0.5, 0.866), (1, 0) and so on.
        float b = a / 2;
        float c = Mathf.Sqrt(3) * threshold;
        // Boundaries are picked by their object name, so renaming them in the scene changes which
        // shape they get.
        if (gameObject.name == "LeftBoundary") {         // LEFT BLOCK
            GetComponent<EdgeCollider2D>().points = new Vector2[] {
            new Vector2(-a * threshold, a * 22),
            new Vector2(-a * threshold, -b * c)};
        }
        else if (gameObject.name == "BotBoundary") {         // BOTTOM BLOCK
            GetComponent<EdgeCollider2D>().points = new Vector2[] {
            new Vector2(-a * threshold, -b * c),
            new Vector2(-a * threshold + 17 * (a*threshold), -b*c)};
        }
        else if (gameObject.name == "RightBoundary") {        // RIGHT BLOCK
            GetComponent<EdgeCollider2D>().points = new Vector2[] {
            new Vector2(-a * threshold + 17 * (a * threshold), a * 22),
            new Vector2(-a * threshold + 17 * (a * threshold), -b * c)};
        }
        else if (GetComponent<PolygonCollider2D>() != null) {       // FOR NORMAL HEXAGON
            GetComponent<PolygonCollider2D>().points = new Vector2[] {
            new Vector2   (b*threshold, b*c),
            new Vector2(a*threshold, 0*threshold),
            new Vector2   (b*threshold, -b*c),
            new Vector2 (-b*threshold, -b*c),
            new Vector2(-a*threshold, 0*threshold),
            new Vector2 (-b*threshold, b*c) };
        }
        else {      // Or if there is small border or else
           GetComponent<EdgeCollider2D>().points = new Vector2[] {
            new Vector2 (-b*threshold, b*c),
            new Vector2(b*threshold, b*c)};
        }
    }
}
