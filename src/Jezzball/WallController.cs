using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Jezzball
{
	// Class: WallController
	// Turns the player's swipes into pairs of growing walls, covers the closed areas that hold no ball and reports how much
	// of the pitch is covered. The pitch is worked on as a grid of cells one wall wide.
	public class WallController : MonoBehaviour
	{
		public enum Direction { Left, Right, Up, Down }

		public GameManager		manager;						// Set by the GameManager in its Start.
		public PlayerInput		playerInput;					// The swipe input that calls TakeInput.
		public RectTransform	pitchArea;						// The playing area the walls and covers are laid out in.
		public Transform		wallParent;						// The parent of every new wall.
		public Transform		coverParent;					// The parent of every new cover.
		public Color			wallMovingCol;					// The colour of a wall while it grows.
		public Color			wallFinishedCol;				// The colour of a wall once it has reached another wall.
		public Color			coverCol;						// The colour of a covered area.
		public List<GameObject>	footballerObjs = new List<GameObject>();	// Shown with the full pitch at the end of a level.
		public List<Image>		coverObjects = new List<Image>();			// The covers of the closed areas.

		private const float		cellSize = 20.0f;				// One cell is one wall wide.
		private List<Wall>		walls = new List<Wall>();
		private List<Wall[]>	growingPairs = new List<Wall[]>();
		private bool[,]			filled;							// Cells taken by a finished wall or a cover.
		private int				cols;
		private int				rows;

		// Method: Start
		// Waits a frame so the GameManager has set the manager, then hands both to the player input.
		private IEnumerator Start()
		{
			yield return null;
			playerInput.Init(manager, this);
		}

		// Method: Update
		// Watches the growing pairs: a wall destroyed while growing costs a life, and once no wall of a pair grows any more the
		// closed areas are covered.
		private void Update()
		{
			for (int i = growingPairs.Count - 1; i >= 0 && manager != null && manager.started; --i)
			{
				Wall[] pair = growingPairs[i];
				bool growing = false;
				for (int j = 0; j < pair.Length; ++j)
				{
					// A ball destroys a wall that is still growing (Ball.CheckCol).
					if ((object)pair[j] != null && pair[j] == null)
					{
						pair[j] = null;
						manager.RemoveLife(1);
					}
					else if (pair[j] != null && !pair[j].animComplete)
					{
						growing = true;
					}
				}

				if (growing || !manager.started)
				{
					continue;
				}
				growingPairs.RemoveAt(i);

				bool built = false;
				for (int j = 0; j < pair.Length; ++j)
				{
					if (pair[j] != null)
					{
						FillWallCells(pair[j]);
						built = true;
					}
				}

				if (built)
				{
					CoverClosedAreas();
					float percent = GetPercentCovered();
					manager.PlayCheerSound(percent);
					manager.UpdatePercent(percent);
				}
			}
		}

		// Method: TakeInput
		// Starts a pair of walls from the cell under the start point, growing apart along the swipe's axis.
		public void TakeInput(Direction direction, Vector2 screenStartPos)
		{
			// The canvas renders as an overlay while a round is played (GameManager.StartGame), so no camera maps the point.
			Vector2 local;
			RectTransformUtility.ScreenPointToLocalPointInRectangle(pitchArea, screenStartPos, null, out local);
			Rect area = pitchArea.rect;
			int col = Mathf.FloorToInt((local.x - area.xMin) / cellSize);
			int row = Mathf.FloorToInt((local.y - area.yMin) / cellSize);

			// Walls start only in the open part of the pitch.
			if (filled == null || col < 0 || row < 0 || col >= cols || row >= rows || filled[col, row])
			{
				return;
			}

			Vector3 start = new Vector3(area.xMin + (col + 0.5f) * cellSize, area.yMin + (row + 0.5f) * cellSize, 0.0f);
			bool horizontal = (direction == Direction.Left || direction == Direction.Right);

			// Rotations 0, 90, 180 and 270 grow up, left, down and right (Wall.HasHitWall).
			Wall first = CreateWall(start, horizontal ? 90.0f : 0.0f);
			Wall second = CreateWall(start, horizontal ? 270.0f : 180.0f);
			first.siblingCol = second.GetComponent<Collider2D>();
			second.siblingCol = first.GetComponent<Collider2D>();
			growingPairs.Add(new Wall[] { first, second });
		}

		private Wall CreateWall(Vector3 localStart, float angle)
		{
			GameObject obj = new GameObject("Wall", typeof(RectTransform), typeof(Image), typeof(BoxCollider2D), typeof(Wall));
			RectTransform rectTransform = obj.GetComponent<RectTransform>();
			rectTransform.SetParent(wallParent, false);
			// The pivot sits at the base, so the wall grows along its local up.
			rectTransform.pivot = new Vector2(0.5f, 0.0f);
			rectTransform.sizeDelta = new Vector2(cellSize, 0.0f);
			rectTransform.position = pitchArea.TransformPoint(localStart);
			rectTransform.localEulerAngles = new Vector3(0.0f, 0.0f, angle);
			obj.GetComponent<BoxCollider2D>().size = new Vector2(cellSize, 0.0f);

			Wall wall = obj.GetComponent<Wall>();
			wall.manager = manager;
			wall.movingCol = wallMovingCol;
			wall.finishedCol = wallFinishedCol;
			walls.Add(wall);
			return wall;
		}

		// Method: FillWallCells
		// Marks the cells whose centres a finished wall covers.
		private void FillWallCells(Wall wall)
		{
			Vector3[] corners = new Vector3[4];
			wall.GetComponent<RectTransform>().GetWorldCorners(corners);
			Vector2 min = new Vector2(float.MaxValue, float.MaxValue);
			Vector2 max = new Vector2(float.MinValue, float.MinValue);
			for (int i = 0; i < corners.Length; ++i)
			{
				Vector2 p = pitchArea.InverseTransformPoint(corners[i]);
				min = Vector2.Min(min, p);
				max = Vector2.Max(max, p);
			}

			// A small tolerance keeps the start cell, whose centre lies on the base of both walls.
			Rect area = pitchArea.rect;
			int colMin = Mathf.Max(0, Mathf.CeilToInt((min.x - area.xMin) / cellSize - 0.5f - 0.01f));
			int colMax = Mathf.Min(cols - 1, Mathf.FloorToInt((max.x - area.xMin) / cellSize - 0.5f + 0.01f));
			int rowMin = Mathf.Max(0, Mathf.CeilToInt((min.y - area.yMin) / cellSize - 0.5f - 0.01f));
			int rowMax = Mathf.Min(rows - 1, Mathf.FloorToInt((max.y - area.yMin) / cellSize - 0.5f + 0.01f));
			for (int c = colMin; c <= colMax; ++c)
			{
				for (int r = rowMin; r <= rowMax; ++r)
				{
					filled[c, r] = true;
				}
			}
		}

		// Method: CoverClosedAreas
		// Floods the open cells from every ball; the open cells no ball can reach are closed areas and get covered.
		private void CoverClosedAreas()
		{
			bool[,] reached = new bool[cols, rows];
			Stack<int> open = new Stack<int>();
			Rect area = pitchArea.rect;

			for (int i = 0; i < manager.balls.Count; ++i)
			{
				if (manager.balls[i] == null)
				{
					continue;
				}
				Vector2 p = pitchArea.InverseTransformPoint(manager.balls[i].transform.position);
				int col = Mathf.FloorToInt((p.x - area.xMin) / cellSize);
				int row = Mathf.FloorToInt((p.y - area.yMin) / cellSize);
				// The cells around the centre count too, for a ball that touches a wall's cells.
				for (int c = col - 1; c <= col + 1; ++c)
				{
					for (int r = row - 1; r <= row + 1; ++r)
					{
						Reach(c, r, reached, open);
					}
				}
			}

			while (open.Count > 0)
			{
				int cell = open.Pop();
				int c = cell / rows;
				int r = cell % rows;
				Reach(c - 1, r, reached, open);
				Reach(c + 1, r, reached, open);
				Reach(c, r - 1, reached, open);
				Reach(c, r + 1, reached, open);
			}

			// Each closed area is covered with as few rectangles as a row-by-row sweep finds.
			for (int r = 0; r < rows; ++r)
			{
				for (int c = 0; c < cols; ++c)
				{
					if (filled[c, r] || reached[c, r])
					{
						continue;
					}

					int width = 1;
					while (c + width < cols && !filled[c + width, r] && !reached[c + width, r])
					{
						++width;
					}
					int height = 1;
					while (r + height < rows && IsRunClosed(c, r + height, width, reached))
					{
						++height;
					}

					for (int x = c; x < c + width; ++x)
					{
						for (int y = r; y < r + height; ++y)
						{
							filled[x, y] = true;
						}
					}
					AddCover(c, r, width, height);
				}
			}
		}

		private void Reach(int c, int r, bool[,] reached, Stack<int> open)
		{
			if (c < 0 || r < 0 || c >= cols || r >= rows || filled[c, r] || reached[c, r])
			{
				return;
			}
			reached[c, r] = true;
			open.Push(c * rows + r);
		}

		private bool IsRunClosed(int c, int r, int width, bool[,] reached)
		{
			for (int x = c; x < c + width; ++x)
			{
				if (filled[x, r] || reached[x, r])
				{
					return false;
				}
			}
			return true;
		}

		private void AddCover(int col, int row, int width, int height)
		{
			Rect area = pitchArea.rect;
			GameObject obj = new GameObject("Cover", typeof(RectTransform), typeof(Image));
			RectTransform rectTransform = obj.GetComponent<RectTransform>();
			rectTransform.SetParent(coverParent, false);
			rectTransform.sizeDelta = new Vector2(width * cellSize, height * cellSize);
			rectTransform.position = pitchArea.TransformPoint(new Vector3(area.xMin + (col + width * 0.5f) * cellSize, area.yMin + (row + height * 0.5f) * cellSize, 0.0f));

			Image image = obj.GetComponent<Image>();
			image.color = coverCol;
			coverObjects.Add(image);
		}

		// Method: GetPercentCovered
		// The share of the pitch's cells taken by walls and covers, from 0 to 100.
		private float GetPercentCovered()
		{
			int count = 0;
			foreach (bool cell in filled)
			{
				if (cell)
				{
					++count;
				}
			}
			return 100.0f * count / (cols * rows);
		}

		// Method: CleanUp
		// Removes the walls and covers, hides the footballers and opens the whole pitch again.
		public void CleanUp()
		{
			for (int i = 0; i < walls.Count; ++i)
			{
				if (walls[i] != null)
				{
					Destroy(walls[i].gameObject);
				}
			}
			walls.Clear();
			growingPairs.Clear();

			for (int i = 0; i < coverObjects.Count; ++i)
			{
				if (coverObjects[i] != null)
				{
					Destroy(coverObjects[i].gameObject);
				}
			}
			coverObjects.Clear();

			for (int i = 0; i < footballerObjs.Count; ++i)
			{
				footballerObjs[i].SetActive(false);
			}

			cols = (int)(pitchArea.rect.width / cellSize);
			rows = (int)(pitchArea.rect.height / cellSize);
			filled = new bool[cols, rows];
		}
	}
}
