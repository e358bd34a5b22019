/*
 * Base row for building lists: a recyclable list item that takes ticks, with an empty TickUpdate
 * that subclasses override.
 */
using meldenex.control;

using meldenex.ui.components;

namespace meldenex.ui.components
{
    public class UIBuildingListItem : RecyclableListView.RecyclableListItemBase, ITickable
    {
        public virtual void TickUpdate()
        {

        }

        public override void Clear()
        {
            base.Clear();
        }
    }
}
