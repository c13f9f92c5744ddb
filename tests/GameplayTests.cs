/*
 * Drives the solo word game end to end through GameRun: each test builds a fresh scene, clicks a
 * menu button by name, types lowercase letters as keyboard input, and steps simulated frames with
 * Until or Wait before checking panels, score text, sounds and the saved profile. Play is the
 * shared entry path, and FirstWord picks the word to type. Assertions read the live panels and
 * manager singletons after each step, so they rely on the order of Type, Until and Wait calls
 * within a test.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Assets.Scripts.Enums;
using QualeMex.Assets.Scripts.Managers;
using UnityEngine;
using Xunit;

public class GameplayTests
{
    /// <summary>
    /// Looked up through GuiManager on every access, so it always refers to the panel of the scene
    /// loaded by the current GameRun.
    /// </summary>
    private static InGamePanel Game => GameRun.Panel<InGamePanel>();

    /// <summary>
    /// The caller owns the returned run and must dispose it; passing a dataPath keeps that
    /// directory after disposal so a later run can load the same profile.
    /// </summary>
    private static GameRun Play(string button, string dataPath = null)
    {
        var run = new GameRun(dataPath: dataPath);
        run.StartMenu();
        run.Click(button);
        // Requires the first word to have letters, not just a listed word, so FirstWord has
        // something to type; the test fails after 30 simulated seconds without it.
        Assert.True(run.Until(() => Game.gameObject.activeSelf && Game.WordList.Count > 0 && Game.WordList[0].Letters.Count > 0));
        return run;
    }

    /// <summary>
    /// Skips words with no letters left, such as one already typed out.
    /// </summary>
    private static Word FirstWord => Game.WordList.First(word => word.Letters.Count > 0);

    [Theory]
    [InlineData("PlayEasySolo", DifficultyEnum.Easy)]
    [InlineData("PlayMediumSolo", DifficultyEnum.Medium)]
    [InlineData("PlayHardSolo", DifficultyEnum.Hard)]
    public void EachDifficultyDropsWordsShorterThanItsNumber(string button, DifficultyEnum difficulty)
    {
        using (var run = Play(button))
        {
            // The Until result is ignored, so if fewer than five words spawn the length rule is
            // simply checked on fewer words.
            run.Until(() => Game.WordList.Count >= 5);
            Assert.Equal(difficulty, GameManager.CurrentDifficulty);
            // Every word must be shorter than the enum's integer value, so each difficulty value
            // doubles as its length limit.
            Assert.All(Game.WordList, word => Assert.True(word.Text.Length < (int)difficulty));
        }
    }

    [Fact]
    public void TypingAWordTurnsItsLettersYellowAndClearsItWithAnExplosion()
    {
        using (var run = Play("PlayEasySolo"))
        {
            var word = FirstWord;
            var text = word.Text;
            // Words are compared with uppercase letters elsewhere, while typed input is lowercase;
            // one correct letter turns it yellow and scores one point.
            run.Type(text.Substring(0, 1).ToLower());
            Assert.Equal(Color.yellow, word.Letters[0].LetterText.color);
            Assert.Equal("1", Game.ScoreText.text);
            run.Type(text.Substring(1).ToLower());
            // Finishing the word empties its Letters, and the score equals its length, e.g. a
            // 4-letter word leaves "4".
            Assert.Empty(word.Letters);
            Assert.Equal(text.Length.ToString(), Game.ScoreText.text);
            Assert.NotNull(GameObject.Find("Explosion Effect Animation(Clone)"));
            var sfx = AudioManager.Instance.SfxList;
            // SfxList[0] plays once per typed letter and SfxList[1] once for the cleared word.
            Assert.Equal(text.Length, sfx[0].AudioSource.Played.Count);
            Assert.Single(sfx[1].AudioSource.Played);
            run.Wait(3f);
            // The expected text is only right while TotalPlayTime has a single digit.
            Assert.Equal("00:0" + GameManager.Instance.TotalPlayTime, Game.GameTimeText.text);
        }
    }

    [Fact]
    public void AWrongLetterResetsTheMultiplierShakesTheShipAndShowsTheErrorImage()
    {
        using (var run = Play("PlayHardSolo"))
        {
            // Hard mode is used, and at least 11 letters must be on screen so the loop below can
            // type 11 correct letters.
            run.Until(() => Game.WordList.Sum(word => word.Letters.Count) >= 11);
            var typed = 0;
            foreach (var word in Game.WordList.ToList())
            {
                // Types whole words until 11 letters are typed in total, cutting the last word
                // short; e.g. words of 4, 6 and 5 letters give 4, 6 and then 1.
                var part = word.Text.Substring(0, System.Math.Min(word.Text.Length, 11 - typed));
                run.Type(part.ToLower());
                typed += part.Length;
                // The "10 X2" check only runs when a word boundary falls exactly on the tenth
                // letter.
                if (typed == 10)
                {
                    Assert.Equal("10 X2", Game.ScoreText.text);
                }
            }
            // Ten single points plus the eleventh letter counted double: 10 + 2 = 12.
            Assert.Equal("12 X2", Game.ScoreText.text);
            // Picks the first letter that neither starts a word with letters left nor is that
            // word's current letter, so typing it matches nothing on screen.
            var free = "ABCDEFGHIJKLMNOPQRSTUVWXYZ".First(c => Game.WordList.All(word => word.Letters.Count == 0 || word.Text[0] != c && word.CurrentLetter.LetterText.text[0] != c));
            var shipPosition = Game.ShipPanelTransform.position;
            run.Type(free.ToString().ToLower());
            // The wrong letter drops the multiplier but keeps the score, sets the error image
            // alpha to 0.25 and plays SfxList[2] once.
            Assert.Equal("12", Game.ScoreText.text);
            Assert.Equal(0.25f, Game.ErrorPanelImage.color.a, 3);
            Assert.Single(AudioManager.Instance.SfxList[2].AudioSource.Played);
            // The ship must move within half a second, and after one more second both the ship
            // position and the error alpha are back to where they started.
            Assert.True(run.Until(() => !Game.ShipPanelTransform.position.Equals(shipPosition), 0.5f));
            run.Wait(1f);
            Assert.Equal(0f, Game.ErrorPanelImage.color.a);
            Assert.Equal(shipPosition, Game.ShipPanelTransform.position);
        }
    }

    [Fact]
    public void AWordReachingTheLoseLineEndsTheRunOnceAndEarnsExperience()
    {
        using (var run = Play("PlayEasySolo"))
        {
            var word = FirstWord;
            run.Type(word.Text.ToLower());
            var score = word.Text.Length;
            // Nothing else is typed, so the remaining words fall until the lose line ends the run.
            Assert.True(run.Until(() => Game.IsLose));
            Assert.True(Game.LosePanel.gameObject.activeSelf);
            Assert.Empty(Game.WordList);
            run.Wait(1f);
            // Experience is score times 0.01, e.g. a 5-letter word gives 0.05.
            Assert.Equal("Experience Earned: " + score * 0.01f, Game.ExperienceText.text);
            Assert.NotEqual("WPM Average: 0", Game.WordPerMinuteTotalText.text);
            Assert.Equal(score * 0.01f, ProfileData.Instance.Experience);
            Assert.Equal(score.ToString(), ProfileData.Instance.GetTemporaryData("Score").DataValue);
            // Thirty more seconds leave experience unchanged, so the loss grants it once.
            run.Wait(30f);
            Assert.Equal(score * 0.01f, ProfileData.Instance.Experience);
        }
    }

    [Fact]
    public void ExperienceOfAHundredRaisesTheLevel()
    {
        using (var run = new GameRun())
        {
            run.StartMenu();
            // Two separate updates: 99.5 + 1 = 100.5 raises the level to 2 and keeps the remaining
            // 0.5 as experience.
            GameRun.Run(() => ProfileData.Instance.UpdateData("Experience", 99.5f));
            GameRun.Run(() => ProfileData.Instance.UpdateData("Experience", ProfileData.Instance.Experience + 1f));
            run.Wait(0.5f);
            Assert.Equal(2, ProfileData.Instance.Level);
            Assert.Equal(0.5f, ProfileData.Instance.Experience, 3);
            Assert.Equal("2", GameRun.Panel<MainMenuPanel>().PlayerLevelText.text);
        }
    }

    [Fact]
    public void RetryStartsAFreshRunAndExitShowsTheMenuWithTheNewProfile()
    {
        using (var run = Play("PlayEasySolo"))
        {
            run.Type(FirstWord.Text.ToLower());
            Assert.True(run.Until(() => Game.IsLose));
            run.Click("RetryGame");
            // A retry resets the score to "0" and hides the lose panel; nothing is typed, so this
            // second run also ends at the lose line.
            Assert.True(run.Until(() => !Game.IsLose && Game.WordList.Count > 0));
            Assert.Equal("0", Game.ScoreText.text);
            Assert.False(Game.LosePanel.gameObject.activeSelf);
            Assert.True(run.Until(() => Game.IsLose));
            run.Click("ExitGame");
            Assert.True(run.Until(() => GameRun.Panel<MainMenuPanel>().gameObject.activeSelf && !Game.gameObject.activeSelf));
            // The menu shows the integer part of experience over 100, and experience is positive
            // from the first run's word.
            Assert.Equal((int)ProfileData.Instance.Experience + "/100", GameRun.Panel<MainMenuPanel>().PlayerExperienceText.text);
            Assert.True(ProfileData.Instance.Experience > 0f);
        }
    }

    [Fact]
    public void TheProfileIsKeptAcrossStarts()
    {
        // The test owns this directory, so GameRun does not delete it on dispose; the finally
        // block does.
        var dataPath = GameRun.NewDataPath();
        try
        {
            using (var run = Play("PlayEasySolo", dataPath))
            {
                run.Type(FirstWord.Text.ToLower());
                Assert.True(run.Until(() => Game.IsLose));
                run.Wait(1f);
            }
            // Reads the profile file written by the first run, then a second run on the same path
            // must load that value into the profile and the slider.
            var experience = JsonUtility.FromJson<ProfileData>(File.ReadAllText(Path.Combine(dataPath, "ProfileData.json"))).Experience;
            Assert.True(experience > 0f);
            using (var run = new GameRun(dataPath: dataPath))
            {
                run.StartMenu();
                Assert.Equal(experience, ProfileData.Instance.Experience);
                Assert.Equal(experience, GameRun.Panel<MainMenuPanel>().ExperienceSlider.value);
            }
        }
        finally
        {
            Directory.Delete(dataPath, true);
        }
    }

    [Fact]
    public void GetWordNeverGivesAWordWhoseFirstLetterIsOnScreen()
    {
        using (var run = Play("PlayHardSolo"))
        {
            run.Until(() => Game.WordList.Count >= 6);
            var onScreen = Game.WordList.Select(word => word.Text[0]).ToList();
            // Two hundred draws with words on screen must never start with a letter that already
            // starts an on-screen word.
            for (var i = 0; i < 200; i++)
            {
                Assert.DoesNotContain(LibraryManager.Instance.GetWord()[0], onScreen);
            }

            foreach (var letter in "ABCDEFGHIJKLMNOPQRSTUVWXYZ")
            {
                // Adds one word per letter A to Z so every first letter is taken.
                var blocker = new GameObject(letter.ToString(), typeof(RectTransform)).AddComponent<Word>();
                blocker.Text = letter.ToString();
                Game.WordList.Add(blocker);
            }
            // Runs GetWord on a worker thread so a draw that never returns fails the test after 5
            // real seconds instead of hanging it.
            Assert.True(Task.Run(() => LibraryManager.Instance.GetWord()).Wait(5000));
        }
    }
}
