using UnityEngine;
using System.Collections;

namespace Games.BrainBlocks {

public class GameGrid : MonoBehaviour
{
	// references
	public ArrayList correct; //blocks that need to be guessed
	public ArrayList incorrect;
	ArrayList correct_solution;
	BrainBlocksLevel cLevel;
	int total_guessed;

	public GameManager myGM;

	// game board parameters
	public bool isRotating;
	public int rotationType;
	private int speed_rotation = 180;
	const int ROTATE_LEFT = 3;
	const int ROTATE_RIGHT = 4;
	float rotation_target;
	float rotation_value;

	private int c_rotation;

	public GameObject gridHolder;
	public GameObject gridBG;

	public int fps_counter; // debug only

	public bool paused;

	public int id; // game board id

	Coroutine enableGrid;

	void Update()
	{
		// Rotation freezes while the manager or this board is paused, or before the game has
		// started.
		if (isRotating && myGM.started && !myGM.paused && !paused)
		{
			fps_counter++;

			Vector3 rot = gridHolder.transform.localEulerAngles;
		
			switch (rotationType)
			{
				case (ROTATE_LEFT):
				gridHolder.transform.Rotate(Vector3.forward, speed_rotation * Time.deltaTime);
				// A left turn stops once the angle reaches the target, then snaps to the exact
				// target so any overshoot from this frame is dropped.
				if(StepAngle(rot.z) >= rotation_target){
					rot.z = rotation_target;
					gridHolder.transform.localEulerAngles = rot;
					isRotating = false;
					myGM.StopRotateBoardSound();

					// if we have more rotations, execute
					if(cLevel.rotation_steps.Length > c_rotation){
							NextRotation();
							break;
					}

					// revert the cubes back to 0 rotation
					foreach( object block in GetAllBlocks()){
						GameBlock item = block as GameBlock;
						item.transform.Rotate(0, 0, -gridHolder.transform.localEulerAngles.z); 
					}

				}else{
					myGM.StartRotateBoardSound();
				}
				break;

				case (ROTATE_RIGHT):
					gridHolder.transform.Rotate(Vector3.back, speed_rotation * Time.deltaTime);
					// A right turn stops within 5 degrees of the target, so it ends slightly early
					// and then snaps to the target.
					if( StepAngle(rot.z) - 5 <= rotation_target){
						rot.z = rotation_target;
						gridHolder.transform.localEulerAngles = rot;
						isRotating = false;
						myGM.StopRotateBoardSound();
						// if we have more rotations, execute
						if(cLevel.rotation_steps.Length > c_rotation){
							NextRotation();
							break;
						}

						// revert the cubes back to 0 rotation
						foreach( object block in GetAllBlocks()){
							GameBlock item = block as GameBlock;
							item.transform.Rotate(0, 0, -gridHolder.transform.localEulerAngles.z); 
						}

					}
				break;
			}

		}
	}

	// pause the game
	public void Pause()
	{
		paused = true;
	}

	// resume the game
	public void Resume()
	{
		paused = false;
	}

	public void Reset()
	{
		isRotating = false;
		myGM.StopRotateBoardSound();
		gridHolder.transform.localEulerAngles = Vector3.zero;
	}

