using System.Collections;

using UnityEngine;

using Games.BlockPairs;

using Games.BrainBlocks;

namespace Games.BrainBlocks
{
/// <summary>
/// One flippable tile. It turns about its up axis between 0 and 180 degrees, and its shadow follows
/// its face state.
/// </summary>
public class GameBlock : MonoBehaviour
{
	#region - private variables

	bool isRotating = false;
	int  rotationType = 0;

	const int ROTATE_FORWARD 	= 1;
	const int ROTATE_BACKWARD 	= 2;

	const int SPEED_FORWARD 	= 400;
	const int SPEED_BACK 		= 400;
	#endregion
	public int          blockType;
	public GameGrid     myGrid;
	public bool         flipped;
	public bool         can_click = false;
	public int          grid_x;
	public int          grid_y;
	public int[]        rotations;
	public int          c_rotation;
	public int          rotation_value;
	public float        rotation_target;
	public Vector3      gridCenter;
	public GameObject   shadow;

	#region - shadow

	public void ResetShadow() {
		if (shadow) {
			Vector3	tilePosition = transform.position;

			shadow.transform.position = new Vector3(tilePosition.x, tilePosition.y - 0.05f, 0);

			shadow.GetComponent<Renderer>().material.color = new Color(0.196079f, 0.196079f, 0.196079f, 1); //Normal Shadow - dark grey
			if (myGrid) {
				shadow.transform.parent = myGrid.transform;
			}

			shadow.gameObject.SetActive(true);
		}
	}

	private void WhiteShadow() {
		if (shadow) {
			Vector3	tilePosition = transform.position;
			shadow.transform.position = new Vector3(tilePosition.x, tilePosition.y - 0.05f, -0.1f);
			shadow.GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, 0.3f);

			if (myGrid) {
				shadow.transform.parent = myGrid.transform;
			}

			shadow.gameObject.SetActive(true);
		}
	}

	#endregion



	void Update() {
		// Rotation freezes while the game has not started or either the game or the grid is
		// paused, then continues where it stopped.
		if (isRotating && myGrid.myGM.started && !myGrid.myGM.paused && !myGrid.paused) {
			float horizontalRotAngle = 0;

			switch (rotationType) {
			    case ROTATE_FORWARD:
				    horizontalRotAngle = SPEED_FORWARD;
				    transform.Rotate(transform.up, horizontalRotAngle * Time.deltaTime);
				    // The quaternion y reaches 1 at 180 degrees; the threshold 0.99 catches the
				    // frame that reaches or passes it, and the angle is then snapped exactly.
				    if (transform.rotation.y >= 0.99) {
					    isRotating = false;
					    transform.rotation = Quaternion.Euler(new Vector3(0f, 180f, 0));

					    if (blockType == Constants.BLOCK_TYPE_CORRECT) {
						    WhiteShadow();
					    }
					    else {
						    ResetShadow();
					    }
				    }
				    break;

			    case ROTATE_BACKWARD:
				    horizontalRotAngle = SPEED_BACK;
				    //Auto-flipping stuff
				    transform.Rotate(transform.up, horizontalRotAngle * Time.deltaTime);
				    // Turning on past 360 degrees makes the quaternion y negative, which ends the
				    // flip back, and the rotation snaps to 0.
				    if (transform.rotation.y < 0) {
					    isRotating = false;
					    transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 0));
					    ResetShadow();
				    }
				    break;
			}
		}
	}

	private void OnMouseDown() {
		if (!can_click || myGrid.myGM.paused || myGrid.paused || !myGrid.myGM.started) {
			return;
		}

		if (!isRotating) {
			isRotating = true;
			// A click reverses the last direction, and can_click stays false until the grid allows
			// clicks again, so one click opens one tile.
			rotationType = rotationType == ROTATE_FORWARD ? ROTATE_BACKWARD : ROTATE_FORWARD;

			if (myGrid) {
				myGrid.OpenTile(blockType);
			}

			flipped = true;

			can_click = false;//for the current shown block
		}
	}

	//Coroutine, STARTS THE ANIMATIONS
	public void StartShowAnimation(float seconds) {
		showAnimation = StartCoroutine(ShowAnimation(seconds));
	}

	private Coroutine showAnimation;

	public IEnumerator ShowAnimation(float seconds) {
		isRotating = true;
		rotationType = ROTATE_FORWARD;
		yield return null;
	}

	public void Flip() {
		if (shadow) {
			shadow.gameObject.SetActive(false);
		}

		isRotating = true;
		rotationType = ROTATE_FORWARD;
		flipped = true;
	}

	public void FlipBack() {
		if (shadow) {
			shadow.gameObject.SetActive(false);
		}

		isRotating = true;
		rotationType = ROTATE_BACKWARD;
		flipped = false;
	}

	public void Reset() {
		if (showAnimation != null) {
			StopCoroutine(showAnimation);
		}

		isRotating = false;
		rotationType = 0;
		flipped = false;

		transform.localEulerAngles = new Vector3(0,0,0);

		if (shadow) {
			shadow.gameObject.SetActive(false);
		}
	}

	public void SetActive(bool b) {
		gameObject.SetActive(b);
		if (shadow != null) {
			shadow.gameObject.SetActive(b);
		}
	}
}
}
