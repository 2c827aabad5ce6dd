using UnityEngine;

/// <summary>
/// sets Position of gameObject x and y (only in the editor, not while playing)
/// </summary>
[ExecuteInEditMode]
public class SetPosition : MonoBehaviour {

    public int x;               // x and y position
    public int y;
    public float longestHexagonRadius;  // radius in uniti

    void Start () {
	}
	
	void Update () {
        if (!Application.isPlaying) {
            float sqrt3 = Mathf.Sqrt(3);
            // Column spacing is 1.5·R and row spacing is R·√3/2, e.g. R=1 puts x=2 at 3 and y=1 at
            // 0.866.
            transform.position = new Vector2(x * (longestHexagonRadius*0.5f * sqrt3) * sqrt3, y * (longestHexagonRadius*0.5f * sqrt3));
        }
	}
}
