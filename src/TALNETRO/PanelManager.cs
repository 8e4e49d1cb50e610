/*
 * Controls which UI panel is shown under the device panel on the "MidgroundCanvas" object, handing
 * over from a current panel to a next one across several frames. OpenPanel first redirects some
 * requested PANEL values to GAME_SELECTION according to MiniGameProperties. It then picks the
 * matching Panel from a cached array, brings it to the front, starts closing the current panel and
 * opens the next one. Update polls the panels' isClosing, isClosed and isOpen flags to swap
 * _currentPanel to _nextPanel, deactivate the old panel, fire a pending close callback, select the
 * first usable control and call OnPanelReady. Meanwhile _openingNewPanel makes further OpenPanel
 * calls return early, and ForegroundManager and the GameSelection panel are told about each
 * transition.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TALNETRO
{
    public class PanelManager : MonoBehaviour
    {
        /// <summary>
        /// Holds the EventSystem selection captured when OpenPanel starts a switch, and
        /// CloseCurrent reselects it. OpenPanel assigns it only after calling CloseCurrent, so the
        /// SetSelected in CloseCurrent uses the value captured by the switch before.
        /// </summary>
        private GameObject _previouslySelected;
        /// <summary>
        /// Set only in Awake, from the panel whose type is GAME_SELECTION; while it is null the
        /// icon wrapper methods at the end do nothing.
        /// </summary>
        private GameSelection _gameSelectionPanel;

        /// <summary>
        /// _lastPanel is the panel Update most recently saw reach isClosed. _currentPanel is the
        /// panel that is shown or closing. _nextPanel is the panel being opened, and Update clears
        /// it once it is current and reports isOpen.
        /// </summary>
        private Panel _lastPanel;
        private Panel _currentPanel;
        private Panel _nextPanel;
        /// <summary>
        /// Every Panel under the device panel, inactive ones included. It is filled by Awake or
        /// CheckPanelAgain, or lazily by OpenPanel when still null.
        /// </summary>
        private Panel[] _allPanels;

        private GameObject _midgroundCanvas;
        /// <summary>
        /// A single pending callback set by CloseCurrentPanel, so a second call replaces one that
        /// has not fired. It runs once and is cleared in one of three places: in CloseCurrent when
        /// nothing is current, in Update when the current panel reports isClosed, or in Update when
        /// both current and next are null.
        /// </summary>
        private Action _closePanelCallback = null;
        /// <summary>
        /// Set by OpenPanel when a switch starts and cleared by Update when the next panel reports
        /// isOpen. While it is true, OpenPanel returns early for every type except TALNETRO_VORTEX.
        /// </summary>
        private bool _openingNewPanel = false;
        public bool OpeningNewPanel { get { return _openingNewPanel; } }

        private static PanelManager _instance;

        /// <summary>
        /// Prefers the panel already current and falls back to the one being opened, so on the very
        /// first open it returns the target before Update promotes it.
        /// </summary>
        public Panel currentPanel
        {
            get
            {
                if (_currentPanel != null)
                    return _currentPanel;
                if (_nextPanel != null)
                    return _nextPanel;
                return null;
            }
        }
        public Panel lastPanel { get { return _lastPanel; } }

        /// <summary>
        /// Uses the opposite order to currentPanel: during a handoff it already reports the
        /// target's type, not the type of the panel still closing. With neither panel set it
        /// returns NONE.
        /// </summary>
        public PANEL type
        {
            get
            {
                if (_nextPanel != null)
                    return _nextPanel.type;
                if (_currentPanel != null)
                    return _currentPanel.type;
                return PANEL.NONE;
            }
        }

        public PANEL lastType
        {
            get
            {
                if (_lastPanel != null)
                    return _lastPanel.type;
                return PANEL.NONE;
            }
        }

        /// <summary>
        /// Caches the first PanelManager found in the loaded scenes. If there is none, it creates a
        /// GameObject named "PanelManager" carrying a new one.
        /// </summary>
        public static PanelManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType(typeof(PanelManager)) as PanelManager;
                    if (_instance == null)
                    {
                        GameObject container = new GameObject("PanelManager");
                        _instance = container.AddComponent<PanelManager>();
                    }
                }

                return _instance;
            }
        }

        /// <summary>
        /// The lookup goes by the object name "MidgroundCanvas", so nothing below runs if no such
        /// active object exists.
        /// </summary>
        private void Awake()
        {
            if (_midgroundCanvas == null)
            {
                DestroyImmediate(_midgroundCanvas);
                _midgroundCanvas = null;
            }

            _midgroundCanvas = GameObject.Find("MidgroundCanvas");

            if (_midgroundCanvas != null)
            {
                TalnetroDevicePanel talnetroDevicePanel = _midgroundCanvas.GetComponentInChildren<TalnetroDevicePanel>();
                if (talnetroDevicePanel != null)
                {
                    // On the single-game platform, each mini-game panel prefab is loaded from
                    // Resources and parented under the device panel, unless a child with that
                    // exact name already exists. The clone is renamed, dropping Unity's "(Clone)"
                    // suffix, so the Find check matches it later. A prefab that fails to load is
                    // skipped.
                    if (ExclusiveConstants.SINGLE_GAME_PLATFORM)
                    {
                        if(talnetroDevicePanel.gameObject.transform.Find("Agreement_MiniGame") == null)
                        {
                            GameObject prefab = Resources.Load<GameObject>("Prefab/UIPanel/Agreement_MiniGame");
                            if (prefab != null)
                            {
                                GameObject go = Instantiate(prefab, talnetroDevicePanel.gameObject.transform);
                                go.name = "Agreement_MiniGame";
                            }
                        }

                        if(talnetroDevicePanel.gameObject.transform.Find("EmailLogin_MiniGame") == null)
                        {
                            GameObject prefab = Resources.Load<GameObject>("Prefab/UIPanel/EmailLogin_MiniGame");
                            if (prefab != null)
                            {
                                GameObject go = Instantiate(prefab, talnetroDevicePanel.gameObject.transform);
                                go.name = "EmailLogin_MiniGame";
                            }
                        }

                        if(talnetroDevicePanel.gameObject.transform.Find("EmailRegister_MiniGame") == null)
                        {
                            GameObject prefab = Resources.Load<GameObject>("Prefab/UIPanel/EmailRegister_MiniGame");
                            if (prefab != null)
                            {
                                GameObject go = Instantiate(prefab, talnetroDevicePanel.gameObject.transform);
                                go.name = "EmailRegister_MiniGame";
                            }
                        }

                        if(talnetroDevicePanel.gameObject.transform.Find("FTTutorialPanel_MiniGame") == null)
                        {
                            GameObject prefab = Resources.Load<GameObject>("Prefab/UIPanel/FTTutorialPanel_MiniGame");
                            if (prefab != null)
                            {
                                GameObject go = Instantiate(prefab, talnetroDevicePanel.gameObject.transform);
                                go.name = "FTTutorialPanel_MiniGame";
                            }
                        }

                        if(talnetroDevicePanel.gameObject.transform.Find("GameSelection_MiniGame") == null)
                        {
                            GameObject prefab = Resources.Load<GameObject>("Prefab/UIPanel/GameSelection_MiniGame");
                            if (prefab != null)
                            {
                                GameObject go = Instantiate(prefab, talnetroDevicePanel.gameObject.transform);
                                go.name = "GameSelection_MiniGame";
                            }
                        }

                        if(talnetroDevicePanel.gameObject.transform.Find("GuestLogin_MiniGame") == null)
                        {
                            GameObject prefab = Resources.Load<GameObject>("Prefab/UIPanel/GuestLogin_MiniGame");
                            if (prefab != null)
                            {
                                GameObject go = Instantiate(prefab, talnetroDevicePanel.gameObject.transform);
                                go.name = "GuestLogin_MiniGame";
                            }
                        }

                        if(talnetroDevicePanel.gameObject.transform.Find("LoginChoice_MiniGame") == null)
                        {
                            GameObject prefab = Resources.Load<GameObject>("Prefab/UIPanel/LoginChoice_MiniGame");
                            if (prefab != null)
                            {
                                GameObject go = Instantiate(prefab, talnetroDevicePanel.gameObject.transform);
                                go.name = "LoginChoice_MiniGame";
                            }
                        }


                        if (talnetroDevicePanel.gameObject.transform.Find("MiniGameForegroundPanel") == null)
                        {
                            GameObject prefab = Resources.Load<GameObject>("Prefab/UIPanel/MiniGameForegroundPanel");
                            if (prefab != null)
                            {
                                GameObject go = Instantiate(prefab, talnetroDevicePanel.gameObject.transform);
                                go.name = "MiniGameForegroundPanel";
                            }
                        }


                        // The highscore panel is only added when the platform is hidden visually.
                        if(MiniGameProperties.Instance.HidePlatformVisually())
                        {
                            if (talnetroDevicePanel.gameObject.transform.Find("Highscore_MiniGame") == null)
                            {
                                GameObject prefab = Resources.Load<GameObject>("Prefab/UIPanel/Highscore_MiniGame");
                                if (prefab != null)
                                {
                                    GameObject go = Instantiate(prefab, talnetroDevicePanel.gameObject.transform);
                                    go.name = "Highscore_MiniGame";
                                }
                            }
                        }

                        
                    }

                    // This runs after the prefabs are added, so the injected panels are collected
                    // and given Init as well. Passing true also includes panels that start
                    // inactive.
                    _allPanels = talnetroDevicePanel.GetComponentsInChildren<Panel>(true);
                    if (_allPanels != null && _allPanels.Length > 0)
                    {
                        for (int i = 0; i < _allPanels.Length; i++)
                        {
                            if (_allPanels[i] != null)
                            {
                                _allPanels[i].Init();
                                // If several panels have type GAME_SELECTION, the last one in
                                // hierarchy order wins. A panel without a GameSelection component
                                // leaves the field null.
                                if (_allPanels[i].type == PANEL.GAME_SELECTION)
                                    _gameSelectionPanel = _allPanels[i].GetComponent<GameSelection>();
                            }
                        }
                    }
                }
            }
        }

        private void Start()
        {

        }

        private void OnEnable()
        {
            
        }

        /// <summary>
        /// Affects only the current panel, not a panel that is still being opened.
        /// </summary>
        public void EnableButtons()
        {
            if (_currentPanel != null)
                _currentPanel.EnabledDisabledButtons(true);
        }

        public void DisabledButtons()
        {
            if (_currentPanel != null)
                _currentPanel.EnabledDisabledButtons(false);
        }

        /// <summary>
        /// Goes through OpenPanel by type, so the redirects and the _openingNewPanel gate apply.
        /// </summary>
        public void OpenLastPanel()
        {
            if (_lastPanel != null)
                OpenPanel(_lastPanel.type);
        }

        /// <summary>
        /// Rescans the device panel and calls Init on every Panel. Unlike Awake, it adds no prefabs
        /// and does not update _gameSelectionPanel.
        /// </summary>
        public void CheckPanelAgain()
        {
            _midgroundCanvas = GameObject.Find("MidgroundCanvas");

            if (_midgroundCanvas != null)
            {
                TalnetroDevicePanel talnetroDevicePanel = _midgroundCanvas.GetComponentInChildren<TalnetroDevicePanel>();
                if (talnetroDevicePanel != null)
                {
                    _allPanels = talnetroDevicePanel.GetComponentsInChildren<Panel>(true);
                    if (_allPanels != null && _allPanels.Length > 0)
                    {
                        for (int i = 0; i < _allPanels.Length; i++)
                        {               
                            _allPanels[i].Init();                       
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Example of a redirect: with HidePlatformVisually true, OpenPanel(LOGIN_CHOICE) becomes
        /// GAME_SELECTION. A later wallet or invite check can still redirect INVITE_STATUS or
        /// INVITE_FRIENDS the same way.
        /// </summary>
        public void OpenPanel(PANEL panel)
        {


            if(MiniGameProperties.Instance.HidePlatformVisually())
            {
                if (panel == PANEL.LOGIN_CHOICE)
                {
                    panel = PANEL.GAME_SELECTION;
                }

                if(panel == PANEL.TALNETRO_VORTEX)
                {
                    panel = PANEL.GAME_SELECTION;
                }
            }

            if(MiniGameProperties.Instance.DisableWallet() && panel == PANEL.INVITE_STATUS)
            {
                panel = PANEL.GAME_SELECTION;
            }

            if(MiniGameProperties.Instance.InviteFriendsDisabled() && panel == PANEL.INVITE_FRIENDS)
            {
                panel = PANEL.GAME_SELECTION;
            }

            // A TALNETRO_VORTEX request clears the gate so it can cut into a running handoff. When
            // HidePlatformVisually is true, the request was already turned into GAME_SELECTION
            // above and does not clear it.
            if(panel == PANEL.TALNETRO_VORTEX)
            {
                _openingNewPanel = false;
            }

            if (_openingNewPanel)
                return;

            if (_allPanels == null)
            {
                _midgroundCanvas = GameObject.Find("MidgroundCanvas");

                if (_midgroundCanvas != null)
                {
                    TalnetroDevicePanel talnetroDevicePanel = _midgroundCanvas.GetComponentInChildren<TalnetroDevicePanel>();
                    if (talnetroDevicePanel != null)
                    {
                        _allPanels = talnetroDevicePanel.GetComponentsInChildren<Panel>(true);
                        if (_allPanels != null && _allPanels.Length > 0)
                        {
                            for (int i = 0; i < _allPanels.Length; i++)
                            {
                                _allPanels[i].Init();
                            }
                        }
                    }
                }
            }

            if (_allPanels != null)
            {
                // The first panel with the matching type is used. If none matches, nothing
                // changes, including the gate.
                for (int i = 0; i < _allPanels.Length; i++)
                {
                    if (_allPanels[i].type == panel)
                    {
                        _nextPanel = _allPanels[i];

                        // The platform panel manager is told before the same-panel check below, so
                        // it hears of the switch even when the panel is already current.
                        if(ExclusiveConstants.SINGLE_GAME_PLATFORM)
                        {
                            PlatformPanelManager.Instance.SwitchingToPanel(panel);
                        }

                        if (_nextPanel != null)
                        {
                            // The target is cleaned up and the gate closed before anything else.
                            // StopAllCoroutines cancels any coroutine running on this manager.
                            _nextPanel.Cleanup();
                            _openingNewPanel = true;

                            StopAllCoroutines();

                            // If the requested panel is already current, the method stops here
                            // with _nextPanel equal to _currentPanel. The gate then stays closed
                            // until Update sees that panel's isOpen.
                            if (_currentPanel == _nextPanel)
                            {
                                return;
                            }

                            // The order matters. The target is activated, the selection is
                            // captured before CloseCurrent calls SetSelected, and the target is
                            // moved to last sibling so it draws above the other panels. Then the
                            // current panel starts closing and the target starts opening in the
                            // same call, so both transitions run at once.
                            _nextPanel.gameObject.SetActive(true);

                            GameObject selected = EventSystem.current.currentSelectedGameObject;

                            _nextPanel.transform.SetAsLastSibling();

                            CloseCurrent();

                            _previouslySelected = selected;

                            OpenNextPanel();
                        }

                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Searches the children in hierarchy order, inactive ones included, and returns the first
        /// Selectable that is both active and interactable. It returns null if there is none.
        /// </summary>
        static GameObject FindFirstEnabledSelectable(GameObject gameObject)
        {
            GameObject go = null;
            var selectables = gameObject.GetComponentsInChildren<Selectable>(true);
            foreach (var selectable in selectables)
            {
                if (selectable.IsActive() && selectable.IsInteractable())
                {
                    go = selectable.gameObject;
                    break;
                }
            }
            return go;
        }

        /// <summary>
        /// Closes without opening another panel. The callback runs at once if nothing is current,
        /// otherwise in the Update where the current panel reports isClosed.
        /// </summary>
        public void CloseCurrentPanel(Action callback = null)
        {
            StopAllCoroutines();
            _closePanelCallback = callback;
            CloseCurrent();
        }

        public void CloseCurrentPanel(Panel panel,Action callback = null)
        {
            StopAllCoroutines();
            _closePanelCallback = callback;
            CloseCurrent();
        }

        /// <summary>
        /// With no current panel, the callback fires here; the Update branch for null current and
        /// next can also fire it.
        /// </summary>
        private void CloseCurrent()
        {
            if (_currentPanel == null && _closePanelCallback != null)
            {
                _closePanelCallback();
                _closePanelCallback = null;
            }

            // Picks the close style from the pair of current and next types. The four branches
            // test different current types, so at most one applies. Example: on the single-game
            // platform, going from GAME_SELECTION to BANK gives true. OpenNextPanel checks the
            // reverse pairs, so going from BANK to GAME_SELECTION opens with true.
            bool isFullScreenClose = false;

            if(_currentPanel != null && _nextPanel != null && _currentPanel != _nextPanel)
            {
                if (ExclusiveConstants.SINGLE_GAME_PLATFORM && _currentPanel.type == PANEL.GAME_SELECTION)
                {
                    isFullScreenClose = _nextPanel.type == PANEL.ACCOUNT || _nextPanel.type == PANEL.BANK || _nextPanel.type == PANEL.FREE_STUFF || _nextPanel.type == PANEL.INVITE_STATUS || _nextPanel.type == PANEL.WINNERS;
                }

                if(_currentPanel.type == PANEL.WINNERS)
                {
                    isFullScreenClose = _nextPanel.type == PANEL.WINNER;
                }

                if(_currentPanel.type == PANEL.ACCOUNT)
                {
                    isFullScreenClose = _nextPanel.type == PANEL.INVITE_FRIENDS || _nextPanel.type == PANEL.SETTINGS || _nextPanel.type == PANEL.LANGUAGE;
                }

                if (_currentPanel.type == PANEL.INVITE_FRIENDS)
                {
                    isFullScreenClose = _nextPanel.type == PANEL.INVITE_BUTTONS;
                }
            }

            if (_currentPanel != null)
            {
                _currentPanel.Close(isFullScreenClose);

                if (_nextPanel != null)
                {
                    // If the incoming panel does not show game icons, the GameSelection icons are
                    // hidden and unblurred. The strip flag passed on is true only when the
                    // incoming panel has isShowStripPanel and its type differs from the outgoing
                    // one.
                    if (_nextPanel.ShowGameIcons == false && _gameSelectionPanel != null)
                    {
                        _gameSelectionPanel.HideIcons();
                        _gameSelectionPanel.UnBlurIcons();
                    }

                    ForegroundManager.Instance.CheckPanel(_nextPanel, _nextPanel.isShowStripPanel && _currentPanel.type != _nextPanel.type);
                }
                else
                {
                    // With no next panel, the foreground is told about a null panel with the flag
                    // false.
                    ForegroundManager.Instance.CheckPanel(_nextPanel, false);
                }

                SetSelected(_previouslySelected);
            }
        }

        /// <summary>
        /// Sets the selection, then clears it again unless the current input module is a
        /// StandaloneInputModule. With any other module, or none, nothing stays selected.
        /// </summary>
        private void SetSelected(GameObject go)
        {
            EventSystem.current.SetSelectedGameObject(go);

            var standaloneInputModule = EventSystem.current.currentInputModule as StandaloneInputModule;

            if (standaloneInputModule != null)
                return;

            EventSystem.current.SetSelectedGameObject(null);
        }

        /// <summary>
        /// Runs the handoff one step per frame. Example of switching from GAME_SELECTION to BANK:
        /// once GAME_SELECTION reports isClosed, it is deactivated, becomes _lastPanel, and BANK
        /// becomes current. When BANK reports isOpen, which can happen in the same frame,
        /// _nextPanel is cleared, the first control is selected, OnPanelReady runs and the gate
        /// opens.
        /// </summary>
        private void Update()
        {
            // While the old panel is closing and neither panel has priority, OpenNextPanel is
            // called again on every such frame. If the closing panel has priority, the rest of
            // this frame is skipped, so the swap waits.
            if (_currentPanel != null && _currentPanel.isClosing && _nextPanel != null)
            {
                if (!_currentPanel.hasPriority && !_nextPanel.hasPriority)
                    OpenNextPanel();

                if (_currentPanel.hasPriority)
                    return;
            }

            if(_currentPanel != null && _currentPanel.isClosed)
            {
                if (_closePanelCallback != null)
                {
                    _closePanelCallback();
                    _closePanelCallback = null;
                }

                _currentPanel.gameObject.SetActive(false);
                _lastPanel = _currentPanel;

                // When the panel is only being closed, _nextPanel is null, so current becomes null
                // here and the branch below for null current and next fires the callback.
                if (_currentPanel != _nextPanel)
                    _currentPanel = _nextPanel;
            }
           
            if (_currentPanel == null && _nextPanel == null)
            {
                if (_closePanelCallback != null)
                {
                    _closePanelCallback();
                    _closePanelCallback = null;
                }
            }

            // Handles the first open, when nothing was current to close.
            if(_currentPanel == null && _nextPanel != null)
            {
                _currentPanel = _nextPanel;
            }
            
            if (_currentPanel == _nextPanel && _nextPanel != null && _nextPanel.isOpen)
            {
                _nextPanel = null;
                ForegroundManager.Instance.UpdateIcon();
                ForegroundManager.Instance.CheckPanel(_currentPanel, true);

                var go = FindFirstEnabledSelectable(_currentPanel.gameObject);
                SetSelected(go);

                _currentPanel.OnPanelReady();

                _openingNewPanel = false;
            }
        }

        /// <summary>
        /// Tells ForegroundManager about the incoming panel, then opens it with a flag that mirrors
        /// CloseCurrent's table, for example SETTINGS to ACCOUNT opens with true. It is called from
        /// OpenPanel and from Update.
        /// </summary>
        public void OpenNextPanel()
        {
            if (_nextPanel != null)
            {
                ForegroundManager.Instance.CheckPanel(_nextPanel, true);

                bool isFullScreenClose = false;

                if (_currentPanel != null && _nextPanel != null && _currentPanel != _nextPanel)
                {
                    if (ExclusiveConstants.SINGLE_GAME_PLATFORM)
                    {
                        if (_currentPanel.type == PANEL.ACCOUNT || _currentPanel.type == PANEL.BANK || _currentPanel.type == PANEL.FREE_STUFF || _currentPanel.type == PANEL.INVITE_STATUS || _currentPanel.type == PANEL.WINNERS)
                        {
                            isFullScreenClose = _nextPanel.type == PANEL.GAME_SELECTION;
                        }
                    }

                    if(_currentPanel.type == PANEL.WINNER)
                    {
                        isFullScreenClose = _nextPanel.type == PANEL.WINNERS;
                    }

                    if (_currentPanel.type == PANEL.INVITE_FRIENDS || _currentPanel.type == PANEL.SETTINGS || _currentPanel.type == PANEL.LANGUAGE)
                    {
                        isFullScreenClose = _nextPanel.type == PANEL.ACCOUNT;
                    }

                    if (_currentPanel.type == PANEL.INVITE_BUTTONS)
                    {
                        isFullScreenClose = _nextPanel.type == PANEL.INVITE_FRIENDS;
                    }
                }

                _nextPanel.Open(isFullScreenClose);            
            }
        }

        /// <summary>
        /// These four wrappers do nothing when Awake found no GameSelection panel.
        /// </summary>
        public void BlurGameSelectionIcons()
        {
            if(_gameSelectionPanel != null)
            {
                _gameSelectionPanel.BlurIcons();
            }
        }

        public void UnBlurGameSelectionIcons()
        {
            if (_gameSelectionPanel != null)
            {
                _gameSelectionPanel.UnBlurIcons();
            }
        }

        public void ActivateScrollingIcons()
        {
            if(_gameSelectionPanel != null)
            {
                _gameSelectionPanel.ActivateIcons();
            }
        }

        public void DeactivateScrollingIcons()
        {
            if (_gameSelectionPanel != null)
            {
                _gameSelectionPanel.DeactivateIcons();
            }
        }
    }
}
