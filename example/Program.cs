/*
 * Builds a three-tab view with counting button, content and motor subclasses, activates it, clicks
 * the third tab and steps engine frames by hand until the view stops blocking input. After each
 * step it prints the current and smooth indexes, the shown contents and how many transition
 * notices each kind of receiver has counted.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using VelvaLin.TabSystem;

// The host's part: a game builds a tab view from button, content and motor classes of its own, and the
// engine (here the stand-in in stubs/UnityEngine) runs the frames.
internal static class Program
{
    internal static int buttonTransitions, contentTransitions, motorTransitions;

    private static void Main()
    {
        var viewObject = new GameObject("Tabs");
        // The view stays inactive while its motor and tabs are added; SetActive(true) below then
        // runs its Awake and OnEnable with all of them in place.
        viewObject.SetActive(false);
        var view = viewObject.AddComponent<TabView>();
        view.AddTabMotor(viewObject.AddComponent<ExampleMotor>());
        var buttons = new GameObject[3];
        var contents = new GameObject[3];
        for (var i = 0; i < 3; ++i)
        {
            buttons[i] = new GameObject("Button " + i);
            buttons[i].AddComponent<Button>();
            buttons[i].AddComponent<ExampleButton>();
            contents[i] = new GameObject("Content " + i);
            contents[i].AddComponent<ExampleContent>();
            contents[i].SetActive(i == 0);
            view.AddTab("tab" + i, buttons[i], contents[i]);
        }
        // If the click tweens over this half second, 0.125 s frames reach the end after four steps
        // (0.125, 0.25, 0.375, 0.5), when the helper clears IsBlockInteractive and the loop below
        // stops.
        view.TransitionDuration = 0.5f;

        void Print(string step) => Console.WriteLine(
            $"{step,-22} current {view.CurrentTabIndex}, smooth {view.CurrentSmoothTabIndex:0.00}, blocked {view.IsBlockInteractive}, " +
            $"contents shown [{string.Join(",", Enumerable.Range(0, 3).Where(i => contents[i].activeSelf))}], " +
            $"OnTabViewTransition calls: buttons {buttonTransitions}, contents {contentTransitions}, motor {motorTransitions}");

        viewObject.SetActive(true);
        Print("activated:");
        // The first frame also runs Start on each behaviour not yet started.
        EngineLoop.RunFrame(0.125f);
        Print("frame of 0.125 s:");
        buttons[2].GetComponent<Button>().onClick.Invoke();
        Print("clicked tab 2:");
        while (view.IsBlockInteractive)
        {
            EngineLoop.RunFrame(0.125f);
            Print("frame of 0.125 s:");
        }
    }
}

/// <summary>
/// These subclasses only count the notices they get, in Program's shared counters that Print reads.
/// </summary>
internal class ExampleButton : TabButton
{
    public override void OnTabViewTransition() => ++Program.buttonTransitions;
}

internal class ExampleContent : TabContent
{
    public override void OnTabViewTransition() => ++Program.contentTransitions;
}

internal class ExampleMotor : TabMotor
{
    public override void OnTabViewTransition() => ++Program.motorTransitions;

    public override void OnTabViewAddTab(TabData tabData, int index) => Console.WriteLine($"motor told: {tabData.Id} added at {index}");
}
