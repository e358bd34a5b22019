/*
 * Ten help topics numbered by position, HowToPlay at 0 through Progress at 9.
 */
namespace meldenex.ui
{
    public enum HelpType
    {
        HowToPlay,
        Hints,
        MainScreen,
        Create,
        Extractor,
        Factory,
        Transportation,
        Cities,
        Fabricator,
        Progress,
    }
}
