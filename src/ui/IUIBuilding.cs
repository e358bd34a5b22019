/*
 * Contract for a UI building view holding settable ExtractorBuilding data, a read-only
 * BuildingMode and a Clear method.
 */
using meldenex.data;
using meldenex.industry;

namespace meldenex.ui
{
    public interface IUIBuilding
    {
        ExtractorBuilding buildingData { get; set; }

        BuildingMode mode { get; }

        void Clear();
    }
}