	public void UpdateGrid(BrainBlocksLevel level, GameObject CubeCorrect, GameObject CubeIncorrect, int num_grid, int total_grids, bool initialLoad = true)
	{

		Reset();

		if(gridBG == null){
			gridBG = GameObject.CreatePrimitive(PrimitiveType.Quad);
			gridBG.transform.parent = gridHolder.transform;
			gridBG.GetComponent<Renderer>().material = new Material(GameBase.Instance.unlitTransparentShader);
			gridBG.GetComponent<Renderer>().material.mainTexture = Resources.Load<Texture2D>("Games/Brain-Blocks/Textures/grid_bg_spaceblocks-transparent"); 
		}

		cLevel = level;

		if(correct == null){
			correct = new ArrayList();
		}

		if(incorrect == null){
			incorrect = new ArrayList();
		}
	
		// The block pools only grow. Blocks left over from a bigger earlier level stay in the pool
		// and are kept hidden by HideAndDisable.
		if(correct.Count < cLevel.blocks_to_guess){
			BlockFactoryCorrect(cLevel.blocks_to_guess - correct.Count, CubeCorrect);	
		}

		if( ( cLevel.width * cLevel.height - cLevel.blocks_to_guess)  > incorrect.Count){
			BlockFactoryIncorrect( (cLevel.width * cLevel.height - cLevel.blocks_to_guess) - incorrect.Count, CubeIncorrect);	
		}

		total_guessed = 0;
		// Hide everything first so only the cells placed below become visible. The solution must
		// exist before the loop, because getCorrect reads it.
		HideAndDisable();
		GenerateBoardLogic(cLevel.blocks_to_guess); // use the seed

		int correct_index = 0;
		int incorrect_index = 0;
		// The grid is 0.82 per tile plus a 0.05 gap between tiles. For example, width 4 gives
		// 0.82*4 + 0.05*3 = 3.43.
		float grid_size_x = Constants.GRID_TILE_SIZE * cLevel.width + (Constants.GRID_TILE_OFFSET * (cLevel.width - 1));
		float grid_size_y = Constants.GRID_TILE_SIZE * cLevel.height + (Constants.GRID_TILE_OFFSET * (cLevel.height - 1));

		// This places board num_grid among total_grids side by side, spaced by grid size plus 1.
		// For one board (0 of 1) with size 3.43: 0 - 4.43/2 + 1.715 + 0.82 = 0.32.
		float boardWidthX = ((grid_size_x + 1) * num_grid) - ((grid_size_x + 1) * total_grids)/2 + grid_size_x/2 + 0.82f;

		gridHolder.transform.localPosition = new Vector3(boardWidthX, - 0.25f, 85);

		gridBG.gameObject.SetActive(true);
		gridBG.transform.localScale = new Vector3(grid_size_x + 0.3f, grid_size_y + 0.30f, 1f);

		ArrayList enableCorrectArray = new ArrayList();
		for(int i=0; i<cLevel.width; i++){ //columns
			for(int j=0; j<cLevel.height; j++){ //rows
			
				// get the ref to the game block we're using, also set the correct and iterate index
				bool is_correct;
				GameBlock block;

				is_correct = getCorrect(i, j);
				if(is_correct){
					block = correct[correct_index] as GameBlock;
					correct_index++;
				}else{
					block = incorrect[incorrect_index] as GameBlock;
					incorrect_index++;
				}

				float modifier_width = (i * Constants.GRID_TILE_SIZE) + (i * Constants.GRID_TILE_OFFSET);
				// Column 0 lands at -grid_size_x/2 + 0.41, which is the centre of the first tile.
				// The tiles are then centred on the holder.
				float cube_width = modifier_width - (grid_size_x / 2) + 0.41f; // offset part of the width, starts at x cube 0
				float modifier_height = (j * Constants.GRID_TILE_SIZE) + (j * Constants.GRID_TILE_OFFSET);
				float cube_height = modifier_height - (grid_size_y / 2) + 0.41f; // offset part of the height, starts at y cube 0

				block.transform.localPosition = new Vector3(cube_width, cube_height, 0);
				block.transform.localEulerAngles = Vector3.zero;
				block.can_click = false;
				block.grid_x = i;
				block.grid_y = j;
				block.SetActive(true);
				block.rotations = level.rotation_steps;
				block.transform.localScale = new Vector3(0.82f, 0.82f, (0.082f)); // thicken it so it's more visible


				block.myGrid = this;
				block.ResetShadow();

				// collect the correct blocks, do not enable them yet
				if(is_correct){
					enableCorrectArray.Add(block);
				}
			}
		}

		// resize the grid to fit the HUD
		gridHolder.transform.localScale = new Vector3(0.9f, 0.9f, 1);

		// enable after a wait
		enableGrid = StartCoroutine(EnableGrids(enableCorrectArray, initialLoad));
	}

	// start rotating the grid
	public void StartRotations()
	{
		c_rotation = 0;
		NextRotation();
		
	}

	// starts the next rotation in the board, 
	private void NextRotation()
	{
		// c_rotation indexes the next step, so callers must check it is still below
		// rotation_steps.Length.
		rotation_value = cLevel.rotation_steps[c_rotation];
		if(rotation_value > 0)
			rotationType = ROTATE_LEFT;
		else
			rotationType = ROTATE_RIGHT;

		// The target is the current angle, cut to a whole number, plus the step. A positive step
		// turns left (angle goes up) and a negative step turns right.
		rotation_target = (int)gridHolder.transform.localEulerAngles.z + rotation_value;
		isRotating = true;
		c_rotation++;
	}

