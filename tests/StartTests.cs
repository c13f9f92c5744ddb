/*
 * Tests for startup, loading, panel lookup, debugger output and panel switching by name. Parallel
 * runs are turned off for the whole assembly, because the tests go through static managers and
 * singletons such as LoadingManager, GuiManager and FirebaseManager.Instance. Each test builds its
 * own GameRun and mostly opens the main menu before acting.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using QualeMex.Assets.Scripts.Managers;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class StartTests
{
    [Fact]
    public void OfflineStartShowsLoadingBarThenTheGuestProfile()
    {
        using (var run = new GameRun())
        {
            // Offline start must fill the loading bar completely before the menu is opened.
            Assert.True(run.Until(() => GameRun.Panel<LoadingPanel>() != null && GameRun.Panel<LoadingPanel>().LoadingBarSlider.value >= 1f));
            run.StartMenu();
            var menu = GameRun.Panel<MainMenuPanel>();
            Assert.Equal("Guest", menu.PlayerNameText.text);
            Assert.Equal("1", menu.PlayerLevelText.text);
            Assert.Equal("0/100", menu.PlayerExperienceText.text);
            Assert.Equal(0f, menu.ExperienceSlider.value);
        }
    }

    [Fact]
    public void LoadingStepsRunInOrderWithTheBarAtIndexOverCount()
    {
        using (var run = new GameRun())
        {
            run.StartMenu();
            var bar = GameRun.Panel<LoadingPanel>().LoadingBarSlider;
            var seen = new List<string>();
            // Filled in through the ref overload of AddLoading; calling it completes the "second"
            // step.
            UnityAction onLoaded = null;
            var completed = false;
            GameRun.Run(() =>
            {
                // Each step records the bar value seen when it starts: with three steps that is 0,
                // 1/3 and 2/3.
                LoadingManager.AddLoading("first", () => seen.Add("first " + bar.value));
                LoadingManager.AddLoading("second", () => seen.Add("second " + bar.value), ref onLoaded);
                LoadingManager.AddLoading("third", () => seen.Add("third " + bar.value));
                LoadingManager.StartLoading(() => completed = true);
            });
            // The first two steps run at once, then loading stops until "second" reports done.
            Assert.True(run.Until(() => seen.Count == 2));
            run.Wait(1f);
            // A further second must not start "third".
            Assert.Equal(2, seen.Count);
            GameRun.Run(() => onLoaded());
            Assert.True(run.Until(() => completed));
            Assert.Equal(new[] { "first 0", "second " + 1f / 3, "third " + 2f / 3 }, seen);
            // The bar ends at 1 once every step has finished.
            Assert.Equal(1f, bar.value);
        }
    }

    [Fact]
    public void GetPanelMatchesTheExactType()
    {
        using (var run = new GameRun())
        {
            run.StartMenu();
            // The lookup matches only the exact type, so the base class finds nothing.
            Assert.Null(GuiManager.GetPanel<BasePanel>());
            Assert.IsType<MainMenuPanel>(GuiManager.GetPanel<MainMenuPanel>());
        }
    }

    [Fact]
    public void ManagersDebugAndErrorLinesShowOnTheDebuggerPanel()
    {
        using (var run = new GameRun())
        {
            run.StartMenu();
            Assert.Contains(GameRun.DebuggerLines(), text => text.text == "Initialize GameManager");
            // A faulted task logs a red error line, followed by a white line that ends with the
            // exception message.
            GameRun.Run(() => FirebaseManager.Instance.LogTaskCompletion(Task.FromException(new System.Exception("boom")), "Sign-in"));
            var texts = GameRun.DebuggerLines();
            var error = texts.Single(text => text.text == "Sign-in encounted an error.");
            Assert.Equal(Color.red, error.color);
            Assert.Equal(Color.white, texts.Last().color);
            Assert.EndsWith("boom", texts.Last().text);
        }
    }

    [Fact]
    public void ShowPanelByNameShowsTheProfilePanel()
    {
        using (var run = new GameRun())
        {
            run.StartMenu();
            GameRun.Run(() => GuiManager.Instance.ShowPanel("Profile"));
            Assert.True(GameRun.Panel<ProfilePanel>().gameObject.activeSelf);
            // Close hides the profile panel and the main menu is shown again.
            run.Click("Close");
            Assert.True(run.Until(() => !GameRun.Panel<ProfilePanel>().gameObject.activeSelf));
            Assert.True(GameRun.Panel<MainMenuPanel>().gameObject.activeSelf);
        }
    }
}
