#pragma warning disable 108

using Assets.Scripts.Enums;

using QualeMex.Assets.Scripts.Managers;
using QualeMex.Assets.Scripts.Utilities;

using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Gameplay panel: routes key presses to falling words, keeps score, combo and multiplier, and ends
/// the run when a word passes the lose line.
/// </summary>
public class InGamePanel : BasePanel
{
    #region Serialized Field (Fields)
    /// <summary>
    /// Instance of this panel on runtime.
    /// </summary>
    public static InGamePanel Instance;

    /// <summary>
    /// Where we put the category text.
    /// </summary>
    public RectTransform WordParent;

    /// <summary>
    /// UI text for scores.
    /// </summary>
    public Text ScoreText;

    /// <summary>
    /// Line before ship that define when the ship is destroyed and the game is lose.
    /// </summary>
    public RectTransform LoseLine;

    /// <summary>
    /// Cache for ShipPanel transform.
    /// </summary>
    public RectTransform ShipPanelTransform;

    /// <summary>
    /// Fx for ending game.
    /// </summary>
    public RectTransform LosePanel;

    /// <summary>
    /// ErrorPanel UI Image.
    /// </summary>
    public Image ErrorPanelImage;

    /// <summary>
    /// Experience earned after a single game ended.
    /// </summary>
    public Text ExperienceText;

    /// <summary>
    /// Words per Minute UI Text.
    /// </summary>
    public Text WordPerMinuteText;

    /// <summary>
    /// Average Word per Minute UI Text.
    /// </summary>
    public Text WordPerMinuteTotalText;

    /// <summary>
    /// Total played game time UI Text.
    /// </summary>
    public Text GameTimeText;

    /// <summary>
    /// Laser like beam that will fire after correct word typing.
    /// </summary>
    public RectTransform ShipLaser;
    #endregion

    #region Public Field (Fields)
    /// <summary>
    /// Position for ship UI with margin to screen bottom.
    /// </summary>
    public Vector2 ShipPanelPosition;

    /// <summary>
    /// List of active word.
    /// </summary>
    public List<Word> WordList = new List<Word>();

    /// <summary>
    /// Is the player has already lost or not.
    /// </summary>
    public bool IsLose;
    #endregion

    #region Private Field (Fields)
    /// <summary>
    /// How many the player score.
    /// </summary>
    private long _score;

    /// <summary>
    /// Score multiplier. The more player hit the word combo, the higher the multiplier will be.
    /// </summary>
    private int _multiplier = 1;

    /// <summary>
    /// Current combo count.
    /// </summary>
    private int _combo;

    /// <summary>
    /// Falling speed of the category.
    /// </summary>
    private double _speed;

    /// <summary>
    /// To calculate WPM.
    /// </summary>
    private int _wpmCounter;

    /// <summary>
    /// Word typing per minute.
    /// </summary>
    private int _wpm;

    /// <summary>
    /// Total WPM.
    /// </summary>
    private float _wpmTotal;

    /// <summary>
    /// Total word typing during 1 game.
    /// </summary>
    private int _typing;

    /// <summary>
    /// Check if player has incorrectly typed.
    /// </summary>
    private bool _error;
    #endregion

    #region Public Method (Methods)
    /// <summary>
    /// Initialize this panel.
    /// </summary>
    public override void Initialize()
    {
        // Set instance.
        Instance = this;

        // Cache ship panel already at scene start, not at game start.
        ShipPanelPosition = ShipPanelTransform.position;

        // Finally.
        base.Initialize();
    }

