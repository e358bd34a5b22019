// Stand-in for UI Extensions' UI_ScrollRectOcclusion: hides scroll items outside the view; with no screen all stay shown.
namespace UnityEngine.UI.Extensions
{
	public class UI_ScrollRectOcclusion : MonoBehaviour
	{
		public void Init() { }
	}
}
