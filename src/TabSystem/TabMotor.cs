/*
 * Base class for components that respond to a TabView's smooth, fractional tab index instead of
 * setting it. SetSmoothTabIndex and NotifyForClosedIndex only pass their float values through to
 * virtual hooks. Add, remove and transition callbacks are public overrides. As with the other tab
 * parts, initialization runs once and SetTabView records the previous view.
 */
using UnityEngine;

namespace VelvaLin.TabSystem
{
    public abstract class TabMotor : MonoBehaviour
    {
        protected TabView OldTabView { get; private set; }
        public TabView TabView { get; private set; }
        private bool isInitialized;

        internal void InitIfNot()
        {
            if (!isInitialized)
            {
                isInitialized = true;
                ExecuteInit();
            }
        }

        protected virtual void ExecuteInit() { }

        internal void SetTabView(TabView tabView)
        {
            OldTabView = TabView;
            TabView = tabView;
            OnTabViewChanged();
        }

        protected virtual void OnTabViewChanged() { }

        /// <summary>
        /// This method only forwards its arguments. What the smooth value and the notify flag mean
        /// is left to the subclass hook.
        /// </summary>
        internal void SetSmoothTabIndex(float smoothTabIndex, bool notifyAllUpdateAccordingTabView)
        {
            OnSmoothTabIndexChanged(smoothTabIndex, notifyAllUpdateAccordingTabView);
        }

        protected virtual void OnSmoothTabIndexChanged(float smoothTabIndex, bool notifyAllUpdateAccordingTabView) { }

        internal void NotifyForClosedIndex(float closedSmoothTabIndex, float smoothTabIndex)
        {
            OnClosedIndex(closedSmoothTabIndex, smoothTabIndex);
        }

        protected virtual void OnClosedIndex(float closedSmoothTabIndex, float smoothTabIndex) { }

        public virtual void OnTabViewAddTab(TabData tabData, int index) { }
        public virtual void OnTabViewRemoveTab(TabData tabData, int index) { }
        public abstract void OnTabViewTransition();
    }
}
