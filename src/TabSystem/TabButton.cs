/*
 * Base class for a tab's clickable button: once initialized, a click calls OpenTab on the assigned
 * TabView with this button's index. TabData calls InitIfNot, SetTabView and SetTabIndex on it.
 * Each setter saves the previous view or index into OldTabView and OldTabIndex before firing a
 * virtual hook, so subclasses can compare old and new values.
 */
using UnityEngine;
using UnityEngine.UI;

namespace VelvaLin.TabSystem
{
    public abstract class TabButton : MonoBehaviour
    {
        [SerializeField]
        private Button button;

        public TabView TabView { get; private set; }
        public int TabIndex { get; private set; }

        public Button Button => button;

        private bool isInitialized;

        /// <summary>
        /// Editor reset takes the Button on this same GameObject; the field stays null if none is
        /// attached.
        /// </summary>
        protected virtual void Reset()
        {
            button = GetComponent<Button>();
        }

        /// <summary>
        /// The listener is added only inside the one-time branch, so repeated calls never subscribe
        /// twice. A missing button disables the component but leaves it uninitialized, so a later
        /// call retries.
        /// </summary>
        internal void InitIfNot()
        {
            if (!isInitialized)
            {
                if (button == null)
                {
                    Debug.LogError("Please assign button");
                    enabled = false;
                    return;
                }
                button.onClick.AddListener(InternalButton_OnClick);
                ExecuteInit();
                isInitialized = true;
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

        /// <summary>
        /// Needs SetTabView to have run first, because TabView is null until then.
        /// </summary>
        private void InternalButton_OnClick()
        {
            TabView.OpenTab(TabIndex);
        }
        protected TabView OldTabView { get; private set; }
        protected int OldTabIndex { get; private set; }

        public abstract void OnTabViewTransition();
    }
}
