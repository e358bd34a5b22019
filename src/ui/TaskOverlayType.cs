/*
 * Task overlay kinds with None at 0 as the default, then Tutorial and TrainTutorial.
 */
namespace meldenex.ui
{
    public enum TaskOverlayType
    {
        None,
		Tutorial,
		TrainTutorial
	}
}
