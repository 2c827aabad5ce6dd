using System.Collections.Generic;
using UnityEngine;

namespace Games.MindStream
{
    /// <summary>
    /// One tile of the grid; holds an optional source marker, a fill background and the mouse
    /// handlers that drive path drawing.
    /// </summary>
    public class GameBlock : MonoBehaviour
    {

        /*
        * Variables definition 
        */
        #region DATA_MEMBERS
        public int blockType;
        public GameGrid myGrid;
        /* States */
        public bool flipped;
        public bool can_click;
        /* position */
        public int grid_x;
        public int grid_y;
        /* Source */
        public bool isSource;
        public bool isConnected;
        public Vector3 gridCenter;
        public GameObject colorSource;
        public GameObject colorFill;
        public ColorShapePair color_shape;
        public ColorShapePair color_fill_path;

        /* Color istance variables */
        static private List<PositionColor> all_allowed_colors = null;
        static private List<PositionShape> all_allowed_shapes = null;
        GameObject bg_color;
        GameObject mainCamera;
        public static GameObject masterGameParent;
        #endregion

        /*
        * Methods
        */
        public static List<PositionColor> AllowedColors()
        {
            if (all_allowed_colors == null)
            {
                List<PositionColor> data = new List<PositionColor>();

                data.Add(PositionColor.Blue);
                data.Add(PositionColor.Green);
                data.Add(PositionColor.Red);
                data.Add(PositionColor.Orange);
                data.Add(PositionColor.Purple);

                all_allowed_colors = data;
            }

            return all_allowed_colors;
        }

        public static List<PositionShape> AllowedShapes()
        {
            if (all_allowed_shapes == null)
            {
                List<PositionShape> data = new List<PositionShape>();

                data.Add(PositionShape.Circle);
                data.Add(PositionShape.Hexagon);
                data.Add(PositionShape.Pentagon);
                data.Add(PositionShape.Square);
                data.Add(PositionShape.Star);

                all_allowed_shapes = data;
            }

            return all_allowed_shapes;
        }

        /// <summary>
        /// Black and other unlisted values fall back to black; the same colour is written
        /// to the main, specular and emission slots.
        /// </summary>
        private void SetMaterialColor(Material mat, PositionColor col)
        {
            Color data = Color.black;

            switch (col)
            {
                case PositionColor.Blue:
                    // The source colour for Blue depends on the app type string; unmatched values
                    // use the primary colour.
                    switch (MCP.appTypeVanity)
                    {
                        case "1":
                            data = Color.green;
                            break;

                        case "4":
                            data = Color.blue;
                            break;

                        case "5":
                            data = SolriVioUtility.color_extra;
                            break;

                        default:
                            data = SolriVioUtility.color_primary;
                            break;
                    }
                    break;


                case PositionColor.Green:
                    data = Color.green;
                    break;

                case PositionColor.Red:
                    data = Color.red;
                    break;

                case PositionColor.Yellow:
                    data = Color.yellow;
                    break;
                case PositionColor.Magenta:
                    data = SolriVioUtility.color_greyDark;
                    break;
                case PositionColor.Black:
                    data = Color.black;
                    break;
                case PositionColor.Gray:
                    data = Color.gray;
                    break;
                case PositionColor.Cyan:
                    data = Color.cyan;
                    break;
                case PositionColor.Orange:
                    data = SolriVioUtility.color_secondaryDark;
                    break;
                case PositionColor.Purple:
                    data = Color.cyan;
                    break;
                case PositionColor.Brown:
                    data = new Color(130f / 255f, 95f / 255f, 0f);
                    break;
            }

            mat.EnableKeyword("_EmissionColor");

            mat.SetColor("_Color", data);
            mat.SetColor("_SpecColor", data);
            mat.SetColor("_EmissionColor", data);
        }

        public void SetColorSource(bool source, PositionColor color, PositionShape shape)
        {
            isSource = source;

            // A marker quad is only created when none exists; later calls reuse it and only swap
            // name, position, texture and colour.
            if (source)
            {
                if (colorSource == null)
                {
                    colorSource = GameObject.CreatePrimitive(PrimitiveType.Quad);
                    colorSource.transform.localScale = new Vector2(transform.localScale.x * Constants.GRID_TILE_SIZE,
                    transform.localScale.y * Constants.GRID_TILE_SIZE);
                    // Scale is set before parenting to the shared game parent, so it is based on
                    // this tile's scale, not the parent's.
                    colorSource.transform.SetParent(masterGameParent.transform);

                    MonsterWobble component = colorSource.AddComponent<MonsterWobble>();
                    component.rotMax = 6f;
                    component.rotSpeed = 0.6000013f;
                    component.SetStartClockwise(Random.Range(0, 2) == 0);
                }

                colorSource.name = "Source" + color.ToString() + "_" + shape.ToString();

                // z of -2 keeps the marker in front of the fill background placed at -1.
                colorSource.transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -2);

                color_shape = new ColorShapePair(color, shape);

                // The marker's collider is turned off so mouse events reach the tile underneath.
                colorSource.GetComponent<Collider>().enabled = false;

                string mat_path = "Games/MindStream/Materials/Nodes/";
                mat_path += color_shape.ToString();

                Renderer rend = colorSource.GetComponent<Renderer>();

                rend.material = new Material(GameBase.Instance.unlitTransparentShader);
                rend.material.mainTexture = Resources.Load<Texture2D>(mat_path);
                rend.receiveShadows = false;

                SetMaterialColor(rend.material, color);
            }
            else
            {
                if (colorSource != null)
                {
                    RemoveColorSource();
                }
            }
        }