	// Angle of the holder counted from the start of the current step, so it does not wrap at 0/360.
	private float StepAngle(float z)
	{
		float start = rotation_target - rotation_value;
		if(rotationType == ROTATE_LEFT)
			return start + Mathf.Repeat(z - start, 360f);
		return start + 1 - Mathf.Repeat(start + 1 - z, 360f);
	}

	// this function should start the actual enable, blocks 
	// need to be loaded and ready to work before this is enabled
	public IEnumerator EnableGrids(ArrayList correct_blocks, bool initialLoad = true) 
	{
		Debug.LogWarning("Enabling Grid - showing solution");
		yield return new WaitForSeconds(0.5f);

		// show all correct blocks
		foreach(object c in correct_blocks){
			GameBlock block = c as GameBlock;
			block.Flip();
		}

		// sound request
		myGM.SoundShowSolution();

		while (paused){
			yield return new WaitForSeconds(0.25f);
		}

		// The first 0.5 seconds of the reveal time are spent here, and that is why 0.5 is taken
		// off the difficulty wait below.
		yield return new WaitForSeconds(0.5f);

		while (paused){
			yield return new WaitForSeconds(0.25f);
		}

		// hide all correct blocks, wait the amount of seconds based on difficulty
		yield return new WaitForSeconds(GetWaitSecondsForDifficulty() - 0.5f);

		while (paused){
			yield return new WaitForSeconds(0.25f);
		}

		// collect all blocks to enable them later
		ArrayList all_blocks = GetAllBlocks();

		// sound request
		myGM.SoundHideSolution();

		// actual flipback
		foreach(object c in correct_blocks){
			GameBlock block = c as GameBlock;
			block.FlipBack();
		}

		// wait 0.5s for flip animation to be over
		yield return new WaitForSeconds(0.5f);

		// if grid is rotatable, rotate
		float total_seconds = 0f;
		if(cLevel.rotation_steps != null){
			for( int i=0; i<cLevel.rotation_steps.Length; i++){
				int deg = cLevel.rotation_steps[i];
				// need to convert to seconds, speed is 180 degrees/second
				// let's say we rotate -45 degrees
				// 45/180 = 0.25 seconds to wait on top of the waited seconds
				total_seconds += (Mathf.Abs(deg) / Constants.DEGREE_TO_SECONDS);
			}
		}

		if(total_seconds > 0){
			StartRotations();
		}

		while (paused){
			yield return new WaitForSeconds(0.25f);
		}

		// actual wait for all rotations to complete
		// to be exactly precise, rotation speed changes based
		// on frames per second but it's close enough
		yield return new WaitForSeconds(total_seconds);

		// if we need to start a new timer, re-use this function (after first load)
		if(initialLoad){
			GameBase.Instance.StartTimer(false, 0);
		}

		// Only blocks in use on this board become clickable. Hidden pool blocks stay off.
		foreach(GameBlock block in all_blocks){
			if(block.gameObject.activeInHierarchy){
				block.can_click = true;
			}
		}
	}

	public void OpenTile(int tileType)
	{

		// positive sound
		myGM.SoundRotate();

		Debug.LogWarning("Opening Tile");
		// Type 0 is the correct tile, as set in BlockFactoryCorrect. Any other type fails the
		// board at once.
		if(tileType == Constants.BLOCK_TYPE_CORRECT){
			// correct
			myGM.SoundSuccess(total_guessed);
			total_guessed++;
			myGM.AddScore();

			// The board wins on exactly the last correct pick. total_guessed is reset in
			// UpdateGrid.
			if(total_guessed == cLevel.blocks_to_guess){
				// WIN!
				StartCoroutine(myGM.GridComplete());
			}

		}else{
			// incorrect lose condition
			myGM.GridFail();
		}

	}

	// user mess up in guessing his blocks -- lose condition
	// it will call gridfail handler in gm
	// gm will call this func afterwards in order to disable all blocks
	public void DisableGridAndShowAllCorrect()
	{

		ArrayList all_blocks = GetAllBlocks();

		// sound
		myGM.SoundNegative();

		foreach(GameBlock block in all_blocks){
			if(block.gameObject.activeInHierarchy){
				block.can_click = false;
			}
		}
	}


	// user guessed correctly, he will still have to FlipBackAllFlipped and redo
	public void DisableGrid()
	{
		ArrayList all_blocks = GetAllBlocks();

		foreach(GameBlock block in all_blocks){
			if(block.gameObject.activeInHierarchy){
				block.can_click = false;
			}
		}
	}

	public void Terminate()
	{
		// Stopping the reveal coroutine keeps it from turning clicks back on or starting the timer
		// after the board has ended.
		if(enableGrid != null)
			StopCoroutine(enableGrid);
		Reset();
	}

