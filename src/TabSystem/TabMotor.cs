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

        public virtual void OnTabViewAddTab(TabData tabData, int index) { }
        public virtual void OnTabViewRemoveTab(TabData tabData, int index) { }
        public abstract void OnTabViewTransition();
    }
}
