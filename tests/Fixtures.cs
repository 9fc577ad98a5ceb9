using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// The engine stand-in's objects, frames and time are shared by every test.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace VelvaLin.TabSystem.Tests
{
    internal class TestButton : TabButton
    {
        public int Transitions;

        public override void OnTabViewTransition() => ++Transitions;
    }

    internal class TestContent : TabContent
    {
        public int Transitions;

        public override void OnTabViewTransition() => ++Transitions;
    }

    internal class TestMotor : TabMotor
    {
        public int Transitions;
        public float SmoothTabIndex;
        public bool Initialized;
        /// <summary>
        /// Entries read "add id at index" or "remove id at index", in the order heard, so tests
        /// compare them as strings.
        /// </summary>
        public readonly List<string> Heard = new List<string>();

        protected override void ExecuteInit() => Initialized = true;

        /// <summary>
        /// Keeps only the last smooth index the view pushed.
        /// </summary>
        protected override void OnSmoothTabIndexChanged(float smoothTabIndex, bool notifyAllUpdateAccordingTabView) => SmoothTabIndex = smoothTabIndex;

        public override void OnTabViewAddTab(TabData tabData, int index) => Heard.Add($"add {tabData.Id} at {index}");

        public override void OnTabViewRemoveTab(TabData tabData, int index) => Heard.Add($"remove {tabData.Id} at {index}");

        public override void OnTabViewTransition() => ++Transitions;
    }

    internal class TestInteractive : TabInteractive
    {
        public readonly List<(int, int)> Closed = new List<(int, int)>();

        protected override void OnClosedIndex(int closedTabIndex, int tabIndex) => Closed.Add((closedTabIndex, tabIndex));

        public void MoveTo(int tabIndex) => SetCurrentTabIndex(tabIndex, true);

        /// <summary>
        /// Sets the smooth index and then announces a transition, as one drag step would; MoveTo
        /// only sets the whole index.
        /// </summary>
        public void Drag(float smoothTabIndex)
        {
            SetCurrentSmoothTabIndex(smoothTabIndex, true);
            NotifyTabViewTransition();
        }
    }

    // A tab view built as a game builds one: inactive, its tabs added (contents hidden), then activated.
    internal sealed class Tabs
    {
        public readonly TabView View;
        public readonly List<GameObject> Buttons = new List<GameObject>();
        public readonly List<GameObject> Contents = new List<GameObject>();

        public Tabs(params string[] ids)
        {
            // Time.timeScale is static and a test may lower it, so each new view resets it to 1.
            Time.timeScale = 1f;
            var viewObject = new GameObject("view");
            viewObject.SetActive(false);
            View = viewObject.AddComponent<TabView>();
            foreach (var id in ids)
                Add(id);
        }

        public int[] Shown => Enumerable.Range(0, Contents.Count).Where(i => Contents[i].activeSelf).ToArray();

        // Activates the view and runs the frame in which Unity calls Start.
        public Tabs Activate()
        {
            View.gameObject.SetActive(true);
            // A zero delta lets Start run without moving any tween already running.
            EngineLoop.RunFrame(0f);
            return this;
        }

        public void Add(string id, TabView childTabView = null)
        {
            var button = new GameObject(id);
            button.AddComponent<Button>();
            // TestButton sits beside the Button whose onClick Click invokes.
            button.AddComponent<TestButton>();
            var content = new GameObject(id);
            content.AddComponent<TestContent>();
            // Each content starts hidden, so Shown reflects only what the view itself opens.
            content.SetActive(false);
            Buttons.Add(button);
            Contents.Add(content);
            View.AddTab(id, button, content, childTabView);
        }

        public void Click(int tabIndex) => Buttons[tabIndex].GetComponent<Button>().onClick.Invoke();

        public TestMotor AddMotor()
        {
            var motor = View.gameObject.AddComponent<TestMotor>();
            View.AddTabMotor(motor);
            return motor;
        }

        public TestInteractive SetInteractive()
        {
            var interactive = View.gameObject.AddComponent<TestInteractive>();
            View.SetTabInteractive(interactive);
            return interactive;
        }
    }
}
