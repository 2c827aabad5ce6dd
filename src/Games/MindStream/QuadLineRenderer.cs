/*
 * Labels each step between consecutive grid blocks as horizontal or vertical and cuts a block path
 * into straight runs of the same direction. GetDirection does the labelling, and both RenderPath
 * and SplitToStraigthLines compare it across neighbouring pairs.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Games.MindStream
{
    public class QuadLineRenderer : MonoBehaviour
    {
        public void RenderPath(List<GameBlock> path)
        {
            GameBlock prev = null;
            Direction dir = Direction.UNDEFINED;
            foreach(GameBlock block in path)
            {
                if (prev != null)
                {
                    if (dir == Direction.UNDEFINED)
                    {
                        dir = QuadLineRenderer.GetDirection(prev, block);
                    }
                    else
                    { 
                        if (dir != QuadLineRenderer.GetDirection(prev, block))
                        {
                            dir = QuadLineRenderer.GetDirection(prev, block);
                        }
                    }
                }
                prev = block;
            }
        }

        public static Direction GetDirection(GameBlock block_prev, GameBlock block_next)
        {
            // The x difference is checked first, so a diagonal step such as (2,3) to (3,4) counts
            // as LEFT_RIGHT. Two blocks on the same cell give UNDEFINED.
            int xdiff = Mathf.Abs(block_prev.grid_x - block_next.grid_x);
            int ydiff = Mathf.Abs(block_prev.grid_y - block_next.grid_y);
            if (xdiff >= 1)
            {
                return Direction.LEFT_RIGHT;
            }

            if (ydiff >= 1)
            {
                return Direction.TOP_BOTTOM;
            }

            return Direction.UNDEFINED;
        }

        public static List<List<GameBlock>> SplitToStraigthLines(List<GameBlock> path)
        {
            List<List<GameBlock>> result = new List<List<GameBlock>>();
            List<GameBlock> currentLine = null;
            Direction dir = Direction.UNDEFINED;
            GameBlock prev = null;
            foreach (GameBlock block in path)
            {
                if (prev != null)
                {
                    var currentDir = GetDirection(prev,block);
                    if (dir == Direction.UNDEFINED || dir != currentDir)
                    {
                        // Each new run starts with the previous block, so corners belong to both
                        // runs. For the path (0,0),(1,0),(2,0),(2,1) the result is
                        // [(0,0),(1,0),(2,0)] and [(2,0),(2,1)]. A path with one block or none
                        // gives an empty result.
                        currentLine = new List<GameBlock>() { prev };
                        dir = currentDir;
                        result.Add(currentLine);
                    }
                    currentLine.Add(block);
                }
                prev = block;
            }

            return result;
        }

    }
}
