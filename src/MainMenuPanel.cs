using Assets.Scripts.Enums;

using GooglePlayGames;
using GooglePlayGames.BasicApi;

using QualeMex.Assets.Scripts.Managers;

using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

/// <summary>
/// Main menu: shows profile data, login state and the top three daily leaderboard entries.
/// </summary>
public class MainMenuPanel : BasePanel
{
    #region Serialized Field (Fields)
    /// <summary>
    /// Text to change and show online player name or local player name.
    /// </summary>
    public Text PlayerNameText;

    /// <summary>
    /// Text to show online player level.
    /// </summary>
    public Text PlayerLevelText;

    /// <summary>
    /// Text to show online player experience.
    /// </summary>
    public Text PlayerExperienceText;

    /// <summary>
    /// Experience UI Bar to inform how much more experience needed to reach next level.
    /// </summary>
    public Slider ExperienceSlider;

    /// <summary>
    /// User Profile Picture.
    /// </summary>
    public RawImage PlayerProfilePictureRawImage;

    /// <summary>
    /// Leaderboard item panel instances will be placed in here.
    /// </summary>
    public RectTransform LeaderboardParent;

    /// <summary>
    /// Replace button panel to show while user is login anonym.
    /// </summary>
    public RectTransform AnonymPanel;

    /// <summary>
    /// Replace anonym panel to show while user is not login anonym.
    /// </summary>
    public RectTransform MenuButton;

    /// <summary>
    /// Google Play Service login button.
    /// </summary>
    public Button LoginButton;
    #endregion

    #region Private Field (Fields)
    /// <summary>
    /// Cache and Instantiate leaderboard item prefab.
    /// </summary>
    private LeaderboardItem _leaderboardItemPrefab;

    /// <summary>
    /// Temporary list of Rank.
    /// </summary>
    private List<LeaderboardItem> _leaderboardItemList = new List<LeaderboardItem>();

    /// <summary>
    /// Check if there is any delay refreshing leaderboard.
    /// </summary>
    private bool _isRefreshingLeaderboard;
    #endregion

    #region Public Method (Methods)
    /// <summary>
    /// Show main menu panel.
    /// </summary>
    /// <param name="onActivated"></param>
    public override void Activate(UnityAction onActivated = null)
    {
        // Enable or disable Login button.
        LoginButton.interactable = FirebaseAuthenticationManager.User == null ? true : false;

        // Refresh Leaderboard.
        RefreshLeaderboard();

        // Login availability and the leaderboard are refreshed before the panel is shown.
        base.Activate(onActivated);
    }

    /// <summary>
    /// Initialize this panel.
    /// </summary>
    public override void Initialize()
    {
        // Subscribe to ProfileData's event.
        ProfileData.OnProfileDataUpdated += OnProfileDataUpdated;

        // Cache prefab.
        _leaderboardItemPrefab = GuiManager.Instance.GetPrefab<LeaderboardItem>();

        // Finally.
        base.Initialize();
    }

