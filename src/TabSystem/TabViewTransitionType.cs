/*
 * The two ways a tab view can move between tabs.
 */
namespace VelvaLin.TabSystem
{
    public enum TabViewTransitionType
    {
        Slide,
        Smooth
    }
}
