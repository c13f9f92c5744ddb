/*
 * Decides whether the game runs online or offline and keeps a game clock that other code reads
 * through CurrentTime. Initialize tests reachability: online it fetches the server time, offline
 * it starts from the device clock. Either way a coroutine then advances the clock by one second
 * each second and raises OnTimeChanged. When the state changes from offline to reachable, the test
 * first loads the Google Play, Firebase, social media and reward managers before reporting
 * success. The manager counts as initialized only once the clock has a starting value.
 */
using System;
using System.Collections;
using QualeMex.Assets.Scripts.Utilities;
using UnityEngine;
using UnityEngine.Events;

namespace QualeMex.Assets.Scripts.Managers{
    public class DatabaseManager : Manager<DatabaseManager>
    {
        public NetworkStateEnum NetworkState;

        
        [HideInInspector][SerializeField] string _encryptionKey = string.Empty;
        public string EncryptionKey => _encryptionKey;
        /// <summary>
        /// The key as UTF-8 bytes, recomputed on every access.
        /// </summary>
        public byte[] EncryptionKeyBytes => System.Text.Encoding.UTF8.GetBytes(EncryptionKey);

        Coroutine _timeEnumerator;
        DateTime _currentTime;
        public static DateTime CurrentTime => Instance._currentTime;
        
        public UnityAction<DateTime> OnTimeChanged;

        public override void Initialize()
        {
            TestConnection((value) =>
            {
                //set Network State enum
                NetworkState = value ? NetworkStateEnum.Online : NetworkStateEnum.Offline;
                
                if(value)
                {
                    GetServerTime((time) =>
                    {
                        _currentTime = time;
                        // base.Initialize runs only after the server time arrives, so CurrentTime
                        // already holds a value once this manager reports initialized.
                        base.Initialize();
                    });
                }
                else
                {
                    // Offline, the device clock is used, and the ticking coroutine is started only
                    // if none is running yet.
                    if(_timeEnumerator == null)
                    {
                        _currentTime = DateTime.Now;
                        _timeEnumerator = StartCoroutine(StartTimeEnumerator());
                    }
                    base.Initialize();
                }
            });
        }
        
        public void GetServerTime(UnityAction<DateTime> onGetServerTime)
        {
            StartCoroutine(GetServerTimeEnumerator(onGetServerTime));
        }

        IEnumerator GetServerTimeEnumerator(UnityAction<DateTime> onGetServerTime)
        {
            var www = new WWW(FirebaseFunctionsManager.Instance.FunctionUrl + "GetServerTime");

            yield return www;

            var unixString = www.text;

            // The response holds Unix seconds, possibly with a fraction. The fraction is cut off
            // and three zeros are appended to give milliseconds; for example, 12.5 becomes 12000.
            if (unixString.Contains("."))
            {
                unixString = unixString.Substring(0, unixString.IndexOf("."));
            }

            // A failed request keeps the device's clock, as an offline start does.
            var unix = string.IsNullOrEmpty(www.error) ? long.Parse(unixString + "000") : Utility.ConvertToUnixTime(DateTime.Now);
            var dateTime = Utility.UnixTimeStampToDateTime(unix);
            
            _currentTime = dateTime;

            Debug(dateTime);

            onGetServerTime?.Invoke(dateTime);

            // Any running clock coroutine is replaced, so exactly one ticks and it starts from the
            // freshly fetched time.
            if (_timeEnumerator != null) StopCoroutine(_timeEnumerator);
            _timeEnumerator = StartCoroutine(StartTimeEnumerator());
        }

        IEnumerator StartTimeEnumerator()
        {
            // Each tick adds exactly one second after a wait of at least one second, so the clock
            // lags real time by the frame delays that build up.
            while(true)
            {
                yield return new WaitForSeconds(1);
                _currentTime = _currentTime.AddSeconds(1);
                
                OnTimeChanged?.Invoke(_currentTime);
            }
        }

        #region Connection functions
        public void TestConnection(UnityAction<bool> onTestConnectionFinished)
        {   
            StartCoroutine(TestConnectionEnumerator(onTestConnectionFinished));
        }
        
        IEnumerator TestConnectionEnumerator(UnityAction<bool> onTestConnectionFinished)
        {
            // When the device is unreachable, the state is set to offline and the callback gets
            // false after a short wait.
            if(Application.internetReachability == NetworkReachability.NotReachable)
            {
                NetworkState = NetworkStateEnum.Offline;
                
                yield return new WaitForSeconds(0.1f);
            }
            else
            {
                // A change from offline to reachable runs the online startup, which reports true
                // itself. yield break then skips the final report, so the callback fires only
                // once.
                if(NetworkState == NetworkStateEnum.Offline)
                {
                    NetworkState = NetworkStateEnum.Online;
                    
                    OnlineInitialize(onTestConnectionFinished);
                    yield break;
                }
                else
                {
                    NetworkState = NetworkStateEnum.Online;
                    
                    yield return new WaitForSeconds(0.1f);
                }
            }
            
            // Reachability is read again here, so a change during the 0.1 s wait shows up in the
            // result.
            onTestConnectionFinished.Invoke(Application.internetReachability != NetworkReachability.NotReachable);
        }

        #region Online Initialization
        void OnlineInitialize(UnityAction<bool> onTestConnectionFinished)
        {
            // These managers are queued and then loaded in one batch by LoadingManager between two
            // FaderPanel transitions. The connection callback fires only after that loading ends.
            LoadingManager.AddLoading(GooglePlayServiceManager.Instance);
            LoadingManager.AddLoading(FirebaseManager.Instance);
            LoadingManager.AddLoading(SocialMediaManager.Instance);
            LoadingManager.AddLoading(RewardManager.Instance);
            
            GuiManager.Instance.ShowPanel<FaderPanel>(false, () =>
            {
                LoadingManager.StartLoading(() =>
                {
                    onTestConnectionFinished.Invoke(true);
                    GuiManager.Instance.ShowPanel<FaderPanel>(true, null);
                },0.1f);
            });
        }
        #endregion
        #endregion
        public enum NetworkStateEnum
        {
            Online, Offline
        }
    }
}
