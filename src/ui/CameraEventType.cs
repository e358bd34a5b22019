/*
 * Camera events Moved and Zoom, fixed at 0 and 1.
 */
namespace meldenex.ui
{
	public enum CameraEventType
	{
		Moved = 0,
		Zoom = 1,
	}
}
