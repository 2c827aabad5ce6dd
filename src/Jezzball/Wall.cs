using UnityEngine;
using UnityEngine.UI;

namespace Jezzball 
{
	public class Wall : MonoBehaviour 
	{
		public bool animComplete;
		public GameManager manager;
		public Color movingCol;
		public Color finishedCol;
		public Collider2D siblingCol;
		/// <summary>
		/// Shared by all walls. GameManager overwrites it from level data and the debug slider.
		/// </summary>
		public static float speed = 250.0f;

		private BoxCollider2D boxCol;
		private const float wallWidth = 20.0f;
		private Image image;
		private RectTransform rectTransform;

		private void Start()
		{
            boxCol = GetComponent<BoxCollider2D>();
			image = GetComponent<Image>();
			rectTransform = GetComponent<RectTransform>();
			image.color = movingCol;
		}

		// Method: Update
		// This method is called every frame. It is here where each block is resized based on the restrictions of its direction.
		private void Update()
		{
			if( manager != null )
			{
				// A finished wall never grows again, and growth stops while the game is paused.
				if( manager.paused == true || animComplete == true )
				{
					return;
				}

				ProcessWallGrowth();
			}
		}

		private void ProcessWallGrowth()
		{
			float newHeight = rectTransform.sizeDelta.y;

			// Growth is framerate independent: speed canvas units per second along the wall's
			// local up.
			newHeight += Time.deltaTime * speed;
			ResizeWall (newHeight);

			if (HasHitWall()) 
			{
				animComplete = true;
				image.color = finishedCol;
			}

			// A wall longer than the screen width is removed, so it cannot stay stuck open.
			if( newHeight > Screen.width )
			{
				// This should never ever happen but we need to make sure the walls are not grid locked withouth a ball to destroy them.
				Destroy( gameObject );
				return;
			}
		}

		private void ResizeWall(float newHeight)
		{
			// Update the new height of the wall and then it's respective box collider.
			rectTransform.sizeDelta = new Vector2( wallWidth, Mathf.Ceil( newHeight));
            // The collider is 1 unit shorter than the image and offset by half the height, so it
            // extends from the pivot along the growth direction only.
            boxCol.size = new Vector2(rectTransform.rect.width, rectTransform.rect.height - 1.0f);
            boxCol.offset = new Vector2(0, rectTransform.rect.height * 0.5f);
        }

		private bool HasHitWall()
		{
			// In terms of each direction.
			float posX = transform.position.x;
			float posY = transform.position.y;

			Vector2 rayDir = Vector2.up;
            // Converts the wall length to world units through the canvas scale, with a minimum of
            // 2 so the ray starts beyond the wall's own base.
            float rayOffset = Mathf.Ceil(rectTransform.rect.height * manager.localCanvas.transform.localScale.x);

            if (rayOffset < 2.0f)
            {
                rayOffset = 2.0f;
            }

            // Rotation is either 0, 90 , 180 or 270, so account for this.
			switch ((int)Mathf.Round( transform.localEulerAngles.z) ) {
			case 0:
				posY += rayOffset;
				rayDir = Vector2.up;
				break;
			case 90:
				posX -= rayOffset;
				rayDir = Vector2.left;
				break;
			case 180:
				posY -= rayOffset;
				rayDir = Vector2.down;
				break;
			case 270:
				posX += rayOffset;
				rayDir = Vector2.right;
				break;				
			}

			// Clibbing the position to the near integer helps to avoid weird issues down the road.
			Vector2 rayPos = new Vector2( Mathf.Ceil(posX), Mathf.Ceil(posY));
			float width = rectTransform.rect.width * 0.5f;

			// Cast out two ray casts (at half width) to catch an overhang of a wall that's anchored in both corners.
			if (ProcessRaycast (rayPos - width * new Vector2(rayDir.y, rayDir.x), rayDir)) 
			{
				return true;
			}
			if (ProcessRaycast (rayPos + width * new Vector2(rayDir.y, rayDir.x), rayDir) ) 
			{
				return true;
			}

			return false;
		}

		private bool ProcessRaycast(Vector2 pos, Vector2 dir)
		{
			// The distance we raycast is dependent on the wall speed as we need to catch the hit as it is being drawn,
			// Otherwise we end up with walls overshooting the target intended box.
			float distance = speed * Time.deltaTime * 2.0f;

			distance *= manager.localCanvas.transform.localScale.x;

			RaycastHit2D hit = Physics2D.Raycast(pos, dir, distance );

			// We never want to hit ourselves or nothing for that matter.
			if (hit.collider != null && hit.collider != GetComponent<Collider2D>() && hit.collider != siblingCol)
			{
				// We need to make sure we can only hit walls and not balls with the raycast, hence the condition below, however this also breaks
				// if the ball size is way too big to fit in the gap (block removal), this can be more easily fixed by adjusting the wall speed though.
				if( hit.collider.GetComponent<Ball> () == null )
				{
					// Calculate the new size from the collider we've organically found.
					Bounds objBounds = hit.collider.bounds;
					Vector3 objPos = objBounds.center;
					float offset = 0.0f;
					float delta = 0.0f;

					if (dir.x < 0.0f) 
					{
						offset = objBounds.size.x * 0.5f;
						// The gap from the rounded wall base to the near face of the hit collider
						// becomes the new length.
						delta = Mathf.Abs( Mathf.Ceil(transform.position.x) - objPos.x - offset );
					} 
					else if( dir.x > 0.0f)
					{
						offset = objBounds.size.x * -0.5f;
						delta = Mathf.Abs( Mathf.Ceil( transform.position.x) - objPos.x - offset );
					}
					else if( dir.y < 0.0f)
					{
						offset = objBounds.size.y * 0.5f;
						delta = Mathf.Abs( Mathf.Ceil( transform.position.y) - objPos.y - offset );
					}
					else if( dir.y > 0.0f)
					{
						offset = objBounds.size.y * -0.5f;
						delta = Mathf.Abs( Mathf.Ceil( transform.position.y) - objPos.y - offset );
					}

					// Have to add one on so the blocks don't bleed into each other.
					ResizeWall ((delta+1) / manager.localCanvas.transform.localScale.x);
					return true;
				}
			}

			return false;
		}
	}
}
