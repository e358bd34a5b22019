/*
 * Draws coloured outlines around map areas from pooled HexBorder objects and marks the tiles of
 * unexplored areas as locked. UpdateMap stores the map and runs AddArea for each area. On story
 * maps AddArea lays the inner locked tiles and the edge ring, takes a colour from a cycling
 * palette and records the borders under the area's id. It also subscribes to the area's update
 * event. OnAreaUpdate clears overlays and pools inner tiles, while Clear unsubscribes and returns
 * every border to the pool.
 */
using UnityEngine;
using System.Collections.Generic;
using meldenex.data.location;
using meldenex.data;

namespace meldenex.map {
	
	public class HexArea : MonoBehaviour
	{
		public GameObject BorderSource;
		/// <summary>
		/// Hidden borders waiting to be reused by GetBorder.
		/// </summary>
		private List<HexBorder> _bordersPool = new List<HexBorder>();
		/// <summary>
		/// Areas already handled by AddArea; emptied by Clear.
		/// </summary>
		private Dictionary<Area, bool> _placedAreas;
		/// <summary>
		/// Borders laid for each area id, both inner locked tiles and edge tiles.
		/// </summary>
		private Dictionary<int, List<HexBorder>> _areas;
		private List<Color> borderColors;
		/// <summary>
		/// cI is the palette position for the next area without a colour, and cL is the palette
		/// size.
		/// </summary>
		private int cI, cL;
		private Map map;
		
		private void Awake ()
		{
			_placedAreas = new Dictionary<Area, bool>();
			_areas = new Dictionary<int, List<HexBorder>>();

			borderColors = new List<Color>();
			Color color;
			// Parsed in order into borderColors; an area's colorid indexes this list.
			string[] colors = new string[] { "#b64055", "#6b6982", "#dc8e67", "#3b3733", "#e5b91a", "#6f2c30", "#c0732e", "#e8e0b3" };
			cL = colors.Length;
			for(cI = 0; cI < cL; cI++)
			{
				ColorUtility.TryParseHtmlString(colors[cI], out color);
				borderColors.Add(color);
			}
			// Resets the palette to its first colour, because the loop above used cI as its
			// counter.
			cI = 0;
		}
		
		public void UpdateMap (Map map)
		{
			this.map = map;

			foreach (Area area in map.idAreas.Values)
			{
				AddArea(area);
			}
		}
		
		public void Clear ()
		{
			_placedAreas.Clear();

			if(map != null && map.idAreas != null)
			{
				foreach(Area area in map.idAreas.Values)
				{
					area.areaUpdate -= OnAreaUpdate;
					// Only story-map areas have an entry in _areas (AddArea makes them).
					List<HexBorder> borders;
					if(!_areas.TryGetValue(area.id, out borders)) continue;
					for(int i = borders.Count - 1; i >= 0; i--)
					{
						StoreBorder(borders[i]);
					}
				}
			}
		}

