using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Grid of width x height tiles with a (width+1) x (height+1) lattice of path nodes at the tile
/// corners. The player's loop is an ordered list of nodes, and CheckGridComplete decides which
/// tiles the loop encloses.
/// </summary>
public class InsAndOutsGrid : MonoBehaviour
{

	private InsAndOutsGameManager manager;
	public GameObject blockPrefab, pathPrefab;
	public GameObject editorReticle;

	[HideInInspector]
	public bool readyForInput;

	private InsAndOutsTile currentEditTile;

	private int width, height;
	private string gridName;
	private bool loopClosed;
	private InsAndOutsTile[,] tiles;
	private InsAndOutsPath[,] pathSections;

	private bool completed, paused;
	private bool initialized;

	private Transform blocksHolder, pathHolder;
	public int Width { get { return width; } }
	public int Height { get { return height; } }

	public List<InsAndOutsPath> path;

	private float animationTimer;
	private float animationDuration = 2f;
	private int levelCompletePathLoops = 2;
	private AudioClip pathClosedSound;
	private AudioClip[] pathAddSound;
	private AudioClip pathRemoveSound;
	private AudioClip pathStartedSound;
	private AudioClip[] pathFailedSound;
	private AudioClip pathSuccessSound;
	private int lastFailedSound = -1;

	private Vector3 startCamRotation, endCamRotation;

	public Texture[] inFruitTextures,outFruitTextures;
	private bool warningToastTriggered = false;

	private int theme = 0;
	public int GetTheme()
	{
		return theme;
	}

	public void SetTheme(int theme)
	{
		this.theme = theme;
	}

	void Awake()
    {
        path = new List<InsAndOutsPath>();
		blocksHolder = transform.Find("blocks");
		pathHolder = transform.Find("path");
		initialized = paused = completed = false;
	}
    private void Start()
    {
        pathAddSound = new AudioClip[2];
        pathAddSound[0] = Resources.Load("Games/InsAndOuts/Audio/LineAdd1") as AudioClip;
        pathAddSound[1] = Resources.Load("Games/InsAndOuts/Audio/LineAdd2") as AudioClip;
        pathRemoveSound = Resources.Load("Games/InsAndOuts/Audio/LineRemove") as AudioClip;
        pathClosedSound = Resources.Load("Audio/GamesShared/Lock") as AudioClip;
        pathFailedSound = new AudioClip[4];
        pathFailedSound[0] = Resources.Load("Audio/GamesShared/AppearMan1") as AudioClip;
        pathFailedSound[1] = Resources.Load("Audio/GamesShared/AppearMan2") as AudioClip;
        pathFailedSound[2] = Resources.Load("Audio/GamesShared/AppearWoman1") as AudioClip;
        pathFailedSound[3] = Resources.Load("Audio/GamesShared/AppearWoman2") as AudioClip;
        pathStartedSound = Resources.Load("Audio/GamesShared/Chain") as AudioClip;
        pathSuccessSound = Resources.Load("Games/InsAndOuts/Audio/CarribeanXyloRiff") as AudioClip;
	}