    /// <summary>
    /// Key press event from InputListener.
    /// </summary>
    /// <param name="key"></param>
    public void KeyPress(string key)
    {
        // Stop this method if player has already lose.
        if (IsLose)
        {
            // Keys typed after losing must not change score or combo, so input is ignored until
            // the next Activate.
            return;
        }

        // Capitalize key.
        key = key.ToUpper();

        // Find current word if no current word.
        if (Word.Current == null)
        {
            // Find current word that in the middle of the screen.
            Word.Current = FindCurrentWord(key);
        }

        // Execute current word check letter if exist.
        if (Word.Current != null)
        {
            // Check letter on current word.
            if (Word.Current.CheckLetter(key))
            {
                // Play typing sfx.
                AudioManager.Instance.PlaySfx(0);

                // Increment combo.
                _combo++;

                // Increment score.
                _score += GameConst.ScorePerWord * _multiplier;

                // Fire ship laser.
                EffectManager.Instance.LaserEffect();

                // Increment word typing.
                _typing++;
            }
            else
            {
                // A wrong letter on the locked word breaks the combo, which then triggers the
                // error effects below.
                _combo = 0;
            }
        }
        else
        {
            // Reset combo.
            _combo = 0;
        }

        // Lose combo
        if (_combo == 0)
        {
            // Play error sfx.
            AudioManager.Instance.PlaySfx(2);

            // Shake the camera.
            EffectManager.Instance.ShakeCamera();

            // Inform if there is error typing.
            _error = true;
        }

        // Calculate score multiplier = 1 + combo/10.
        _multiplier = Mathf.FloorToInt((_combo + 10) / 10);

        // Show score.
        ScoreText.text = _score + (_multiplier > 1 ? " X" + _multiplier : string.Empty);

        // Check achievement.
        CheckAchievement();
    }

    /// <summary>
    /// Update per second.
    /// </summary>
    public void UpdatePerSecond()
    {
        // Stop this method if player has already lose.
        if (IsLose)
        {
            // Speed, WPM and timed achievements freeze once the run is lost.
            return;
        }

        // Add speed.
        _speed += GameConst.SpeedIncrementPerSecond;

        // Show game play time.
        GameTimeText.text = Utility.ToTimeFormat(GameManager.Instance.TotalPlayTime);

        // Calculate WPM.
        CalculateWpm();

        // Check time achievement.
        GooglePlayServiceManager.Instance.CheckAchievement("ACHIEVEMENT_ID_01", Singleton<GameManager>.Instance.TotalPlayTime, OnAchievementChecked, false);
        // All three timed achievements receive the same play time; the service decides which
        // thresholds are met.
        GooglePlayServiceManager.Instance.CheckAchievement("ACHIEVEMENT_ID_02", Singleton<GameManager>.Instance.TotalPlayTime, OnAchievementChecked, false);
        GooglePlayServiceManager.Instance.CheckAchievement("ACHIEVEMENT_ID_03", Singleton<GameManager>.Instance.TotalPlayTime, OnAchievementChecked, false);

        // Check no error achievement.
        if (!_error)
        {
            // The no-error achievements are only checked while no key has broken the combo this
            // run.
            GooglePlayServiceManager.Instance.CheckAchievement("ACHIEVEMENT_ID_04", Singleton<GameManager>.Instance.TotalPlayTime, OnAchievementChecked, false);
            GooglePlayServiceManager.Instance.CheckAchievement("ACHIEVEMENT_ID_05", Singleton<GameManager>.Instance.TotalPlayTime, OnAchievementChecked, false);
            GooglePlayServiceManager.Instance.CheckAchievement("ACHIEVEMENT_ID_06", Singleton<GameManager>.Instance.TotalPlayTime, OnAchievementChecked, false);
        }
    }

    /// <summary>
    /// Achievement check callback.
    /// </summary>
    /// <param name="completed"></param>
    private void OnAchievementChecked(bool completed)
    {
        // The result is only logged; nothing here depends on whether the achievement completed.
        Debug.Log("Achievement Checked");
    }

    /// <summary>
    /// To calculate WPM, Words Per Minute.
    /// </summary>
    private void CalculateWpm()
    {
        // Check WPM every second.
        _wpmCounter++;

        // Called once per second, so 60 ticks make one minute; _wpm holds the words counted in
        // that minute, e.g. 42 words then shows "42".
        if (_wpmCounter >= 60)
        {
            // Show WPM.
            WordPerMinuteText.text = _wpm.ToString();

            // Reset WPM.
            _wpmCounter = 0;

            // Add WPM.
            _wpmTotal += _wpm;
            // The minute's count is added to the total before clearing; the average in Lose adds
            // the words of the unfinished minute.
            _wpm = 0;
        }
    }

