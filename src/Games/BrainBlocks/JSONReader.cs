using System.Collections.Generic;
using UnityEngine;
using LitJson;

namespace Games.BrainBlocks
{
	//This is what the root json will break down to
	public class BrainBlocksLevelGridContainer
	{
		public List<BrainBlocksLevel> gridLevels;
	}

	public class BrainBlocksGameLevelContainer
	{
		public List<BrainBlocksLevelGridContainer> gridContainers;
	}

	public class BrainBlockLevels
	{

		public BrainBlocksGameLevelContainer levels = new BrainBlocksGameLevelContainer();

		/// <summary>
		/// This loads when the object is built; a missing resource makes the constructor throw when
		/// it reads .text.
		/// </summary>
		TextAsset levelsJSON = Resources.Load("Games/Brain-Blocks/levels") as TextAsset;
		// Use this for initialization
		public BrainBlockLevels()
		{
			// This list is replaced at once by the parsed result below.
			levels.gridContainers = new List<BrainBlocksLevelGridContainer>();

			string json = levelsJSON.text.ToString();

			levels = JsonMapper.ToObject<BrainBlocksGameLevelContainer>(json);

		}

		/// <summary>
		/// The two-board option adds the same level object twice, so both boards share one
		/// instance.
		/// </summary>
		BrainBlocksLevelGridContainer levelFactory(int width, int height, int tiles_to_guess, int[] rotations, bool two_boards, int difficulty)
		{
			//Create single gridcontainer. gridlevels = SINGLE

			BrainBlocksLevelGridContainer singleLevelGrid = new BrainBlocksLevelGridContainer
			{
				gridLevels = new List<BrainBlocksLevel>()
			};



			BrainBlocksLevel singleLevel = new BrainBlocksLevel(width, height, tiles_to_guess, rotations, difficulty);

			singleLevelGrid.gridLevels.Add(singleLevel);

			if (two_boards)
			{
				singleLevelGrid.gridLevels.Add(singleLevel);
			}
			return singleLevelGrid;
		}

		/// <summary>
		/// Returns the board list for a level index. It throws if the index is out of range.
		/// </summary>
		public List<BrainBlocksLevel> GetLevels(int level)
		{
			return levels.gridContainers [level].gridLevels;
		}

	}
}
