/*
 * Base class for a tab's content panel, holding the GameObject that TabData activates and
 * deactivates. It also records the view and index the panel belongs to. Initialization runs once,
 * and SetTabView and SetTabIndex save the prior values into OldTabView and OldTabIndex before
 * calling the matching virtual hook.
 */
using UnityEngine;

namespace VelvaLin.TabSystem
{
    public abstract class TabContent : MonoBehaviour
    {
        [SerializeField]
        private GameObject content;

        public TabView TabView { get; private set; }
        public int TabIndex { get; private set; }

        public GameObject Content => content;
        public Transform ContentTransform => content.transform;
        /// <summary>
        /// Null when the content object has a plain Transform rather than a RectTransform.
        /// </summary>
        public RectTransform ContentRectTransform => ContentTransform as RectTransform;

        private bool isInitialized;

        /// <summary>
        /// The content defaults to this component's own GameObject.
        /// </summary>
        private void Reset()
        {
            content = gameObject;
        }

        internal void InitIfNot()
        {
            if (!isInitialized)
            {
                // The flag is set before ExecuteInit, so a call that re-enters from inside the
                // hook does not run it a second time.
                isInitialized = true;
                ExecuteInit();
            }
        }

        protected virtual void ExecuteInit() { }

        internal void SetTabView(TabView tabView, int tabIndex)
        {
            OldTabView = TabView;
            OldTabIndex = TabIndex;
            TabView = tabView;
            TabIndex = tabIndex;
            OnTabViewChanged();
        }

        protected virtual void OnTabViewChanged() { }

        internal void SetTabIndex(int tabIndex)
        {
            OldTabIndex = TabIndex;
            TabIndex = tabIndex;
            OnTabIndexChanged();
        }

        protected virtual void OnTabIndexChanged() { }
        protected TabView OldTabView { get; private set; }
        protected int OldTabIndex { get; private set; }

        public abstract void OnTabViewTransition();
    }
}
