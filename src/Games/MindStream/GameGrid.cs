using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Games.MindStream
{

	/// <summary>
	/// Drives the play grid. It pools one GameBlock per cell, keeps the MSGrid state in step with
	/// the player's drag, and draws each path as straight quads, corner quads and a head quad. Path
	/// pieces are matched only by a name built from colour and shape, so every stroke of one colour
	/// and shape pair shares those names.
	/// </summary>
	public class GameGrid : MonoBehaviour
	{
		
		private bool levelFinished;

		private bool toastHasBeenShown;

		private Texture2D whiteLine;
		
		private MSGrid  cLevel;
		
		public List<GameBlock> quads;

		public GameManager myGM;

		public GameObject gridHolder;

		public GameObject gridBackground;

		public GameObject gridBackgroundLight;

		private bool walking;

		public List<GameBlock> path;

		public PositionColor path_color;
		
		public PositionShape path_shape;

		private List<GameObject> path_renderers;

		private List<GameObject> path_turns;

		private int blocks_failed;

		private int fails;

		private float tile_size;

		public GameObject path_head;

		public bool paused;

		private GameObject toastMessagePrefab;
		
		public static GameObject masterGameParent;

		public void Awake()
		{
			quads = new List<GameBlock>();
			path_turns = new List<GameObject>();
			gridBackground = GameObject.CreatePrimitive(PrimitiveType.Quad);
			gridBackground.name = "GridBackground";
			gridBackground.transform.SetParent(masterGameParent.transform);
			gridBackground.GetComponent<MeshRenderer>().material = new Material(GameBase.Instance.unlitTransparentShader);
			var m_material = gridBackground.GetComponent<MeshRenderer>().material;
			m_material.mainTexture = Resources.Load<Texture2D>("Games/MindStream/Textures/board");
			m_material.color = Color.white;
		}

		public void Start()
		{
			whiteLine = Resources.Load("Games/MindStream/Materials/018-straight_line") as Texture2D;
			
	
			// The prefab comes from an asynchronous load, and .asset is read at once. It must be
			// ready before the first toast is shown.
			toastMessagePrefab = (GameObject) Resources.LoadAsync("Prefabs/GUI Elements/ToastMessage").asset;
		}

		/// <summary>
		/// The colour comes from the block's fill-path colour and shape pair. Pairs not listed, and
		/// a null block, fall back to black. With a null block the material is left unchanged,
		/// because the method returns early.
		/// </summary>
		private void SetMaterialColor(Material mat, GameBlock gb)
		{
			Color final_col = Color.black;
			if (gb == null)
			{
				return;
			}
			if (gb.color_fill_path.color == PositionColor.Blue && gb.color_fill_path.shape == PositionShape.Square)
			{
				final_col = SolriVioUtility.ConvertColor(135,196,234);

			}else if (gb.color_fill_path.color == PositionColor.Blue && gb.color_fill_path.shape == PositionShape.Star)
			{
				final_col = SolriVioUtility.ConvertColor(232,221,20);
			}
			else if (gb.color_fill_path.color == PositionColor.Blue && gb.color_fill_path.shape == PositionShape.Circle)
			{
				final_col = SolriVioUtility.ConvertColor(66,147,197);
			}
			else if (gb.color_fill_path.color == PositionColor.Green && gb.color_fill_path.shape == PositionShape.Circle)
			{
				final_col = SolriVioUtility.ConvertColor(54,168,30);
			}
			else if (gb.color_fill_path.color == PositionColor.Green && gb.color_fill_path.shape == PositionShape.Hexagon)
			{
				final_col = SolriVioUtility.ConvertColor(169,215,42);
			}
			else if (gb.color_fill_path.color == PositionColor.Magenta && gb.color_fill_path.shape == PositionShape.Hexagon)
			{
				final_col = SolriVioUtility.ConvertColor(238,105,105);
			}
			else if (gb.color_fill_path.color == PositionColor.Magenta && gb.color_fill_path.shape == PositionShape.Square)
			{
				final_col = SolriVioUtility.ConvertColor(197,45,45);
			}
			else if (gb.color_fill_path.color == PositionColor.Orange && gb.color_fill_path.shape == PositionShape.Circle)
			{
				final_col = SolriVioUtility.ConvertColor(228,119,19);
			}
			else if (gb.color_fill_path.color == PositionColor.Orange && gb.color_fill_path.shape == PositionShape.Pentagon)
			{
				final_col = SolriVioUtility.ConvertColor(242,171,106);
			}
			else if (gb.color_fill_path.color == PositionColor.Purple && gb.color_fill_path.shape == PositionShape.Star)
			{
				final_col = SolriVioUtility.ConvertColor(163,65,200);
			}
			else if (gb.color_fill_path.color == PositionColor.Purple && gb.color_fill_path.shape == PositionShape.Pentagon)
			{
				final_col = SolriVioUtility.ConvertColor(208,120,241);
			}

			mat.color = final_col;
		}

		

		private void SetMaterialColor(Material mat, PositionColor col)
		{
			Color final_col = Color.black;
			switch (col)
			{
				case PositionColor.None:
					break;
				case PositionColor.Blue:
					
					// Blue's tint depends on the app variant string.
					switch (MCP.appTypeVanity)
					{
						case "1":
							final_col = Color.green;
							break;
						
						case "4":
							final_col = Color.blue;
							break;
						
						case "5":
							final_col = SolriVioUtility.color_extra;
							break;
						default:
							final_col = SolriVioUtility.color_primary;
							break;
					}

					break;
				case PositionColor.Green:
					final_col = Color.green;
					break;
				case PositionColor.Red:
					final_col = Color.red;
					break;
				case PositionColor.Yellow:
					final_col = Color.yellow;
					break;
				case PositionColor.Magenta:
					final_col = SolriVioUtility.color_greyDark;
					break;
				case PositionColor.Black:
					final_col = Color.black;
					break;
				case PositionColor.Gray:
					final_col = Color.gray;
					break;
				case PositionColor.Cyan:
					final_col = Color.cyan;
					break;
				case PositionColor.Orange:
					final_col = SolriVioUtility.color_secondaryDark;
					break;
				case PositionColor.Purple:
					final_col = Color.cyan;
					break;
				case PositionColor.Brown:
					final_col = new Color(0.5098039f, 0.372549f, 0f);
					break;
			}

			// Background tints are drawn at quarter opacity.
			final_col.a = 0.25f;
			mat.color = final_col;
		}

		public void UpdateGrid(MSGrid grid_map)
		{
			toastHasBeenShown = false;
			
			blocks_failed = 0;
			fails = 0;

			float gb_width = 6f;
            float gb_height = 6f;
            tile_size = Constants.GetTileSizeByWidth(gb_width, grid_map.Map_width);

			float quads_width = (gb_width - 0.36f);
			float quads_height = (gb_height - 0.36f);
			
			gridBackground.gameObject.SetActive(true);
			gridBackground.transform.SetParent(masterGameParent.transform);
			gridBackground.transform.localScale = new Vector3(gb_width*1.1f, gb_height*1.1f);
			gridBackground.transform.position = new Vector3(0,0,0.2f);
			// Setting position and then localPosition makes the final local z 1, behind the cells,
			// with y raised by 0.5.
			gridBackground.transform.localPosition = new Vector3(gridBackground.transform.localPosition.x,gridBackground.transform.localPosition.y+.5f, 1);
			gridBackground.name = "grid_background";

			//Pools
			int size = grid_map.Map_width * grid_map.Map_height;
			// The pool only grows. Extra quads from a larger earlier level stay in quads, and
			// nothing here deactivates them.
			if (size > quads.Count)
			{
				BlockFactory(size - quads.Count);
			}
			int index = 0;
			for (var y = 0; y < grid_map.Map_height; y++)
			{
				for (var x = 0; x < grid_map.Map_width; x++)
				{
					GameBlock quad = quads[index++];
					MapPosition position = grid_map.GetPosition(x,y);
					
					
					// Cell centres are spread across the board width minus a 0.18 margin on each
					// side. Row y grows downward, and the +0.5 offset matches the raised
					// background.
					float posX = (x) * (0 + tile_size) - ((quads_width) / 2) +(tile_size/2);
					float posY = -(y) * (0 + tile_size) + ((quads_height) / 2) - (tile_size/2);
					quad.grid_x = x;
					quad.grid_y = y;
					
					quad.transform.localPosition = new Vector3(posX,posY+.5f,0);

					quad.gameObject.SetActive(true);
					
					quad.transform.localScale = new Vector2(tile_size,tile_size);
					
					if (position.Type == PositionType.ColorSource)
					{
						quad.SetColorSource(true, position.Color, position.Shape);
						quad.isConnected = false;
					}
					else
					{
						quad.SetColorSource(false, PositionColor.None, PositionShape.None);
					}
					quad.myGrid = this;

					quad.SetColorBackground(PositionColor.None);
				}
			}
			
			cLevel = grid_map;
			// A fresh list is made before RemoveAllPaths, so renderers still held from the
			// previous level are not destroyed here.
			path_renderers = new List<GameObject>();
			RemoveAllPaths();
			if (path_head == null)
			{
				path_head = GameObject.CreatePrimitive(PrimitiveType.Quad);
				path_head.name = "PathHead";
				path_head.GetComponent<MeshCollider>().enabled = false;
				path_head.transform.SetParent(masterGameParent.transform);
			}

			
			path_head.transform.localScale = new Vector3(tile_size+0, tile_size+0);
			path_head.SetActive(false);
		}

		public void Resume()
		{
			paused = false;
			foreach (var gameBlock in quads)
			{
				if (gameBlock.IsColorSource())
				{
					AddColorSourceWobble(gameBlock);
				}
			}
		}

		public void Pause()
		{
			paused = true;
			foreach (var gameBlock in quads)
			{
				if (gameBlock.IsColorSource())
				{
					RemoveColorSourceWobble(gameBlock);
				}
			}
		}

		public void BlankGridElement(int posx, int posy)
		{
			foreach (var quad in quads)
			{
				if (quad.grid_x == posx && quad.grid_y == posy)
				{
					quad.UpdateVisuals(PositionColor.None, PositionType.Blank);
				}
			}
		}

		public void StartWalk(GameBlock block)
		{
			myGM.SoundSelectLine();
			MapPosition mapPosition = cLevel.GetPosition(block.grid_x, block.grid_y);
			if (path != null && path.Count > 0)
			{
				MapPosition first = cLevel.GetPosition(path[0].grid_x, path[0].grid_y);
				// A path is already held. Touching any source, or a fill of a different pair,
				// drops both that pair and the held pair. The cells wiped this way are added to
				// blocks_failed and count as one fail.
				if (mapPosition.Type == PositionType.ColorSource || (mapPosition.Type == PositionType.ColorFill && (mapPosition.Color != first.Color || mapPosition.Shape != first.Shape)))
				{
					RemovePath(mapPosition.Color, mapPosition.Shape);
					blocks_failed += cLevel.RemoveAllFillsWithColorAndShape(mapPosition.Color,mapPosition.Shape);
					RemovePath(first.Color, first.Shape);
					cLevel.ClearGridPath(path);
					path.Clear();
					blocks_failed += cLevel.RemoveAllFillsWithColorAndShape(first.Color, first.Shape);
					fails++;
				}
				else if(mapPosition.Type == PositionType.ColorFill && (mapPosition.PosX == path[path.Count-1].grid_x && mapPosition.PosY == path[path.Count-1].grid_y))
				{
					walking = true;		 
				}
				else if(mapPosition.Type == PositionType.ColorFill) 
				{
					// Touching the middle of the held path blanks every cell after the touched one
					// and cuts the path back to it. Index 0 is skipped, so touching the source
					// does not truncate here.
					int index = 0;
					for (int i = 1; i < path.Count; i++)
					{
						MapPosition pos = cLevel.GetPosition(path[i].grid_x, path[i].grid_y);
						if (pos.PosX == mapPosition.PosX && pos.PosY == mapPosition.PosY)
						{
							index = i;
						}
						else
						{
							if (index > 0)
							{
								cLevel.SetPosition(pos.PosX, pos.PosY, PositionType.Blank, PositionColor.None, PositionShape.None);
							}
						}
					}

					if (index > 0)
					{
						path.RemoveRange(index+1, path.Count-1-index);
						RedrawPath();
					}
					walking = true;
				}
			}
			else if (mapPosition.Type == PositionType.ColorFill || mapPosition.Type == PositionType.ColorSource )
			{
				RemovePath(mapPosition.Color, mapPosition.Shape);
				int res = cLevel.RemoveAllFillsWithColorAndShape(mapPosition.Color, mapPosition.Shape);
				blocks_failed += res;

				if (res > 0)
				{
					fails++;
				}
			}

			// Touching a source always starts a new one-cell path for that source's pair. This
			// replaces any earlier path list.
			if (mapPosition.Type == PositionType.ColorSource)
			{
				walking = true;
				path = new List<GameBlock> {block};
				path_color = mapPosition.Color;
				path_shape = mapPosition.Shape;
				block.color_fill_path = new ColorShapePair(path_color,path_shape);
			}
		}

		public void PathWalk(GameBlock block)
		{
			if (walking)
			{
				MapPosition currentPosition = cLevel.GetPosition(block.grid_x, block.grid_y);
						
				GameBlock last = path[path.Count-1];
				MapPosition lastPosition = cLevel.GetPosition(last.grid_x,last.grid_y);

				// The touched cell already carries this path's colour and shape. That means the
				// player moved back onto their own path, so the path is cut after that cell. If
				// the block is not in the path, index ends at path.Count and nothing is cut.
				if (currentPosition.Type != PositionType.Blank && (currentPosition.Color == path_color && currentPosition.Shape == path_shape))
				{
					int index = 0;
					//Find the element we returned to
					for (index = 0; index < path.Count; index++)
					{
						if (path[index] == block)
						{
							break;
						}
					}

					if (index < path.Count - 1)
					{
						for (int i = index + 1; i < path.Count; i++)
						{
							MapPosition pos = cLevel.GetPosition(path[i].grid_x, path[i].grid_y);
							// Sources keep their type when the path is trimmed. Only fill cells go
							// back to Blank.
							if (pos.Type != PositionType.ColorSource)
							{
								cLevel.SetPosition(pos.PosX, pos.PosY, PositionType.Blank, PositionColor.None,
									PositionShape.None);
							}
						}

						path.RemoveRange(index + 1, path.Count - index - 1);
						RedrawPath();
						return;
					}
				}
				
				if (currentPosition.Type == PositionType.Blank || (currentPosition.Type == PositionType.ColorSource && (currentPosition.Color == path_color && currentPosition.Shape == path_shape)))
				{
					// The path already ends on the matching source and has more than one cell, so
					// it is closed and may not grow. A one-cell path is the starting source
					// itself.
					if (lastPosition.Type == PositionType.ColorSource && lastPosition.Color == path_color && lastPosition.Shape == path_shape && (path.Count > 1))
					{
						return;
					}
					int x = Mathf.Abs(currentPosition.PosX - last.grid_x);
					int y = Mathf.Abs(currentPosition.PosY - last.grid_y);
					// A one-cell move is the normal case. The Manhattan distance must be exactly
					// 1, so diagonal moves and the zero move onto the same cell add nothing.
					if (x + y == 1)
					{
						path.Add(block);
						block.color_fill_path = new ColorShapePair(path_color, path_shape);
						PositionType filltype = PositionType.ColorFill;
						if (currentPosition.Type == PositionType.ColorSource)
						{
							filltype = PositionType.ColorSource;
						}
						
						cLevel.SetPosition(currentPosition.PosX, currentPosition.PosY, filltype, path_color, path_shape);
						RedrawPath();
					}

					// This is a jump along a column of more than one cell. It fills cells from the
					// last block toward the touched one and stops at the first cell that is not
					// blank. For example, last at y=1 and touched at y=4 gives a step of (4-1)/3 =
					// 1, filling y=2, 3 and 4 until a cell is occupied.
					if (x == 0 && y > 1)
					{
						// The step only checks for Blank, so the filltype branch below never
						// chooses ColorSource here. A jump cannot land on the matching source.
						for (int i = 1; i <= y; i++)
						{
							MapPosition ps = cLevel.GetPosition(last.grid_x, last.grid_y + ((currentPosition.PosY - last.grid_y) / y) * i);
							if (ps.Type != PositionType.Blank)
							{
								break;
							}
							// The index is x + Map_height * y, but UpdateGrid fills quads row by
							// row, which gives x + Map_width * y. The two agree only on square
							// maps.
							GameBlock gb = quads[(ps.PosX) + cLevel.Map_height * ps.PosY];
							path.Add(gb);
							gb.color_fill_path = new ColorShapePair(path_color, path_shape);
							PositionType filltype = PositionType.ColorFill;
							if (ps.Type == PositionType.ColorSource)
							{
								filltype = PositionType.ColorSource;
							}
							
							cLevel.SetPosition(ps.PosX, ps.PosY, filltype, path_color, path_shape);
							RedrawPath();
						}
					}

					if (y == 0 && x > 1)
					{
						for (int i = 1; i <= x; i++)
						{
					
							// This is the row version of the column jump above. (dx / x) is always
							// +1 or -1, so i walks one cell per step.
							MapPosition ps = cLevel.GetPosition(last.grid_x + ((currentPosition.PosX - last.grid_x) / x) * i, last.grid_y);
							if (ps.Type != PositionType.Blank)
							{
								break;
							}
							// This uses the same x + Map_height * y index as the vertical jump
							// above, so it also matches the pool layout only on square maps.
							GameBlock gb = quads[(ps.PosX) + cLevel.Map_height * ps.PosY];
							path.Add(gb);
							gb.color_fill_path = new ColorShapePair(path_color, path_shape);
							PositionType filltype = PositionType.ColorFill;
							if (ps.Type == PositionType.ColorSource)
							{
								filltype = PositionType.ColorSource;
							}
							
							cLevel.SetPosition(ps.PosX, ps.PosY, filltype, path_color, path_shape);
							RedrawPath();
						}
					}
				}

				
				last = path[path.Count - 1];
				lastPosition = cLevel.GetPosition(last.grid_x, last.grid_y);

				// The head shows only while the path is open. A closed path, or the lone starting
				// source, hides it.
				if (path.Count > 1 && !(lastPosition.Type == PositionType.ColorSource && lastPosition.Color == path_color && lastPosition.Shape == path_shape))
				{
					path_head.SetActive(true);
				}
				else
				{
					path_head.SetActive(false);
				}
			}
		}
		
		/// <summary>
		/// Returns true if player has an adjacent point to pos.
		/// </summary>
		/// <returns></returns>
		private bool HasAdjacentPoint(MapPosition pos)
		{
			if (pos.PosX > 0)
			{
				if (cLevel.GetPosition(pos.PosX - 1, pos.PosY).Color == pos.Color && cLevel.GetPosition(pos.PosX - 1, pos.PosY).Shape == pos.Shape)
				{
					return true;
				}
			}
			if (pos.PosY > 0)
			{
				if (cLevel.GetPosition(pos.PosX, pos.PosY - 1).Color == pos.Color && cLevel.GetPosition(pos.PosX, pos.PosY - 1).Shape == pos.Shape)
				{
					return true;
				}
			}
			if (pos.PosX < cLevel.Map_width-1)
			{
				if (cLevel.GetPosition(pos.PosX + 1, pos.PosY).Color == pos.Color && cLevel.GetPosition(pos.PosX + 1, pos.PosY).Shape == pos.Shape)
				{
					return true;
				}
			}
			if (pos.PosY < cLevel.Map_height - 1)
			{
				if (cLevel.GetPosition(pos.PosX, pos.PosY + 1).Color == pos.Color && cLevel.GetPosition(pos.PosX, pos.PosY + 1).Shape == pos.Shape)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns true if there is a path consisting of the same color between first and last position.
		/// </summary>
		/// <param name="firstPos"></param>
		/// <param name="lastPos"></param>
		/// <returns></returns>
		public bool PathBetweenPoints (MapPosition firstPos, MapPosition lastPos) {
			// This is not a full path search. Each end only needs one orthogonal neighbour of the
			// same colour and shape.
			bool firstHasAdjacent = HasAdjacentPoint(firstPos);
			bool lastHasAdjacent = HasAdjacentPoint(lastPos);
			return (firstHasAdjacent && lastHasAdjacent);
		}
		
		/// <summary>
		/// Returns true if there is a path between all pairs of points with same color.
		/// </summary>
		/// <returns></returns>
		public bool IsLevelComplete()
		{
			// The editor never counts as complete, so placing sources cannot trigger
			// LevelComplete.
			if (Camera.main.GetComponent<GameManager>().gameState == GS.LevelEditor)
			{
				return false;
			}
			List<MapPosition> curList = new List<MapPosition>();
			// This scans colour enum values 2 to 11 and shape values 1 to 5, which relies on the
			// enum numbering. For any pair found, the list is indexed at [0] and [1], so it must
			// hold both sources once it is non-empty.
			for (int it = 2; it < 12; it++)
			{
				for (int sit = 1; sit < 6; sit ++)
				{
					curList = cLevel.GetColorSourceByColor(((PositionColor)it),(PositionShape) sit);
					if (curList != null)
					{
						if (curList.Count > 0)
						{
							if (!PathBetweenPoints(curList[0], curList[1]))
							{
								return false;
							}
						}
					}
				}
			}

			// Every pair is joined but blanks remain. The toast is shown once per level, because
			// UpdateGrid resets toastHasBeenShown.
			if (!cLevel.HasBlanks())
			{
				return true;
			}
			else
			{
				if (!toastHasBeenShown)
				{
					toastHasBeenShown = true;
					GameObject toast = Instantiate(toastMessagePrefab, myGM.localCanvas.transform) as GameObject;

					toast.GetComponent<RectTransform>().localPosition = new Vector3(0,265 , 0);
					StartCoroutine(toast.GetComponent<ToastMessage>().SetMessage(MCP.Text("games_toast_game02_test01"), ""));
					toast.GetComponent<ToastMessage>().Appear();
					Debug.LogWarning("AllConnected");	
				}
			}

			return false;
		}

		private IEnumerator DoPathAnimation(List<GameBlock> path)
		{
			yield return null;
			// This waits one frame, then plays the line sound only if the level is not complete.
			if (!IsLevelComplete())
			{
				myGM.SoundLineComplete();
			}
		}

		/// <summary>
		/// Called to stop "Walking" and clear selection
		/// </summary>
		/// <param name="block"></param>
		public void StopWalk(GameBlock block)
		{
			walking = false;
			// A release on the source alone, or with no path, discards the whole pair. The pair's
			// rendered pieces are removed and its grid cells cleared.
			if (path == null || path.Count < 2)
			{
				RemovePath(path_color, path_shape);
				if (path != null)
				{
					cLevel.ClearGridPath(path);
					path.Clear();
				}
				path_head.SetActive(false);
				return;
			}
			GameBlock start = path[0];
			GameBlock end = path[path.Count-1];
			MapPosition startPosition = cLevel.GetPosition(start.grid_x, start.grid_y);
			MapPosition endPosition = cLevel.GetPosition(end.grid_x,end.grid_y);

			// The path closes only when it ends on a different cell that is the matching source.
			// Any other release leaves the cells and renderers in place so the drag can be
			// resumed.
			if (endPosition != startPosition && (endPosition.Type == PositionType.ColorSource && endPosition.Color == path_color && endPosition.Shape == path_shape))
			{
				MonsterWobble colorSource = start.colorSource.GetComponent<MonsterWobble>();
				if (colorSource != null)
				{
					start.isConnected = true;
					colorSource.enabled = false;
				}
				colorSource = end.colorSource.GetComponent<MonsterWobble>();
				if (colorSource != null)
				{
					end.isConnected = true;
					colorSource.enabled = false;
				}
				
				levelFinished = IsLevelComplete();
				
				StartCoroutine(DoPathAnimation(path));

				if (levelFinished)
				{
					int total_blocks = cLevel.Map_width * cLevel.Map_height;
					// blocks_failed is halved before scoring. Example: on a 5x5 grid with 10
					// failed cells, 10/2 = 5 and 5/25 = 0.2, so 80% gives "OKAY", since GOOD needs
					// more than 0.8.
					blocks_failed = blocks_failed / 2;
					float left = (float) blocks_failed / (float) total_blocks;
					Debug.Log("Calling level finished.");
					Camera.main.GetComponent<GameManager>().LevelComplete();
					GameManager.message = "Win total percetage "+ (1- left)*100 + "% " + GetLevelStatus(1f - left);
					
				}

				for (int i = 0; i < path.Count; i++)
				{
					path[i].SetColorBackground(path_color);
				}

				List<List<GameBlock>> decorate_paths = QuadLineRenderer.SplitToStraigthLines(path);
				Debug.Log("Paths to decorate :" + decorate_paths.Count);

				// Nulling the path ends the stroke. The next StartWalk sees no held path and
				// starts fresh.
				path = null;
				path_color = PositionColor.None;
				path_shape = PositionShape.None;
			}
			if (path == null || path.Count == 0)
			{
				path_head.SetActive(false);
			}
		}

		public string GetLevelStatus(float percent)
		{
			// The value must be exactly 1 to count as PERFECT, so any failed cell drops the status
			// to GOOD or lower.
			if (percent == 1)
				return "PERFECT";
			else if (percent > 0.8)
				return "GOOD";
			else if (percent > 0.6)
				return "OKAY";

			Debug.Log("LevelComplete!");
			return "COMPLETE";
		}
		
		/// <summary>
		/// Redraw the paths based on changes from the full column/row clears or the path return.
		/// </summary>
		public void RedrawPath()
		{
			// This resizes the renderer pool for the current pair to exactly one quad per straight
			// segment. It then lays each one between its segment's end cells. The corners for this
			// pair are rebuilt every time.
			List<List<GameBlock>> split_list = QuadLineRenderer.SplitToStraigthLines(path);

			List<GameObject> current_render_paths = GetCurrentPathRenderers();

			AddRemovePathRenderers(split_list.Count - current_render_paths.Count);

			current_render_paths = GetCurrentPathRenderers();

			RemoveTurns(path_color,path_shape);
			for (int i = 0; i < split_list.Count; i++)
			{
				List<GameBlock> part = split_list[i];
				

				GameObject render_path = current_render_paths[i];

				GameBlock start_path = part[0];
				GameBlock end_path = part[part.Count - 1];
				

				bool isHorizontal = (start_path.grid_y == end_path.grid_y);

				float layoutSizeHorious = 0;
				
				
				
				// A segment end that sits on a source adds half a tile, so the line reaches into
				// the source cell. Example: with tile 1 and three cells from source to fill, the
				// span is (2-1)*1 + 0.5 = 1.5.
				float end_toned_size = ((start_path.IsColorSource()) ? tile_size/2 + 0f : 0) + ((end_path.IsColorSource()) ? tile_size/2 + 0f : 0);
				
				int horizontal_difference = Mathf.Abs(start_path.grid_x - end_path.grid_x);
				int vertical_difference = Mathf.Abs(start_path.grid_y - end_path.grid_y);
				
				if (split_list.Count > 1 && i != split_list.Count-1)
				{
					List<GameBlock> next_part = split_list[i + 1];
					// The turn direction uses the last block of the next segment, not its first.
					// The next segment begins at the corner cell, so its first block would give no
					// direction.
					GameBlock first_of_next_list = next_part[next_part.Count - 1];
					CreateTurn(end_path,start_path,first_of_next_list);
				}
				
			
				if (isHorizontal && horizontal_difference > 0)
				{
					Vector3 UV = FindMiddlePointHorizontal(start_path.transform.localPosition, end_path.transform.localPosition);
		
					layoutSizeHorious = ((horizontal_difference - 1) * (tile_size + 0) + end_toned_size);
					float move_by_pixel_x = 0;
					
					// A source end shifts the line's centre a quarter tile toward the source. This
					// matches the half-tile extension added to the length above.
					if (start_path.IsColorSource() && IsLeft(start_path, end_path))
					{
						move_by_pixel_x -= tile_size/4;
					}
					if (start_path.IsColorSource() && !IsLeft(start_path, end_path))
					{
						move_by_pixel_x += tile_size/4;
					}

					if (end_path.IsColorSource() && IsLeft(end_path, start_path))
					{
						move_by_pixel_x -= tile_size/4;
					}
					if (end_path.IsColorSource() && !IsLeft(end_path, start_path))
					{
						move_by_pixel_x += tile_size/4;
					}
					
					if (layoutSizeHorious > 0)
					{
						layoutSizeHorious += 0;
					}
					render_path.transform.localScale = new Vector3(layoutSizeHorious, tile_size + 0);
					render_path.transform.localPosition =
						new Vector3(UV.x + move_by_pixel_x , UV.y, -0.15f);
					render_path.transform.localEulerAngles = Vector3.zero;

					render_path.GetComponent<MeshRenderer>().material.mainTexture = whiteLine;

					GameBlock gb = start_path.GetComponent<GameBlock>();
					SetMaterialColor(render_path.GetComponent<MeshRenderer>().material,gb);
				}

				if (!isHorizontal && vertical_difference > 0)
				{
					Vector3 UV = FindMiddlePointVertical(start_path.transform.localPosition, end_path.transform.localPosition);
					layoutSizeHorious = ((vertical_difference - 1) * (tile_size + 0) + end_toned_size);
					float move_by_pixel_y = 0;

					if (start_path.IsColorSource() && IsTop(start_path, end_path))
					{
						move_by_pixel_y += tile_size/4;
					}
					if (start_path.IsColorSource() && !IsTop(start_path, end_path))
					{
						move_by_pixel_y -= tile_size/4;
					}

					if (end_path.IsColorSource() && IsTop(end_path, start_path))
					{
						move_by_pixel_y += tile_size/4;
					}
					if (end_path.IsColorSource() && !IsTop(end_path, start_path))
					{
						move_by_pixel_y -= tile_size/4;
					}
					
					if (layoutSizeHorious > 0)
					{
						layoutSizeHorious += 0;
					}
					// Vertical segments reuse the horizontal quad rotated 90 degrees, so their
					// length still goes in the x scale.
					render_path.transform.localScale = new Vector3(layoutSizeHorious, tile_size + 0);
					render_path.transform.localPosition = new Vector3(UV.x, UV.y + move_by_pixel_y, -1f);

					render_path.transform.localEulerAngles = new Vector3(0, 0, 90);

					render_path.GetComponent<MeshRenderer>().material.mainTexture = whiteLine;

					SetMaterialColor(render_path.GetComponent<MeshRenderer>().material, start_path.GetComponent<GameBlock>());

				}
				// The head sits on the last segment's end cell and points along that segment.
				if (i == split_list.Count - 1)
				{
					ApplyHead(start_path, end_path);
					path_head.SetActive(true);
					path_head.transform.localPosition = end_path.transform.localPosition + new Vector3(0,0,-1f);
				}
			}
		}

		/// <summary>
		/// True if block_one is on the left of block_two
		/// </summary>
		/// <param name="block_one"></param>
		/// <param name="block_two"></param>
		/// <returns></returns>
		private bool IsLeft(GameBlock block_one, GameBlock block_two)
		{
			if (block_one.grid_x < block_two.grid_x)
				return true;

			return false;
		}
		
		
		/// <summary>
		/// True if Block_two is on top of the Block_one 
		/// </summary>
		/// <param name="block_one"></param>
		/// <param name="block_two"></param>
		/// <returns></returns>
		private bool IsTop(GameBlock block_one, GameBlock block_two)
		{
			if (block_one.grid_y < block_two.grid_y)
				return true;
			
			return false;
		}
		
		
		private Vector3 FindMiddlePointHorizontal(Vector3 point_one, Vector3 point_two)
		{
			float center_x = (point_one.x + point_two.x)/2;
			float center_y = (point_one.y + point_two.y)/2;
			
			float center_z = point_one.z;
			
			return new Vector3(center_x, center_y, center_z);
		}

		private Vector3 FindMiddlePointVertical(Vector3 point_one, Vector3 point_two)
		{
			// Each y is halved before adding, so the sum is the midpoint. The x and z values come
			// from the first point.
			float center_y = (point_one.y / 2.0f) + (point_two.y / 2.0f);
		
			return new Vector3(point_one.x, center_y, point_one.z);
		}

		private void ApplyHead(GameBlock start_path, GameBlock end_path)
		{
			string head_position = CompareBlocks(start_path, end_path);

			path_head.GetComponent<MeshRenderer>().material = new Material(GameBase.Instance.customUnlitColoredAlphaShader);
			var m_material = path_head.GetComponent<MeshRenderer>().material;
			m_material.mainTexture = Resources.Load<Texture2D>("Games/MindStream/Materials/020-end_line");
			
			// The angles assume the head texture points left at 0 degrees.
			switch (head_position.ToUpper())
			{
				case "TOP":
					path_head.transform.localEulerAngles = new Vector3(0, 0, 270);
					break;
				case "RIGHT":
					path_head.transform.localEulerAngles = new Vector3(0, 0, 180);
					break;
				case "BOTTOM":
					path_head.transform.localEulerAngles = new Vector3(0, 0, 90);

					break;
				case "LEFT":
					path_head.transform.localEulerAngles = new Vector3(0, 0, 0);
					break;
			}

			SetMaterialColor(m_material, start_path.GetComponent<GameBlock>());
		}
		
		private void CreateTurn(GameBlock block_for_turn, GameBlock start_curve_path, GameBlock end_curve_path)
		{
			string turn_to_start = CompareBlocks(start_curve_path, block_for_turn);
			string turn_to_end = CompareBlocks(end_curve_path, block_for_turn);

			// Corners are found again only by this name in RemoveTurns. Changing the format would
			// leave old corners behind.
			string name_of_curve = "Round_corner_" + path_color.ToString()+"_"+path_shape.ToString();
			string image_create = "019-corner_line";
			
			GameObject curve = GameObject.CreatePrimitive(PrimitiveType.Quad);
			curve.name = "QuadTurn";	
			
			switch (turn_to_start.ToUpper())
			{
				case "TOP":
					if(turn_to_end.ToUpper() == "LEFT")
						curve.transform.localEulerAngles = new Vector3(0, 0,  0);
					
					else if(turn_to_end.ToUpper() == "RIGHT")
						curve.transform.localEulerAngles = new Vector3(0, 0, 270);
					break;
				case "BOTTOM":
					if(turn_to_end.ToUpper() == "LEFT")
						curve.transform.localEulerAngles = new Vector3(0, 0, 90);
					
					else if(turn_to_end.ToUpper() == "RIGHT")
						curve.transform.localEulerAngles = new Vector3(0, 0, 180);
					
					break;
				case "LEFT":
					if(turn_to_end.ToUpper() == "TOP")
						curve.transform.localEulerAngles = new Vector3(0, 0, 0);
					
					else if (turn_to_end.ToUpper() == "BOTTOM")
						curve.transform.localEulerAngles = new Vector3(0, 0, 90);
					
					break;
				case "RIGHT":
					if(turn_to_end.ToUpper() == "TOP")
						curve.transform.localEulerAngles = new Vector3(0, 0, 270);
					
					else if (turn_to_end.ToUpper() == "BOTTOM")
						curve.transform.localEulerAngles = new Vector3(0, 0, 180);
					break;
			}

			var scale = block_for_turn.transform.localScale;
			curve.transform.localScale = new Vector3(scale.x + 0, scale.y + 0, scale.z);
			
			curve.name = name_of_curve;
			
			var pos = block_for_turn.transform.localPosition;
			// Corners are placed at local z 84 before being reparented, so this value is
			// interpreted in the parent's space.
			curve.transform.localPosition = new Vector3(pos.x,pos.y,84);
			curve.transform.SetParent(masterGameParent.transform);
			
			path_turns.Add(curve);
			
			curve.GetComponent<MeshRenderer>().material = new Material(GameBase.Instance.customUnlitColoredAlphaShader);
			var m_material = curve.GetComponent<MeshRenderer>().material;
			m_material.mainTexture = Resources.Load<Texture2D>("Games/MindStream/Materials/" + image_create);
			
			SetMaterialColor(m_material,block_for_turn.GetComponent<GameBlock>());
			curve.GetComponent<Collider>().enabled = false;

		}

		private string CompareBlocks(GameBlock one, GameBlock two)
		{
			if (one.grid_x == two.grid_x)
			{
				return (one.grid_y < two.grid_y) ? "Top" : "Bottom";
			}else if (one.grid_y == two.grid_y)
			{
				return (one.grid_x < two.grid_x) ? "Left" : "Right";
			}
			
			return "Undefined";
		}
		
		public void RemoveTurns(PositionColor color, PositionShape shape)
		{
			List<GameObject> to_remove = new List<GameObject>();
						
			foreach (var renderers in path_turns)
			{
				if (renderers.name == "Round_corner_" + color.ToString()+"_"+shape.ToString())
				{
					to_remove.Add(renderers);
				}
			}

			foreach (var remove in to_remove)
			{
				path_turns.Remove(remove);
				Destroy(remove);
			}
		}
		
		public void AddRemovePathRenderers(int count)
		{
			if (count == 0)
			{
				return;
			}

			if (count > 0)
			{
				for (int b = 0; b < count; b++)
				{
					GameObject layout_path = GameObject.CreatePrimitive(PrimitiveType.Quad);
					layout_path.name = path_color.ToString() +"_"+ path_shape.ToString() + "_path";
					layout_path.transform.localScale = new Vector3(tile_size, tile_size*1, 1);
					layout_path.transform.localPosition = new Vector3(0,0, -1);
					layout_path.transform.SetParent(masterGameParent.transform);
					layout_path.GetComponent<MeshRenderer>().material = new Material(GameBase.Instance.customUnlitColoredAlphaShader);
					layout_path.GetComponent<MeshRenderer>().material.SetColor("_Color",Color.white);

					layout_path.GetComponent<Collider>().enabled = false;
					path_renderers.Add(layout_path);
				}
			}
			else
			{
				// A negative count drops the surplus renderers for the current pair, removing the
				// first |count| in list order.
				RemovePath(path_color, path_shape, Mathf.Abs(count));
			}
		}
	
		/// <summary>
		/// Internal EDITOR use only
		/// </summary>
		/// <returns></returns>
		private Color GetColorByCurrentPath()
		{
			switch (path_color)
			{
				case PositionColor.None:
					break;
				case PositionColor.Blue:
					return new Color(0.4039216f, 0.7490196f, 0.95686277f);
				case PositionColor.Green:
					return new Color(0.5529412f, 0.8705882f, 0.2117647f);
				case PositionColor.Red:
					return Color.red;
				case PositionColor.Yellow:
					return Color.yellow;
				case PositionColor.Magenta:
					return new Color(0.9607843f, 0.2117647f, 0.5176471f);
				case PositionColor.Black:
					return Color.black;
				case PositionColor.Gray:
					return Color.gray;
				case PositionColor.Cyan:
					return Color.cyan;
				case PositionColor.Orange:
					return new Color(1f, 0.5882353f, 0.2823530f);
				case PositionColor.Purple:
					return new Color(0.7254902f, 0.24705882f, 0.78039217f);
				case PositionColor.Brown:
					return new Color(0.5098039f, 0.372549f, 0f);
			}

			return Color.grey;
		}

		public void RemovePathAndSources(GameBlock gameBlock)
		{
			MapPosition mapPosition = cLevel.GetPosition(gameBlock.grid_x, gameBlock.grid_y);
			
			RemovePath(mapPosition.Color, mapPosition.Shape);
			cLevel.RemoveAllFillsWithColorAndShape(mapPosition.Color, mapPosition.Shape);
			RemoveBothSources(gameBlock);

			if (gameBlock.IsColorSource())
			{
				gameBlock.isConnected = false;
				AddColorSourceWobble(gameBlock);
			}
		}

		public void RemoveBothSources(GameBlock gameBlock)
		{
			MapPosition mapPosition = cLevel.GetPosition(gameBlock.grid_x, gameBlock.grid_y);

			cLevel.RemoveAllFillsWithColorAndShape(mapPosition.Color, mapPosition.Shape);

			PositionColor col = PositionColor.None;
			PositionShape sha = PositionShape.None;
			if (gameBlock.IsColorSource())
			{
				col = gameBlock.color_shape.color;
				sha = gameBlock.color_shape.shape;
				gameBlock.isConnected = false;
				AddColorSourceWobble(gameBlock);
			}
			else
			{
				col = gameBlock.color_fill_path.color;
				sha = gameBlock.color_fill_path.shape;
			}

			foreach (var quad in quads)
			{
				// This clears every quad with this source pair, so both sources of a pair go
				// together, and blanks their map cells.
				if (quad.color_shape != null && (quad.color_shape.color == col && quad.color_shape.shape == sha))
				{
					quad.SetColorBackground(PositionColor.None);
					quad.RemoveColorSource();
					var position= cLevel.GetPosition(quad.grid_x, quad.grid_y);
					position.SetType(PositionType.Blank, PositionColor.None, PositionShape.None);

					quad.color_fill_path = null;
					quad.color_shape = null;
				}					
			}
		}
		
		public bool IsEmpty(GameBlock gameBlock)
		{
			foreach (var quad in quads)
			{
				if (quad.grid_x == gameBlock.grid_x && quad.grid_y == gameBlock.grid_y)
				{
					var position = cLevel.GetPosition(quad.grid_x, quad.grid_y);
					return !(position.Type == PositionType.ColorFill || position.Type == PositionType.ColorSource);
				}
			}

			return true;
		}
		
		private void AddColorSourceWobble(GameBlock source)
		{
			MonsterWobble colorSource = source.colorSource.GetComponent<MonsterWobble>();
			if (colorSource != null)
			{
				// Connected sources stay still even on resume.
				if (!source.isConnected)
				{
					colorSource.enabled = true;
				}
			}
		}

		private void RemoveColorSourceWobble(GameBlock source)
		{
			MonsterWobble colorSource = source.colorSource.GetComponent<MonsterWobble>();
			if (colorSource != null)
			{
				colorSource.enabled = false;
			}
				
		}



		/// <summary>
		/// Removes path, turns and resets the sources wobbling
		/// </summary>
		/// <param name="color"></param>
		/// <param name="shape"></param>
		/// <param name="count"></param>
		public void RemovePath(PositionColor color, PositionShape shape, int count = 0)
		{
			RemoveTurns(color,shape);
			
			List<GameBlock> toReset = new List<GameBlock>();

			foreach (var quad in quads)
			{
				// Sources whose fill-path tag matches get their wobble back and become
				// unconnected, because the line that held them is gone.
				if (quad.color_fill_path != null && (quad.color_fill_path.color == color && quad.color_fill_path.shape == shape))
				{
					quad.SetColorBackground(PositionColor.None);
					if (quad.IsColorSource())
					{
						toReset.Add(quad);
					}
				}					
			}

			foreach (var reset in toReset)
			{
				reset.isConnected = false;
				AddColorSourceWobble(reset);
			}
			
			List<GameObject> toRemove = new List<GameObject>();
			
			foreach (var renderers in path_renderers)
			{
				if (renderers.name == color.ToString()+"_"+ shape.ToString() + "_path")
				{
					toRemove.Add(renderers);
				}
			}
			
			int index = 0;

			foreach (var remove in toRemove)
			{
				// A count of 0 means remove all matching renderers. Otherwise only the first count
				// matches are removed.
				if ((count == 0) || (index < count))
				{
					Destroy(remove);
					path_renderers.Remove(remove);
				}

				index++;
			}

		}

		public void RemoveAllPaths()
		{
			if (path_renderers != null)
			{
				foreach (var path_render in path_renderers)
				{
					Destroy(path_render);
				}
				path_renderers.Clear();
			}
			
			foreach (var remove in path_turns)
			{
				Destroy(remove);
			}
			path_turns.Clear();
			
			foreach (var quad in quads)
			{
				quad.SetColorBackground(PositionColor.None);
			}
		}
		
		

		public void RemoveAllColorSources()
		{
			foreach (var quad in quads)
			{
				quad.RemoveColorSource();
			}
		}

		public List<GameObject> GetCurrentPathRenderers()
		{
			List<GameObject> r = new List<GameObject>();
			foreach (var path_render in path_renderers)
			{
				if (path_render.name == path_color.ToString()+"_"+ path_shape.ToString() + "_path")
				{
					r.Add(path_render);
				}
			}

			return r;
		}

		public void DisableGrid()
		{
			foreach (var quad in quads)
			{
				if (quad.gameObject.activeInHierarchy)
				{
					quad.can_click = false;
				}
			}
		}

		public void Terminate()
		{
			RemoveAllPaths();
			RemoveAllColorSources();
		}

		public void HideAndDisable()
		{
			
			foreach (var quad in quads)
			{
				quad.gameObject.SetActive(false);
			}
			
			gridBackground.SetActive(false);
			RemoveAllPaths();
			RemoveAllColorSources();
		}


		public void ExportSolutionToClipBoard()
		{
			if (cLevel.HasBlanks())
			{
				GameManager.message = "invalid solution";
				return;
			}

			GameManager.ClipBoard = cLevel.ExportForServer();    
			GameManager.message = "copied to clipboard";
		}

		public void ExportToClipboard()
		{
			int maxColors = MaxColors();
			int sourceCount = GetColorSourceCount();
			
			// Each colour needs two sources, so the limit is 2 * (width - 1) sources. The colour
			// count exported is the number of pairs placed.
			if (maxColors * 2 - sourceCount >= 0)
			{
				GameManager.ClipBoard = cLevel.Export(sourceCount / 2);
				GameManager.message = "copied to clipboard";
			}
			else
			{
				GameManager.message = "invalid level";
			}
		}

		public void RequestColorSourceInput(GameBlock gameBlock)
		{
			myGM.SoundSelectLine();
			int maxColors = MaxColors();
			int sourceCount = GetColorSourceCount();
			
			int leftSources = maxColors * 2 - sourceCount;
			Debug.Log(leftSources);
			// The limit is already reached, so no further source is placed. Only an exact zero
			// stops here.
			if (leftSources == 0)
			{
				return;
			}

			PositionColor posColor = PositionColor.None;
			PositionShape posShape = PositionShape.None;
			
			// The first predefined pair that does not yet have both sources is the one placed.
			foreach (var pair in cLevel.predef_sequences)
			{
				if (!HasColorSourceStartAndEnd(pair))
				{
					posColor = pair.color;
					posShape = pair.shape;
				   break;
				}
			}
			
			if (posColor != PositionColor.None && posShape != PositionShape.None)
			{
				gameBlock.SetColorSource(true, posColor, posShape);
				cLevel.SetPosition(gameBlock.grid_x, gameBlock.grid_y, PositionType.ColorSource, posColor, posShape);
			}
		}

		public void RequestColorSourceInputAtTheEnd(GameBlock gameBlock)
		{
			if (path == null)
			{
				return;
			}

			bool isInPath = false;
			foreach (var b in path)
			{
				if (b.grid_x == gameBlock.grid_x && b.grid_y == gameBlock.grid_y)
				{
					isInPath = true;
					break;
				}
			}

			if (!isInPath)
			{
				return;
			}
			int maxColors = MaxColors();
			int sourceCount = GetColorSourceCount();
			
			int leftSources = maxColors * 2 - sourceCount;
			Debug.Log(leftSources);
			if (leftSources == 0)
			{
				return;
			}

			PositionColor posColor = PositionColor.None;
			PositionShape posShape = PositionShape.None;
			
			foreach (var pair in cLevel.predef_sequences)
			{
				if (!HasColorSourceStartAndEnd(pair))
				{
					posColor = pair.color;
					posShape = pair.shape;
					break;
				}
			}

			if (path == null)
			{
				return;
			}

			if (path.Count == 0)
			{
				return;
			}
			
			if (posColor != PositionColor.None && posShape != PositionShape.None)
			{
				// The source is placed on the path's tip. The grid type changes to ColorSource,
				// but the path list is not cut.
				GameBlock gb = path[Mathf.Max(0, path.Count-1)];
				gb.SetColorSource(true, posColor, posShape);
				cLevel.SetPosition(gb.grid_x, gb.grid_y, PositionType.ColorSource, posColor, posShape);
			}
		}

		public bool HasColorSourceStartAndEnd(ColorShapePair pair)
		{
			int source_count = 0;
			foreach (var quad in quads)
			{
				if (quad.IsColorSource() && quad.color_shape.color == pair.color && quad.color_shape.shape == pair.shape)
				{
					source_count++;
				}	
			}
			
			return (source_count == 2);
		}
		
		/// <summary>
		/// Max value is width - 1
		/// </summary>
		/// <returns></returns>
		private int  MaxColors()
		{
			// The colour limit is width minus one. On a 6-wide grid that allows 5 colours and 10
			// sources.
			return (cLevel.Map_width - 1);
		}

		private int GetColorSourceCount()
		{
			int count = 0;
			foreach (var quad in quads)
			{
				if (quad.IsColorSource())
				{
					count++;
				}
            }
			
			return count;
		}
		
		
		public void UpdateLevelState(GameBlock quad)
		{
			cLevel.SetPosition(quad.grid_x, quad.grid_y, PositionType.Blank, PositionColor.None, PositionShape.None);
		}

		public string Save()
		{
			return cLevel.Export(MaxColors());
		}
		
		public void Clear()
		{
			RemoveAllPaths();
			RemoveAllColorSources();
			
			cLevel.SetBlank();
		}
		
		private void PrintGrid()
		{
			
			foreach (var quad in quads)
			{
				if (quad.gameObject.activeInHierarchy)
				{
					Debug.Log(quad.grid_x.ToString()+"x"+ quad.grid_y.ToString() + " =?" +quad.blockType.ToString() + " " + quad.flipped.ToString());
				}
			}
		}

		private void BlockFactory(int to_create)
		{
			
			for (int i = 0; i < to_create; i++)
			{
				GameObject quad = GameObject.CreatePrimitive(PrimitiveType.Quad);
				quad.name = "CellQuad";
				quad.GetComponent<MeshRenderer>().material = new Material(GameBase.Instance.unlitTransparentShader);
				// The mesh collider is swapped for a box collider. Unity's Destroy runs at the end
				// of the frame, so both colliders exist until then.
				Destroy(quad.GetComponent<MeshCollider>());
				quad.AddComponent<BoxCollider>();
				quad.transform.SetParent(masterGameParent.transform);
				GameBlock.masterGameParent = masterGameParent;
				GameBlock block = quad.AddComponent<GameBlock>();
				
				// LoadAsync(...).asset is read right away. If the request has not finished, this
				// can be null.
				block.GetComponent<MeshRenderer>().material.mainTexture  = Resources.LoadAsync("Games/MindStream/006-cell").asset as Texture2D;
				block.GetComponent<MeshRenderer>().material.color = new Color(255,255,255,1);

				block.myGrid = this;
				// Blocks start disabled. UpdateGrid activates only the ones the level uses.
				block.enabled = false;
				
				quads.Add(block);
			}
        }
    }
}
