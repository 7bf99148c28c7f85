/*
 * Sends game commands to the server one at a time and routes the replies to registered handlers.
 * Callers add commands with QueueCommand. WorkerThread, which a MonoBehaviour must run as a
 * coroutine, takes the first command that can go out and waits for its web request. On a network
 * error it retries after a growing delay; otherwise processServerMessage splits the reply into
 * typed messages, calls the handlers for each type and reports whether the command should be
 * resent. Commands that need a session stay queued until onLogin, registered for SessionResponse,
 * stores a session id.
 */
using aldetor.server.command;
using aldetor.server.response;
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using aldetor.balancing;

namespace aldetor.server
{
    public class ServerQueue
    {
        /// <summary>
        /// Created on first access through Instance; every caller shares this one queue.
        /// </summary>
        private static ServerQueue instance;

        public static ServerQueue Instance
        {
            get
            {
                if(instance == null)
                {
                    instance = new ServerQueue();
                }
                return instance;
            }
        }

        /// <summary>
        /// Default server address and id; SetServerURL replaces both.
        /// </summary>
        private string hostUrl = "http://192.168.178.178:3117";
        private string serverId = "default";
        /// <summary>
        /// Set by onLogin; while null, commands that require a session are held back.
        /// </summary>
        private string sessionId;
        /// <summary>
        /// Credentials from SetCredentials, used for every login command, including the one queued
        /// automatically after error code 1.
        /// </summary>
        private string userId;
        private string password;

        /// <summary>
        /// True once a login reply has supplied a session id; no member of this class sets it back
        /// to null.
        /// </summary>
        public bool Conncted
        {
            get { return sessionId != null; }
        }

        /// <summary>
        /// Raised after each network failure once more than four have happened in a row.
        /// </summary>
        public event Action NetworkError;
        public event Action LoggedIn;

        /// <summary>
        /// Seconds the current request has been in flight, in real time; 0 when no request is
        /// pending.
        /// </summary>
        public float RequestWaitTime
        {
            get
            {
                if (!waitingForRequest)
                {
                    return 0;
                }
                else
                {
                    return Time.realtimeSinceStartup - lastRequestStart;
                }
            }
        }

        public int ErrorCount
        {
            get
            {
                return errorCount;
            }
        }

        public string ServerId
        {
            get
            {
                return serverId;
            }
        }

        public string SessionId
        {
            get
            {
                return sessionId;
            }
        }

        private int errorCount;
        /// <summary>
        /// Retry delay in seconds; doubles on each network error up to 5 and returns to 0.1 after a
        /// success.
        /// </summary>
        private float waitTime = 0.1f;

        private float lastRequestStart;
        private bool waitingForRequest;
        /// <summary>
        /// Set by Reset so the reply of the request already in flight is neither processed nor
        /// retried.
        /// </summary>
        private bool ignoreCurrentRequest;

        /// <summary>
        /// A queued command plus the optional callback run after its reply has been handled.
        /// </summary>
        public class CommandWithCallback
        {
            public IServerCommand command;
            public Action callback;
        }

        private List<CommandWithCallback> queue = new List<CommandWithCallback>();

        /// <summary>
        /// Maps the type name of each message in a reply to the class JsonUtility fills; messages
        /// with an unlisted type are ignored.
        /// </summary>
        private Dictionary<string, Type> serverResponseLookup = new Dictionary<string, Type>();
        /// <summary>
        /// Handlers per response class, called in registration order.
        /// </summary>
        private Dictionary<Type, List<Action<IServerResponse>>> handlers = new Dictionary<Type, List<Action<IServerResponse>>>();

        /// <summary>
        /// Set when a reply carries error code 1; the worker then puts a login command at the head
        /// of the queue.
        /// </summary>
        private bool queueLoginBeforeNextRequest;