    /// <summary>
    /// Show main menu or prompt to login first.
    /// </summary>
    public void CheckUser()
    {
        // Login as anonym if user isn't login.
        if (FirebaseAuthenticationManager.User == null)
        {
            // Only one of the two panels is enabled here; neither is hidden, so a later call can
            // leave both visible.
            AnonymPanel.gameObject.SetActive(true);
        }
        else
        {
            // The login button stays usable only while no Firebase user exists.
            MenuButton.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Login to Google Play Services and load Online Data.
    /// Button on inspector.
    /// </summary>
    public void LoginToGooglePlay()
    {
        // Disable login button.
        LoginButton.interactable = false;

        // Sign In to Google Play Service and load data.
        GooglePlayServiceManager.Login((task) =>
        {
            // Enable login button.
            LoginButton.interactable = FirebaseAuthenticationManager.User == null ? true : false;
        });
    }

    /// <summary>
    /// Invoked from ProfileData when there is update from database.
    /// </summary>
    /// <param name="data"></param>
    private void OnProfileDataUpdated(ProfileData data)
    {
        // Update Username.
        PlayerNameText.text = data.Username;

        // Update experience.
        PlayerExperienceText.text = (int)data.Experience + "/" + 100;

        // Update level.
        PlayerLevelText.text = data.Level.ToString();

        // Update Expirance bar.
        ExperienceSlider.value = data.Experience;

        // Load and update Profile Picture.
        GuiManager.Instance.GetPictureFromUrl(data.ProfilePictureUrl, delegate (Texture2D texture)
        {
            // The texture arrives asynchronously and replaces whatever picture is shown when it
            // lands.
            PlayerProfilePictureRawImage.texture = texture;
        });
    }

    /// <summary>
    /// Get highest score list.
    /// Called by player when Login to google play service sucessfully.
    /// </summary>
    public void RefreshLeaderboard()
    {
        // Only refresh when player has signed in.
        if (!PlayGamesPlatform.Instance.IsAuthenticated())
        {
            // LoadScores and LoadUsers need a signed-in Play Games session.
            return;
        }

        // Check if there is delay action to refresh leaderboard before perform.
        if (_isRefreshingLeaderboard)
        {
            // Prevents overlapping loads that would destroy and recreate items at the same time.
            return;
        }

        // Set the state to updatin to prevent new update.
        _isRefreshingLeaderboard = true;

        // Destroy previous leaderboard item.
        foreach (LeaderboardItem item in _leaderboardItemList)
        {
            // Old rows are destroyed before the new request, so the list is empty while it loads.
            Destroy(item.gameObject);
        }

        // Clear temporary leaderboardItem list.
        _leaderboardItemList.Clear();

        // Load top 3 leaderboard.
        PlayGamesPlatform.Instance.LoadScores("LEADERBOARD_ID", LeaderboardStart.TopScores, 3, LeaderboardCollection.Public, LeaderboardTimeSpan.Daily, (data) =>
        {
            // Create temporary list to hold player UserID list.
            List<string> userIDList = new List<string>();

            // Because of Technical issue, if player score is not exist then the foreach loop will automatically pass.
            // Loop on every data.
            foreach (IScore score in data.Scores)
            {
                // Track userID.
                userIDList.Add(score.userID);

                // Instantiate and cache temporary leaderboard.
                _leaderboardItemList.Add(Instantiate(_leaderboardItemPrefab, LeaderboardParent).Setup(score));
            }

            // Retrieve Players in this list.
            PlayGamesPlatform.Instance.LoadUsers(userIDList.ToArray(), (profiles) =>
            {
                // Loop on each player.
                foreach (LeaderboardItem item in _leaderboardItemList)
                {
                    // Match the correct name and ID.
                    foreach (IUserProfile profile in profiles)
                    {
                        // Check ID.
                        if (item.ScoreData.userID != profile.id)
                        {
                            // Items start with the score data; the display name is filled in once
                            // the matching profile arrives.
                            continue;
                        }

                        // Replace player name with the profile user name.
                        item.LeaderboardNameText.text = profile.userName;
                        // IDs are matched one to one, so the search stops at the first match.
                        break;
                    }
                }
            });

            // Unlock the state to perform later update.
            _isRefreshingLeaderboard = false;
        });
    }
    #endregion

    #region Play Game Button Event (Methods)

    /// <summary>
    /// OnClick Button Event.
    /// </summary>
    /// <param name="gameType"></param>
    /// <param name="difficulty"></param>
    public void PlayGame(GameTypeEnum gameType, DifficultyEnum difficulty)
    {
        // Loading begins only after the menu has finished deactivating.
        Deactivate(() =>
        {
            // Set game state.
            GameManager.GameState = GameStateEnum.Loading;

            // Play solo game.
            GameManager.Instance.PlayGame(gameType, difficulty);
        });
    }

    /// <summary>
    /// Button Event on Easy Solo Game.
    /// </summary>
    public void PlayEasySolo()
    {
        // The buttons differ only in difficulty; all three start a solo game.
        PlayGame(GameTypeEnum.Solo, DifficultyEnum.Easy);
    }

    /// <summary>
    /// Button Event on Medium Solo Game.
    /// </summary>
    public void PlayMediumSolo()
    {
        PlayGame(GameTypeEnum.Solo, DifficultyEnum.Medium);
    }

    /// <summary>
    /// Button Event on Hard Solo Game.
    /// </summary>
    public void PlayHardSolo()
    {
        PlayGame(GameTypeEnum.Solo, DifficultyEnum.Hard);
    }
    #endregion

    #region Google Play Service Method (Methods)
    /// <summary>
    /// Open leaderboard that user can see their ranking.
    /// </summary>
    public void OpenLeaderboard()
    {
        // The leaderboard UI needs a signed-in Play Games session, so the tap is ignored
        // otherwise.
        if (!PlayGamesPlatform.Instance.IsAuthenticated())
        {
            return;
        }

        // Show leaderboard.
        PlayGamesPlatform.Instance.ShowLeaderboardUI("LEADERBOARD_ID");
    }

    /// <summary>
    /// Show achievement that user can reach a certain goal.
    /// </summary>
    public void ShowAchievement()
    {
        // The achievement UI also needs a signed-in session.
        if (!PlayGamesPlatform.Instance.IsAuthenticated())
        {
            return;
        }

        // Show achievements.
        PlayGamesPlatform.Instance.ShowAchievementsUI();
    }
    #endregion
}