        public void SetColorBackground(PositionColor c)
        {
            // The quad is reused if present; None destroys it again after positioning, so every
            // call first makes sure one exists.
            if (bg_color == null)
            {
                bg_color = GameObject.CreatePrimitive(PrimitiveType.Quad);
                // As with the marker, mouse events must reach the tile underneath.
                bg_color.GetComponent<Collider>().enabled = false;
            }

            // new position, under this tile
            bg_color.transform.SetParent(masterGameParent.transform);
            bg_color.transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -1);

            Vector3 temp = transform.localScale;
            Vector3 new_scale = new Vector3(temp.x,
                                            temp.y,
                                            -0.16f);
            bg_color.transform.localScale = new_scale;


            switch (c)
            {
                case PositionColor.None:
                    Object.Destroy(bg_color);
                    bg_color = null;
                    break;

                // Undefined leaves the quad with its current look; colours not listed also leave
                // it unchanged.
                case PositionColor.Undefined:
                    break;

                case PositionColor.Blue:
                case PositionColor.Green:
                case PositionColor.Magenta:
                case PositionColor.Orange:
                case PositionColor.Purple:
                    // Every fill uses the white texture, tinted afterwards by SetMaterialColor.
                    string col_name = PositionColor.White.ToString();

                    bg_color.GetComponent<Renderer>().material = new Material(GameBase.Instance.unlitTransparentShader);

                    Material material = bg_color.GetComponent<Renderer>().material;
                    material.mainTexture = Resources.Load<Texture2D>("Games/MindStream/Materials/" + col_name + "_complete");

                    SetMaterialColor(material, c);
                    bg_color.name = c.ToString() + "_complete_fill_at" + grid_x.ToString() + "_" + grid_y.ToString();

                    break;
            }
        }


        public void RemoveColorSource()
        {
            if (colorSource != null)
            {
                Object.Destroy(colorSource);
                colorSource = null;
            }
        }

        /// <summary>
        /// Reports whether a marker object exists, not the isSource flag; the two can differ.
        /// </summary>
        public bool IsColorSource()
        {
            return (colorSource != null);
        }

        private Color GetColorByPositionColor(PositionColor color)
        {
            Color temp = new Color();

            switch (color)
            {
                case PositionColor.Blue:
                    temp = Color.blue;
                    break;
                case PositionColor.Green:
                    temp = Color.green;
                    break;
                case PositionColor.Red:
                    temp = Color.red;
                    break;
                case PositionColor.Yellow:
                    temp = Color.yellow;
                    break;
                case PositionColor.Magenta:
                    temp = Color.magenta;
                    break;
                case PositionColor.Black:
                    temp = Color.black;
                    break;
                case PositionColor.Gray:
                    temp = Color.gray;
                    break;
                case PositionColor.Cyan:
                    temp = Color.cyan;
                    break;
                case PositionColor.Orange:
                    temp = new Color(255f / 255f, 120f / 255f, 0f);
                    break;
                case PositionColor.Purple:
                    temp = new Color(108f / 255f, 42f / 255f, 132f / 255f);
                    break;
                case PositionColor.Brown:
                    temp = new Color(130f / 255f, 95f / 255f, 0f);
                    break;
            }

            return temp;
        }

        /// <summary>
        /// Only the empty state is handled; the fill is destroyed but the field is not cleared.
        /// </summary>
        public void UpdateVisuals(PositionColor color, PositionType type)
        {
            switch (type)
            {
                case PositionType.Blank:
                    if (colorFill)
                    {
                        Object.Destroy(colorFill);
                    }
                    break;
            }
        }

        void OnMouseOver()
        {
            myGrid.PathWalk(this);
        }

        void OnMouseUp()
        {
            if (mainCamera == null)
            {
                mainCamera = Camera.main.gameObject;
            }

            // Editor actions run only in debug builds while the level editor is active; the walk
            // always stops afterwards.
            if (MCP.isDebug && mainCamera.GetComponent<GameManager>().gameState == GS.LevelEditor)
            {
                if (myGrid.path != null)
                {
                    // A path longer than one tile ends on this tile; a single-tile path on a
                    // source removes the source pair.
                    if (myGrid.path.Count > 1)
                    {
                        myGrid.RequestColorSourceInputAtTheEnd(this);
                    }
                    else
                    {
                        if (IsColorSource())
                        {
                            myGrid.RemoveBothSources(this);
                        }
                    }
                }
            }

            myGrid.StopWalk(this);
        }

        void OnMouseDown()
        {
            // Paused grids ignore presses, so no walk starts.
            if (myGrid.paused)
            {
                return;
            }

            if (mainCamera == null)
            {
                mainCamera = Camera.main.gameObject;
            }

            if (MCP.isDebug && mainCamera.GetComponent<GameManager>().gameState == GS.LevelEditor)
            {
                // An occupied tile is cleared with its sources first and the press ends there
                // without starting a walk.
                if (!myGrid.IsEmpty(this))
                {
                    Debug.Log("Remove path and sources");
                    myGrid.RemovePathAndSources(this);
                    myGrid.UpdateLevelState(this);
                    return;
                }

                if (IsColorSource())
                {
                    Debug.Log("Remove sources");
                    myGrid.RemoveBothSources(this);
                    myGrid.UpdateLevelState(this);
                    return;
                }

                Debug.Log("Request color source");
                myGrid.RequestColorSourceInput(this);
            }

            myGrid.StartWalk(this);
        }
    }
}
