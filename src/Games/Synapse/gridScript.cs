using LitJson;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Games.Synapse 
{
    public class gridScript : MonoBehaviour
    {
        /// <summary>
        /// One level as stored in the JSON list; time and moves are the minimums shown to the
        /// player.
        /// </summary>
        public class JSONLevel
        {
            public string author;
            public int time;
            public int moves;
            public int w;
            public int h;
            public List <JSONobject > levelData;
        }

        /// <summary>
        /// One placed cell. x2/y2 are used only by teleports, col only by teleports, dir by both
        /// deflector kinds and rot only by rotating deflectors.
        /// </summary>
        public class JSONobject
        {
            public controllerScript.CellType type;
            public int x;
            public int y;
            public int x2;
            public int y2;
            public Teleport.Colour col;
            public Deflector.facingDirection dir;
            public RotatingDeflector.rotatingDirection rot;
        }

        public int width = 10;
        public int height = 10;

        public int minimumMoves;
        public int minimumTime;

        public GameObject[,] grid;

        public Vector2 neuronActualPosition;
        public Vector2 endPosition;
        public Vector2 startPosition;

        public GameObject backgroundPanel;
        public GameObject neuronSphere;

        public int numberOfLevels;

        public string author;

        public List<GameObject> backgroundCells;

        public TextAsset levelsFile;

        private controllerScript controller;

        /// <summary>
        /// Desktop builds read and write this file; mobile builds only read the bundled levelsFile.
        /// </summary>
        private static string filePath => UnityEngine.Application.persistentDataPath + "/Resources/Games/Synapse/levels";

        public void Start()
        {
            GameObject.Find("Plane").GetComponent<Renderer>().material.mainTexture = (Texture2D)Resources.Load("Games/Synapse/005-board-square");
            controller = Camera.main.GetComponent<controllerScript>();
            grid = new GameObject[width, height];

            var jsonString = LevelsJson();
            backgroundCells = new List<GameObject>();
            List<JSONLevel> levels = new List<JSONLevel>();
            levels = JsonMapper.ToObject<List<JSONLevel>>(jsonString);
            numberOfLevels = levels.Count;
        }

        public void Resize(int newWidth, int newHeight)
        {
            // Objects tagged Respawn are removed on every resize along with the background tiles.
            foreach (GameObject g in GameObject.FindGameObjectsWithTag("Respawn"))
            {   
                UnityEngine.Object.Destroy(g);
            }

            for (int a = 0; a < backgroundCells.Count; a++)
            {
                UnityEngine.Object.Destroy(backgroundCells[a]);
            }
            backgroundCells.Clear();
            
            Texture2D backgroundTexture = (Texture2D)Resources.Load("Games/Synapse/006-tile");
            for (int a = 0; a < newHeight; a++)
            {
                for (int b = 0; b < newWidth; b++)
                {
                    GameObject currentBackgroundCell = Instantiate(controller.quad, controller.gameMasterParent.transform);
                    currentBackgroundCell.GetComponent<Renderer>().material.mainTexture = backgroundTexture;
                    // Tiles are placed in the parent's local space, offset so the board sits
                    // centred, e.g. width 10 puts column 0 at -4.5.
                    currentBackgroundCell.transform.localPosition = new Vector3(b - ((newWidth + 1) / 2f) + 1, a - (newHeight / 2f) + 1, 86);
                    backgroundCells.Add(currentBackgroundCell);
                }
            }

            if(newWidth > newHeight)
            {
                backgroundPanel.GetComponent<RectTransform>().sizeDelta = new Vector2(420,360);
            }
            else
            {
                backgroundPanel.GetComponent<RectTransform>().sizeDelta = new Vector2(420,420);
            }

            // The resets inside this loop run once per grid slot, and width, height and grid are
            // replaced inside it; the foreach keeps enumerating the array it began with.
            foreach (GameObject g in grid)
            {
                if (g != null)
                {
                    g.GetComponent<Cell>().Destroy();
                }

                if (neuronSphere != null)
                {
                    SetNeutronPosition(Vector2.zero);
                }
                controller.neuronMovement = Vector2.zero;
                controller.neuronPosition = Vector2.zero;

                width = newWidth;
                height = newHeight;
                grid = new GameObject[width, height];
                GameObject.Find("Plane").transform.localScale = new Vector3(0.12f * width, 1, 0.12f * height);
            }

            // camValue starts at a largest side of 4, e.g. a 10 by 6 board takes index 6, size 8;
            // sides under 4 or over 12 go out of range.
            int bigest = width > height ? width:height;
            float[] camValue = {3.5f, 4f, 5f, 5.5f, 6.5f, 7f, 8f, 8.5f, 9.5f};
            Camera.main.orthographicSize = camValue[bigest-4];
        }

        public Cell getGridCell(Vector2 v)
        {
            // Negative coordinates are not rejected here, so callers must check them first.
            if (v.x >= width || v.y >= height)
            {
                return null;
            }
            if (grid[(int)v.x, (int)v.y] == null)
            {
                return null;
            }
            return grid[(int)v.x, (int)v.y].GetComponent<Cell>();
        }

        /// <summary>
        /// The level list every reader uses: the saved file on desktop builds once one is written,
        /// else the bundled levelsFile.
        /// </summary>
        private string LevelsJson()
        {
            if (BuildID.IsMobileBuild() || !File.Exists(filePath))
            {
                return levelsFile.ToString();
            }
            StreamReader reader = new StreamReader(filePath);
            string jsonString = reader.ReadToEnd();
            reader.Close();
            return jsonString;
        }

        public int[] ReadTimesFromJson()
        {
            var jsonString = LevelsJson();
            List<JSONLevel> levels = new List<JSONLevel>();
            levels = JsonMapper.ToObject<List<JSONLevel>>(jsonString);
            int[] times = new int[levels.Count];

            for(int a = 0; a < levels.Count; a++)
            {
                times[a] = levels[a].time;
            }

            return times;
        }

        public void ReadFromJson(int levelNB)
        {
            var jsonString = LevelsJson();
            
            JSONLevel level = new JSONLevel();
            List<JSONLevel> levels = new List<JSONLevel>();
            List<JSONobject> levelData = new List<JSONobject>();
            levels = JsonMapper.ToObject<List<JSONLevel>>(jsonString);
            numberOfLevels = levels.Count;

            // levelNB must be a valid index into the level list.
            level = levels[levelNB];
            // Resize runs first so the grid array matches this level's w and h before cells are
            // placed.
            Resize(level.w, level.h);
            levelData = level.levelData;

            minimumMoves = level.moves;
            minimumTime = level.time;
            author = level.author;

            foreach (JSONobject el in levelData)
            {
                // Every object gets a fresh quad; a second entry on the same cell replaces the
                // first reference without destroying it.
                grid[el.x,el.y] = Instantiate(controller.quad);
                switch(el.type)
                {
                    case controllerScript.CellType.Blocker:
                        grid[el.x,el.y].AddComponent<Blocker>().Init(new Vector2(el.x, el.y), this, controller);
                        break;
                    case controllerScript.CellType.Key:
                        grid[el.x,el.y].AddComponent<Key>().Init(new Vector2(el.x, el.y), this, controller);
                        break;
                    case controllerScript.CellType.Teleport:
                        grid[el.x,el.y].AddComponent<Teleport>().Init(new Vector2(el.x, el.y), new Vector2(el.x2, el.y2), el.col, this, controller);
                        grid[el.x,el.y].AddComponent<RotateSpinner>().rotSpeed = 40f;
                        grid[el.x,el.y].AddComponent<Pulse>().Init(0.875f,0.625f,0.75f,Pulse.ScaleType.SmoothStep);
                        break;
                    case controllerScript.CellType.Deflector:
                        grid[el.x,el.y].AddComponent<Deflector>().Init(new Vector2(el.x, el.y), el.dir, this, controller);
                        break;
                    case controllerScript.CellType.RotatingDeflector :
                        // The rotating deflector's facing is stored in the same dir field as a
                        // plain deflector's, relying on matching enum values.
                        grid[el.x,el.y].AddComponent<RotatingDeflector>().Init(new Vector2(el.x, el.y), (RotatingDeflector.facingDirection)el.dir, el.rot, this, controller);
                        break;
                    case controllerScript.CellType.StartPos:
                        startPosition = new Vector2(el.x, el.y);
                        grid[(int)startPosition.x, (int)startPosition.y].AddComponent<StartPos>().Init(startPosition, this, controller);
                        break;
                    case controllerScript.CellType.EndPos:
                        endPosition = new Vector2(el.x, el.y);
                        grid[(int)endPosition.x, (int)endPosition.y].AddComponent<EndPos>().Init(endPosition, true, this, controller);
                        break;
                }
            }

            // With no keys the exit opens immediately in play; the editor keeps it locked. A level
            // with no EndPos would use a stale endPosition here.
            if (Key.numberOfKeys == 0 && controller.editor == false)
            {
                grid[(int)endPosition.x, (int)endPosition.y].GetComponent<EndPos>().Unlock();
            }
            
            // Reset after loading because collected keys carry over in a static field otherwise.
            Key.numberOfKeysCollected = 0;

        }

        public void SaveLevel(bool add)
        {
            string currentData;
            if (BuildID.IsMobileBuild())
            {
                currentData = levelsFile.ToString();
            }
            else
            {
                StreamReader reader = new StreamReader(filePath);
                currentData = reader.ReadToEnd();
                reader.Close();
            }

            JSONLevel level = new JSONLevel();
            List<JSONLevel> levels = new List<JSONLevel>();
            List<JSONobject> levelData = new List<JSONobject>();
            levels = JsonMapper.ToObject<List<JSONLevel>>(currentData);
            numberOfLevels = levels.Count;

            level = new JSONLevel();
            levelData = new List<JSONobject>();

            foreach (GameObject el in grid)
            {
                if (el == null)
                {
                    continue;
                }

                if (el.GetComponent<Cell>() is Key)
                {
                    JSONobject newObj = new JSONobject();
                    newObj.type = controllerScript.CellType.Key;
                    newObj.x = (int)el.GetComponent<Cell>().position.x;
                    newObj.y = (int)el.GetComponent<Cell>().position.y;
                    levelData.Add(newObj);
                }
                else if (el.GetComponent<Cell>() is Blocker)
                {
                    JSONobject newObj = new JSONobject();
                    newObj.type = controllerScript.CellType.Blocker;
                    newObj.x = (int)el.GetComponent<Cell>().position.x;
                    newObj.y = (int)el.GetComponent<Cell>().position.y;
                    levelData.Add(newObj);
                }
                else if (el.GetComponent<Cell>() is Deflector)
                {
                    Deflector currenCell = el.GetComponent<Deflector>();
                    JSONobject newObj = new JSONobject();
                    newObj.type = controllerScript.CellType.Deflector;
                    newObj.x = (int)currenCell.position.x;
                    newObj.y = (int)currenCell.position.y;
                    newObj.dir = currenCell.direction;
                    levelData.Add(newObj);
                }
                else if (el.GetComponent<Cell>() is RotatingDeflector)
                {
                    RotatingDeflector currenCell = el.GetComponent<RotatingDeflector>();
                    JSONobject newObj = new JSONobject();
                    newObj.type = controllerScript.CellType.RotatingDeflector;
                    newObj.x = (int)currenCell.position.x;
                    newObj.y = (int)currenCell.position.y;
                    newObj.dir = (Deflector.facingDirection)currenCell.direction;
                    newObj.rot = currenCell.rotation;
                    levelData.Add(newObj);
                }
                else if (el.GetComponent<Cell>() is Teleport)
                {
                    Teleport currenCell = el.GetComponent<Teleport>();
                    JSONobject newObj = new JSONobject();
                    newObj.type = controllerScript.CellType.Teleport;
                    newObj.x = (int)currenCell.position.x;
                    newObj.y = (int)currenCell.position.y;
                    newObj.x2 = (int)currenCell.target.x;
                    newObj.y2 = (int)currenCell.target.y;
                    newObj.col = currenCell.colour;
                    levelData.Add(newObj);
                }
                else if (el.GetComponent<Cell>() is StartPos)
                {
                    StartPos currenCell = el.GetComponent<StartPos>();
                    JSONobject newObj = new JSONobject();
                    newObj.type = controllerScript.CellType.StartPos;
                    newObj.x = (int)currenCell.position.x;
                    newObj.y = (int)currenCell.position.y;
                    levelData.Add(newObj);
                }
                else if (el.GetComponent<Cell>() is EndPos)
                {
                    EndPos currenCell = el.GetComponent<EndPos>();
                    JSONobject newObj = new JSONobject();
                    newObj.type = controllerScript.CellType.EndPos;
                    newObj.x = (int)currenCell.position.x;
                    newObj.y = (int)currenCell.position.y;
                    levelData.Add(newObj);
                }
            }

            level.w = width; 
            level.h = height;
            level.levelData = levelData;

            int min;
            // Editor text that is not a positive integer keeps the previous minimum.
            if (int.TryParse(controller.minimumMovesString, out min) && min > 0)
            {
                minimumMoves = min;
            }
            level.moves = minimumMoves;

            int t;
            if (int.TryParse(controller.minimumTimeString, out t) && t > 0)
            {
                minimumTime = t;
            }
            level.time = minimumTime;

            level.author = author;

            if (add)
            {
                levels.Add(level);
            }
            else
            {
                // Overwriting requires currentLevel to index an existing level.
                levels[controller.currentLevel] = level;
            }
            numberOfLevels = levels.Count;
            currentData = JsonMapper.ToJson(levels);

            // Strips zero-valued fields to shrink the file; missing fields read back as 0, their
            // default, when loaded. Each pattern also matches a longer number that starts with 0
            // only if such a value exists.
            currentData = currentData.Replace(",\"x\":0","");
            currentData = currentData.Replace(",\"y\":0","");
            currentData = currentData.Replace(",\"x2\":0","");
            currentData = currentData.Replace(",\"y2\":0","");
            currentData = currentData.Replace(",\"col\":0","");
            currentData = currentData.Replace(",\"dir\":0","");
            currentData = currentData.Replace(",\"rot\":0","");

            Debug.Log("saved: " + currentData);

            // On mobile nothing is written, so the saved data is discarded.
            if (BuildID.IsMobileBuild())
            {
                currentData = levelsFile.ToString();
            }
            else
            {
                StreamWriter writer = new StreamWriter(filePath);
                writer.WriteLine(currentData);
                writer.Close();
            }
        }

        public void DeleteLevelFromJSON(int levelNB)
        {
            string currentData;
            if (BuildID.IsMobileBuild())
            {
                currentData = levelsFile.ToString();
            }
            else
            {
                StreamReader reader = new StreamReader(filePath);
                currentData = reader.ReadToEnd();
                reader.Close();
            }

            List<JSONLevel> levels = new List<JSONLevel>();
            levels = JsonMapper.ToObject<List<JSONLevel>>(currentData);
            // levelNB must be a valid index; the level count drops by one.
            levels.RemoveAt(levelNB);
            numberOfLevels = levels.Count;
            currentData = JsonMapper.ToJson(levels);

            // Same zero-field stripping as in SaveLevel, keeping both writers in one format.
            currentData = currentData.Replace(",\"x\":0","");
            currentData = currentData.Replace(",\"y\":0","");
            currentData = currentData.Replace(",\"x2\":0","");
            currentData = currentData.Replace(",\"y2\":0","");
            currentData = currentData.Replace(",\"col\":0","");
            currentData = currentData.Replace(",\"dir\":0","");
            currentData = currentData.Replace(",\"rot\":0","");

            Debug.Log("saved: " + currentData);

            if (BuildID.IsMobileBuild())
            {
                currentData = levelsFile.ToString();
            }
            else
            {
                StreamWriter writer = new StreamWriter(filePath);
                writer.WriteLine(currentData);
                writer.Close();
            }
        }

        public void DefineCells()
        {
            ReadFromJson(controller.currentLevel);
            if(neuronSphere == null)
            {
                neuronSphere = Instantiate(controller.quad);
                neuronSphere.name = "NeuronSphere";
                neuronSphere.transform.SetParent(controller.gameMasterParent.transform);
                Material mat = neuronSphere.GetComponent<Renderer>().material;
                Texture2D tex = (Texture2D)Resources.Load("Games/Synapse/008-player_mask"); 
                mat.mainTexture= tex;
                neuronActualPosition = new Vector3(0,0,0);
            }
            else
            {
                neuronSphere.GetComponent<MeshRenderer>().enabled = true;
            }
            // Drawn last among its siblings so it stays on top of the board.
            neuronSphere.transform.SetAsLastSibling();
            SetNeutronPosition(startPosition);
        }

        public void SetNeutronPosition(Vector2 newPosition)
        {
            neuronActualPosition = newPosition;
            // z 84.5 places the piece in front of cells at 85; Player-tagged trail objects follow
            // it at z -0.51.
            neuronSphere.transform.position = new Vector3(newPosition.x - (width / 2f) + 0.5f, newPosition.y - (height / 2f) + 0.5f + controller.offsetY, 84.5f);
            GameObject[] trailPos = GameObject.FindGameObjectsWithTag("Player");
            foreach (GameObject el in trailPos)
            {
                el.transform.position = new Vector3(newPosition.x - (width / 2f) + 0.5f, newPosition.y - (height / 2f) + 0.5f + controller.offsetY, -.51f);
            }
        }

        public Vector2 GetNeuronPosition()
        {
            Vector3 neuronPos = Vector3.zero;
            if (neuronSphere != null)
            {
                neuronPos = Camera.main.WorldToScreenPoint(neuronSphere.transform.position);
            }
            return new Vector2(neuronPos.x, neuronPos.y);
        }
        
        public void MoveNeutron(Vector2 direction)
        {
            // Spin direction flips with the travel sign: right or up gives a negative angle, left
            // or down a positive one; a zero direction spins at the negative rate.
            neuronSphere.transform.Rotate(0, 0, Time.deltaTime * controller.fastRotateSpeed * ((direction.x != 0) ? direction.x : 1) * ((direction.y != 0) ? direction.y : 1) * -1);
            // Frame-rate independent movement: the position advances speed cells per second along
            // direction, e.g. speed 5 at 0.02 s moves 0.1 cells.
            Vector2 newPos = neuronActualPosition + (direction * Time.deltaTime * controller.speed);
            SetNeutronPosition(newPos);
        }
    }
}