    /// <summary>
    /// Increment WPM.
    /// </summary>
    public void AddWpm()
    {
        // Only counts; the value is shown and added to the total in CalculateWpm.
        _wpm++;
    }

    /// <summary>
    /// Activate this panel.
    /// </summary>
    /// <param name="onActivated"></param>
    public override void Activate(UnityAction onActivated = null)
    {
        // Reset score and combo.
        _score = 0;
        // Every run counter is reset here because RetryGame reuses this panel through Deactivate
        // and Activate.
        _combo = 0;
        _multiplier = 1;
        _speed = 0;
        _wpmCounter = 0;
        _wpm = 0;
        _wpmTotal = 0;
        _typing = 0;
        _error = false;

        // Update UI.
        ScoreText.text = "0";
        // Cleared here because the labels otherwise keep the previous run's values until the first
        // key or minute.
        WordPerMinuteText.text = "0";

        // Reset player has lose game state.
        IsLose = false;

        // Disable end game panel.
        LosePanel.gameObject.SetActive(false);

        // Start game timer.
        GameManager.Instance.StartGame();

        // Runs after the game timer starts, so TotalPlayTime counts from this activation.
        base.Activate(onActivated);
    }

    /// <summary>
    /// Add new word to fall.
    /// </summary>
    /// <returns></returns>
    public Word AddWord()
    {
        // Cache random word.
        string wordText = Singleton<LibraryManager>.Instance.GetWord();

        // Find available word in pool.
        Word word = null;
        // Words whose letters are all cleared stay in WordList as a pool and are reused before new
        // ones are created.
        foreach (Word falledWord in WordList)
        {
            if (falledWord.Letters.Count < 1)
            {
                word = falledWord;
                break;
            }
        }

        // Declare new word if pool don't has available word.
        if (word == null)
        {
            // The list only grows; Lose and ExitGame destroy the objects and clear it.
            word = Instantiate(GuiManager.Instance.GetPrefab<Word>(), WordParent);
            WordList.Add(word);
        }

        // Set additional speed.
        word.AdditionalSpeed = _speed;

        // Set word to show.
        word.SetText(wordText);

        // Finally. Return new word.
        return word;
    }

    /// <summary>
    /// Find word that start with given key.
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    private Word FindCurrentWord(string key)
    {
        // Cache spontaneous word list.
        List<Word> tempList = new List<Word>(WordList);
        // Scanning in reverse picks the most recently added matching word first.
        tempList.Reverse();

        // Find word that start with current key.
        foreach (Word falledWord in tempList)
        {
            // Skip finish word.
            if (falledWord.Letters.Count < 1)
            {
                // Finished pool entries have no first letter to match.
                continue;
            }

            // Check if word start with current key.
            if (falledWord.Letters[0].LetterText.text == key.ToUpper())
            {
                // Return current word.
                return falledWord;
            }
        }

        // Null here makes KeyPress treat the key as a miss and reset the combo.
        return null;
    }

