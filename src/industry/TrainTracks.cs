/*
 * Plain track building whose name is T followed by its tile coordinates.
 */
using meldenex.data;
using meldenex.data.location;


namespace meldenex.industry
{
    public class TrainTracks : Building
    {
        #region Main methods
        public TrainTracks(Tile tile) : base(tile)
        {
            type = BuildingType.Tracks;
            name = "T" + tile.coords;
        }
        #endregion
    }
}
