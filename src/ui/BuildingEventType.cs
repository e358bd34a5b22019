/*
 * Eight building event kinds numbered by position, UpdateBuilding at 0 through CraftingStorage2 at
 * 7.
 */
namespace meldenex.ui
{
    public enum BuildingEventType
    {
        UpdateBuilding,
        UpdateMode,
        UpdateStorage,
        ChangeSlotEquipment,
        Produce,
        SellAllStorage,
        CraftingStorage1,
        CraftingStorage2
    }
}