		private void AddArea (Area area)
		{
			if(_placedAreas.ContainsKey(area))
			{
				return;
			}

			if(map as StoryMap != null)
			{
				// Centre tile of the area: area row times AREA_WIDTH and area column times
				// AREA_HEIGHT; the bounds reach half a size each way and the max is exclusive, so
				// a half-width of 2 around row 10 covers rows 8 to 12 with rowMax 13.
				int row = area.coords.row * StoryMap.AREA_WIDTH;
				int col = area.coords.col * StoryMap.AREA_HEIGHT;

				int rowMin = row - StoryMap.AREA_HWIDTH;
				int rowMax = row + StoryMap.AREA_HWIDTH + 1;
				int colMin = col - StoryMap.AREA_HHEIGHT;
				int colMax = col + StoryMap.AREA_HHEIGHT + 1;

				HexBorder border;

				List<HexBorder> borders = new List<HexBorder>();

				// Unexplored areas get locked overlays on every tile inside the edge ring; these
				// borders have no lines, so OnAreaUpdate returns them to the pool.
				if(!area.explored)
				{
					for(row = rowMin + 1; row < rowMax - 1; row++)
					{
						for(col = colMin + 1; col < colMax - 1; col++)
						{
							border = GetBorder(row, col);
							border.Setup(map.GetTile(row, col));
							borders.Add(border);
						}
					}	
				}
				
				// An area keeps a colour it already has and the cycle carries on after it;
				// otherwise it takes the current colour and stores it. The index then wraps, so
				// with 8 colours an area with colorid 7 leaves the next new area at 0.
				if(area.colorid != -1)
				{
					cI = area.colorid;
				}
				else
				{
					area.colorid = cI;
				}

				Color color = borderColors[cI];

				if(++cI == cL) { cI = 0; }

				// The top and bottom edge rows span every column; corner tiles take extra sides by
				// row parity, since HexMap.GetPosition shifts odd rows half a tile to the right.
				for(col = colMin; col < colMax; col++) //COLUMN = HEIGHT
				{
					border = GetBorder(rowMin, col);
					border.Setup(map.GetTile(rowMin, col));

					if(col == colMin)
					{
						if(rowMin % 2 == 0)
						{
							border.SetSidesActive(color,
								new Direction[]
								{ 
									Direction.W, Direction.SW, Direction.SE, Direction.NW
								});
						}
						else
						{
							border.SetSidesActive(color,
								new Direction[]
								{ 
									Direction.W, Direction.SW, Direction.SE 
								});
						}
					}
					else if(col == colMax - 1)
					{
						if(rowMin % 2 == 0)
						{
							border.SetSidesActive(color,
								new Direction[]
								{ 
									Direction.E, Direction.SW, Direction.SE 
								});
						}
						else
						{
							border.SetSidesActive(color,
								new Direction[]
								{ 
									Direction.E, Direction.SW, Direction.SE, Direction.NE
								});
						}
					}
					else
					{
						border.SetSidesActive(color,
							new Direction[]
							{ 
								Direction.SW, Direction.SE
							});
					}
					borders.Add(border);

					//OTHER SIDE
					border = GetBorder(rowMax - 1, col);
					border.Setup(map.GetTile(rowMax - 1, col));
					
					if(col == colMin)
					{
						// The bottom edge row is rowMax - 1, so checking rowMax sends an odd edge
						// row into the even branch.
						if(rowMax % 2 == 0)
						{
							border.SetSidesActive(color,
								new Direction[]
								{ 
									Direction.W, Direction.NW, Direction.NE
								});
						}
						else
						{
							border.SetSidesActive(color,
								new Direction[]
								{ 
									Direction.W, Direction.SW, Direction.NW, Direction.NE
								});
						}
					}
					else if(col == colMax - 1)
					{
						if(rowMax % 2 == 0)
						{
							border.SetSidesActive(color,
								new Direction[]
								{ 
									Direction.E, Direction.NW, Direction.NE, Direction.SE
								});
						}
						else
						{
							border.SetSidesActive(color,
								new Direction[]
								{ 
									Direction.E, Direction.NW, Direction.NE
								});
						}
					}
					else
					{
						border.SetSidesActive(color,
							new Direction[]
							{ 
								Direction.NE, Direction.NW
							});
					}
					borders.Add(border);
					
				} //end col

				// The left and right columns cover only the rows between the two edge rows, so
				// corners are not placed twice.
				for(row = rowMin + 1; row < rowMax - 1; row++) //ROW = WIDTH
				{
					border = GetBorder(row, colMin);
					border.Setup(map.GetTile(row, colMin));
					
					// Even rows are not shifted right, so on the left edge they also need their
					// diagonal sides.
					if(row % 2 == 0)
					{
						border.SetSidesActive(color,
							new Direction[]
							{ 
								Direction.W, Direction.NW, Direction.SW
							});
					}
					else
					{
						border.SetSidesActive(color,
							new Direction[]
							{ 
								Direction.W
							});
					}
					borders.Add(border);

					//OTHER SIDE
					border = GetBorder(row, colMax - 1);
					border.Setup(map.GetTile(row, colMax - 1));
					
					if(row % 2 == 0)
					{
						border.SetSidesActive(color, new Direction[1]);
					}
					else
					{
						border.SetSidesActive(color,
							new Direction[]
							{ 
								Direction.E, Direction.NE, Direction.SE
							});
					}
					borders.Add(border);
				} //end row

				// Replaces any earlier list for this id; OnAreaUpdate and Clear work on these
				// borders.
				_areas[area.id] = borders;
			}

			// Placed once per area; the _placedAreas check above keeps this handler from being
			// added twice, and Clear removes it.
			area.areaUpdate += OnAreaUpdate;
			_placedAreas[area] = true;
		}

		private void OnAreaUpdate (Area area)
		{
			// Edge tiles keep their lines but lose overlays; inner tiles go back to the pool. Areas
			// off story maps have no borders.
			List<HexBorder> borders;
			if(!_areas.TryGetValue(area.id, out borders)) return;
			HexBorder border;
			for(int i = borders.Count - 1; i >= 0; i--)
			{
				border = borders[i];
				if(border.borderLine)
				{
					border.Clear();
				}
				else
				{
					StoreBorder(border);
				}
			}
		}
		
		private HexBorder GetBorder (int row, int col)
		{
			GameObject source;
			HexBorder hexBorder;
			// Takes the first pooled border if there is one, otherwise instantiates BorderSource;
			// in both cases it is reparented and moved to the tile's map position.
			if(_bordersPool.Count > 0)
			{
				hexBorder = _bordersPool[0];
				hexBorder.gameObject.SetActive(true);
				
				_bordersPool.RemoveAt(0);
				source = hexBorder.gameObject;
			}
			else
			{
				source = GameObject.Instantiate(BorderSource);
				hexBorder = source.GetComponent<HexBorder>();
			}
			
			source.transform.SetParent(transform, false);
			source.transform.localPosition = HexMap.GetPosition(row, col);
			
			return hexBorder;
		}
		
		private void StoreBorder (HexBorder border)
		{
			border.gameObject.SetActive(false);
			// Lines are cleared too, so a reused border starts blank; the Contains check keeps a
			// border from entering the pool twice when both OnAreaUpdate and Clear store it.
			border.Clear(true);
			
			if(!_bordersPool.Contains(border))
			{
				_bordersPool.Add(border);
			}
		}
	}

}
