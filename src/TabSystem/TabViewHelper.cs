/*
 * Moves a tab view's smooth index toward a target inside a coroutine, over a given duration or,
 * when snapping back to the current tab, over one derived from distance and snap speed. At the end
 * it unblocks the view and opens the tab nearest the target.
 */
using System.Collections;
using UnityEngine;

namespace VelvaLin.TabSystem
{
    internal static class TabViewHelper
    {
        internal static IEnumerator TweenSmoothTabIndex(TabView tabView, float duration, float endSmoothTabIndex)
        {
            return TweenSmoothTabIndex(tabView, tabView.CurrentSmoothTabIndex, endSmoothTabIndex, duration);
        }

        internal static IEnumerator TweenSmoothTabIndex(TabView tabView, float startSmoothTabIndex)
        {
            float endSmoothTabIndex = tabView.CurrentTabIndex;
            // From 0.5 back to tab 0 at SnapSpeed 4 this gives 0.125 s.
            var duration = Mathf.Abs(endSmoothTabIndex - startSmoothTabIndex) / tabView.SnapSpeed;
            return TweenSmoothTabIndex(tabView, startSmoothTabIndex, endSmoothTabIndex, duration);
        }

        private static IEnumerator TweenSmoothTabIndex(TabView tabView, float startSmoothTabIndex, float endSmoothTabIndex, float duration)
        {
            var time = 0f;
            // A duration of zero or less skips the loop, so the tab opens in the first MoveNext.
            while (time < duration)
            {
                yield return null;
                time += tabView.IgnoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
                tabView.SetCurrentSmoothTabIndex(Mathf.Lerp(startSmoothTabIndex, endSmoothTabIndex, time / duration), true);
                tabView.NotifyTabViewTransition();
            }
            tabView.IsBlockInteractive = false;
            tabView.OpenTabImmediate((int)Mathf.Round(endSmoothTabIndex));
        }
    }
}
