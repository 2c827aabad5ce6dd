using System.Collections.Generic;
using UnityEngine;

namespace HexConnect
{
    /// <summary>
    /// Builds the hex grid from level text: rows are separated by '-', cells by ',', and each cell
    /// is written as type_data.
    /// </summary>
    public class GenerateLevel : MonoBehaviour
    {
        public GameObject localCanvas;
        public GameObject hexParent;
        public GameObject hexPrefab;
        
        private string currentLevel = string.Empty;
        
        public bool levelInit = false;

        private List<string> rows;
        private float hexWidth;
        private float hexHeight;
        private float midRowWidthOffset;
        private float midRowHeightOffset;

        private float startHexWidth = 101.75f;
        private float startHexHeight = 88.6875f;
  
  
        void Start()
        {
            // Aspect is capped at 16:9 and read once at startup. For example, at 16:9 a base hex
            // is about 99.6 by 87.1.
            float aspect = Mathf.Clamp(((float)Screen.width / (float)Screen.height), 0.0f, (16.0f / 9.0f));//Only use "ratio" in start. never check again no matter rotation or anything

            startHexWidth = 56.0f * aspect;
            startHexHeight = 49.0f * aspect;
            hexWidth = startHexWidth;
            hexHeight = startHexHeight;
            midRowWidthOffset = startHexWidth * 0.75f;
            midRowHeightOffset = startHexHeight * 0.5f;
        }

        public void CreateLevel()
        {
            GameManager.numberOfMoves = 0;

            if (GameManager.levelObjects == null)
                GameManager.levelObjects = new List<List<GameObject>>();

            rows = new List<string>();
            string[] values = currentLevel.Split(new char[] { '-' }, System.StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < values.Length; i++)
            {
                rows.Add(values[i]);
            }

            // The column count is taken from the first row only. Longer rows still build but
            // aren't centred.
            float maxRowLengthVal = (float)values[0].Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries).Length;
            float numberOfRows = (float)values.Length;

            // Tiles shrink as the row count grows. Four rows keep the base size, and eight rows
            // give half of it.
            hexWidth = startHexWidth*4.0f / numberOfRows;
            hexHeight = startHexHeight*4.0f / numberOfRows;
            midRowWidthOffset = hexWidth * 0.75f;
            midRowHeightOffset = hexHeight * 0.5f;

            // Rows are passed as maxVal, and rows.Count is passed again as numOfRows.
            CreateLevelObjects(numberOfRows, maxRowLengthVal, (float)rows.Count);
        }

        GameObject GetTypePrefab(int type)
        {
            return hexPrefab;
        }

        void CreateLevelObjects(float maxVal, float numOfColumns, float numOfRows)
        {
            levelInit = false;

            hexParent.GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 0); //Set pivote point to 0, 0, 0.

            float startWidthPos;
            float startHeightPos;

            // Centres the columns around x = 0. For example, 5 columns start 2 column-steps to the
            // left.
            startWidthPos = 0.0f + (midRowWidthOffset * ((numOfColumns - 1.0f) * -0.5f));
            startHeightPos = 5.0f * numOfRows + (midRowHeightOffset * ((numOfRows - 1.0f) * 0.5f));

            float newWidthPos = startWidthPos;
            float newHeightPos = startHeightPos;

            for (int i = 0; i < rows.Count; i++)
            {
                GameManager.levelObjects.Add(new List<GameObject>());

                newWidthPos = startWidthPos;

                string[] columns = rows[i].Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);

