using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Games.BlockPairs {
	/// <summary>
	/// One board of face-down blocks laid out in pairs of a type. Two blocks turned over in a row are
	/// checked: a pair stays open and scores, a mismatch turns both back after the open time. The board
	/// tells the manager when every pair is found.
	/// </summary>
	public class GameGrid : MonoBehaviour {
		public GameManager myGM;
		public GameObject gridHolder;
		public bool paused;

		private List<Material> materials;
		private List<CubeType> cube_types;
		private GameObject cubePrefab;
		private List<GameBlock> blocks = new List<GameBlock>(); //pool, only grows; unused blocks stay hidden
		private int pairs_total;
		private int pairs_found;
		private int checks; //pair checks made on this board, for the completion percentage
		private Coroutine flipBack;
		private BlockPairsLevel cLevel;

		// Materials and types are parallel lists: materials[i] is the face of cube_types[i].
		public void setMaterials(List<Material> materials, List<CubeType> cube_types, GameObject cubePrefab) {
			this.materials = materials;
			this.cube_types = cube_types;
			this.cubePrefab = cubePrefab;
		}

		public void UpdateGrid(BlockPairsLevel level, int num_grid, int total_grids) {
			cLevel = level;
			int cells = level.width * level.height;
			pairs_total = cells / 2;
			pairs_found = 0;
			checks = 0;

			while (blocks.Count < pairs_total * 2) {
				GameBlock gblock = Instantiate(cubePrefab).AddComponent<GameBlock>();
				gblock.transform.parent = transform;
				blocks.Add(gblock);
			}
			HideAndDisable();

			// Two of each of pairs_total types (random ones, repeating only past the number of types),
			// then shuffled over the cells.
			List<int> types = new List<int>();
			for (int i = 0; i < cube_types.Count; i++) types.Add(i);
			Shuffle(types);
			List<int> faces = new List<int>();
			for (int p = 0; p < pairs_total; p++) {
				faces.Add(types[p % types.Count]);
				faces.Add(types[p % types.Count]);
			}
			Shuffle(faces);

			float pitch = Constants.GRID_TILE_SIZE + Constants.GRID_TILE_OFFSET;
			float grid_size_x = pitch * level.width;
			// Boards sit side by side, centred as a row.
			transform.localPosition = new Vector3((num_grid - (total_grids - 1) / 2f) * (grid_size_x + Constants.GRID_BORDER_OFFSET), Constants.GRID_OFFSET, 0);

			for (int n = 0; n < faces.Count; n++) {
				GameBlock block = blocks[n];
				int i = n % level.width;
				int j = n / level.width;
				block.Reset();
				block.transform.localPosition = new Vector3((i - (level.width - 1) / 2f) * pitch, ((level.height - 1) / 2f - j) * pitch, 0);
				block.cube_type = cube_types[faces[n]];
				block.GetComponent<Renderer>().material = materials[faces[n]];
				block.name = "Block" + i + "x" + j;
				block.grid_x = i;
				block.grid_y = j;
				block.myGrid = this;
				block.paired = false;
				block.clicks = 0;
				block.can_click = true;
				block.SetActive(true);
			}
		}

		// Runs before the clicked block sets its own flipped, so an open block is another one.
		public void StartPairCheck(GameBlock block) {
			myGM.SoundRotate();
			GameBlock open = null;
			foreach (GameBlock b in blocks) {
				if (b != block && b.gameObject.activeSelf && b.flipped && !b.paired) {
					open = b;
				}
			}
			if (open == null) {
				return;
			}

			checks++;
			if (open.cube_type == block.cube_type) {
				open.paired = true;
				block.paired = true;
				myGM.SoundSuccess(pairs_found);
				pairs_found++;
				myGM.GridScore(Constants.LEVEL_TILE_SCORE * Constants.LEVEL_GRID_SCORE_MULTIPLIER);
				if (pairs_found == pairs_total) {
					myGM.GridComplete(100 * pairs_total / checks);
				}
			}
			else {
				myGM.SoundFailure();
				flipBack = StartCoroutine(FlipBackPair(open, block));
			}
		}

		private IEnumerator FlipBackPair(GameBlock a, GameBlock b) {
			SetClicks(false);
			yield return new WaitForSeconds(GetOpenSeconds());
			while (paused) {
				yield return null;
			}
			a.FlipBack();
			b.FlipBack();
			SetClicks(true);
			flipBack = null;
		}

		private void SetClicks(bool can) {
			foreach (GameBlock b in blocks) {
				if (b.gameObject.activeSelf && !b.paired) {
					b.can_click = can;
				}
			}
		}

		public void ResetAllFlipped() {
			foreach (GameBlock b in blocks) {
				if (b.flipped) {
					b.Reset();
				}
			}
		}

		public void HideAndDisable() {
			foreach (GameBlock b in blocks) {
				b.SetActive(false);
				b.Reset();
			}
		}

		public void Terminate() {
			if (flipBack != null) {
				StopCoroutine(flipBack);
				flipBack = null;
			}
		}

		public void Pause() {
			paused = true;
		}

		public void Resume() {
			paused = false;
		}

		// A mismatched pair stays open for the level difficulty's open time.
		private float GetOpenSeconds() {
			switch (cLevel.difficulty) {
				case Constants.BLOCK_PAIRS_DIFFICULTY_MEDIUM:
					return Constants.DIFFICULTY_MEDIUM_OPEN_TIME;
				case Constants.BLOCK_PAIRS_DIFFICULTY_HARD:
					return Constants.DIFFICULTY_HARD_OPEN_TIME;
				default:
					return Constants.DIFFICULTY_EASY_OPEN_TIME;
			}
		}

		private static void Shuffle(List<int> list) {
			for (int i = list.Count - 1; i > 0; i--) {
				int k = Random.Range(0, i + 1);
				int t = list[i];
				list[i] = list[k];
				list[k] = t;
			}
		}
	}
}
