using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class StartTests
{
    [Fact]
    public void OfflineStartShowsLoadingBarThenTheGuestProfile()
    {
        using (var run = new GameRun())
        {
            Assert.True(run.Until(() => GameRun.Panel<LoadingPanel>() != null && GameRun.Panel<LoadingPanel>().LoadingBarSlider.value >= 1f));
            run.StartMenu();
            var menu = GameRun.Panel<MainMenuPanel>();
            Assert.Equal("Guest", menu.PlayerNameText.text);
            Assert.Equal("1", menu.PlayerLevelText.text);
            Assert.Equal("0/100", menu.PlayerExperienceText.text);
            Assert.Equal(0f, menu.ExperienceSlider.value);
        }
    }
}