                for (int j = 0; j < columns.Length; j++)
                {
                    // A slot is reserved for every cell, even an empty one, so the [i][j] indices
                    // always match the grid position.
                    GameManager.levelObjects[i].Add(null);

                    string[] val = columns[j].Split(new char[] {'_'}, System.StringSplitOptions.RemoveEmptyEntries);
                    try
                    {
                        // Type 0 is an empty cell and creates no object. A non-numeric cell lands
                        // in the catch below and is left as null.
                        if (int.Parse(val[0]) != 0)
                        {                      
                            GameObject prefab = GetTypePrefab(int.Parse(val[0]));

                            GameObject go = null;

                            // Odd columns are shifted half a row, which gives the staggered hex
                            // layout. One and two row levels use smaller steps.
                            if (j % 2 == 1)
                            {
                                if(maxVal == 1f)
                                {
                                    go = Instantiate(prefab, new Vector3(newWidthPos, newHeightPos + midRowHeightOffset /2.0f, 0), Quaternion.identity, hexParent.transform);
                                }else if(maxVal == 2f)
                                {
                                    go = Instantiate(prefab, new Vector3(newWidthPos, newHeightPos + midRowHeightOffset / 1.25f, 0), Quaternion.identity, hexParent.transform);
                                }
                                else
                                {
                                    go = Instantiate(prefab, new Vector3(newWidthPos, newHeightPos + midRowHeightOffset , 0), Quaternion.identity, hexParent.transform);
                                }                                
                            }                            
                            else
                                go = Instantiate(prefab, new Vector3(newWidthPos, newHeightPos, 0), Quaternion.identity, hexParent.transform);

                            if (go != null)
                                go.name = "HexConnect: " + j+", "+i;    //Hex Grid inner (y, x) position

                            Vector3 pos = go.transform.localPosition; // local Z position needs to be set to 0, otherwise it could become slightly off and make hex fall behind it's background
                            pos.z = 0f;
                            go.transform.localPosition = pos;

                            // Tile scale shrinks with the row count. For example, 3 rows give a
                            // size of 1, 1 row gives 1.5, and 2 rows give 1.2.
                            float size = 3f * (1f / maxVal);
                            if (maxVal == 1f)
                            {
                                size/= 2.0f;
                            }else if(maxVal == 2f)
                            {
                                size /= 1.25f;
                            }

                            go.transform.localScale = new Vector3(size, size, 1f);                   

                            if (go.GetComponent<ProcessHex>() != null)
                            {
                                // The second field of the cell, val[1], is required. Without it,
                                // the index error is caught as a parse error and the tile is left
                                // unregistered.
                                go.GetComponent<ProcessHex>().Init(int.Parse(val[0]), j % 2 == 1, j, i, val[1]);
                            }
                            try
                            {
                                GameManager.levelObjects[i][j] = go;
                            }catch
                            {
                                Debug.LogWarning("Error: " + j + ", " + i);
                            }
                                
                        }
                    }
                    catch
                    {
                        Debug.LogWarning("ParseError: " + val[0]);
                    }

                    if(maxVal == 1f)
                    {
                        newWidthPos += midRowWidthOffset / 2.0f;
                    }else if(maxVal == 2f)
                    {
                        newWidthPos += midRowWidthOffset / 1.25f;
                    }
                    else
                    {
                        newWidthPos += midRowWidthOffset;
                    }
                }

                if (maxVal == 1f)
                {
                    newHeightPos -= hexHeight / 2.0f;
                }else if(maxVal == 2f)
                {
                    newHeightPos -= hexHeight / 1.25f;
                }
                else
                {
                    newHeightPos -= hexHeight;
                }
                
            }

            // Fixed vertical offsets for the whole grid, chosen by row count, replace the computed
            // height.
            if (numOfRows == 2.0f)
            {
                newHeightPos = -25.0f;
            }else if(numOfRows == 3.0f)
            {
                newHeightPos = 0.0f;
            }
            else
            {
                newHeightPos = 10.0f;
            }

            startWidthPos = 18.0f;  //x positioning hardcoded

            hexParent.GetComponent<RectTransform>().localPosition = new Vector3(startWidthPos, newHeightPos, 0);

            // Setting this is what allows InitAfterLevelInit and OnRotate to continue.
            levelInit = true;
        }

        public void DestroyLevelObjects()
        {
            if (GameManager.levelObjects != null)
            {
                for (int i = GameManager.levelObjects.Count - 1; i >= 0; i--)
                {
                    for (int k = GameManager.levelObjects[i].Count -1; k >= 0; k--)
                    {
                        Destroy(GameManager.levelObjects[i][k]);
                        GameManager.levelObjects[i].RemoveAt(k);
                    }
                    GameManager.levelObjects.RemoveAt(i);
                }
            }
        }

        public void SetNewLevel(string level)
        {
            currentLevel = level;
            DestroyLevelObjects();
            CreateLevel();
        }
    }
}
