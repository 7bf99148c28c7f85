/*
 * Keeps one GameContext that persists across scene loads and holds a string-keyed state dictionary
 * for passing values between scenes. Instance creates the object on first use, and Awake keeps it
 * alive, destroys duplicates and touches the other manager singletons so they exist early. Start
 * runs the server queue worker as a coroutine on this object and handles server errors. Update
 * checks connection health every few frames. OnApplicationPause handles notifications, and
 * resuming after more than ten minutes sends the player back to the standby scene.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using aldetor.util;
using aldetor.server;

namespace aldetor
{
    /// <summary>
    /// Singleton: lives through all scenes
    /// holds game state
    /// creates new Game State Objects
    /// </summary>
    public class GameContext : MonoBehaviour 
    {
        private static GameContext instance;
        
		private bool ignoreSuspends = false;
		private float lastSuspend;
		
        public Dictionary<string, object> state = new Dictionary<string, object>();
    
        private int counter = 10;

        private static bool initialized = false;
        
        public static bool Initialized
        {
            // Reflects the server queue connection state.
            get{ return ServerQueue.Instance.Conncted; }
        }

        public static GameContext Instance 
        {
            get { 
                // AddComponent runs Awake immediately, and Awake assigns instance, so the getter
                // returns the new component.
                if (instance == null) {
                    GameObject go = new GameObject("GameContext");
                    go.AddComponent<GameContext>();
                }
                
                return instance; 
            }
        }
    
        public void SetState(string _key, object _val)
        {
            if (state.ContainsKey(_key)) {
                state[_key] = _val;
            } else {
                state.Add(_key, _val);
            }
        }
	
        /// <summary>
        /// The explicit cast throws if the stored value is not a bool. ReadStateInt and
        /// ReadStateString behave the same way for their types.
        /// </summary>
        public bool ReadStateBool(string _key, bool _default)
		{
			if (state.ContainsKey (_key)) {
				return (bool)state[_key];
			} else {
				return _default;
			}
		}
		
		public string ReadStateString(string _key, string _default = null)
		{
			if (state.ContainsKey (_key)) {
				return (string)state[_key];
			} else {
				return _default;
			}
		}
		
		public int ReadStateInt(string _key, int _default = 0)
		{
			if (state.ContainsKey (_key)) {
				return (int)state[_key];
			} else {
				return _default;
			}
		}
		
		public T ReadStateObject<T>(string _key) where T: class
		{
			if (state.ContainsKey (_key)) {
                // Unlike the other readers, a stored value of the wrong type yields null here
                // instead of throwing.
                return state[_key] as T;
			} else {
                return null;
			}
		}

        void Awake()
        {
            if (instance == null) {
                instance = this;
                DontDestroyOnLoad(gameObject);
            } else if (instance != this) {
                Debug.Log("Destroy duplicate GameContext!");
                Destroy(gameObject);
                return;
            }

            FacebookHelper.Instance.OnAppStart();

            QualityManager qm = QualityManager.Instance;
            WalletManager wm = WalletManager.Instance;
            HangarManager hm = HangarManager.Instance;
            InventoryManager im = InventoryManager.Instance;
            MissionManager mm = MissionManager.Instance;
            StoreManager sm = StoreManager.Instance;
            TutorialStateManager tm = TutorialStateManager.Instance;
            ServerTimeManager stm = ServerTimeManager.Instance;
            ModifierManager mm2 = ModifierManager.Instance;
            StatisticsManager sm2 = StatisticsManager.Instance;
            AchievementsManager am = AchievementsManager.Instance;
            AdvertismentsManager adm = AdvertismentsManager.Instance;
            UserDataManager udm = UserDataManager.Instance;
            AudioVolumeManager audm = AudioVolumeManager.Instance;
            RatingManager rm = RatingManager.Instance;

            qm.ApplyDeviceSettings();
        }

        void Start()
        {
            StartCoroutine(ServerQueue.Instance.WorkerThread(this));
            ServerQueue.Instance.AddHandler<server.response.ErrorResponse>(onErrorResponse);
        }

        void onErrorResponse(server.response.IServerResponse _serverResponse)
        {
            server.response.ErrorResponse errorResoponse = _serverResponse as server.response.ErrorResponse;
            if (errorResoponse != null) {
                // Error codes 1, 2 and 7 are ignored entirely. Any other error shows the popup
                // only when it is marked not recoverable.
                if (errorResoponse.code == 1 ||
                    errorResoponse.code == 2 ||
                    errorResoponse.code == 7) {
                    return;
                } else if (!errorResoponse.recoverable) {
                    ScreenController.Instance.ShowErrorPopup();
                }
            }
        }

        void Update()
        {
            // counter starts at 10, so the first check happens on the 11th frame and every 10th
            // frame after that.
            counter -= 1;
            if (counter < 0) {
                counter += 10;
                // More than 4 errors or a wait above 4 seconds shows the connection popup again on
                // each check while the condition holds.
                if (ServerQueue.Instance.ErrorCount > 4 ||
                    ServerQueue.Instance.RequestWaitTime > 4.0f) {
                    ScreenController.Instance.ShowConnectionPopup();
                }
            }
        }
		
		void OnApplicationPause(bool _pause)
		{
			// Notifications are scheduled only when pausing while connected. Any other call,
			// including resume, cancels them.
			if (_pause && Initialized) {
				NotificationManager.Instance.ScheduleLocalNotifications();
			} else {
				NotificationManager.Instance.CancelAllNotifications();
			}
			
			if (_pause) {
				// Real time is used so the suspend duration does not depend on the game's time
				// scale.
				lastSuspend = Time.realtimeSinceStartup;
			}
			
			if (!_pause && !ignoreSuspends) {
				FacebookHelper.Instance.OnAppResume();
				if (Time.realtimeSinceStartup - lastSuspend > 600.0f) { // reset after 10 min
					SceneManager.LoadSceneAsync("StandbyScene");
				}
			}
		}
		
		public void IgnoreSuspends()
		{
			ignoreSuspends = true;
		}
		
		public void RestoreSuspendBehaviour()
		{
			ignoreSuspends = false;
		}
    }
}
