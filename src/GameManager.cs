/*
 * Drives startup and the game loop. Awake starts GUI initialization; when the GUI reports done,
 * every sibling loadable not yet initialized is queued and loading starts. When loading completes,
 * the manager reads constants, finishes its own initialization and opens the main menu, first
 * updating the profile from the signed-in account if the names differ. During play, a coroutine
 * ticks once a second, counting play time and adding words to the in-game panel.
 */
using System.Collections;
using Assets.Scripts.Enums;
using GooglePlayGames;
using QualeMex.Assets.Scripts.Managers;
using UnityEngine;
using UnityEngine.Events;

public class GameManager : Manager<GameManager>
{
    /// <summary>
    /// Static so that other classes can read it; LibraryManager uses its integer value to bound the
    /// word lengths it draws.
    /// </summary>
    public static DifficultyEnum CurrentDifficulty;
    private Coroutine _gameCoroutine;
    public int TotalPlayTime = 0;

    public static GameStateEnum GameState;

    protected override void Awake()
    {
        base.Awake();
        Initialize();
    }

    /// <summary>
    /// Does not call base.Initialize here; that happens in OnLoadingCompleted, after loading has
    /// finished.
    /// </summary>
    public override void Initialize()
    {
        GuiManager.Instance.OnInitialized += Loading;
        GuiManager.Instance.Initialize();
    }

    public void PlayGame(GameTypeEnum gameType, DifficultyEnum difficulty)
    {
        CurrentDifficulty = difficulty;
        switch (gameType)
        {
            case GameTypeEnum.Solo:
                GuiManager.Instance.ShowPanel<InGamePanel>(true);
                break;
            default:
                break;
        }
    }

    public void StartGame()
    {
        GameState = GameStateEnum.Start;
        // Stops any running loop first, so a restart never leaves two loops adding words.
        if (_gameCoroutine != null)
        {
            StopCoroutine(_gameCoroutine);
        }

        TotalPlayTime = 0;
        _gameCoroutine = StartCoroutine(GameEnumerator());
    }
    
    public void StopGame()
    {
        GameState = GameStateEnum.Idle;
        // Expects StartGame to have set _gameCoroutine.
        StopCoroutine(_gameCoroutine);
    }

    private IEnumerator GameEnumerator()
    {
        while (true)
        {
            // While the player has lost, the loop waits one frame at a time, and neither play time
            // nor words advance.
            if (!InGamePanel.Instance.IsLose)
            {
                yield return new WaitForSeconds(1f);
                TotalPlayTime++;
                InGamePanel.Instance.UpdatePerSecond();
                // The value runs from 0 to 99, so a word is added on about 75% of ticks. The loop
                // then waits one second for every five letters; a 10-letter word adds 2 seconds.
                var random = Random.Range(0, 100);
                if (random < 75)
                {
                    var word = InGamePanel.Instance.AddWord();
                    yield return new WaitForSeconds(word.Letters.Count / 5f);
                }
            }
            else
            {
                yield return null;
            }
        }
    }

    private void Loading()
    {
        GameState = GameStateEnum.Loading;

        // Scans every child of this object's parent and skips the manager itself.
        for (var i = 0; i < transform.parent.childCount; i++)
        {
            var child = transform.parent.GetChild(i);
            var component = child.GetComponent<ILoadable>();
            
            if (child != transform && !component.IsInitialized)
            {
                LoadingManager.AddLoading(component);
                Debug(component);
            }
        }

        LoadingManager.StartLoading(OnLoadingCompleted, 0.1f);
    }

    private void OnLoadingCompleted()
    {
        GameState = GameStateEnum.Idle;
        GameConst.Load();
        base.Initialize();

        // If the account's display name differs from the stored username, the menu opens and the
        // profile is then rewritten from the account. Otherwise the saved profile loads first and
        // the menu opens afterwards.
        if (FirebaseAuthenticationManager.User != null &&
            ProfileData.Instance.Username != FirebaseAuthenticationManager.User.DisplayName)
        {
            var name = FirebaseAuthenticationManager.User.DisplayName;
            var email = FirebaseAuthenticationManager.User.Email;
            var photo = FirebaseAuthenticationManager.User.PhotoUrl == null ? string.Empty : FirebaseAuthenticationManager.User.PhotoUrl.AbsoluteUri;
            // An empty account photo falls back to the Play Games image, but only when that
            // platform is authenticated.
            if (photo == string.Empty && PlayGamesPlatform.Instance.IsAuthenticated())
            {
                photo = PlayGamesPlatform.Instance.GetUserImageUrl();
            }
            GuiManager.GetPanel<MainMenuPanel>().Activate(() =>
            {
                ProfileData.Instance.UpdateData(name, email, photo);
            });
        }
        else
        {
            ProfileData.Load(() =>
            {
                GuiManager.GetPanel<MainMenuPanel>().Activate();
            });
        }
    }
}
