/*
 * A task building whose only action asks the game to unlock this building's area; it takes in no
 * resources and reports no crafting need, so no train stop delivers to it.
 */
using meldenex.control;
using meldenex.data;
using meldenex.data.location;
using meldenex.resources;

namespace meldenex.industry
{
    public class UnlockBuilding : TaskBuilding
    {
        /// <summary>
        /// It is built with a NULL factory resource and zero amounts, because it neither produces
        /// nor consumes anything.
        /// </summary>
        public UnlockBuilding(Tile tile):base(tile, new FactoryResource(ResourceType.NULL, 0, 0, 0, 0))
        {
            type = BuildingType.Unlock;
            name = "Unlock Area " + tile.area.level;
        }

        public void UnlockArea()
        {
            GameControl.game.UnlockArea(this);
        }

        public override void AddResource(ResourceType type, long amount)
        {
        }

        public override bool HasCraftingRequirement(ResourceType type)
        {
            return false;
        }
    }
}
