/*
 * Serializable record for one tab, linking an id to a button object, a content object and an
 * optional nested TabView. It finds the TabButton and TabContent components under those objects on
 * first use. It forwards initialization, view and index assignments to whichever of them exist,
 * and switches the content object on or off.
 */
using System;
using UnityEngine;

namespace VelvaLin.TabSystem
{
    [Serializable]
    public class TabData
    {
        [SerializeField]
        private string id;
        [SerializeField]
        private GameObject button;
        [SerializeField]
        private GameObject content;
        [SerializeField]
        private TabView childTabView;

        public string Id => id;

        /// <summary>
        /// Not serialized, so it is 0 until SetTabIndex runs. SetTabView hands this stored value to
        /// the components, so SetTabIndex must come first for them to receive the correct index.
        /// </summary>
        private int tabIndex;

        public TabData(string id, GameObject button, GameObject content, TabView childTabView)
        {
            this.id = id;
            this.button = button;
            this.content = content;
            this.childTabView = childTabView;
        }

        private TabButton tabButton;
        private bool cachedButton;
        /// <summary>
        /// The button object and its children are searched once, and a null result is cached too,
        /// so a TabButton added later is not found. While the button object itself is null, nothing
        /// is cached and null is returned.
        /// </summary>
        public TabButton TabButton
        {
            get
            {
                if (button != null && !cachedButton)
                {
                    tabButton = button.GetComponentInChildren<TabButton>();
                    cachedButton = true;
                }
                return tabButton;
            }
        }

        private TabContent tabContent;
        private bool cachedContent;
        public TabContent TabContent
        {
            get
            {
                if (content != null && !cachedContent)
                {
                    tabContent = content.GetComponentInChildren<TabContent>();
                    cachedContent = true;
                }
                return tabContent;
            }
        }

        public TabView ChildTabView => childTabView;

        /// <summary>
        /// Returns false when neither a TabButton nor a TabContent is found under the tab's
        /// objects.
        /// </summary>
        internal bool Initialize()
        {
            if (TabButton != null)
                TabButton.InitIfNot();
            if (TabContent != null)
                TabContent.InitIfNot();
            return TabButton != null || TabContent != null;
        }

        /// <summary>
        /// The nested view receives only the time-scale setting here; it is given no parent and no
        /// index.
        /// </summary>
        internal void SetTabView(TabView tabView, bool ignoreTimeScale)
        {
            if (TabButton != null)
                TabButton.SetTabView(tabView, tabIndex);
            if (TabContent != null)
                TabContent.SetTabView(tabView, tabIndex);
            if (ChildTabView != null)
                ChildTabView.IgnoreTimeScale = ignoreTimeScale;
        }

        internal void SetTabIndex(int tabIndex)
        {
            this.tabIndex = tabIndex;
            if (TabButton != null)
                TabButton.SetTabIndex(tabIndex);
            if (TabContent != null)
                TabContent.SetTabIndex(tabIndex);
        }

        /// <summary>
        /// A null content object is skipped, both here and when deactivating.
        /// </summary>
        internal void SetActiveContentTrue()
        {
            if (content != null)
                content.SetActive(true);
        }

        internal void SetActiveContentFalse()
        {
            if (content != null)
                content.SetActive(false);
        }
    }
}
