/*
 * Persistent singleton component that keeps a connected flag and the no-connection strip in step
 * with the network. On the main scene it asks NetworkCommunication for a connection check every
 * networkCheckInterval seconds, sooner while disconnected, and also on every pause or resume. The
 * callback result, and successful or failed calls reported by other code, update the flag and the
 * strip. When offline on the main or game scene, it shows the alerts and moves the ticket lock
 * icon left by an amount estimated from the ticket count text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TALNETRO
{
    public class NetworkListener : MonoBehaviour
    {
        private static NetworkListener _instance;
        /// <summary>
        /// Seconds between checks; _nextListen counts down to the next one and is reset to this
        /// after each check or result.
        /// </summary>
        float networkCheckInterval = 10;
        float _nextListen = 0;
        bool _connected = true;

        /// <summary>
        /// The ticket text length the lock was last placed for, so the lock only moves again when
        /// the length changes.
        /// </summary>
        int _ticketTextLength = 0;

        void Awake()
        {
            _connected = true;
      
            // Zero makes the first CheckConnection below run at once.
            _nextListen = 0;
            DontDestroyOnLoad(gameObject);
            
            CheckConnection();        
            
            if(ForegroundManager.Instance.stripPanel.Online != null)
            {
                ForegroundManager.Instance.stripPanel.Online.noConnectionAlert1.SetActive(false);
                ForegroundManager.Instance.stripPanel.Online.noConnectionAlert2.SetActive(false);
                ForegroundManager.Instance.stripPanel.Online.ticketLock.SetActive(false);
            }
        
        }

        public static NetworkListener Instance
        {
            get
            {
                if (_instance == null)
                {
                    // Reuses an existing listener in the scene; otherwise it creates one on a new
                    // GameObject.
                    _instance = FindObjectOfType(typeof(NetworkListener)) as NetworkListener;
                    if (_instance == null)
            {
                        _instance = new GameObject("NetworkListener").AddComponent<NetworkListener>();
                    }
                }

                return _instance;
            }
        }

        public bool Connected{
            get{return _connected;}
        }

        void Update()
        {
            _nextListen -= Time.deltaTime;

            // While disconnected, the wait is capped at 1 s and counted down twice per frame, so
            // the next check comes within about half a second.
            if(!_connected)
            {
                if(_nextListen > 1)
                {
                    _nextListen = 1;
                }

                _nextListen -= Time.deltaTime;
            }

            // Checks run only on the MAIN scene; SINGLE_GAME_PLATFORM selects which scene manager
            // to ask.
            if ((ExclusiveConstants.SINGLE_GAME_PLATFORM && PlatformPanelManager.Instance.currentScene == SCENE.MAIN) ||
               (!ExclusiveConstants.SINGLE_GAME_PLATFORM && SceneManager.Instance.currentScene == SCENE.MAIN))
            {
                if (_nextListen <= 0)
                {
                    CheckConnection();
                }
            }
        }

        /// <summary>
        /// Runs on both pausing and resuming, and checks at once without waiting for the interval.
        /// </summary>
        void OnApplicationPause(bool pause)
        {
            NetworkCommunication.Instance.CheckConnectionWithCallbackAndReturn(isConnectedCallback);
        }

        public void CheckConnection()
        {
            // The timer is reset as the check is requested, so frames before the callback arrives
            // do not request it again.
            if(_nextListen <= 0)
            {
                NetworkCommunication.Instance.CheckConnectionWithCallbackAndReturn(isConnectedCallback);

                _nextListen = networkCheckInterval;
            }
        }

        void isConnectedCallback(bool isConnect)
        {
            _nextListen = networkCheckInterval;

            PlatformDebugConsole.Print("isConnectedCallback Setting _connected to " + isConnect);

            // A failed check is overruled when NetworkCommunication reports that it is online.
            if (isConnect == false)
            {
                if (NetworkCommunication.Instance.isOnline)
                {
                    isConnect = true;
                }
            }
    
            // The strip is updated before the flag is stored.
            UpdateStatus(isConnect);
     
            _connected = isConnect;
        }
        
        void UpdateStatus(bool isConnect)
        {
        
            // The strip is only touched on the MAIN and GAME scenes; elsewhere the flag changes
            // with no visual update.
            bool showStrip = false;

            if (ExclusiveConstants.SINGLE_GAME_PLATFORM)
            {
                showStrip = PlatformPanelManager.Instance.currentScene == SCENE.MAIN ||
                                PlatformPanelManager.Instance.currentScene == SCENE.GAME;
            }
            else
            {
                showStrip = SceneManager.Instance.currentScene == SCENE.MAIN ||
                                SceneManager.Instance.currentScene == SCENE.GAME;
            }

            if (showStrip)
            {
                if(isConnect == false)
                {
                    if(ForegroundManager.Instance.stripPanel.Online != null)
                    {
                        if(!ForegroundManager.Instance.stripPanel.Online.noConnectionAlert1.activeInHierarchy){
                            ForegroundManager.Instance.stripPanel.Online.noConnectionAlert1.SetActive(true);
                            ForegroundManager.Instance.stripPanel.Online.noConnectionAlert2.SetActive(true);
                            ForegroundManager.Instance.stripPanel.Online.ticketLock.SetActive(true);
                        }

                        // The lock position is recomputed only when the ticket text's length
                        // differs from the last layout.
                        if(_ticketTextLength != ForegroundManager.Instance.stripPanel.Online.ticketSize.text.Length)
                        {

                            RectTransform ticketSizeRect = ForegroundManager.Instance.stripPanel.Online.ticketSize.GetComponent<RectTransform>();

                            if(ticketSizeRect != null)
                            {
                                RectTransform ticketLockRect = ForegroundManager.Instance.stripPanel.Online.ticketLock.GetComponent<RectTransform>();

                                if(ticketLockRect != null)
                                {
                                    
                                    int fontSize = ForegroundManager.Instance.stripPanel.Online.ticketSize.fontSize;
                                    float ratio = 5f / 8f;

                                    string ticketCount = ForegroundManager.Instance.stripPanel.Online.ticketSize.text;

                                    // The width estimate uses units of fontSize × 5/8: a 1.2-unit
                                    // margin, half a unit for each 1 or comma, a full unit for
                                    // every other character, capped at 330. For fontSize 40 (unit
                                    // 25) and text 1,250 this is 30 + 12.5 + 12.5 + 25 + 25 + 25 =
                                    // 130, so the lock sits at x = -130.
                                    float sizeToMove = (fontSize * ratio) * 1.2f;

                                    _ticketTextLength = ticketCount.Length;

                                    for(int i=0; i < ticketCount.Length; i++)
                                    {
                                        if(!ticketCount[i].Equals(string.Empty))
                                        {
                                            //For watching out for comma
                                            if(ticketCount[i].ToString().IndexOf("1") != -1 || ticketCount[i].ToString().IndexOf(",") != -1)
                                            {
                                                sizeToMove += (fontSize * ratio) * 0.5f;
                                            }else
                                            {
                                                sizeToMove += (fontSize * ratio);
                                            }
                                        }
                                    }


                                    if(sizeToMove > 330)
                                    {
                                        sizeToMove = 330;
                                    }

                                    ticketLockRect.anchoredPosition = new Vector2(-sizeToMove, ticketLockRect.anchoredPosition.y);
                                } 
                            }
                        }
                    }
                }
                else
                {
                    if(ForegroundManager.Instance.stripPanel.Online != null)
                    {
                        // Alerts are hidden only when showing, judged by the first alert's state.
                        if(ForegroundManager.Instance.stripPanel.Online.noConnectionAlert1.activeInHierarchy)
                        {
                            ForegroundManager.Instance.stripPanel.Online.noConnectionAlert1.SetActive(false);
                            ForegroundManager.Instance.stripPanel.Online.noConnectionAlert2.SetActive(false);
                            ForegroundManager.Instance.stripPanel.Online.ticketLock.SetActive(false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Called after a successful request; shows the online state and postpones the next check
        /// by a full interval.
        /// </summary>
        public void RecordSuccessfulCall()
        {
            _nextListen = networkCheckInterval;

            PlatformDebugConsole.Print("RecordSuccessfulCall setting _connected to true");
            UpdateStatus(true);
            
            _connected = true;
        }

        public void RecordFailedCallToDb()
        {
            // The false set here is overwritten at once by the device reachability check, so it
            // stays false only when the device reports no network.
            _connected = false;

            IsNetworkReachable(true);
        }

        bool IsNetworkReachable(bool updateStrip = false)
        {
            // Only NotReachable counts as offline; carrier data or a local network counts as
            // connected, since reachability says nothing about the server.
            bool connected = !(Application.internetReachability == NetworkReachability.NotReachable);

            _connected = connected;

            if(updateStrip){
                UpdateStatus(_connected);
            }

            return connected;
        }

        public bool AbleToConnectWithNetwork(bool updateStrip = false)
        {
            // A true flag is returned without checking; otherwise device reachability decides and
            // also updates the flag.
            if(_connected){
                return true;
            }

            return IsNetworkReachable(updateStrip);
        }

    }
}
