/*
 * Contract exposing two settable flags, selected and preSelected, and a read-only Transform for
 * each implementing object.
 */
namespace UnityEngine.UI.Extensions
{
    public interface IBoxSelectable
    {
        bool selected { get; set; }
        bool preSelected { get; set; }
        Transform transform { get; }
    }
}
