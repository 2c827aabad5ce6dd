using UnityEngine;

namespace Jezzball
{
	public class PlayerInput : MonoBehaviour
	{
		public GameObject		startPosObj;
		private bool			wallCreated;

		private GameManager 	manager;
		private WallController 	wallController;
		private Vector2			startPos;
		/// <summary>
		/// Pixel distance a press must travel before it counts as a swipe.
		/// </summary>
		private const float 	swipeOffset = 20.0f;

		public void Init(GameManager _manager, WallController _wallController)
		{
			manager = _manager;
			wallController = _wallController;
		}

		public void Reset()
		{
			wallCreated = false;

			startPos = Vector2.zero;
		}

		private void ShowDragAreaImage()
		{
			startPosObj.SetActive(true);
			startPosObj.GetComponent<RectTransform> ().position = startPos;
		}

		private bool GetInputDown()
		{
			if (Input.touches != null && Input.touches.Length > 0) 
			{
				return Input.touches[0].phase == TouchPhase.Began;
			} 

			return Input.GetMouseButtonDown(0);
		}

		private bool GetInputHeld()
		{
			if (Input.touches != null && Input.touches.Length > 0) 
			{
				return Input.touches[0].phase == TouchPhase.Began ||
					Input.touches[0].phase == TouchPhase.Stationary ||
					Input.touches[0].phase == TouchPhase.Moved;
			}

			return Input.GetMouseButton(0);
		}

		private bool GetInputUp()
		{
			if (Input.touches != null && Input.touches.Length > 0) 
			{
				return Input.touches[0].phase == TouchPhase.Ended;
			}

			return Input.GetMouseButtonUp(0);	
		}

		private Vector3 GetInputPos()
		{
			if (Input.touches.Length > 0) 
			{
				return Input.touches[0].position;
			}

			return Input.mousePosition;
		}

		// Method: Update
		// THis is called every frame
		private void Update()
		{
			// While the game is not started or is paused, input is ignored and the start marker is
			// hidden.
			if (manager != null) 
			{
				if (manager.started == false || manager.paused == true) 
				{
					if (startPosObj.activeInHierarchy == true) 
					{
						startPosObj.SetActive (false);
					}
					return;
				}
			}

			// Create an initial point which we will use to calculate which direction to draw out the wallController.
			if (GetInputDown()) 
			{
				// Set on the press frame. GetInputHeld also counts Began, so the comparison below
				// uses this frame's start point.
				startPos = GetInputPos();
			}

			// Only the first finger (or mouse click can create a 
			// Swipe in any single direction).
			if (GetInputHeld() && wallCreated == false && wallController != null) 
			{
				if (startPos.x -GetInputPos().x > swipeOffset) 
				{
					wallController.TakeInput (WallController.Direction.Left, startPos);
					wallCreated = true;
				} 
				else if (startPos.x  - GetInputPos().x < -swipeOffset) 
				{
					wallController.TakeInput (WallController.Direction.Right, startPos);
					wallCreated = true;
				} 
				else if (startPos.y - GetInputPos().y > swipeOffset) 
				{
					wallController.TakeInput (WallController.Direction.Down, startPos);
					wallCreated = true;
				} 
				else if (startPos.y - GetInputPos().y < -swipeOffset) 
				{
					wallController.TakeInput (WallController.Direction.Up, startPos);
					wallCreated = true;
				}
			}

			// Once the player lets go, reset the wallCreated flag.
			if (GetInputUp()) 
			{
				wallCreated = false;
				startPosObj.SetActive (false);
			}
		}
	}
}
