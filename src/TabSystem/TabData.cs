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

        private TabButton tabButton;
        private bool cachedButton;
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
    }
}
