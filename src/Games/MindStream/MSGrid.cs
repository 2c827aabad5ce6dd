/*
 * Holds a width-by-height grid of MapPosition cells in one flat row-major list, built once in the
 * constructor, where each cell is Blank, ColorSource or ColorFill. Sources are loaded from game
 * blocks, from a string of coordinate pairs or from vector pairs, and pair i takes the colour and
 * shape of predef_sequences[i]. Fills can be cleared all at once, by colour and shape, or along a
 * path while sources stay. Export writes the source pairs back in the same "x,y;x,y" format that
 * ImportFromString reads. ExportForServer writes every cell row by row, and GetPercentage and
 * HasBlanks report how full the grid is.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

namespace Games.MindStream
{
    public class MSGrid
    {
        /// <summary>
        /// Cells are added y-outer, x-inner, so index y*map_width+x holds cell (x,y).
        /// </summary>
        List<MapPosition> map;
        int map_width;
        int map_height;

        /// <summary>
        /// Indexed by pair number in ImportFromVectors and GetColorSourceByPair, so at most 11
        /// pairs exist and an index of 11 or more throws. Blue occurs with three shapes, so a pair
        /// is told apart by colour and shape together.
        /// </summary>
        public List<ColorShapePair> predef_sequences;

        public MSGrid(int w, int h)
        {
            this.map_width = w;
            this.map_height = h;
            this.map = new List<MapPosition>();
            // With w=4, cell (1,2) is added as the tenth item, at index 2*4+1=9.
            for (int y = 0; y < h; y++ )
            {
                for (int x = 0; x < w; x++)
                {
                    MapPosition m = new MapPosition(x, y);
                    map.Add(m);
                }
            }

            // sequences for server
            predef_sequences = new List<ColorShapePair>{
                new ColorShapePair(PositionColor.Blue, PositionShape.Square),
                new ColorShapePair(PositionColor.Green, PositionShape.Circle),
                new ColorShapePair(PositionColor.Magenta, PositionShape.Hexagon),
                new ColorShapePair(PositionColor.Orange, PositionShape.Pentagon),
                new ColorShapePair(PositionColor.Purple, PositionShape.Star),

                new ColorShapePair(PositionColor.Blue,   PositionShape.Star),
                new ColorShapePair(PositionColor.Orange,   PositionShape.Circle),
                new ColorShapePair(PositionColor.Green,   PositionShape.Hexagon),
                new ColorShapePair(PositionColor.Magenta,   PositionShape.Square),
                new ColorShapePair(PositionColor.Purple,   PositionShape.Pentagon),

                new ColorShapePair(PositionColor.Blue,   PositionShape.Circle),
            };
        }

        public int Map_width
        {
            get { return map_width; }
        }

        public int Map_height
        {
            get { return map_height; }
        }

        public void SetPosition(int x, int y, PositionType type, PositionColor color, PositionShape shape)
        {
            // The cell object is changed in place, so any list already holding it, such as a path
            // from GetColorSourceByPair, sees the new values.
            MapPosition temp = GetPosition(x, y);
            temp.Color = color;
            temp.Type = type;
            temp.Shape = shape;
        }

        public MapPosition GetPosition(int x, int y)
        {
            // There is no range check, so callers must pass 0<=x<width and 0<=y<height. With width
            // 5, (5,0) gives index 5, which is cell (0,1), and an index past the list throws.
            return map[y* map_width + x];
        }

        public MapPosition GetPositionColor(int x, int y, PositionColor color)
        {
            // Returns a cell only for x in 0..width-1 and y in 0..height-1 with a matching colour,
            // otherwise null.
            if (x >= 0 && x < this.Map_width && y >= 0 && y < map_height)
            {
                MapPosition m = GetPosition(x, y);
                if (m.Color == color)
                {
                    return m;
                }
            }
            return null;
        }

        public bool IsBlank(int x, int y)
        {
            return GetPosition(x, y).Type == PositionType.Blank;
        }

        public void SetBlank()
        {
            // Unlike ClearFills, this also wipes colour sources, leaving every cell Blank with no
            // colour or shape.
            for (int i = 0; i < map.Count; i++)
            {
                map[i].SetType(PositionType.Blank, PositionColor.None, PositionShape.None);
            }
        }

        public float GetPercentage()
        {
            // On a 0-by-0 grid both total and blanks are 0, so the division gives NaN.
            float total = map_width * map_height;
            float blanks = 0;

            foreach (MapPosition m in map)
            {
                if (m.Type == PositionType.Blank)
                {
                    blanks++;
                }
            }

            // blanks counts blank cells, so this is the filled fraction. For example, on a 5x5
            // grid with 5 blanks it gives 1 - 5/25 = 0.8.
            return 1.0f - (blanks / total);
        }

        public void ClearFills()
        {
            // Only ColorFill cells are reset. Sources and cells that are already blank keep their
            // state.
            for (int i = 0; i < map.Count; i++)
            {
                MapPosition m = map[i];
                // don't purge source colors
                if (m.Type == PositionType.ColorFill)
                {
                    m.SetType(PositionType.Blank, PositionColor.None, PositionShape.None);   
                }
            }
        }

        public void ImportFromGameBlocks(List<GameBlock> quads)
        {
            // Only blocks that report IsColorSource are written. No cell is cleared first, so
            // earlier contents stay where no source lands.
            foreach (GameBlock q in quads)
            {
                if (q.IsColorSource())
                {
                    this.SetPosition(q.grid_x, q.grid_y, PositionType.ColorSource, q.color_shape.color, q.color_shape.shape);
                }
            }
        }

        public void ImportFromString(string gridExplained)
        {
            char[] delimiterSemicolon = { ';' };
            char[] delimiterSpace = { ' ' };
            char[] delimiterComma = { ',' };
            // The expected input is space-separated pairs like "0,0;4,4 1,0;3,4": pair 0 puts Blue
            // Square at (0,0) and (4,4), and pair 1 puts Green Circle at (1,0) and (3,4). A token
            // without ';', including the empty token from a double space, fails on
            // drop_position[1], and a non-numeric coordinate throws in int.Parse.
            string[] voices = gridExplained.Split(delimiterSpace);
            List<List<Vector2>> vectorMap = new List<List<Vector2>>();
            foreach (string voice in voices)
            {
                string[] drop_position = voice.Split(delimiterSemicolon);
                string source_position = drop_position[0];
                string dest_position = drop_position[1];

                int sourcePointX = int.Parse(source_position.Split(delimiterComma)[0]);
                int sourcePointY = int.Parse(source_position.Split(delimiterComma)[1]);
                int destPointX = int.Parse(dest_position.Split(delimiterComma)[0]);
                int destPointY = int.Parse(dest_position.Split(delimiterComma)[1]);
                vectorMap.Add(new List<Vector2>() { new Vector2(sourcePointX, sourcePointY), new Vector2(destPointX, destPointY) });
            }

            ImportFromVectors(vectorMap);
        }

        public void ImportFromVectors(List<List<Vector2>> vectorMap)
        {

            // Every point in list i is set as a source with predef_sequences[i], so a list may
            // hold any number of points. A 12th list throws because the sequence has 11 entries.
            for ( int i = 0; i < vectorMap.Count; i++)
            {
                List<Vector2> drop = vectorMap[i];
                ColorShapePair csp = this.predef_sequences[i];
                foreach (Vector2 b in drop)
                {
                    this.SetPosition((int)b.x, (int)b.y, PositionType.ColorSource, csp.color, csp.shape);
                }
            }
        }



        // translations for server
        public static PositionColor GetPositionColorByCount(int count)
        {
            // The order matches AllColors, so AllColors()[n] equals GetPositionColorByCount(n) for
            // n from 0 to 10. Any other count gives Undefined.
            switch (count)
            {
                case 0:
                    return PositionColor.Blue;
                case 1:
                    return PositionColor.Green;
                case 2:
                    return PositionColor.Red;
                case 3:
                    return PositionColor.Yellow;
                case 4:
                    return PositionColor.Magenta;
                case 5:
                    return PositionColor.Gray;
                case 6:
                    return PositionColor.Black;
                case 7:
                    return PositionColor.Cyan;
                case 8:
                    return PositionColor.Orange;
                case 9:
                    return PositionColor.Purple;
                case 10:
                    return PositionColor.Brown;
                default:
                    return PositionColor.Undefined;
            }
        }

        public static List<PositionColor> AllColors()
        {
            List<PositionColor> res = new List<PositionColor>();
            res.Add(PositionColor.Blue);
            res.Add(PositionColor.Green);
            res.Add(PositionColor.Red);
            res.Add(PositionColor.Yellow);
            res.Add(PositionColor.Magenta);
            res.Add(PositionColor.Gray);
            res.Add(PositionColor.Black);
            res.Add(PositionColor.Cyan);
            res.Add(PositionColor.Orange);
            res.Add(PositionColor.Purple);
            res.Add(PositionColor.Brown);
            return res;
        }

        public List<MapPosition> GetColorSourceByPair(int i)
        {
            Games.MindStream.ColorShapePair csp = predef_sequences[i]; 
            List<MapPosition> r = new List<MapPosition>();
            // The cells come back in row-major order. This gives the same result as
            // GetColorSourceByColor called with the colour and shape of predef_sequences[i].
            foreach (MapPosition m in map)
            { 
                if (m.Color == csp.color && m.Shape == csp.shape && m.Type == PositionType.ColorSource)
                {
                    r.Add(m);
                }
            }
            return r;
        }

        public List<MapPosition> GetColorSourceByColor(PositionColor color, PositionShape shape)
        {
            List<MapPosition> r = new List<MapPosition>();
            foreach (MapPosition m in map)
            {
                if (m.Type == PositionType.ColorSource && m.Color == color && m.Shape == shape)
                {
                    r.Add(m);
                }
            }
            return r;
        }

        public void Print()
        {
            // Writes one log line per grid row, built from each cell's ToString.
            for (int i = 0; i < map_height; i++)
            {
                String row = "";
                for (int j = 0; j < map_width; j++)
                {
                    int global_index = i * map_width + j; // y * width + x
                    MapPosition current_position = map[global_index];
                    row = row + current_position +" ";
                }
                Debug.Log(row);
            }
        }


        private List<string> ExportForInternalUsage()
        {
            List<string> rows = new List<string>();

            for (int i = 0; i < map_height; i++)
            {
                String row = "";
                for (int j = 0; j < map_width; j++)
                {
                    int global_index = i * map_width + j; // y * width + x
                    MapPosition current_position = map[global_index];
                    // Every cell is followed by a space, so each row ends with one. A reader that
                    // splits with RemoveEmptyEntries, as ImportFromInternalString does, drops the
                    // empty token this leaves.
                    row = row + current_position.ToExportString() + " ";
                    
                }
                rows.Add(row);
            }
            return rows;
        }

        public String ExportForServer()
        {
            String res = "";
            for (int i = 0; i < map_height; i++)
            {
                String row = "";
                for (int j = 0; j < map_width; j++)
                {
                    int global_index = i * map_width + j; // y * width + x
                    MapPosition current_position = map[global_index];
                    // Cells in a row are joined with commas and rows with semicolons, with no
                    // separator at the end. A 2x2 grid gives "a,b;c,d", where each letter is one
                    // cell's export string.
                    row = row + current_position.ToExportString();
                    if(j != map_width - 1)
                    {
                        row += ",";
                    }
                }
                res += row;
                if (i != map_height - 1)
                {
                    res += ";";
                }
            }
            return res;
        }


        private void ImportFromInternalString(List<string> import_string)
        {
            // idx_i is the column and is reset at the start of each row, and idx_j is the row.
            // Rows and tokens are read in order starting from (0,0).
            int idx_i = 0, idx_j = 0;
            foreach(var row in import_string)
            {
                char[] delimiterSpace = { ' ' };
                char[] delimiterOne = { '|' };
                var symbols = row.Split(delimiterSpace, StringSplitOptions.RemoveEmptyEntries);
                idx_i = 0;
                foreach(var symbol in symbols)
                {
                    var split_symbol = symbol.Split(delimiterOne);
                    // A token must be "type|colour". On any other shape the import stops at once,
                    // and cells written earlier in the same call keep their new values.
                    if(split_symbol.Length != 2)
                    {
                        // Undefined format for symbol, exit
                        return;
                    }

                    String type_symbol = split_symbol[0];
                    String color_symbol = split_symbol[1];
                    // Type "_" makes the cell Blank and ignores the colour, "=" makes it
                    // ColorFill, and any other type makes it ColorSource. Shape is always None. So
                    // the row "_|0 =|2" leaves (0,row) blank and makes (1,row) a Red fill, while a
                    // non-numeric colour throws in Convert.ToInt32.
                    if (type_symbol == "_")
                    {
                        this.SetPosition(idx_i,idx_j, PositionType.Blank, PositionColor.None, PositionShape.None);
                    }
                    else
                    {
                        var color = MSGrid.GetPositionColorByCount(System.Convert.ToInt32(color_symbol));
                        var type = (type_symbol == "=") ? PositionType.ColorFill : PositionType.ColorSource;
                        this.SetPosition(idx_i, idx_j, type, color, PositionShape.None);
                    }
                    idx_i += 1;
                }
                idx_j += 1;
            }

        }


        public int RemoveAllFillsWithColorAndShape(PositionColor color, PositionShape shape)
        {
            int size = 0;
            // Only the cells' contents change, not the list, so changing cells inside this foreach
            // is allowed. The return value is the number of cells cleared.
            foreach(MapPosition m in map)
            {
                if (m.Type == PositionType.ColorFill && m.Color == color && m.Shape == shape)
                {
                    SetPosition(m.PosX, m.PosY, PositionType.Blank, PositionColor.None, PositionShape.None);
                    size += 1;
                }
            }
            return size;
        }

        public void RemovePath(List<MapPosition> path)
        {
            foreach (MapPosition m in path)
            {
                // Colour sources on the path, normally its two ends, are kept, and every other
                // cell is set back to Blank.
                if (m.Type != PositionType.ColorSource)
                {
                    SetPosition(m.PosX, m.PosY, PositionType.Blank, PositionColor.None, PositionShape.None);
                }
            }
        }

        public void ClearGridPath(List<GameBlock> path)
        {
            foreach (GameBlock gb in path)
            {
                // Works like RemovePath, but each block is first turned into its cell through its
                // grid coordinates.
                MapPosition m = GetPosition(gb.grid_x, gb.grid_y);

                if (m.Type != PositionType.ColorSource)
                {
                    SetPosition(m.PosX, m.PosY, PositionType.Blank, PositionColor.None, PositionShape.None);
                }
            }
        }

        public bool TestPointWithPath(List<MapPosition> path, MapPosition point)
        {
            // A linear scan that returns true on the first entry equal to point under ==.
            foreach (MapPosition m in path)
            {
                if (m == point)
                    return true;
            }
            return false;
        }

        private void PrintSequence(List<int> sequence)
        {
            string r = "";
            foreach (int s in sequence)
            {
                r = r + s.ToString() + " ";
            }

            Debug.Log(r);
        }

        public string Export(int colors)
        {
            string grid = "";
            for (int i = 0; i < colors; i++)
            {
                // get clr by paiers
                List<MapPosition> clrs = GetColorSourceByPair(i);
                // Each pair from 0 to colors-1 needs at least two sources, or clrs[1] throws. Only
                // the first two in row-major order are written. With colors=2 and the sources from
                // the ImportFromString example, the output is "0,0;4,4 1,0;3,4", and with colors=0
                // it is "".
                MapPosition first = clrs[0];
                MapPosition second = clrs[1];
                grid = grid + first.PosX.ToString() + "," + first.PosY.ToString() +
                    ";" + second.PosX.ToString() + "," + second.PosY.ToString();

                if (i != colors - 1)
                {
                    grid += " ";
                }
            }
            return grid;
        }

        private bool hasInt(List<int> scenario, int value)
        {
            foreach (int i in scenario)
            {
                if (i == value)
                    return true;
            }
            return false;
        }


        /// Checkers
        public bool HasBlanks()
        {
            // Returns at the first blank found. On a non-empty grid this is true exactly when
            // GetPercentage() is below 1.
            foreach(MapPosition m in map)
            {
                if(m.Type == PositionType.Blank)
                {
                    return true;
                }
            }
            return false;
        }
    }
    
}