        private ServerQueue()
        {
            // A new response type needs an entry here, otherwise its messages never reach a
            // handler.
            serverResponseLookup.Add("serverVersion", typeof(ServerVersionResponse));
            serverResponseLookup.Add("register", typeof(RegisterResponse));
            serverResponseLookup.Add("session", typeof(SessionResponse));
            serverResponseLookup.Add("error", typeof(ErrorResponse));
            serverResponseLookup.Add("wallet", typeof(WalletResponse));
            serverResponseLookup.Add("hangar", typeof(HangarResponse));
            serverResponseLookup.Add("ship", typeof(ShipResponse));
            serverResponseLookup.Add("inventory", typeof(InventoryResponse));
            serverResponseLookup.Add("missions", typeof(MissionsResponse));
            serverResponseLookup.Add("mission", typeof(MissionResponse));
            serverResponseLookup.Add("shopReply", typeof(ShopReplyResponse));
            serverResponseLookup.Add("tutorialState", typeof(TutorialStateResponse));
            serverResponseLookup.Add("serverTime", typeof(ServerTimeResponse));
            serverResponseLookup.Add("shipBalancing", typeof(ShipBalancingResponse));
            serverResponseLookup.Add("missionBalancing", typeof(MissionBalancingResponse));
            serverResponseLookup.Add("modifier", typeof(ModifierResponse));
            serverResponseLookup.Add("statistics", typeof(StatisticsResponse));
            serverResponseLookup.Add("achievements", typeof(AchievementsResponse));
            serverResponseLookup.Add("advertisments", typeof(AdvertismentsResponse));
            serverResponseLookup.Add("reward", typeof(RewardResponse));
            serverResponseLookup.Add("userInfo", typeof(UserInfoResponse));
            serverResponseLookup.Add("userData", typeof(UserDataResponse));
            serverResponseLookup.Add("genericBalancing", typeof(GenericBalancingResponse));

            // The queue listens for its own login replies to capture the session id.
            AddHandler<SessionResponse>(onLogin);
        }

        public void SetCredentials(string _userId, string _password)
        {
            userId = _userId;
            password = _password;
        }


        /// <summary>
        /// The same handler may be added more than once and is then called once per registration.
        /// </summary>
        public void AddHandler<T>(Action<IServerResponse> _handler)where T:IServerResponse
        {
            Type type = typeof(T);
            if(!this.handlers.ContainsKey(type))
            {
                this.handlers.Add(type, new List<Action<IServerResponse>>());
            }
            this.handlers[type].Add(_handler);
        }

        /// <summary>
        /// Removes one registration of the handler; unknown types or handlers are ignored.
        /// </summary>
        public void RemoveHandler<T>(Action<IServerResponse> _handler)where T:IServerResponse
        {
            Type type = typeof(T);
            if(this.handlers.ContainsKey(type))
            {
                this.handlers[type].Remove(_handler);
            }

        }

        public void SetServerURL(string _url, string _serverId)
        {
            this.hostUrl = _url;
            this.serverId = _serverId;
        }

        /// <summary>
        /// Drops every waiting command; a request already sent still completes, but its reply is
        /// discarded.
        /// </summary>
        public void Reset()
        {
            this.queue.Clear();

            if(waitingForRequest)
            {
                ignoreCurrentRequest = true;
            }
        
        }

        private CommandWithCallback GetNextPossibleServerCommand()
        {
            int foundElement = -1;
            for(int i=0; i<this.queue.Count; i++)
            {
                CommandWithCallback entry = this.queue[i];
                // Picks the first command that needs no session, or any command once a session
                // exists; session-bound commands skipped here keep their place and order. Returns
                // null when nothing can be sent yet.
                if(!entry.command.requiresSessionId() || (entry.command.requiresSessionId() && sessionId != null))
                {
                    foundElement = i;
                    break;
                }
            }

            if(foundElement >= 0)
            {
                CommandWithCallback entry= this.queue[foundElement];
                this.queue.RemoveAt(foundElement);
                return entry;
            }

            return null;
        }


        /// <summary>
        /// Only a STATUS header containing 404 is recognised; every other response gives -1.
        /// </summary>
        private int getStatusCode(WWW _request)
        {
            if(_request.responseHeaders.ContainsKey("STATUS"))
            {
                string statusHeader = _request.responseHeaders["STATUS"];
                if(statusHeader.Contains("404"))
                {
                    return 404;
                }
            }
            return -1;
        }

