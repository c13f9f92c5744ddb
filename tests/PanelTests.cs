/*
 * Tests for the tutorial, content and scrolling-background panels, each driving a fresh GameRun.
 * Each test opens the menu where it needs it, fires clicks or manager calls through GameRun, then
 * checks panel visibility, texts and sprite names. The seamless-background test works on the three
 * copies that SeamlessObject keeps in a static dictionary keyed by the object's Id.
 */
using System;
using System.Linq;
using QualeMex.Assets.Scripts.Setup;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PanelTests
{
    /// <summary>
    /// Looked up again on every access, so each assertion reads the panel found at that moment.
    /// </summary>
    private static TutorialPanel Tutorial => GameRun.Panel<TutorialPanel>();

    [Fact]
    public void TheTutorialButtonStartsScenarioZero()
    {
        using (var run = new GameRun())
        {
            run.StartMenu();
            run.Click("Tutorial");
            // Clicking "Tutorial" must show the panel already filled with scenario 0's first step.
            Assert.True(Tutorial.gameObject.activeSelf);
            Assert.Equal("Captain", Tutorial.NameText.text);
            Assert.Equal("Welcome aboard! Words fall toward your ship.", Tutorial.ChatText.text);
            Assert.Equal("Captain", Tutorial.IconImage.sprite.name);
        }
    }

    [Fact]
    public void TheTutorialFollowsContinueStepsWaitsForEventsAndNextOnlyOnEnableTrigger()
    {
        using (var run = new GameRun())
        {
            run.StartMenu();
            int completed = 0, again = 0, waitingStep = 0;
            // Step 2 of scenario 0 is the one that waits for an event; counting its listener calls
            // shows the event fires exactly once.
            TutorialManager.Instance.TutorialDataList[0].TutorialScenarioActionList[2].EventList.AddListener(() => waitingStep++);
            GameRun.Run(() => TutorialManager.Instance.StartTutorial(0, () => completed++));
            // The first step advances on its own, so Next is ignored here and the welcome text
            // stays.
            GameRun.Run(Tutorial.Next);
            Assert.Equal("Welcome aboard! Words fall toward your ship.", Tutorial.ChatText.text);
            // Timed steps advance without input; each Until is given about two seconds per step.
            Assert.True(run.Until(() => Tutorial.ChatText.text.StartsWith("Type a word"), 2.1f));
            Assert.True(run.Until(() => Tutorial.ChatText.text.StartsWith("Press Ready"), 2.1f));
            // On the waiting step the panel hides itself instead of showing text.
            Assert.True(run.Until(() => !Tutorial.gameObject.activeSelf, 1.1f));
            // Five idle seconds must neither reopen the panel nor fire the step's event again.
            run.Wait(5f);
            Assert.False(Tutorial.gameObject.activeSelf);
            Assert.Equal(1, waitingStep);
            // Clicking Ready brings the panel back on a step that only moves on when Next is
            // clicked.
            run.Click("Ready");
            Assert.True(Tutorial.gameObject.activeSelf);
            Assert.Equal("Click Next to go on.", Tutorial.ChatText.text);
            run.Click("Next");
            Assert.Equal("Good luck, pilot!", Tutorial.ChatText.text);
            Assert.True(run.Until(() => completed == 1, 2.1f));
            Assert.False(Tutorial.gameObject.activeSelf);
            GameRun.Run(() => TutorialManager.Instance.StartTutorial(0, () => again++));
            // Starting the finished scenario again calls the new callback at once and does not
            // call the first one again, so the result is (1, 1).
            Assert.Equal((1, 1), (completed, again));
        }
    }

    [Fact]
    public void TheContentPanelBuildsItsItemsAndAClickRunsTheItemsActions()
    {
        using (var run = new GameRun())
        {
            run.StartMenu();
            run.Click("Content");
            var content = GameRun.Panel<ContentPanel>();
            Assert.True(content.gameObject.activeSelf);
            Assert.False(GameRun.Panel<MainMenuPanel>().gameObject.activeSelf);
            // Reads the ContentItem from each child of ContentParent in order, so the list order
            // matches the built items.
            var items = Enumerable.Range(0, content.ContentParent.childCount).Select(i => content.ContentParent.GetChild(i).GetComponent<ContentItem>()).ToList();
            Assert.Equal(new[] { "Profile", "Main Menu" }, items.Select(item => item.TitleText.text));
            Assert.Equal(new[] { "Icon Profile", "Icon Menu" }, items.Select(item => item.IconImage.sprite.name));

            // Printed captures the log written during the click, which must include the item's
            // action message.
            Assert.Contains("Profile Interacted", GameRun.Printed(() => run.Click("Profile")));
            Assert.True(GameRun.Panel<ProfilePanel>().gameObject.activeSelf);
            Assert.False(content.gameObject.activeSelf);
            // Switching panels also leaves the fader active.
            Assert.True(GameRun.Panel<FaderPanel>().gameObject.activeSelf);
        }
    }

    [Theory]
    [InlineData(DirectionEnum.Right)]
    [InlineData(DirectionEnum.Left)]
    public void TheSeamlessObjectsCopiesMoveInItsDirectionAndWrapAround(DirectionEnum direction)
    {
        using (var run = new GameRun())
        {
            var background = UnityEngine.Object.FindObjectOfType<SeamlessObject>();
            background.Direction = direction;
            run.Wait(0.1f);
            var data = SeamlessObject.SeamlessObjectDataDictionary[background.Id];
            var copies = new[] { data.Left, data.Center, data.Right };
            var before = copies.Select(copy => copy.RectTransform.anchoredPosition.x).ToArray();
            // With the copies laid side by side, the outer two must be 1440 units apart, within
            // one decimal place.
            Assert.Equal(1440f, before.Max() - before.Min(), 1);
            run.Wait(1f);
            var moved = copies.Select((copy, i) => copy.RectTransform.anchoredPosition.x - before[i]).ToArray();
            // The enum's integer value sets the expected sign, so after one second each copy must
            // have moved 25 to 35 units in that direction.
            Assert.All(moved, distance => Assert.InRange(distance * (int)direction, 25f, 35f));
            var center = data.Center;
            // Waits up to 30 seconds for a wrap, which shows up as a different copy in the Center
            // slot.
            Assert.True(run.Until(() => data.Center != center, 30f));
            var after = copies.Select(copy => copy.RectTransform.anchoredPosition.x).ToArray();
            Assert.Equal(1440f, after.Max() - after.Min(), 1);
            // After the wrap the old center has moved to the side it was travelling toward, and
            // the 1440 spread is kept.
            Assert.Same(center, direction == DirectionEnum.Right ? data.Right : data.Left);
        }
    }
}
