/*
 * One hex tile's overlay: six coloured edge lines plus locked and unlock sprites, which HexArea
 * sets through Setup and SetSidesActive and resets with Clear.
 */
using UnityEngine;
using meldenex.data;

namespace meldenex.map {

	public class HexBorder : MonoBehaviour
	{
		public SpriteRenderer locked;
		public SpriteRenderer unlock;

		public SpriteRenderer E;
		public SpriteRenderer NE;
		public SpriteRenderer SE;
		public SpriteRenderer W;
		public SpriteRenderer SW;
		public SpriteRenderer NW;

		/// <summary>
		/// Becomes true once any side line is set; on area updates HexArea keeps such borders and
		/// pools the others.
		/// </summary>
		public bool borderLine;

		private SpriteRenderer[] lines;

		private void Awake ()
		{
			// The array must exist before Clear(true), which walks all six entries.
			lines = new SpriteRenderer[] { E, NE, SE, W, SW, NW };
			Clear(true);
		}

		public void Clear (bool clearLines = false)
		{
			// By default only the locked and unlock overlays are hidden; lines are hidden only
			// when clearLines is true.
			if(clearLines)
			{
				for(int i = 0; i < 6; i++)
				{
					lines[i].gameObject.SetActive(false);
				}
			}

			this.locked.gameObject.SetActive(false);

			this.unlock.gameObject.SetActive(false);
			// The unlock animation is stopped as well as hidden so inactive borders do not keep
			// animating; the lookup includes inactive objects, as unlock has just been hidden.
			this.unlock.gameObject.GetComponentInChildren<Animator>(true).enabled = false;
		
		}

		public void Setup (meldenex.data.location.Tile tile)
		{
			// Setup resets borderLine, so SetSidesActive must run after it to mark an edge tile.
			borderLine = false;

			if(tile != null)
			{
				// Tiles in unexplored areas show the locked sprite, plus the animated unlock
				// sprite if the tile holds an UnlockBuilding; a null tile, outside the map, also
				// shows locked.
				if(!tile.area.explored)
				{
					if(tile.hasBuilding && tile.building as industry.UnlockBuilding != null)
					{
						this.unlock.gameObject.SetActive(true);
						this.unlock.GetComponentInChildren<Animator>().enabled = true;
					}

					this.locked.gameObject.SetActive(true);
				}
			}
			else
			{
				this.locked.gameObject.SetActive(true);
			}
		}
	
		public void SetSidesActive (Color color, Direction[] directions)
		{
			borderLine = true;
			int i, il;
			il = directions.Length;
			for(i = 0; i < il; i++)
			{
				// Directions without a case here leave the lines unchanged.
				switch(directions[i])
				{
					case Direction.E:
					{
						E.gameObject.SetActive(true);
						E.color = color;
						break;
					}
					case Direction.NE:
					{
						NE.gameObject.SetActive(true);
						NE.color = color;
						break;
					}
					case Direction.SE:
					{
						SE.gameObject.SetActive(true);
						SE.color = color;
						break;
					}
					case Direction.W:
					{
						W.gameObject.SetActive(true);
						W.color = color;
						break;
					}
					case Direction.SW:
					{
						SW.gameObject.SetActive(true);
						SW.color = color;
						break;
					}
					case Direction.NW:
					{
						NW.gameObject.SetActive(true);
						NW.color = color;
						break;
					}
				}
			}
		}
	}

}