        /// <summary>
        /// Runs forever; it must be started with StartCoroutine, and the MonoBehaviour passed in
        /// also runs processServerMessage. Only one request is in flight at a time.
        /// </summary>
        public IEnumerator WorkerThread(MonoBehaviour _workerCtx)
        {
            bool resend;
            while (true)
            {
                while (queue.Count > 0)
                {
                    // Null means only session-bound commands remain while logged out, so the loop
                    // waits for the next frame.
                    CommandWithCallback queueEntry = GetNextPossibleServerCommand();
                    if (queueEntry != null)
                    {
                        WWW request = prepareRequest(queueEntry.command);
                        waitingForRequest = true;
                        lastRequestStart = Time.realtimeSinceStartup;

                        yield return request;

                        waitingForRequest = false;

                        if (!ignoreCurrentRequest)
                        {
                            if (request.error != null)
                            {
                                this.errorCount++;
                                // Backoff trace: 0.1 becomes 0.2, 0.4, 0.8, 1.6 and 3.2, then 6.4
                                // is capped to 5 for the sixth and later errors.
                                this.waitTime *= 2;

                                if (this.waitTime > 5f)
                                {
                                    this.waitTime = 5f;
                                }
                                Debug.Log("Encounted Network error. Waiting for " + this.waitTime);


                                // From the fifth consecutive failure on, NetworkError fires on
                                // every further failure until a success resets errorCount.
                                if (this.errorCount > 4)
                                {
                                    if (this.NetworkError != null)
                                    {
                                        this.NetworkError();
                                    }
                                }

                                yield return new WaitForSeconds(this.waitTime);

                                // After the delay, a 404 drops the command; any other failure puts
                                // it back at the head so it is retried first.
                                int status = this.getStatusCode(request);
                                if (status == 404)
                                {
                                    Debug.Log("got 404. ignoring request");
                                }
                                else
                                {
                                    this.queue.Insert(0, queueEntry);
                                }
                            }
                            else
                            {
                                // A successful response hides the connection popup and resets the
                                // backoff.
                                if (ScreenController.Instance)
                                {
                                    ScreenController.Instance.HideConnectionPopup();
                                }

                                this.waitTime = 0.1f;
                                this.errorCount = 0;
                                resend = false;
                                // The nested coroutine finishes before this line continues, so
                                // resend already holds its result when it is tested below.
                                yield return _workerCtx.StartCoroutine(this.processServerMessage(request.text, queueEntry.callback, (_resend) =>
                                {
                                    resend = _resend;
                                }));

                                //resubmit request bc it failed to be processed server side. 
                                if (resend)
                                {
                                    // Index 0 keeps the retried command ahead of everything queued
                                    // after it.
                                    this.queue.Insert(0, queueEntry);
                                }

                                // Inserted after the resend, so the login goes in front of the
                                // retried command and the session is renewed before that command
                                // is sent again.
                                if (this.queueLoginBeforeNextRequest)
                                {
                                    this.queueLoginBeforeNextRequest = false;
                                    IServerCommand cmd = this.getLoginCmd();
                                    CommandWithCallback entry = new CommandWithCallback();
                                    entry.command = cmd;

                                    this.queue.Insert(0, entry);
                                }
                            }
                        }

                        // Disposed on every path, including ignored and failed requests; the
                        // ignore flag covers only this one request.
                        request.Dispose();
                        ignoreCurrentRequest = false;
                    }
                    else
                    {
                        break;
                    }
                }
                yield return new WaitForEndOfFrame();
            }
        }

        /// <summary>
        /// Appends to the end of the queue. The callback runs after the reply has been dispatched,
        /// whether or not it held errors; a command dropped after a 404 or by Reset never runs it.
        /// </summary>
        public void QueueCommand(IServerCommand _cmd, Action _callback = null)
        {
            CommandWithCallback entry  = new CommandWithCallback();
            entry.command = _cmd;
            entry.callback = _callback;

            this.queue.Add(entry);
        }

        private WWW prepareRequest(IServerCommand _command)
        {
            // The command's path is appended to the host URL, and the session id follows as the
            // sid query parameter.
            string url = this.hostUrl + _command.GetUrl();

            if (_command.requiresSessionId())
            {
                url += "?sid=" + sessionId;
            }

            if (_command.isPost())
            {
                WWWForm form = new WWWForm();

                string payload = _command.GetPayload();
                // Without a payload a form with one fixed field is sent, which makes WWW issue a
                // POST; with a payload the body is the UTF-8 JSON text.
                if (payload == null)
                {
                    form.AddField("cold", "fire");
                    return new WWW(url, form);
                }
                else
                {
                    Dictionary<string, string> headers = new Dictionary<string, string>();
                    headers.Add("content-type", "application/json");
                    return new WWW(url, Encoding.UTF8.GetBytes(payload), headers);
                }
            }
            // Commands that are not POST go out as plain GET requests.
            return new WWW(url);

        }

        private void NotifyHandler(Type _type, IServerResponse _response)
        {
            if(this.handlers.ContainsKey(_type))
            {
                    List<Action<IServerResponse>> listors = this.handlers[_type];
                    // Handlers are copied first so a handler may add or remove handlers while the
                    // list is being called.
                    Action<IServerResponse>[] call = new Action<IServerResponse>[listors.Count];

                    for (int i = 0; i < listors.Count; i++)
                    {
                        call[i] = listors[i];
                    }

                    for (int i = 0; i < call.Length; i++)
                    {
                        call[i](_response);
                    }
            }
        }


