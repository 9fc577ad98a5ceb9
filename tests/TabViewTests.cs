using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace VelvaLin.TabSystem.Tests
{
    public class TabViewTests
    {
        [Fact]
        public void Activation_PerformsFirstAction_OpeningTheCurrentTab()
        {
            var tabs = new Tabs("a", "b", "c").Activate();

            Assert.Equal(new[] { 0 }, tabs.Shown);
        }

        [Fact]
        public void OpenTabImmediate_SwitchesContentAndIndexesAtOnce()
        {
            var tabs = new Tabs("a", "b", "c").Activate();

            tabs.View.OpenTabImmediate(2);

            Assert.Equal(2, tabs.View.CurrentTabIndex);
            Assert.Equal(2f, tabs.View.CurrentSmoothTabIndex);
            Assert.Equal(new[] { 2 }, tabs.Shown);
        }

        [Fact]
        public void OpenTab_WithDuration_TweensAndBlocksUntilTheEnd()
        {
            var tabs = new Tabs("a", "b", "c").Activate();
            // From 0 to 2 over half a second: after a 0.25 s frame the helper lerps to 1,
            // CurrentTabIndex already reads 2, and content 0 still shows because the tab opens
            // only after the loop.
            tabs.View.TransitionDuration = 0.5f;

            tabs.View.OpenTab(2);
            EngineLoop.RunFrame(0.25f);

            Assert.Equal(2, tabs.View.CurrentTabIndex);
            Assert.Equal(1f, tabs.View.CurrentSmoothTabIndex);
            Assert.True(tabs.View.IsBlockInteractive);
            Assert.Equal(new[] { 0 }, tabs.Shown);

            // Time reaches 0.5, the loop ends, input is unblocked and tab 2 is opened.
            EngineLoop.RunFrame(0.25f);

            Assert.Equal(2f, tabs.View.CurrentSmoothTabIndex);
            Assert.False(tabs.View.IsBlockInteractive);
            Assert.Equal(new[] { 2 }, tabs.Shown);
        }

        [Theory]
        [InlineData(false, 0.125f)]
        [InlineData(true, 0.25f)]
        public void OpenTab_AtSlideSpeed_HonoursTimeScaleUnlessIgnored(bool ignoreTimeScale, float secondsTweened)
        {
            var tabs = new Tabs("a", "b", "c").Activate();
            tabs.View.TransitionType = TabViewTransitionType.Slide;
            tabs.View.IgnoreTimeScale = ignoreTimeScale;
            // Time scale 0.5 halves Time.deltaTime but not unscaledDeltaTime, so a 0.25 s frame
            // moves the tween 0.125 s unless IgnoreTimeScale is set; at the default speed of 2
            // that is 0.25 or 0.5 of an index.
            Time.timeScale = 0.5f;

            tabs.View.OpenTab(2);
            EngineLoop.RunFrame(0.25f);

            Assert.Equal(TabConstants.DEFAULT_VALUE_SPEED * secondsTweened, tabs.View.CurrentSmoothTabIndex, 4);
        }

        [Fact]
        public void OpenTabForce_TweensWithoutBlocking()
        {
            var tabs = new Tabs("a", "b", "c").Activate();
            // Same numbers as the blocking case, but IsBlockInteractive stays false while the
            // tween runs.
            tabs.View.TransitionDuration = 0.5f;

            tabs.View.OpenTabForce(2);
            EngineLoop.RunFrame(0.25f);

            Assert.Equal(1f, tabs.View.CurrentSmoothTabIndex);
            Assert.False(tabs.View.IsBlockInteractive);

            EngineLoop.RunFrame(0.25f);

            Assert.Equal(new[] { 2 }, tabs.Shown);
        }

        [Fact]
        public void SnapTab_ReturnsTheSmoothIndexToTheCurrentTabAtSnapSpeed()
        {
            var tabs = new Tabs("a", "b", "c").Activate();
            var interactive = tabs.SetInteractive();
            // Dragged to 0.5 with tab 0 current, the snap takes 0.5 / 4 = 0.125 s: one 0.0625 s
            // frame is half of it and gives 0.25, the second gives 0.
            tabs.View.SnapSpeed = 4f;
            interactive.Drag(0.5f);

            tabs.View.SnapTab();
            EngineLoop.RunFrame(0.0625f);

            Assert.Equal(0.25f, tabs.View.CurrentSmoothTabIndex);

            EngineLoop.RunFrame(0.0625f);

            Assert.Equal(0f, tabs.View.CurrentSmoothTabIndex);
            Assert.Equal(new[] { 0 }, tabs.Shown);
        }

        [Fact]
        public void ButtonClick_OpensItsTab()
        {
            var tabs = new Tabs("a", "b", "c").Activate();

            // With no frame run, the click is expected to switch the shown content at once.
            tabs.Click(2);

            Assert.Equal(2, tabs.View.CurrentTabIndex);
            Assert.Equal(new[] { 2 }, tabs.Shown);
        }

        [Fact]
        public void Interactive_DrivesTheViewAndIsToldOfTheClosedIndex()
        {
            var tabs = new Tabs("a", "b", "c").Activate();
            var interactive = tabs.SetInteractive();
            var motor = tabs.AddMotor();
            var transitions = 0;
            tabs.View.onTransition += () => ++transitions;

            // MoveTo(1) shows content 1 and reports 0 closed for 1; the drag then only moves the
            // smooth index, which reaches the motor, and its single notice is the one onTransition
            // counts.
            interactive.MoveTo(1);
            interactive.Drag(0.5f);

            Assert.Equal(new[] { 1 }, tabs.Shown);
            Assert.Equal(new[] { (0, 1) }, interactive.Closed);
            Assert.Equal(0.5f, motor.SmoothTabIndex);
            Assert.Equal(1, transitions);
        }

        [Fact]
        public void TabButtonWithoutButton_LogsAnErrorAndDisablesItself()
        {
            // The stub's Debug.LogError writes to Console.Error, so it is swapped for a writer and
            // restored in finally even if the test throws.
            var error = new StringWriter();
            var standardError = Console.Error;
            Console.SetError(error);
            var tabs = new Tabs("a");
            // This object has no Button component, which is the case under test.
            var button = new GameObject("no button");
            var tabButton = button.AddComponent<TestButton>();
            try
            {
                tabs.View.AddTab("b", button, new GameObject("content"));
                // Activation runs the components' Awake, OnEnable and Start, where the missing
                // Button is expected to be reported.
                tabs.Activate();
            }
            finally
            {
                Console.SetError(standardError);
            }

            Assert.Contains("Please assign button", error.ToString());
            Assert.False(tabButton.enabled);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void OpenTabByPath_OpensOneLevelAtATime(bool immediate)
        {
            // weapons is built and activated on its own, then nested as the child view of shop's
            // second tab.
            var weapons = new Tabs("armor", "weapons").Activate();
            var shop = new Tabs("home");
            shop.Add("shop", weapons.View);
            shop.Activate();
            shop.View.TransitionDuration = 0.5f;
            weapons.View.TransitionDuration = 0.5f;

            if (immediate)
                shop.View.OpenTabImmediate("shop/weapons");
            else
                shop.View.OpenTab("shop/weapons");
            // After one half-second frame both levels are expected to show their second tab,
            // whichever call was used.
            EngineLoop.RunFrame(0.5f);

            Assert.Equal(new[] { 1 }, shop.Shown);
            Assert.Equal(new[] { 1 }, weapons.Shown);
        }

        /// <summary>
        /// A first segment that names no tab, and an empty path, must both leave tab 0 open without
        /// throwing.
        /// </summary>
        [Theory]
        [InlineData("nowhere/weapons")]
        [InlineData("")]
        public void OpenTabByPath_StopsQuietlyWhereThePathLeadsNowhere(string tabPath)
        {
            var tabs = new Tabs("a", "b").Activate();

            tabs.View.OpenTabImmediate(tabPath);

            Assert.Equal(0, tabs.View.CurrentTabIndex);
            Assert.Equal(new[] { 0 }, tabs.Shown);
        }

        [Fact]
        public void Transition_ReachesEachButtonContentAndMotorOnce_AlsoAfterASettingsChange()
        {
            var tabs = new Tabs("a", "b").Activate();
            var motor = tabs.AddMotor();
            var button = tabs.Buttons[1].GetComponent<TestButton>();
            var content = tabs.Contents[1].GetComponent<TestContent>();
            // Counters are zeroed after activation so only the two opens below count.
            button.Transitions = content.Transitions = 0;

            tabs.View.OpenTabImmediate(1);
            // The settings change between the opens must not change the count: each of the three
            // receivers is expected to hear each open once, two in all.
            tabs.View.TransitionDuration = 0.5f;
            tabs.View.OpenTabImmediate(0);

            Assert.Equal(new[] { 2, 2, 2 }, new[] { button.Transitions, content.Transitions, motor.Transitions });
        }

        [Fact]
        public void Motor_HearsAddedAndRemovedTabs_UntilItIsRemoved()
        {
            var tabs = new Tabs("a", "b").Activate();
            var motor = tabs.AddMotor();

            tabs.Add("c");
            tabs.View.RemoveTab(0);
            // Once removed, the motor hears neither the add of d nor the open, so its log stops at
            // remove a and its transitions stay 0.
            tabs.View.RemoveTabMotor(motor);
            tabs.Add("d");
            tabs.View.OpenTabImmediate(1);

            Assert.True(motor.Initialized);
            Assert.Equal(new[] { "add c at 2", "remove a at 0" }, motor.Heard);
            Assert.Equal(0, motor.Transitions);
        }

        [Fact]
        public void TabAddedAfterActivation_OpensFromItsButton()
        {
            var tabs = new Tabs("a", "b").Activate();

            // A tab added to an already active view must still open from its button.
            tabs.Add("c");
            tabs.Click(2);

            Assert.Equal(2, tabs.View.CurrentTabIndex);
        }

        [Fact]
        public void AfterRemoveTab_EachRemainingButtonOpensItsOwnTab()
        {
            var tabs = new Tabs("a", "b", "c", "d").Activate();

            // Buttons 1 to 3 keep their positions in the fixture's lists but are expected to open
            // view indexes 0 to 2.
            tabs.View.RemoveTab(0);

            for (var i = 1; i < 4; ++i)
            {
                tabs.Click(i);
                Assert.Equal(i - 1, tabs.View.CurrentTabIndex);
            }
        }

        [Fact]
        public void AfterRemovingTheOpenLastTab_AnotherTabOpens()
        {
            var tabs = new Tabs("a", "b", "c").Activate();
            // Tab 2 is open when it is removed; clicking button 0 must still show its content.
            tabs.View.OpenTabImmediate(2);

            tabs.View.RemoveTab(2);
            tabs.Click(0);

            Assert.True(tabs.Contents[0].activeSelf);

            // After RemoveAllTab, d is the only tab in the view but the fourth in the fixture's
            // lists, so it is index 0 there and Contents[3] here.
            tabs.View.RemoveAllTab();
            tabs.Add("d");
            tabs.View.OpenTabImmediate(0);

            Assert.True(tabs.Contents[3].activeSelf);
        }
    }
}