    public void Initialize(int width, int height, InsAndOutsGameManager manager = null)
    {
        // Only the first call builds objects. Later calls with other sizes or another manager are
        // ignored.
        if (initialized) return;
		this.manager = manager;
		this.width = width;
		this.height = height;
        tiles = new InsAndOutsTile[width, height];
        // One node more per axis than tiles, because nodes sit on tile corners. A 3x2 grid has 4x3
        // = 12 nodes.
        pathSections = new InsAndOutsPath[width + 1, height + 1];
		for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                GameObject block = Instantiate(blockPrefab);
                block.name = "Tile " + x + "," + y;
                block.transform.parent = blocksHolder;
                tiles[x, y] = block.GetComponent<InsAndOutsTile>();
                tiles[x, y].Initialize(x, y, 0);
                tiles[x, y].SetGridReference(this);
            }
        }
        // path
        Vector3 halfTileOffset = new Vector3(-0.5f, -0.5f, 0f);
        for (int y = 0; y < height + 1; y++)
        {
            for (int x = 0; x < width + 1; x++)
            {
                GameObject pathSection = Instantiate(pathPrefab);
                pathSection.name = "Path " + x + "," + y;
                pathSection.transform.parent = pathHolder;
                pathSections[x, y] = pathSection.GetComponent<InsAndOutsPath>();
                pathSections[x, y].SetGridReference(this);
                pathSections[x, y].xpos = x;
                pathSections[x, y].ypos = y;
                // Node (x,y) sits half a tile down-left of tile (x,y), at its bottom-left corner.
                pathSection.transform.position = new Vector3(x, y, 0f) + halfTileOffset;
            }
        }
		gridName = "Untitled Grid";
        initialized = true;
    }
	public void SetName(string name)
	{
		gridName = name;
	}
	public string GetName()
	{
		return gridName;
	}

	private void HideAllDebugText()
	{
		for (int i = 0; i < pathSections.GetLength(0); i++)
		{
			for (int j = 0; j < pathSections.GetLength(1); j++)
			{
				pathSections[i, j].SetDebugText("");
			}
		}
		for (int i = 0; i < tiles.GetLength(0); i++)
		{
			for (int j = 0; j < tiles.GetLength(1); j++)
			{
				tiles[i, j].SetDebugText("");
			}
		}
	}

	/// <summary>
	/// Handles a node touched while drawing. Touching the head does nothing, touching the node
	/// before the head undoes one step, touching the first node from beside the head closes the
	/// loop, and touching any other node already in the path is ignored. A non-adjacent or diagonal node clears the path
	/// and starts a new one from that node.
	/// </summary>
	public void UpdatePath(InsAndOutsPath p)
    {
        if (path.Count > 0)
        {
			if (p == path[path.Count - 1])
            {
                Debug.LogWarning("Picked up head of path");
                return;
            }
			else if(path.Count > 1 && p == path[path.Count - 2])
			{
				Debug.LogWarning("Moved Back");
				PlayPathBackSound();
				ClearPathSections(path.Count - 1, path.Count - 1);
				RedrawPath();
				return;
			}
			else if (path.Contains(p))
            {
                int i = path.IndexOf(p);
                Debug.LogWarning("Collided with path at position " + i);
                // Only touching the first node from a node beside the head closes the loop. Because
                // i is 0 here, start and end are both 0, so just the first node is removed and then
                // re-added below as the closing entry.
                if (i == 0 && Mathf.Abs(path[path.Count - 1].xpos - p.xpos) + Mathf.Abs(path[path.Count - 1].ypos - p.ypos) == 1)
                {
                    int start = 0;
                    int end = i;
                    if (i < path.Count / 2)
                    { // lost in first half of path, first half should be cleared
                        Debug.LogWarning("Clearing first section");
                    }
                    else
                    {
                        Debug.LogWarning("Clearing second section");
                        start = i;
                        end = path.Count - 1;
                    }
                    ClearPathSections(start, end);
                }
                else
				{ //not connecting back to beginning - ignore this touch event
					return;
				}
				Debug.LogWarning("Closed the loop");
				loopClosed = true;
				PlayPathClosedSound();
			}
			else
            {
                int dx = Mathf.Abs(path[path.Count - 1].xpos - p.xpos);
                int dy = Mathf.Abs(path[path.Count - 1].ypos - p.ypos);
                // Nodes must differ by exactly one step along one axis. A jump of two, or a
                // diagonal step (dx == 1 && dy == 1), counts as a new stroke.
                if (dx > 1 || dy > 1 || (dx == 1 && dy == 1))
                {
                    Debug.LogWarning("Clicked outside of path - clearing");
                    ClearPath();
                    loopClosed = false;
                }
            }
        }
        path.Add(p);
		PlayPathIncreaseSound();
		RedrawPath();
        // A failed check clears the whole path, so the player redraws from scratch. The toast flag
        // is reset only by the toast's callback, so overlapping toasts are not stacked.
        if (loopClosed)
        {
            bool complete = CheckGridComplete();
            if (complete)
            {
                completed = complete;
				InsAndOutsGameManager.levelComplete = complete;
				// manager is dereferenced here and in ClearPath, so a grid initialized without a
				// manager must never be completed or cleared.
				manager.StopLevelTimer();
				animationDuration = 1.5f;
				animationTimer = 0f;
				PlayCorrectSound();
				manager.started = false;
				StartCoroutine(LevelCompleteAnimation());
            }
			else
			{
				if (!warningToastTriggered)
				{
					warningToastTriggered = true;
					manager.TriggerToast(MCP.Text("tropical_crush_toast_message_text01"), false, () => { warningToastTriggered = false; });
				}
				PlayIncorrectSound();
				loopClosed = false;
				ClearPath();
			}
        }
    }

	/// <summary>
	/// Picks each node's sprite from the positions of its neighbours in the path. When the loop is
	/// closed, the first and last nodes count as neighbours of each other. A node with a single
	/// neighbour gets an end cap facing that neighbour.
	/// </summary>
	private void RedrawPath()
    {
		for (int i = 0; i < path.Count; i++)
		{
			InsAndOutsPath section = path[i];
			InsAndOutsPath prevSection = null;
			InsAndOutsPath nextSection = null;
			if (i > 0)
			{
				prevSection = path[i - 1];
			}
			else if(loopClosed)
			{
				prevSection = path[path.Count-1];
			}

			if (i < path.Count - 1)
			{
				nextSection = path[i + 1];
			}
			else if (loopClosed)
			{
				nextSection = path[0];
			}

			// Happens for a lone first node before the loop has closed.
			if (prevSection == null && nextSection == null)
			{ // point at going nowhere
				Debug.LogWarning("Skipping path node " + i);
				continue;
			}
			else if(prevSection == null && nextSection!=null)
			{ // only check the next one to see a required orientation, either connected or not connected
				if (nextSection.IsConnectedBottom(section))
				{
					section.Set(InsAndOutsPath.Section.top);
				}
				else if (nextSection.IsConnectedTop(section))
				{
					section.Set(InsAndOutsPath.Section.bottom);
				}
				else if (nextSection.IsConnectedLeft(section))
				{
					section.Set(InsAndOutsPath.Section.right);
				}
				else if (nextSection.IsConnectedRight(section))
				{
					section.Set(InsAndOutsPath.Section.left);
				}
			}
			else if(prevSection!=null && nextSection == null)
			{ // only check prev to see a required orientation
				if (prevSection.IsConnectedTop(section))
				{
					section.Set(InsAndOutsPath.Section.bottom);
				}
				else if (prevSection.IsConnectedBottom(section))
				{
					section.Set(InsAndOutsPath.Section.top);
				}
				else if (prevSection.IsConnectedLeft(section))
				{
					section.Set(InsAndOutsPath.Section.right);
				}
				else if (prevSection.IsConnectedRight(section))
				{
					section.Set(InsAndOutsPath.Section.left);
				}
			}
			else
			{ //have the previous and next section to check

				if ((prevSection.IsConnectedTop(section) && nextSection.IsConnectedBottom(section)) || (prevSection.IsConnectedBottom(section) && nextSection.IsConnectedTop(section)))
				{
					section.Set(InsAndOutsPath.Section.vertical);
				}
				else if ((prevSection.IsConnectedRight(section) && nextSection.IsConnectedLeft(section)) || (prevSection.IsConnectedLeft(section) && nextSection.IsConnectedRight(section)))
				{
					section.Set(InsAndOutsPath.Section.horizontal);
				}
				else if ((prevSection.IsConnectedLeft(section) && nextSection.IsConnectedTop(section)) || (prevSection.IsConnectedTop(section) && nextSection.IsConnectedLeft(section)))
				{
					section.Set(InsAndOutsPath.Section.TLCorner);
				}
				else if ((prevSection.IsConnectedRight(section) && nextSection.IsConnectedTop(section)) || (prevSection.IsConnectedTop(section) && nextSection.IsConnectedRight(section)))
				{
					section.Set(InsAndOutsPath.Section.TRCorner);
				}
				else if ((prevSection.IsConnectedBottom(section) && nextSection.IsConnectedLeft(section)) || (prevSection.IsConnectedLeft(section) && nextSection.IsConnectedBottom(section)))
				{
					section.Set(InsAndOutsPath.Section.BLCorner);
				}
				else if ((prevSection.IsConnectedRight(section) && nextSection.IsConnectedBottom(section)) || (prevSection.IsConnectedBottom(section) && nextSection.IsConnectedRight(section)))
				{
					section.Set(InsAndOutsPath.Section.BRCorner);
				}
			}
		}

		if (MCP.isDebug)
        {
			for(int i=0;i< path.Count; i++)
			{
				path[i].SetDebugText(i.ToString());
			}
        }
    }

	/// <summary>
	/// Completion animation. Time only advances while no touch or mouse button is held, so holding
	/// input pauses it. Over the animation, a single hidden node runs twice around the loop
	/// (levelCompletePathLoops). Tiles that are not In fade out, and In tiles spin 720 degrees.
	/// </summary>
	IEnumerator LevelCompleteAnimation()
	{
		float t;
		do
		{
			bool mouseDown = true;
			while (mouseDown)
			{

				if (Input.touches.Length > 0)
				{
					mouseDown = Input.touches[0].phase == TouchPhase.Began || Input.touches[0].phase == TouchPhase.Moved || Input.touches[0].phase == TouchPhase.Stationary;
				}
				else
				{
					mouseDown = Input.GetMouseButton(0);
				}
				yield return null;
			}
			animationTimer += Time.deltaTime;
			t = animationTimer / animationDuration;
			// For 20 nodes at t = 0.6, the index is (int)(20*2*0.6) = 24, and 24 % 20 = 4. At t >=
			// 1 it wraps back to 0.
			int index = (int)(path.Count * levelCompletePathLoops * t);
			index %= path.Count;
			for (int y = 0; y < height; y++)
			{
				for (int x = 0; x < width; x++)
				{
					if (tiles[x, y].GetTargetStatus() != InsAndOutsTile.TileStatus.In)
					{
						tiles[x, y].rend.material.color = new Color(1f, 1f, 1f, 1f - t);
					}
					else
					{ //spin it around
						tiles[x, y].transform.localRotation = Quaternion.Euler(new Vector3(0f, 720f * Mathf.SmoothStep(0f, 1f, t), 0f));
					}

				}
			}
			for (int i = 0; i < path.Count; i++)
			{
				path[i].rend.enabled = i != index;
			}

		} while (t < 1f);

		// The last frame left one node hidden, so every renderer is re-enabled before leaving.
		for (int i = 0; i < path.Count; i++)
		{
			path[i].rend.enabled = true;
		}
		yield return new WaitForSeconds(0.25f);
		manager.LevelComplete();

		// These values set up the exit camera turn from 0 to -90 degrees around Y over one second,
		// which StartAnimationCoroutine reads.
		animationTimer = 0f;
		animationDuration = 1f;
		startCamRotation = Vector3.zero;
		endCamRotation = new Vector3(0f, -90f, 0f);
		yield return StartCoroutine(StartAnimationCoroutine());
	}

	/// <summary>
	/// Removes path entries from end down to start, inclusive, resetting each node's sprite. Going
	/// backwards keeps the lower indices valid while RemoveAt shifts the list. An empty path gives
	/// end = -1, so nothing runs.
	/// </summary>
	private void ClearPathSections(int start, int end)
	{
		Debug.LogWarning("clearing " + start + " through " + end + " of path. size: " + path.Count);
		HideAllDebugText();
        for (int i = end; i >= start; i--)
        {
			pathSections[path[i].xpos, path[i].ypos].Set(InsAndOutsPath.Section.none);
			path.RemoveAt(i);
        }
		
	}
	public void ClearPath()
    {
		ClearPathSections(0, path.Count - 1);
        manager.SetComplete(string.Empty);
	}
	public int[] GetGridData()
    {
        // Flat row-major layout with index y*width + x. For a 4-wide grid, tile (1,2) is at index
        // 9.
        int[] data = new int[tiles.GetLength(0) * tiles.GetLength(1)];
		int dataWidth = tiles.GetLength(0);
        int dataHeight = tiles.GetLength(1);
        for (int y = 0; y < dataHeight; y++)
        {
            for (int x = 0; x < dataWidth; x++)
            {
                Debug.Log("From Grid: TargetStatus: " + tiles[x, y].GetTargetStatus());
                data[y * dataWidth + x] = tiles[x, y].GetTileValue();
            }
        }
		return data;
    }

    /// <summary>
    /// Returns 1 only when path is null, so an empty path gives 0.
    /// </summary>
    public int GetMinPathCount()
    {
		int count = 1;
		if (path != null)
        {
			count = path.Count;
        }
		return count;
    }
	public int GetMinBlockCount()
	{
		int count = 0; ;
		if (path != null)
		{
			if (path.Count > 0)
			{
				for (int y = 0; y < height; y++)
				{
					for (int x = 0; x < width; x++)
					{
						if(tiles[x,y].currentStatus == InsAndOutsTile.TileStatus.In)
						count++;
					}
				}
			}
		}
		else
        {
			count = 1;
        }
		return count;
	}
	public int GetThemeIndex() { return 0; }

	public Bounds GetBounds()
    {
		Bounds bounds = new Bounds();
		if (initialized)
		{
			for (int i = 0; i < height; i++)
			{
				for (int j = 0; j < width; j++)
				{
					bounds.Encapsulate(tiles[j, i].gameObject.transform.position);
				}
			}
		}
		return bounds;
    }

	private void Update()
	{
        if (InsAndOutsGameManager.editorMode)
        {
			if(currentEditTile!=null)
            {
				if(Input.GetKeyDown(KeyCode.I))
                {
					// In values run 1..inFruitTextures.Length and out values are their negatives.
					// Abs lets an out tile step into the in range, and a value past the end wraps
					// to 1 (or -1 for out).
					int value = Mathf.Abs(currentEditTile.GetTileValue());
					value++;
					if (value > inFruitTextures.Length)
					{
						value = 1;
					}
					Debug.Log("Setting in to new value: " + value);
					currentEditTile.Initialize(currentEditTile.xpos, currentEditTile.ypos, value);
                } else if (Input.GetKeyDown(KeyCode.O))
                {
					int value = Mathf.Abs(currentEditTile.GetTileValue());
					value++;
					if (value > outFruitTextures.Length)
					{
						value = 1;
					}
					value *= -1;
					Debug.Log("Setting out to new value: " + value);
					currentEditTile.Initialize(currentEditTile.xpos, currentEditTile.ypos, value);
				}else if(Input.GetKeyDown(KeyCode.E))
                {
					currentEditTile.Initialize(currentEditTile.xpos, currentEditTile.ypos, 0);
				}
            }
			if(Input.GetKeyDown(KeyCode.C))
            {
				for(int y=0;y<tiles.GetLength(1); y++)
                {
					for (int x = 0; x <tiles.GetLength(0); x++)
					{
						tiles[x, y].Initialize(tiles[x, y].xpos, tiles[x, y].ypos, 0);
					}
				}
            }
        }

		if (Input.GetKeyDown(KeyCode.Space))
		{
			HideAllDebugText();
		}
		if (Input.GetKeyDown(KeyCode.R))
		{
			RedrawPath();
		}
	}

	public void SetBlockTargetStatus(int x, int y, int value)
    {
		// Only upper bounds are checked. Negative x or y would throw.
		if(tiles != null && x < width && y < height)
        {
			tiles[x, y].Initialize(x,y,value);
        }
    }

	/// <summary>
	/// Parity test for each tile. It scans the vertical edges to the tile's left along row i, using
	/// nodes (k,i) and (k,i+1). An edge counts when both nodes carry a vertical stroke on that
	/// edge, which excludes empty, horizontal and right-facing corner pieces, plus the
	/// TLCorner-over-BLCorner pair that is two separate corners. An odd count means the tile is In.
	/// </summary>
	public bool CheckGridComplete()
	{
		bool allCorrect = true;
		//traverse grid by row
		for (int i = 0; i < height; i++)
		{
			for (int j = 0; j < width; j++)
			{
				int count = 0;
				for (int k = j; k >= 0; k--)
				{
					if (pathSections[k, i].sectionType != InsAndOutsPath.Section.none && pathSections[k, i].sectionType != InsAndOutsPath.Section.horizontal
						&& pathSections[k, i + 1].sectionType != InsAndOutsPath.Section.none && pathSections[k, i + 1].sectionType != InsAndOutsPath.Section.horizontal
						&& pathSections[k, i].sectionType != InsAndOutsPath.Section.TRCorner && pathSections[k, i+1].sectionType != InsAndOutsPath.Section.BRCorner
						&& (pathSections[k,i].sectionType != InsAndOutsPath.Section.TLCorner || pathSections[k, i + 1].sectionType != InsAndOutsPath.Section.BLCorner))
					{
						count++;
					}
				}

				tiles[j, i].currentStatus = (count % 2 == 0) ? InsAndOutsTile.TileStatus.Out : InsAndOutsTile.TileStatus.In;
				if (MCP.isDebug)
				{
					if (tiles[j, i].currentStatus == InsAndOutsTile.TileStatus.In)
					{
						tiles[j, i].SetDebugText("in");
					}
					else if (tiles[j, i].currentStatus == InsAndOutsTile.TileStatus.Out)
					{
						tiles[j, i].SetDebugText("out");
					}
				}

				if (!tiles[j, i].Evalulate())
				{
					allCorrect = false;
				}
			}
		}
		// Every tile is evaluated and marked even after one fails, so the debug labels show the
		// whole grid.
		completed = allCorrect;
		return completed;
	}

	private void PlayPathStartSound() => SoundManager.Instance.PlaySFX(pathStartedSound);
	private void PlayPathClosedSound() => SoundManager.Instance.PlaySFX(pathClosedSound);
	private void PlayPathIncreaseSound() => SoundManager.Instance.PlaySFX(pathAddSound[UnityEngine.Random.Range(0,pathAddSound.Length)], UnityEngine.Random.Range(0.75f,1f), UnityEngine.Random.Range(0.98f,1.025f));
	private void PlayPathBackSound() => SoundManager.Instance.PlaySFX(pathRemoveSound, UnityEngine.Random.Range(0.75f, 1f), UnityEngine.Random.Range(0.98f, 1.025f));
	/// <summary>
	/// Rerolls until r differs from the last failure sound. lastFailedSound starts at -1, so the
	/// first call skips the loop and plays index 0.
	/// </summary>
	private void PlayIncorrectSound()
    {
		int r = 0;
        while (r == lastFailedSound)
        {
			r = UnityEngine.Random.Range(0, pathFailedSound.Length);
		}
		SoundManager.Instance.PlaySFX(pathFailedSound[r], 0.75f, UnityEngine.Random.Range(0.94f, 1.04f));
		lastFailedSound = r;
	}
	private void PlayCorrectSound() => SoundManager.Instance.PlaySFXDuck(pathSuccessSound, 0.85f, 1.05f);

	public void EnablePathColliders(bool enable)
    {
		for (int y = 0; y < pathSections.GetLength(1); y++)
		{
			for (int x = 0; x < pathSections.GetLength(0); x++)
			{
				pathSections[x, y].ToggleCollider(enable);
			}
		}
	}

	public void EnableBlockColliders(bool enable)
    {
		for (int y = 0; y < tiles.GetLength(1); y++)
		{
			for (int x = 0; x < tiles.GetLength(0); x++)
			{
				tiles[x, y].ToggleCollider(enable);
			}
		}
	}

	public void SetEditorReticle(InsAndOutsTile block)
    {
		editorReticle.SetActive(true);
		editorReticle.transform.position = block.transform.position + new Vector3(0f, 0f, 0.01f);
		currentEditTile = block;
    }
	public void TurnOffEditorReticle()
    {
		editorReticle.SetActive(false);
		currentEditTile = null;
    }

	public void StartAnimation(Vector3 startRot, Vector3 endRot, float duration)
    {
		animationTimer = 0f;
		animationDuration = duration;
		startCamRotation = startRot;
		endCamRotation = endRot;
		StartCoroutine(StartAnimationCoroutine(true));
	}

	/// <summary>
	/// Rotates both cameras from startCamRotation to endCamRotation with smoothstep easing. At the
	/// start of a level, input stays blocked and the level timer is held until the turn ends.
	/// </summary>
	IEnumerator StartAnimationCoroutine(bool startoflevel=false)
	{
		if(startoflevel)
        {
			readyForInput = false;
        }
		Camera.main.transform.localRotation = Quaternion.Euler(startCamRotation);
		// The yield comes before the time step, so the first frame shows the start rotation. The
		// end rotation is applied exactly after the loop exits.
		while (true)
		{
			yield return null;
			animationTimer += Time.deltaTime;

			float t = animationTimer / animationDuration;
			if (t >= 1f)
            {
				break;
            }
			Vector3 result = Vector3.Lerp(startCamRotation, endCamRotation, Mathf.SmoothStep(0f,1f,t));
			Camera.main.transform.localRotation = Quaternion.Euler(result);
			manager.pathCamera.transform.localRotation = Quaternion.Euler(result);
		}
		Camera.main.transform.localRotation = Quaternion.Euler(endCamRotation);
		manager.pathCamera.transform.localRotation = Quaternion.Euler(endCamRotation);
		if (startoflevel)
		{
			if (MCP.isDebug)
			{
				manager.TriggerToast("Level: " + gridName, true);
			}
			manager.StartLevelTimer();
			readyForInput = true;
		}
	}

}
