/*
 * Keeps a list of tabs (button, content, optional child view) in step with an integer current
 * index and a float smooth index, and pushes both to one interaction module and any number of
 * motor modules. Opening a tab either jumps at once, switching content and notifying modules, or
 * sets the integer index and starts a TabViewHelper coroutine that moves the smooth index over a
 * duration taken from distance and speed. Each settings or structural change runs
 * SetTabViewForAllModule, which first initializes tabs and modules once through InitIfNot and then
 * hands each module this view, and each tab its index and time-scale flag. OnEnable wires the
 * modules and may run the configured first action, and id paths walk into nested views through
 * each tab's ChildTabView.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace VelvaLin.TabSystem
{
    public class TabView : MonoBehaviour
    {
        /// <summary>
        /// Guards InitIfNot so tabs and modules are initialized once; Awake clears it, and
        /// InitIfNot and OnEnable set it.
        /// </summary>
        private bool IsInitialized { get; set; }

        public int CurrentTabIndex { get; protected set; }

        /// <summary>
        /// Updated to the new index by InternalOpenTabImmediate after content has switched, and
        /// clamped by RemoveTab; CheckAndExecuteFirstAction compares it with CurrentTabIndex.
        /// </summary>
        public int PreTabIndex { get; protected set; }

        /// <summary>
        /// Moved by the tween and passed to every motor; fractional values, such as 1.5, lie
        /// between two tabs while a transition runs.
        /// </summary>
        public float CurrentSmoothTabIndex { get; protected set; }

        public float PreSmoothTabIndex { get; set; }

        public int TabCount
        {
            get
            {
                if (listTabData != null)
                    return listTabData.Count;
                return 0;
            }
        }

        /// <summary>
        /// Set from the blockInteractive argument when a tween or snap starts; the Force methods
        /// clear it before opening.
        /// </summary>
        public bool IsBlockInteractive { get; protected internal set; }

        public TabInteractive TabInteractive
        {
            get
            {
                return tabInteractive;
            }
            set
            {
                tabInteractive = value;
                // Hands the new module this view straight away but does not initialize it;
                // SetTabInteractive adds that step.
                SetTabViewForTabInteractive(TabInteractive);
            }
        }

        public bool IgnoreTimeScale
        {
            get
            {
                return ignoreTimeScale;
            }
            set
            {
                ignoreTimeScale = value;
                // Refreshing all modules passes the new flag to every TabData through SetTabView.
                SetTabViewForAllModule();
            }
        }

        /// <summary>
        /// Write-only: Slide resets the speed to the default, Smooth raises the duration to at
        /// least the default, and any other value returns before modules are refreshed.
        /// </summary>
        public TabViewTransitionType TransitionType
        {
            set
            {
                switch (value)
                {
                    case TabViewTransitionType.Slide:
                        transitionSpeed = TabConstants.DEFAULT_VALUE_SPEED;
                        break;
                    case TabViewTransitionType.Smooth:
                        if (transitionDuration < TabConstants.DEFAULT_VALUE_DURATION)
                            transitionDuration = TabConstants.DEFAULT_VALUE_DURATION;
                        break;
                    default:
                        return;
                }
                SetTabViewForAllModule();
            }
        }

        public float TransitionDuration
        {
            get
            {
                return transitionDuration;
            }
            set
            {
                // Values below the default are raised to it, so a setter can never store a smaller
                // duration.
                transitionDuration = Mathf.Max(value, TabConstants.DEFAULT_VALUE_DURATION);
                SetTabViewForAllModule();
            }
        }

        public float TransitionSpeed
        {
            get
            {
                return transitionSpeed;
            }
            set
            {
                transitionSpeed = Mathf.Max(value, TabConstants.DEFAULT_VALUE_SPEED);
                SetTabViewForAllModule();
            }
        }

        public float SnapSpeed
        {
            get
            {
                return snapSpeed;
            }
            set
            {
                snapSpeed = Mathf.Max(value, TabConstants.DEFAULT_VALUE_SPEED);
                SetTabViewForAllModule();
            }
        }

        public event Action onTransition;

        public event Action<TabData, int> onAddTab;

        public event Action<TabData, int> onRemoveTab;

        protected virtual void Awake()
        {
            var firstTabIndex = 0;
            // Starts on the first non-null tab; for [null, null, A] the start index is 2, and if
            // every entry is null it equals Count.
            while (firstTabIndex < listTabData.Count && listTabData[firstTabIndex] == null)
                ++firstTabIndex;
            CurrentTabIndex = firstTabIndex;
            PreTabIndex = firstTabIndex;
            CurrentSmoothTabIndex = firstTabIndex;
            PreSmoothTabIndex = firstTabIndex;
            IsInitialized = false;
        }

        protected virtual void OnEnable()
        {
            // Registers this view with the interaction module and each non-null motor before
            // initialization, so those modules already know the view when InitIfNot runs.
            if (!isFirstEnable)
            {
                if (TabInteractive != null)
                    TabInteractive.SetTabView(this);
                if (listTabMotor != null)
                {
                    var i = 0;
                    var count = listTabMotor.Count;
                    while (i < count)
                    {
                        if (listTabMotor[i] != null)
                            listTabMotor[i].SetTabView(this);
                        ++i;
                    }
                }
                // SetTabViewForAllModule calls InitIfNot first, so all tabs and modules are
                // initialized here.
                SetTabViewForAllModule();
                IsInitialized = true;
                // Runs after every module knows this view, so the first action can notify them.
                CheckAndExecuteFirstAction();
            }
            isFirstEnable = false;
        }

        protected void OnDisable()
        {
            // Stops any running tween and clears its handle, so a later start does not stop a
            // coroutine that is already gone.
            StopCurrentTweenSmoothTabIndex();
        }

        protected virtual void Start()
        {
            StopCurrentTweenSmoothTabIndex();
        }

        private void InitIfNot()
        {
            // Initializes tabs in index order, then the interaction module, then each motor; the
            // helpers skip null entries.
            if (!IsInitialized && listTabData != null)
            {
                var i = 0;
                var count = listTabData.Count;
                while (i < count)
                {
                    InitTabData(listTabData[i], i);
                    ++i;
                }
                InitTabInteractive(TabInteractive);
                if (listTabMotor != null)
                {
                    var j = 0;
                    var tabMotorCount = listTabMotor.Count;
                    while (j < tabMotorCount)
                    {
                        InitTabMotor(listTabMotor[j]);
                        ++j;
                    }
                }
                // Must be set before SetTabViewForAllModule, which calls InitIfNot again; with the
                // flag still false the two would call each other without end.
                IsInitialized = true;
                SetTabViewForAllModule();
            }
        }

        private void InitTabData(TabData tabData, int tabIndex)
        {
            // Only tabs whose Initialize returns true get the view here; the refresh that follows
            // gives it to every non-null tab anyway.
            if (tabData != null && tabData.Initialize())
                SetTabViewForTabData(tabData, tabIndex);
        }

        private void InitTabInteractive(TabInteractive tabInteractive)
        {
            if (tabInteractive != null)
            {
                tabInteractive.InitIfNot();
                SetTabViewForTabInteractive(tabInteractive);
            }
        }

        private void InitTabMotor(TabMotor tabMotor)
        {
            if (tabMotor != null)
            {
                tabMotor.InitIfNot();
                SetTabViewForTabMotor(tabMotor);
            }
        }

        /// <summary>
        /// Called by every setter and by RemoveTab, so each module sees the current settings and
        /// each tab its current position in the list.
        /// </summary>
        private void SetTabViewForAllModule()
        {
            InitIfNot();
            if (listTabData != null)
            {
                var i = 0;
                var count = listTabData.Count;
                while (i < count)
                {
                    SetTabViewForTabData(listTabData[i], i);
                    ++i;
                }
            }
            SetTabViewForTabInteractive(TabInteractive);
            if (listTabMotor != null)
            {
                var j = 0;
                var tabMotorCount = listTabMotor.Count;
                while (j < tabMotorCount)
                {
                    SetTabViewForTabMotor(listTabMotor[j]);
                    ++j;
                }
            }
        }

        private void SetTabViewForTabData(TabData tabData, int tabIndex)
        {
            if (tabData != null)
            {
                tabData.SetTabView(this, ignoreTimeScale);
                tabData.SetTabIndex(tabIndex);
            }
        }

        private void SetTabViewForTabInteractive(TabInteractive tabInteractive)
        {
            if (tabInteractive != null)
                tabInteractive.SetTabView(this);
        }

        private void SetTabViewForTabMotor(TabMotor tabMotor)
        {
            if (tabMotor != null)
                tabMotor.SetTabView(this);
        }

        private void CheckAndExecuteFirstAction()
        {
            // If an index moved before the first enable, such as through an earlier OpenTab, the
            // matching flag is set and the configured first action is skipped.
            if (!everChangedTabIndex)
            {
                if (PreTabIndex != CurrentTabIndex)
                    everChangedTabIndex = true;
                if (PreSmoothTabIndex != CurrentSmoothTabIndex)
                    everChangedSmoothTabIndex = true;
            }
            InitIfNot();
            if (!everChangedTabIndex && firstAction == FirstAction.OpenTab)
                InternalOpenTabImmediate(CurrentTabIndex);
            if (!everChangedSmoothTabIndex && firstAction == FirstAction.SmoothToTab)
                InternalOpenTab(CurrentTabIndex, false, -1f);
            if (!everChangedSmoothTabIndex && firstAction == FirstAction.SnapToTab)
                InternalSnap(false);
        }

        /// <summary>
        /// Clamps the index, then sets both current indices without notification, so this method
        /// does the content switching and notifying itself.
        /// </summary>
        private void InternalOpenTabImmediate(int tabIndex)
        {
            var clampedTabIndex = Mathf.Clamp(tabIndex, 0, TabCount - 1);
            SetCurrentTabIndex(clampedTabIndex, false);
            SetCurrentSmoothTabIndex(clampedTabIndex, false);
            // The previous indices are saved before being overwritten, because the old content
            // must be hidden and the modules told which index was left.
            var preTabIndex = PreTabIndex;
            var preSmoothTabIndex = PreSmoothTabIndex;
            PreTabIndex = clampedTabIndex;
            PreSmoothTabIndex = clampedTabIndex;
            var preTabData = listTabData[preTabIndex];
            if (preTabData != null)
                preTabData.SetActiveContentFalse();
            var tabData = listTabData[clampedTabIndex];
            if (tabData != null)
            {
                // Hiding before showing means that when the old and new index are the same, the
                // content still ends up active.
                tabData.SetActiveContentFalse();
                tabData.SetActiveContentTrue();
            }
            if (TabInteractive != null)
                TabInteractive.NotifyForClosedIndex(preTabIndex, clampedTabIndex);
            if (listTabMotor != null)
            {
                var i = 0;
                var count = listTabMotor.Count;
                while (i < count)
                {
                    if (listTabMotor[i] != null)
                        listTabMotor[i].NotifyForClosedIndex(preSmoothTabIndex, clampedTabIndex);
                    ++i;
                }
            }
            NotifyTabViewTransition();
        }

        /// <summary>
        /// Only CurrentTabIndex changes at once, without switching content; a negative duration
        /// means the duration comes from CalculateTransitionDuration.
        /// </summary>
        private void InternalOpenTab(int tabIndex, bool blockInteractive, float duration)
        {
            var clampedTabIndex = Mathf.Clamp(tabIndex, 0, TabCount - 1);
            SetCurrentTabIndex(clampedTabIndex, false);
            if (duration < 0f)
                duration = CalculateTransitionDuration(clampedTabIndex);
            DoSmoothTabIndex(clampedTabIndex, blockInteractive, duration);
        }

        public void OpenTabImmediate(int tabIndex)
        {
            InitIfNot();
            InternalOpenTabImmediate(tabIndex);
        }

        public void OpenTab(int tabIndex)
        {
            InitIfNot();
            InternalOpenTab(tabIndex, true, -1f);
        }

        /// <summary>
        /// Clears the block flag and passes false, so the new tween leaves interaction open.
        /// </summary>
        public void OpenTabForce(int tabIndex)
        {
            IsBlockInteractive = false;
            InternalOpenTab(tabIndex, IsBlockInteractive, -1f);
        }

        public void OpenTab(int tabIndex, float duration)
        {
            InitIfNot();
            InternalOpenTab(tabIndex, true, duration);
        }

        public void OpenTabForce(int tabIndex, float duration)
        {
            IsBlockInteractive = false;
            InternalOpenTab(tabIndex, IsBlockInteractive, duration);
        }

        private string[] GetListIdFromTabPath(string tabPath)
        {
            // A null or empty path gives null, and InternalOpenTabByPath then opens nothing.
            if (string.IsNullOrEmpty(tabPath))
                return null;
            return tabPath.Split(TabConstants.TAB_PATH_SEPARATORS);
        }

        private TabData InternalOpenTabById(string tabId, bool immediate, bool blockInteractive)
        {
            // Matches ids by ordinal comparison and skips null entries; with duplicate ids the
            // first one in the list wins.
            var tabData = listTabData.Find(d => d != null && string.CompareOrdinal(tabId, d.Id) == 0);
            if (tabData != null)
            {
                var tabIndex = listTabData.IndexOf(tabData);
                if (immediate)
                    InternalOpenTabImmediate(tabIndex);
                else
                    InternalOpenTab(tabIndex, blockInteractive, -1f);
            }
            return tabData;
        }

        private void InternalOpenTabByPath(string tabPath, bool immediate, bool blockInteractive)
        {
            var listId = GetListIdFromTabPath(tabPath);
            var tabView = this;
            var i = 0;
            // Each segment opens a tab in the current view, then moves into that tab's
            // ChildTabView; for a two-segment path, a missing first id or a null child ends the
            // walk after one step.
            while (listId != null && tabView != null && i < listId.Length)
            {
                var tabData = tabView.InternalOpenTabById(listId[i], immediate, blockInteractive);
                tabView = tabData != null ? tabData.ChildTabView : null;
                ++i;
            }
        }

        public void OpenTabImmediate(string tabPath)
        {
            InitIfNot();
            InternalOpenTabByPath(tabPath, true, false);
        }

        public void OpenTab(string tabPath)
        {
            InitIfNot();
            InternalOpenTabByPath(tabPath, false, true);
        }

        public void OpenTabForce(string tabPath)
        {
            IsBlockInteractive = false;
            InternalOpenTabByPath(tabPath, false, IsBlockInteractive);
        }

        /// <summary>
        /// Duration is distance over speed: going from smooth index 0 to 3 at speed 6 gives 0.5.
        /// With a speed of zero or less, the fixed transitionDuration is used instead.
        /// </summary>
        private float CalculateTransitionDuration(float endSmoothTabIndex)
        {
            var distance = Mathf.Abs(endSmoothTabIndex - CurrentSmoothTabIndex);
            if (transitionSpeed > 0f)
                return distance / transitionSpeed;
            return transitionDuration;
        }

        private void DoSmoothTabIndex(float endSmoothTabIndex, bool blockInteractive, float duration)
        {
            StopCurrentTweenSmoothTabIndex();
            // A zero duration, such as when the target equals the current smooth index at a
            // positive speed, opens the rounded target at once instead of starting a tween.
            if (duration <= 0f)
            {
                InternalOpenTabImmediate((int)Mathf.Round(endSmoothTabIndex));
                return;
            }
            InitIfNot();
            IsBlockInteractive = blockInteractive;
            // The handle is kept so the next open, snap or disable can stop this coroutine;
            // starting always stops the previous one first, so at most one runs.
            tweenSmoothTabIndex = StartCoroutine(TabViewHelper.TweenSmoothTabIndex(this, duration, endSmoothTabIndex));
        }

        internal void StopCurrentTweenSmoothTabIndex()
        {
            if (tweenSmoothTabIndex != null)
                StopCoroutine(tweenSmoothTabIndex);
            tweenSmoothTabIndex = null;
        }

        internal void InternalSnap(bool blockInteractive)
        {
            StopCurrentTweenSmoothTabIndex();
            // With a snap speed of exactly zero, the view jumps to CurrentTabIndex instead of
            // tweening.
            if (snapSpeed == 0f)
            {
                InternalOpenTabImmediate(CurrentTabIndex);
                return;
            }
            IsBlockInteractive = blockInteractive;
            // Uses the helper overload that takes only the view and the current smooth index, with
            // no duration.
            tweenSmoothTabIndex = StartCoroutine(TabViewHelper.TweenSmoothTabIndex(this, CurrentSmoothTabIndex));
        }

        public void SnapTab()
        {
            InternalSnap(false);
        }

        public void SnapTabForce()
        {
            IsBlockInteractive = false;
            InternalSnap(IsBlockInteractive);
        }

        internal bool SetCurrentTabIndex(int tabIndex, bool notifyAllUpdateAccordingTabView)
        {
            // Returns false and does nothing when the index is unchanged. With the flag true, old
            // content is hidden, new content shown and the interaction module notified; with it
            // false, only the index and the tab's stored index change.
            if (CurrentTabIndex == tabIndex)
                return false;
            var preTabIndex = CurrentTabIndex;
            CurrentTabIndex = tabIndex;
            if (notifyAllUpdateAccordingTabView)
            {
                var preTabData = listTabData[preTabIndex];
                if (preTabData != null)
                    preTabData.SetActiveContentFalse();
            }
            var tabData = listTabData[CurrentTabIndex];
            if (tabData != null)
            {
                tabData.SetTabIndex(CurrentTabIndex);
                if (notifyAllUpdateAccordingTabView)
                    tabData.SetActiveContentTrue();
            }
            if (TabInteractive != null && notifyAllUpdateAccordingTabView)
                TabInteractive.NotifyForClosedIndex(preTabIndex, CurrentTabIndex);
            return true;
        }

        internal bool SetCurrentSmoothTabIndex(float smoothTabIndex, bool notifyAllUpdateAccordingTabView)
        {
            // Exact float comparison: any change, however small, goes to every motor, and when the
            // flag is true each motor is also told the previous smooth index.
            if (CurrentSmoothTabIndex == smoothTabIndex)
                return false;
            var preSmoothTabIndex = CurrentSmoothTabIndex;
            CurrentSmoothTabIndex = smoothTabIndex;
            if (listTabMotor != null)
            {
                var i = 0;
                var count = listTabMotor.Count;
                while (i < count)
                {
                    if (listTabMotor[i] != null)
                    {
                        listTabMotor[i].SetSmoothTabIndex(CurrentSmoothTabIndex, notifyAllUpdateAccordingTabView);
                        if (notifyAllUpdateAccordingTabView)
                            listTabMotor[i].NotifyForClosedIndex(preSmoothTabIndex, CurrentSmoothTabIndex);
                    }
                    ++i;
                }
            }
            return true;
        }

        internal void NotifyTabViewTransition()
        {
            // The event fires first, then each tab's button and content in index order, then every
            // non-null motor.
            if (onTransition != null)
                onTransition();
            var i = 0;
            var count = TabCount;
            while (i < count)
            {
                var tabData = listTabData[i];
                if (tabData != null && tabData.TabButton != null)
                    tabData.TabButton.OnTabViewTransition();
                if (tabData != null && tabData.TabContent != null)
                    tabData.TabContent.OnTabViewTransition();
                ++i;
            }
            NotifyTabMotors(tabMotor => tabMotor.OnTabViewTransition());
        }

        private void NotifyTabMotors(Action<TabMotor> notify)
        {
            if (listTabMotor != null)
            {
                var i = 0;
                var count = listTabMotor.Count;
                while (i < count)
                {
                    if (listTabMotor[i] != null)
                        notify(listTabMotor[i]);
                    ++i;
                }
            }
        }

        /// <summary>
        /// The new tab is appended, so its index is the old TabCount; it is initialized and linked
        /// here directly, without refreshing the other modules, and then announced through onAddTab
        /// and the motors.
        /// </summary>
        public void AddTab(string id, GameObject button, GameObject content, TabView childTab)
        {
            InitIfNot();
            var tabData = new TabData(id, button, content, childTab);
            listTabData.Add(tabData);
            tabData.Initialize();
            tabData.SetTabView(this, ignoreTimeScale);
            var tabIndex = listTabData.IndexOf(tabData);
            tabData.SetTabIndex(tabIndex);
            NotifyAddTab(tabData, tabIndex);
        }

        public void AddTab(string id, GameObject button, GameObject content)
        {
            AddTab(id, button, content, null);
        }

        public void AddTab(string id, GameObject content)
        {
            AddTab(id, null, content, null);
        }

        internal void NotifyAddTab(TabData tabData, int tabIndex)
        {
            if (onAddTab != null)
                onAddTab(tabData, tabIndex);
            NotifyTabMotors(tabMotor => tabMotor.OnTabViewAddTab(tabData, tabIndex));
        }

        public void RemoveTab(int tabIndex)
        {
            InitIfNot();
            // The index is clamped, so out-of-range values remove the first or last tab.
            tabIndex = Mathf.Clamp(tabIndex, 0, TabCount - 1);
            var tabData = listTabData[tabIndex];
            listTabData.RemoveAt(tabIndex);
            var lastTabIndex = Mathf.Max(TabCount - 1, 0);
            // Keeps both indices in range: removing from 3 tabs while CurrentTabIndex is 2 leaves
            // it at 1.
            CurrentTabIndex = Mathf.Min(CurrentTabIndex, lastTabIndex);
            PreTabIndex = Mathf.Min(PreTabIndex, lastTabIndex);
            // Re-sends indices to every tab, so tabs after the removed one move down; removing
            // index 1 of 4 gives the old tab 2 index 1.
            SetTabViewForAllModule();
            NotifyRemoveTab(tabData, tabIndex);
        }

        public void RemoveAllTab()
        {
            InitIfNot();
            var i = TabCount - 1;
            while (i >= 0)
            {
                // TabCount shrinks in step with i, so this index is always 0: with 3 tabs, i=2
                // gives 3-1-2=0, then 2-1-1=0, then 1-1-0=0.
                var tabIndex = TabCount - 1 - i;
                RemoveTab(tabIndex);
                --i;
            }
        }

        internal void NotifyRemoveTab(TabData tabData, int tabIndex)
        {
            if (onRemoveTab != null)
                onRemoveTab(tabData, tabIndex);
            NotifyTabMotors(tabMotor => tabMotor.OnTabViewRemoveTab(tabData, tabIndex));
        }

        public void AddTabMotor(TabMotor tabMotor)
        {
            InitIfNot();
            listTabMotor.Add(tabMotor);
            // The new motor is initialized and given this view at once.
            InitTabMotor(tabMotor);
        }

        public void RemoveTabMotor(int index)
        {
            InitIfNot();
            // Indices outside the list are ignored.
            if (index >= 0 && index < listTabMotor.Count)
                listTabMotor.RemoveAt(index);
        }

        public void RemoveTabMotor(TabMotor tabMotor)
        {
            InitIfNot();
            listTabMotor.Remove(tabMotor);
        }

        public void SetTabInteractive(TabInteractive tabInteractive)
        {
            // The property setter hands over the view first; the module's own InitIfNot runs after
            // that, and then this view's.
            TabInteractive = tabInteractive;
            if (tabInteractive != null)
                tabInteractive.InitIfNot();
            InitIfNot();
        }

        [SerializeField]
        private List<TabData> listTabData;

        [SerializeField]
        private List<TabMotor> listTabMotor;

        [SerializeField]
        private TabInteractive tabInteractive;

        [SerializeField]
        [Header("Module Settings")]
        protected bool ignoreTimeScale = true;

        [SerializeField]
        [Min(0f)]
        protected float transitionDuration;

        [SerializeField]
        protected float transitionSpeed;

        [SerializeField]
        private float snapSpeed;

        [SerializeField]
        [Header("First actions")]
        protected FirstAction firstAction;

        /// <summary>
        /// Set by CheckAndExecuteFirstAction when an index moved before the first enable, so the
        /// configured first action is skipped.
        /// </summary>
        private bool everChangedTabIndex;

        private bool everChangedSmoothTabIndex;

        private bool isFirstEnable;

        /// <summary>
        /// Handle of the one running smooth-index tween, or null when none runs.
        /// </summary>
        private Coroutine tweenSmoothTabIndex;
    }
}
