/*
 * Names three first-action choices, valued 0, 1 and 2 in declaration order.
 */
namespace VelvaLin.TabSystem
{
    public enum FirstAction
    {
        OpenTab,
        SmoothToTab,
        SnapToTab
    }
}