        private IEnumerator processServerMessage(string _message, Action _callback, Action<bool> _resultFn)
        {
            // Work is spread over frames whenever about 3 ms of real time have passed since the
            // last checkpoint, so long replies do not stall one frame.
            float checkPoint = Time.realtimeSinceStartup;

            ServerMessageSeperator parser = new ServerMessageSeperator(_message);

            int counter = 0;
            // Advances the parser until it reports no more input, checking the clock only every
            // 100 steps.
            while (parser.Next())
            {
                counter++;
                if (counter > 100)
                {
                    if (Time.realtimeSinceStartup - checkPoint > 0.003f)
                    {
                        yield return new WaitForEndOfFrame();
                        checkPoint = Time.realtimeSinceStartup;
                    }
                    counter = 0;
                }
            }

            bool recoverableError = false;
            bool unrecoverableError = false;
            for (int i = 0; i < parser.ServerMessages.Count; i++)
            {
                ServerMessage message = parser.ServerMessages[i];

                if (this.serverResponseLookup.ContainsKey(message.Type))
                {
                    Type type = serverResponseLookup[message.Type];

                    // The JSON of each known message becomes an instance of its mapped class.
                    IServerResponse serverResponse = JsonUtility.FromJson(message.Json, type) as IServerResponse;

                    if (serverResponse is ErrorResponse)
                    {
                        ErrorResponse errorResponse = serverResponse as ErrorResponse;
                        if (errorResponse.recoverable)
                        {
                            recoverableError = true;
                        }

                        if (!errorResponse.recoverable)
                        {
                            unrecoverableError = true;
                        }

                        // Error code 1 counts as recoverable whatever its flag says and schedules
                        // a login; an unrecoverable error later in the same reply sets the flag
                        // again.
                        if (errorResponse.code == 1)
                        {
                            queueLoginBeforeNextRequest = true;
                            recoverableError = true;
                            unrecoverableError = false;
                        }
                    }

                    if (Time.realtimeSinceStartup - checkPoint >= 0.003f)
                    {
                        yield return new WaitForEndOfFrame();
                        checkPoint = Time.realtimeSinceStartup;
                    }

                    // Handlers registered for ErrorResponse run like those for any other response.
                    if (handlers.ContainsKey(type))
                    {
                        List<Action<IServerResponse>> handlerList = handlers[type];

                        // Copied for the same reason as in NotifyHandler.
                        Action<IServerResponse>[] callList = new Action<IServerResponse>[handlerList.Count];

                        for (int j = 0; j < handlerList.Count; j++)
                        {
                            callList[j] = handlerList[j];
                        }

                        for (int j = 0; j < callList.Length; j++)
                        {
                            callList[j].Invoke(serverResponse);

                            if (Time.realtimeSinceStartup - checkPoint >= 0.003f)
                            {
                                yield return new WaitForEndOfFrame();
                                checkPoint = Time.realtimeSinceStartup;
                            }
                        }
                    }
                }
            }

            // Runs after all messages even when the command will be resent, so the callback can
            // run more than once for one command.
            if (_callback != null)
            {
                _callback();
            }

            // Resend only when some error was recoverable and none unrecoverable; one recoverable
            // and one unrecoverable error in a reply give false.
            _resultFn(recoverableError && !unrecoverableError);
        }

        private IServerCommand getLoginCmd()
        {
            // Uses the stored credentials, so SetCredentials must come first; the system language
            // name is sent with the login.
            LoginCommand login = new LoginCommand(this.userId, this.password, ClientInfoManager.Instance.Version);
            login.setLanguage(Application.systemLanguage.ToString());
            return login;
        }


        public void Login()
        {
            // Queued at the end, unlike the automatic login after error code 1, which goes to the
            // front.
            Instance.QueueCommand(getLoginCmd());
        }



        private void onLogin(IServerResponse _serverResponse)
        {
            SessionResponse sessionResp = _serverResponse as SessionResponse;
            if (sessionResp != null)
            {
                // Storing the id lets session-bound commands through on the next pass of
                // WorkerThread.
                this.sessionId = sessionResp.sessionId;

                if (LoggedIn != null)
                {
                    LoggedIn();
                }
            }
        }
    }
}
