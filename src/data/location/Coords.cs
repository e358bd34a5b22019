/*
 * Identifies a tile by row and column on a hex grid whose alternate rows are offset. Neighboor
 * moves a row/column pair one step in place, and ToString renders the pair as "row,col".
 */
using UnityEngine;

namespace meldenex.data.location
{
    public struct Coords
    {
        private const string SEPARATOR = ",";
        public int row;
        public int col;

        public Coords(int row, int col)
        {
            this.row = row;
            this.col = col;
        }

        /// <summary>
        /// The columns reached by the diagonal steps depend on row parity. From even (2,5), NE
        /// gives (3,5) and NW gives (3,4). From odd (3,5), NE gives (4,6) and NW gives (4,5). E and
        /// W only change the column. Any direction not listed leaves both values unchanged.
        /// </summary>
        public static void Neighboor(ref int row, ref int col, Direction direction)
        {
            // In C#, a negative odd row gives a remainder of -1, not 0, so it takes the same
            // odd-row branch as a positive odd row.
            if (row % 2 == 0)
            {
                switch (direction)
                {
                    case Direction.E:
                        col++;
                        break;
                    case Direction.NE:
                        row++;
                        break;
                    case Direction.SE:
                        row--;
                        break;
                    case Direction.W:
                        col--;
                        break;
                    case Direction.SW:
                        row--;
                        col--;
                        break;
                    case Direction.NW:
                        row++;
                        col--;
                        break;
                }
            }
            else
            {
                switch (direction)
                {
                    case Direction.E:
                        col++;
                        break;
                    case Direction.NE:
                        row++;
                        col++;
                        break;
                    case Direction.SE:
                        row--;
                        col++;
                        break;
                    case Direction.W:
                        col--;
                        break;
                    case Direction.SW:
                        row--;
                        break;
                    case Direction.NW:
                        row++;
                        break;
                }
            }
        }

        public override string ToString()
        {
            return row + SEPARATOR + col;
        }
    }
}