    /// <summary>
    /// Called when player has lose, it means the falling word has pass LoseLine.
    /// </summary>
    public void Lose()
    {
        // Show ship destroyed effect.
        LosePanel.gameObject.SetActive(true);

        // Stop game process.
        IsLose = true;


        // Save highest score.
        Singleton<GameManager>.Instance.StopGame();

        // Destroy all word.
        foreach (Word falledWord in WordList)
        {
            // Destroy is deferred to the end of the frame, so the loop can still read the list
            // before Clear.
            Destroy(falledWord.gameObject);
        }

        // Clear word list.
        WordList.Clear();

        // Calculate experience earned.
        float experienceEarned = (_score > 0 ? _score * GameConst.ExperienceScoreMultiplier : 0);
        // Score is long and the multiplier float, so experience can be fractional; e.g. score 200
        // with multiplier 0.1 gives 20.
        float updatedExperience = experienceEarned + ProfileData.Instance.Experience;

        // Show updated experience.
        ExperienceText.text = "Experience Earned: " + experienceEarned;

        // Update word per minute.
        WordPerMinuteTotalText.text = "WPM Average: " + Mathf.Ceil((_wpmTotal + _wpm) / (Singleton<GameManager>.Instance.TotalPlayTime / 60f));

        // Save new experience.
        ProfileData.Instance.UpdateData("Experience", updatedExperience, delegate (bool success, ProfileData data)
        {
            // Check if player logged in by google play services.
            if (GooglePlayGames.PlayGamesPlatform.Instance.IsAuthenticated())
            {
                // Save SCORE on Google Play Format.
                GuiManager.ShowBusyPanel(true);
                // The busy panel is hidden only in the callback, so it stays up until the
                // leaderboard reply arrives.
                Singleton<GooglePlayServiceManager>.Instance.UpdateScore("LEADERBOARD_ID", _score, (bool b) =>
                {
                    GuiManager.ShowBusyPanel(false);
                });
            }
            else
            {
                // Check if this game score is higher than temporary saved data.
                if (_score > int.Parse(ProfileData.Instance.GetTemporaryData("Score", "0").DataValue))
                {
                    // Save SCORE on temporary saved data.
                    ProfileData.Instance.SetTemporaryData("Score", _score.ToString());
                }
            }
        }, true);
    }
    #endregion

    #region Private Method (Methods)
    /// <summary>
    /// Check if player achieved any achievement.
    /// </summary>
    private void CheckAchievement()
    {
        // Check score achievement.
        GooglePlayServiceManager.Instance.CheckAchievement("ACHIEVEMENT_ID_07", (int)_score, OnAchievementChecked, false);
        // The score is cast to int for the achievement check, so scores above int.MaxValue do not
        // fit.
        GooglePlayServiceManager.Instance.CheckAchievement("ACHIEVEMENT_ID_08", (int)_score, OnAchievementChecked, false);
        GooglePlayServiceManager.Instance.CheckAchievement("ACHIEVEMENT_ID_09", (int)_score, OnAchievementChecked, false);

        // Check multiplier achievement.
        GooglePlayServiceManager.Instance.CheckAchievement("ACHIEVEMENT_ID_10", _multiplier, OnAchievementChecked, false);
        // Multiplier is 1 plus combo/10 with integer division, e.g. combo 25 gives 3.
        GooglePlayServiceManager.Instance.CheckAchievement("ACHIEVEMENT_ID_11", _multiplier, OnAchievementChecked, false);
        GooglePlayServiceManager.Instance.CheckAchievement("ACHIEVEMENT_ID_12", _multiplier, OnAchievementChecked, false);

        // Check typing achievement.
        GooglePlayServiceManager.Instance.CheckAchievement("ACHIEVEMENT_ID_13", _typing, OnAchievementChecked, false);
        // _typing counts correct letters, not whole words.
        GooglePlayServiceManager.Instance.CheckAchievement("ACHIEVEMENT_ID_14", _typing, OnAchievementChecked, false);
        GooglePlayServiceManager.Instance.CheckAchievement("ACHIEVEMENT_ID_15", _typing, OnAchievementChecked, false);
    }

    /// <summary>
    /// Retry game without back to main menu.
    /// Button event.
    /// </summary>
    public void RetryGame()
    {
        // Show interstitial if available.
        RewardManager.Instance.ShowInterstitial();

        // Deactivate this panel.
        Deactivate(() =>
        {
            // Activate this panel again.
            Activate();
        });
    }

    /// <summary>
    /// Button event.
    /// </summary>
    public void ExitGame()
    {
        // Stop the game timer.
        GameManager.Instance.StopGame();

        // Destroy all word.
        foreach (Word falledWord in WordList)
        {
            // Unlike Lose, this neither awards experience nor saves the score.
            Destroy(falledWord.gameObject);
        }

        // Clear word list.
        WordList.Clear();

        // The main menu is shown only after this panel has finished deactivating.
        Deactivate(() =>
        {
            // Show main menu panel.
            GuiManager.Instance.ShowPanel<MainMenuPanel>();
        });
    }
    #endregion
}
