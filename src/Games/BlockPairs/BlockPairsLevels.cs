using UnityEngine;
using System.Collections.Generic;
using LitJson;
using System.Diagnostics;

namespace Games.BlockPairs
{
	public class BlockPairsLevelGridContainer {
		//An entire level in Block pairs can have multiple shapes, this is the last layer around the 
		//List<BlockPairsLevel> expected in BlockPairs.
		public List<BlockPairsLevel> gridLevels;
	}

	public class BlockPairsGameLevelContainer {
		//An entire container of all level information keyed to display grids.
		public List<BlockPairsLevelGridContainer> gridContainers;
	} 

	public class BlockPairsLevels {
		public BlockPairsGameLevelContainer levels = new BlockPairsGameLevelContainer();
		private TextAsset levelsJSON = Resources.Load("Games/Brain-Pairs/levels") as TextAsset;
		public Stopwatch timer;	

		public BlockPairsLevels() {
			levels.gridContainers = new List<BlockPairsLevelGridContainer>();
			timer = new Stopwatch();
			// Replaces the empty container built above with the one parsed from the bundled levels
			// file; the file must load or this throws.
			levels = JsonMapper.ToObject<BlockPairsGameLevelContainer>(levelsJSON.text);
		}

		BlockPairsLevelGridContainer levelFactory(int width, int height, int difficulty) {
			BlockPairsLevelGridContainer bpngc = new BlockPairsLevelGridContainer {
				gridLevels = new List<BlockPairsLevel>()
			};
			BlockPairsLevel bpl = new BlockPairsLevel(width, height, difficulty, BlockPairsLevel.Shape.normal);
			bpngc.gridLevels.Add(bpl);

			return bpngc;
		} 

		BlockPairsLevelGridContainer levelFactory(int width, int height, int difficulty, BlockPairsLevel.Shape shape) {
			BlockPairsLevelGridContainer bpngc = new BlockPairsLevelGridContainer {
				gridLevels = new List<BlockPairsLevel>()
			};
			BlockPairsLevel bpl = new BlockPairsLevel(width, height, difficulty, shape);
			bpngc.gridLevels.Add(bpl);

			return bpngc;
		} 

		//Returns the grids to be displayed for the given level.
		public List<BlockPairsLevel> GetLevel(int level) {
			// Index is zero-based; an out-of-range level throws.
			return levels.gridContainers[level].gridLevels;
		} 
	}
}
