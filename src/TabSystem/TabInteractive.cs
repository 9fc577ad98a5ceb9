/*
 * Base class for components that drive a TabView's selection. Subclasses call the protected
 * helpers to set the current tab index or a fractional smooth index, or to announce a transition,
 * and each helper forwards to the assigned TabView. SetTabView keeps the previous view in
 * OldTabView, and NotifyForClosedIndex passes closed-index notices to a virtual hook.
 */
using UnityEngine;

namespace VelvaLin.TabSystem
{
    public abstract class TabInteractive : MonoBehaviour
    {
        public TabView OldTabView { get; private set; }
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

        internal void NotifyForClosedIndex(int closedTabIndex, int tabIndex)
        {
            OnClosedIndex(closedTabIndex, tabIndex);
        }

        protected virtual void OnClosedIndex(int closedTabIndex, int tabIndex) { }
        
        /// <summary>
        /// TabView is null until SetTabView runs, so all three helpers require it to have been
        /// called.
        /// </summary>
        protected void SetCurrentTabIndex(int tabIndex, bool notifyAllUpdateAccordingTabView)
        {
            TabView.SetCurrentTabIndex(tabIndex, notifyAllUpdateAccordingTabView);
        }

        protected void SetCurrentSmoothTabIndex(float smoothTabIndex, bool notifyAllUpdateAccordingTabView)
        {
            TabView.SetCurrentSmoothTabIndex(smoothTabIndex, notifyAllUpdateAccordingTabView);
        }

        protected void NotifyTabViewTransition()
        {
            TabView.NotifyTabViewTransition();
        }
    }
}