	public void FlipBackAllFlipped()
	{
		ArrayList all_blocks = GetAllBlocks();

		// sound
		myGM.SoundHideSolution();

		foreach(GameBlock block in all_blocks){
			if(block.gameObject.activeInHierarchy && block.flipped){
				block.FlipBack();
			}
		}		
	}

	public void HideAndDisable()
	{
		foreach(GameBlock block in GetAllBlocks()){
			block.SetActive(false);
			block.Reset();
		}
		gridBG.gameObject.SetActive(false);
	}

	private void PrintSolution()
	{
		foreach(object item in correct_solution){
			Vector2 item_pos = (Vector2) item;
			Debug.Log( item_pos.x.ToString() + " " + item_pos.y.ToString());
		}
	}

	private void PrintGrid()
	{
		foreach(GameBlock block in GetAllBlocks()){
			if(block.gameObject.activeInHierarchy){
				Debug.Log(block.grid_x.ToString()+"x"+block.grid_y.ToString() + " =?"+ block.blockType.ToString() + " " + block.flipped.ToString());
			}
		}
	}

	private ArrayList GetAllBlocks()
	{
		ArrayList arr = new ArrayList();

		// The list holds incorrect blocks first, then correct ones. It is a new list each call, so
		// callers can iterate it without touching the pools.
		arr.AddRange(incorrect);
		arr.AddRange(correct);

		return arr;
	}

	private void GenerateBoardLogic(int tiles_to_guess)
	{
		correct_solution = new ArrayList();

		// Save the global Random state so that seeding the layout does not change the random
		// sequence other code sees. It is restored once the solution is built.
		Random.State myState = Random.state;

		// level number is the same so the seed is the same, set our id to be unique for that level
		Random.InitState(int.Parse(MCP.secretKey) + myGM.GetLevelNumber() + id);

		// This loop only keeps cells that are not already picked, so every solution cell is
		// distinct. blocks_to_guess must not exceed width*height, or no free cell is left and the
		// loop never ends.
		while(correct_solution.Count < tiles_to_guess){
			int x_pos = Random.Range(0, cLevel.width);			
			int y_pos = Random.Range(0, cLevel.height);			
			
			if(!getCorrect(x_pos, y_pos)){
				correct_solution.Add( new Vector2(x_pos, y_pos) );
			}
		}

		// Put the caller's random state back.
		Random.state = myState;
	}

	private bool getCorrect( int x, int y)
	{
		foreach(object item in correct_solution){
			Vector2 item_pos = (Vector2) item;
			if(item_pos.x == x && item_pos.y == y)
			{
				return true;
			}
		}
		return false;
	}

	private void BlockFactoryCorrect(int to_create, GameObject CubeCorrect)
	{
		for( int i=0; i<to_create; i++){
			GameBlock gblock = Instantiate(CubeCorrect).AddComponent<GameBlock>();
			gblock.blockType = Constants.BLOCK_TYPE_CORRECT; // correct tile
			gblock.myGrid = this;
			gblock.transform.parent = this.transform;
			correct.Add( gblock );
		}
	}

	private void BlockFactoryIncorrect(int to_create, GameObject CubeIncorrect)
	{
		for( int i=0; i<to_create; i++){
			GameBlock gblock = Instantiate(CubeIncorrect).AddComponent<GameBlock>();
			gblock.blockType = Constants.BLOCK_TYPE_INCORRECT; // incorrect tile
			gblock.myGrid = this;
			gblock.transform.parent = this.transform;
			incorrect.Add( gblock );
		}
	}

	/// <summary>
	/// The reveal time in seconds depends on difficulty. An unknown difficulty gives 0.
	/// </summary>
	private float GetWaitSecondsForDifficulty()
	{
		float modification = 1.35f;
		switch(cLevel.difficulty)
		{
			case Constants.BRAIN_BLOCKS_DIFFICULTY_EASY: // easy
				return (Constants.DIFFICULTY_EASY_OPEN_TIME * modification);
	
			case Constants.BRAIN_BLOCKS_DIFFICULTY_MEDIUM: // normal
				return (Constants.DIFFICULTY_MEDIUM_OPEN_TIME * modification);

			case Constants.BRAIN_BLOCKS_DIFFICULTY_HARD: // hard
				return (Constants.DIFFICULTY_HARD_OPEN_TIME * modification);

			default:
				return (0);
		}
	}
}

}
