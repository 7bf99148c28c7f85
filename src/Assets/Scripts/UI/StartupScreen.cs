/*
 * Runs startup. It picks a server (saved, live, or chosen in an overlay), then on Android it sets
 * up Google Play Games sign-in and cloud save. After that it registers or logs in and waits for
 * six server responses before showing the Play button. Each async step passes its continuation to
 * scheduleNextFrame, so Update runs it on a later frame. While loading, Update cycles LoadingTexts
 * every four seconds and switches to the ready state once CheckSyncState sets stateSynced. Error
 * overlays offer a retry or a new-user path, and both re-enter the login flow.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using aldetor.server;
using aldetor.server.command;
using aldetor.server.response;

namespace aldetor.ui
{
    public class StartupScreen : IScreen
    {
        public AudioClip backgroundMusic;

        public Spinner spinner;
        public TextIteratorBehaviour text;
        public Button PlayButton;

        public IScreen ServerSelection;
        public IScreen ClientNotSupportedOverlay;
        public ClientAuthenticationErrorOverlay ClientAuthenticationOverlay;

        public MissionConfig TutorialLevel;

        /// <summary>
        /// Shown in order and wrapped back to the start; it must have at least one entry once
        /// looping starts, since index 0 is read directly.
        /// </summary>
        public string[] LoadingTexts;
        int textIdx = 0;

        /// <summary>
        /// Seconds until the next loading text; starting at 0 shows the first text on the first
        /// looping frame.
        /// </summary>
        float timeToNextText = 0;

        /// <summary>
        /// Set only by CheckSyncState once all six received flags are true; never reset here.
        /// </summary>
        bool stateSynced = false;
        /// <summary>
        /// Turned on when a server is known; all of Update's text and ready-state handling depends
        /// on it.
        /// </summary>
        bool loopTexts = false;
        bool missionsReceived = false;
        bool walletReceived = false;
        bool inventoryReceived = false;
        bool hangarReceived = false;
        bool tutorialStateReceived = false;
        bool shipBalancingReceived = false;

        /// <summary>
        /// Holds at most one pending continuation; a second scheduleNextFrame before Update runs
        /// replaces the first.
        /// </summary>
        Action callOnNextFrame;

        // Use this for initialization
        private void Start()
        {
            // Hidden until Update sees the synced state.
            PlayButton.gameObject.SetActive(false);
            PlayButton.onClick.AddListener(onPlayButtonClicked);

            MusicManager.Instance.PlayLooping(backgroundMusic);
        }

        void onPlayButtonClicked()
        {
			LoadingCanvas.Instance.FadeToBlack(0.5f, () => {
                // Until the tutorial mission flag is set, Play loads the tutorial scene;
                // afterwards it loads Hangar. Loading starts only after the 0.5 s fade to black
                // ends.
                if (!TutorialStateManager.Instance.GetBool("Tutorial_Mission_Completed"))
                {
                    SceneManager.LoadSceneAsync(TutorialLevel.SceneId);
                }
                else
                {
                    SceneManager.LoadSceneAsync("Hangar");
                }
            });
        }
        
        private void Update()
        {
            if (loopTexts)
            {
                // Once synced, zeroing the timer and then subtracting deltaTime makes it negative,
                // so the ready branch below runs in this same frame.
                if (stateSynced)
                {
                    timeToNextText = 0f;
                }

                timeToNextText -= Time.deltaTime;
                if (timeToNextText < 0f)
                {
                    if (!stateSynced)
                    {
                        // Adding keeps the cadence; with the timer at -0.1, the next text comes
                        // after 3.9 s rather than 4.
                        timeToNextText += 4f;

                        text.SetText(LoadingTexts[textIdx]);

                        textIdx++;
                        // Wraps the index; with three texts it runs 0, 1, 2, 0.
                        if (textIdx >= LoadingTexts.Length)
                        {
                            textIdx = 0;
                        }
                    }

                    if (stateSynced)
                    {
                        // Turning looping off makes the ready setup run once.
                        loopTexts = false;
                        SetText("All Systems ready");
                        spinner.FadeOut(null);
                        PlayButton.gameObject.SetActive(true);
                    }
                }
            }

            if (callOnNextFrame != null)
            {
                // Cleared before invoking, so a callback that schedules another continuation keeps
                // it, and that one runs on the next frame.
                Action a = callOnNextFrame;
                callOnNextFrame = null;
                a();
            }
        }

        private void scheduleNextFrame(Action _cb)
        {
            callOnNextFrame = _cb;
        }

        public override void Init(object _data)
        {
            GameContext gameContext = GameContext.Instance;
            // Lifts a fade to black left over from the previous scene.
            if (LoadingCanvas.Instance.IsFadeToBlack)
            {
				LoadingCanvas.Instance.FadeToTansparent(0.5f, null);
            }
        }

        public override void Show()
        {
            // Used only in the overlay branch; the selection comes back through onServerSelected.
            ServerSelectionOverlay.Config c = new ServerSelectionOverlay.Config();
            c.autoClose = true;
            c.ServerSelectedCallback = onServerSelected;

            // A stored server starts loading now, a live build uses the live server, and otherwise
            // the user picks one.
            if (LocalDataManager.Instance.IsServerSelected)
            {
                loopTexts = true;
                spinner.FadeIn(defaultStart);
            }
            else if (ClientInfoManager.Instance.IsLiveVersion)
            {
                // check if we know what server to use
                LocalDataManager localData = LocalDataManager.Instance;
                ServerInfo server = ClientInfoManager.Instance.GetLiveServer();
                // If a live build gets no live server, nothing starts: no spinner, no overlay.
                if (server != null)
                {
                    localData.SetServerId(server.Name);
                    ServerQueue.Instance.SetServerURL(server.URL, server.Name);
                    loopTexts = true;
                    spinner.FadeIn(defaultStart);
                }
            }
            else
            {
                ScreenController.Instance.PushOverlay(ServerSelection, c);
            }
        }

        private void onServerSelected(ServerInfo _serverInfo)
        {
            LocalDataManager localData = LocalDataManager.Instance;
            // Stores only the id here, while the live-server path also sets the queue URL.
            localData.SetServerId(_serverInfo.Name);

            loopTexts = true;
            // The spinner's fade-in completion starts defaultStart.
            spinner.FadeIn(defaultStart);
        }

        private void defaultStart()
        {
            // Fixed order: game services, then cloud save, then account; each hands over through
            // scheduleNextFrame.
            checkGameServices(() =>
            {
                checkCloudSave(() =>
                {
                    // load user stuff
                    RegisterOrLogin();
                });
            }
                              );
        }

        private void checkGameServices(Action _next)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                // The GPGS_INIT flag in GameContext makes initialisation and activation happen
                // only once, even if this screen is shown again.
                if (!GameContext.Instance.ReadStateBool("GPGS_INIT", false))
                {
                    var config = new PlayGamesClientConfiguration.Builder().EnableSavedGames().Build();
                    PlayGamesPlatform.InitializeInstance(config);
                    // recommended for debugging:
                    PlayGamesPlatform.DebugLogEnabled = true;
                    // Activate the Google Play Games platform
                    PlayGamesPlatform.Activate();


                    GameContext.Instance.SetState("GPGS_INIT", true);
                }

                // Attempts sign-in only if auto-login is stored as on; the outcome is saved back
                // as the auto-login preference.
                if (LocalDataManager.Instance.GetGooglePlayAutoLogin())
                {
                    Social.localUser.Authenticate((success) =>
                    {
                        LocalDataManager.Instance.StoreGooglePlayAutoLogin(success);
                        // Defers the next step to Update instead of running it inside the
                        // authentication callback.
                        scheduleNextFrame(_next);
                    }
                                                 );
                }
                else
                {
                    scheduleNextFrame(_next);
                }
            }
            else
            {
                scheduleNextFrame(_next);
            }
        }

        private void checkCloudSave(Action _next)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                // Cloud save is enabled and a load is started only for a signed-in user who opted
                // in; otherwise it is disabled. The next step is scheduled without waiting for the
                // load.
                if (Social.localUser.authenticated &&
                    LocalDataManager.Instance.GetUseCloudSave())
                {
                    CloudSaveManager.Instance.EnableCloudSave();
                    CloudSaveManager.Instance.Load();
                }
                else
                {
                    CloudSaveManager.Instance.DisableCloudSave();
                }

                scheduleNextFrame(_next);
            }
            else
            {
                scheduleNextFrame(_next);
            }
        }

        private void RegisterOrLogin()
        {
            ServerQueue sq = ServerQueue.Instance;

            // Existing credentials go straight to login; otherwise registration runs first, and
            // onRegisterResponse stores the new credentials and then logs in.
            if (LocalDataManager.Instance.HasUserCredentials())
            {
                sendLoginCmd();
            }
            else
            {
                RegisterCommand cmd = new RegisterCommand();
                sq.AddHandler<RegisterResponse>(onRegisterResponse);
                sq.QueueCommand(cmd, null);
            }
        }

        private void sendLoginCmd()
        {
            LocalDataManager localData = LocalDataManager.Instance;
            ServerQueue sq = ServerQueue.Instance;

            // Credentials must be set before Login is called.
            sq.SetCredentials(localData.GetUserId(), localData.GetPassword());
            // Subscribed on every call; retryLogin and createNewUser unsubscribe first so that
            // onLoggedIn runs once per attempt.
            sq.LoggedIn += onLoggedIn;

            // The handler removes itself on the first error, so each attempt handles at most one
            // ErrorResponse.
            sq.AddHandler<ErrorResponse>(onErrorResponse);

            sq.Login();
        }

        private void onErrorResponse(IServerResponse _serverResponse)
        {
            ServerQueue.Instance.RemoveHandler<ErrorResponse>(onErrorResponse);

            ErrorResponse e = _serverResponse as ErrorResponse;
            if (e != null)
            {
                // Code 7 pushes ClientNotSupportedOverlay, whose button opens e.extra through
                // OpenURL; AutoClose false keeps it open. Codes other than 7 and 2 are not handled
                // here.
                if (e.code == 7)
                {
                    SimpleOverlay.Config config = new SimpleOverlay.Config();
                    config.ButtonClickedCallback = () =>
                    {
                        Application.OpenURL(e.extra);
                    };
                    config.AutoClose = false;
                    ScreenController.Instance.PushOverlay(ClientNotSupportedOverlay, config);
                }

                // Code 2 offers the choice between retrying with the stored user and registering a
                // fresh one.
                if (e.code == 2)
                {
                    ClientAuthenticationErrorOverlay.Config config = new ClientAuthenticationErrorOverlay.Config();
                    config.userId = LocalDataManager.Instance.GetUserId();
                    config.OnNewUserCallback = createNewUser;
                    config.OnRetryCallback = retryLogin;
                    ScreenController.Instance.PushOverlay(ClientAuthenticationOverlay, config);
                }
            }
        }

        /// <summary>
        /// sendLoginCmd re-adds both the LoggedIn subscription and the error handler.
        /// </summary>
        private void retryLogin()
        {
            ServerQueue.Instance.LoggedIn -= onLoggedIn;
            sendLoginCmd();
        }

        /// <summary>
        /// Registration leads to onRegisterResponse, which overwrites the stored credentials and
        /// logs in again.
        /// </summary>
        private void createNewUser()
        {
            ServerQueue.Instance.LoggedIn -= onLoggedIn;
            RegisterCommand cmd = new RegisterCommand();
            ServerQueue sq = ServerQueue.Instance;
            sq.AddHandler<RegisterResponse>(onRegisterResponse);
            sq.QueueCommand(cmd, null);
        }

        private void onLoggedIn()
        {
            ServerQueue sq = ServerQueue.Instance;

            // Unsubscribes first so a later LoggedIn event does not queue the commands again.
            sq.LoggedIn -= onLoggedIn;

            // Handlers are in place before the commands are queued, so they are ready when
            // responses arrive.
            sq.AddHandler<WalletResponse>(onWalletReceived);
            sq.AddHandler<HangarResponse>(onHangarReceived);
            sq.AddHandler<InventoryResponse>(onInventoryReceived);
            sq.AddHandler<MissionsResponse>(onMissionsReceived);
            sq.AddHandler<TutorialStateResponse>(onTutorialStateResponse);
            sq.AddHandler<ShipBalancingResponse>(onShipBalancingReceived);

            GetUserCommand userCmd = new GetUserCommand(LocalDataManager.Instance.GetUserId());
            // Two commands are queued; the six handlers above wait for one response type each, in
            // any order.
            sq.QueueCommand(userCmd, null);

            GetBalancingCommand balancingCmd = new GetBalancingCommand();
            sq.QueueCommand(balancingCmd, null);
        }

        private void onShipBalancingReceived(IServerResponse _serverResponse)
        {
            // Each handler removes itself and sets its own flag, so arrival order does not matter;
            // CheckSyncState tests all six.
            ServerQueue.Instance.RemoveHandler<ShipBalancingResponse>(onShipBalancingReceived);

            shipBalancingReceived = true;

            CheckSyncState();
        }

        private void onTutorialStateResponse(IServerResponse _serverResponse)
        {
            ServerQueue.Instance.RemoveHandler<TutorialStateResponse>(onTutorialStateResponse);

            tutorialStateReceived = true;

            CheckSyncState();
        }

        private void onMissionsReceived(IServerResponse _serverResponse)
        {
            ServerQueue.Instance.RemoveHandler<MissionsResponse>(onMissionsReceived);

            missionsReceived = true;

            CheckSyncState();
        }

        private void onInventoryReceived(IServerResponse _serverResponse)
        {
            ServerQueue.Instance.RemoveHandler<InventoryResponse>(onInventoryReceived);

            inventoryReceived = true;

            CheckSyncState();
        }

        private void onHangarReceived(IServerResponse _serverResponse)
        {
            ServerQueue.Instance.RemoveHandler<HangarResponse>(onHangarReceived);

            hangarReceived = true;

            CheckSyncState();
        }

        private void onWalletReceived(IServerResponse _serverResponse)
        {
            ServerQueue.Instance.RemoveHandler<WalletResponse>(onWalletReceived);

            walletReceived = true;

            CheckSyncState();
        }

        private void CheckSyncState()
        {
            // Does nothing until the last of the six arrives.
            if (walletReceived && inventoryReceived && hangarReceived && missionsReceived && tutorialStateReceived && shipBalancingReceived)
            {
                stateSynced = true;
            }
        }

        private void onRegisterResponse(IServerResponse _serverResponse)
        {
            ServerQueue sq = ServerQueue.Instance;
            // Removes itself so only the first RegisterResponse is handled.
            sq.RemoveHandler<RegisterResponse>(onRegisterResponse);

            RegisterResponse r = _serverResponse as RegisterResponse;

            // If the response is not a RegisterResponse, nothing is stored and the flow stops
            // here.
            if (r != null)
            {
                LocalDataManager localData = LocalDataManager.Instance;
                // Must come before sendLoginCmd, which reads the credentials back from
                // LocalDataManager.
                localData.StoreUserCredentials(r.userId, r.password);
                sendLoginCmd();
            }
        }

        public void SetText(string _text)
        {
            text.SetText(_text);
        }

        public override void FadeIn(Action _callback)
        {
            // Finishes immediately; _callback must not be null.
            _callback();
        }

        public override void FadeOut(Action _callback)
        {
            _callback();
        }

        public override SerializableData Serialize()
        {
            return new SerializableData();
        }

        public override void Deserialize(SerializableData _data)
        {
            
        }
    }
}
