/*
 * Keeps one persistent foreground layer that owns the loader, popups, strip panel, in-game UI and
 * a separate particle camera, and exposes them through a lazily created singleton. Awake or the
 * Instance getter runs Init, which finds child components once and then builds the particle camera
 * with fixed pools of touch rings and flying tickets. Callers pass screen points, which are turned
 * into particle-camera world points before a pooled effect plays, and per-batch counters make a
 * group of tickets report completion once. The _isShow flag is shared by every popup path and
 * blocks the tutorial and tabulating popups while set. A level-up chain opens a game-unlock popup,
 * then a character popup, then a booster popup, in that order, before the caller's callback runs.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;

namespace TALNETRO
{
    /// <summary>
    /// Lives on the Foreground prefab and survives scene loads; most public methods assume Init has
    /// already filled the cached references and built the particle camera.
    /// </summary>
    public class ForegroundManager : MonoBehaviour
    {
        /// <summary>
        /// Size of the touch-ring pool; when every ring is active, further touch effects are
        /// dropped rather than new rings being instantiated.
        /// </summary>
        public const int MAX_TOUCH = 10;
        /// <summary>
        /// Size of the flying-ticket pool; a batch larger than the free count plays only the free
        /// tickets and counts the rest as finished at once.
        /// </summary>
        public const int MAX_FLY = 10;
        /// <summary>
        /// Camera of the foreground canvas, used in WaitForPanelReady to turn a masked element's
        /// world center into a screen point.
        /// </summary>
        Camera _canvasCamera;
        /// <summary>
        /// Root of the separately instantiated particle camera; every pooled effect is parented
        /// under it, and screen points are converted with the Camera on this object.
        /// </summary>
        GameObject _particleCamera;
        /// <summary>
        /// Found inside the particle camera prefab; the fly methods read its ticket locators as
        /// targets.
        /// </summary>
        ParticleCameraCanvas _particleCameraCanvas;
        /// <summary>
        /// Parent for instantiated static and tutorial popups, taken from the first child Canvas.
        /// </summary>
        Transform _canvasTransform;
        InGameUI _ingameUI;
        StripPanel _stripPanel;
        Loading _loading;
        Popup _popup;
        TalnetroAdForeground _talnetroAdForeground;
        /// <summary>
        /// Optional overlay shown at startup and hidden by the capture and dev modes, by an opened
        /// special popup, or once both named canvases report ready.
        /// </summary>
        [SerializeField]
        GameObject _uiOverlay;
        /// <summary>
        /// Optional panel that Init switches on when the app needs vertical bars.
        /// </summary>
        [SerializeField]
        HideUnsafeAreaPanel _unsafeAreaPanel;
        bool _isInit;
        /// <summary>
        /// Shared popup-showing flag: the OpenPopup methods set it, the static, tutorial and
        /// tabulating popups clear it from their close callbacks, and OpenFirstTutorial and
        /// OpenTabulatingTicket do nothing while it is true.
        /// </summary>
        bool _isShow;
        /// <summary>
        /// True between ShowLoader and HideLoader, and only changed when a Loading component
        /// exists.
        /// </summary>
        bool _isLoading;
        // Particle
        AutoActiveParticle _tutorialParticle_Circle;
        AutoActiveParticle _tutorialParticle_Rect;
        /// <summary>
        /// Sparkle created by TutorialParticle(true) and destroyed by TutorialParticle(false).
        /// </summary>
        AutoActiveParticle _tutorialParticle;
        /// <summary>
        /// Burst particles found by child name in CreateTouchParticle; each stays null if the
        /// particle camera prefab has no child with that name.
        /// </summary>
        AutoActiveParticle _ticketParticleTop;
        AutoActiveParticle _ticketParticleScore;
        AutoActiveParticle _ticketParticleBank;

        /// <summary>
        /// Filled once in CreateTouchParticle; an entry counts as free while its GameObject is
        /// inactive.
        /// </summary>
        AutoActiveParticle[] _touchParticlesPool;
        /// <summary>
        /// Same free-while-inactive rule as the touch pool, scanned by GetFlyingTicket.
        /// </summary>
        FlyingTicket[] _flyingTickets;

        /// <summary>
        /// Null until CreateTouchParticle has instantiated the particle camera.
        /// </summary>
        public ParticleCameraCanvas ParticleCameraCanvas
        {
            get{ return _particleCameraCanvas; }
        }

        static ForegroundManager _instance;
        /// <summary>
        /// Returns the cached instance, otherwise a ForegroundManager already in the scene,
        /// otherwise a fresh copy of the Foreground prefab loaded from Resources. Awake on a new
        /// copy also calls Init, and Init's null checks make the explicit call after instantiation
        /// skip every lookup already done.
        /// </summary>
        public static ForegroundManager Instance
        {
            get
            {
                if(_instance == null)
                {
                    //Check if there is an instance already in scene
                    _instance = FindObjectOfType(typeof(ForegroundManager) ) as ForegroundManager;
                    // If instance is still null, load prefab in Resource and instantiate
                    if(_instance == null)
                    {
                        // Resources.Load returns null when no asset exists at this path, so the
                        // prefab must ship under a Resources folder.
                        var prefab = Resources.Load<GameObject>("TALNETRO/UI/Foreground");
                        _instance = Instantiate(prefab).GetComponent<ForegroundManager>();
                        _instance.name = "Foreground";
                        _instance.Init();
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Settable from outside so other code can raise or clear the shared popup flag that the
        /// popup methods also use.
        /// </summary>
        public bool isPopupShow { get{return _isShow;} set{_isShow = value;} }
        /// <summary>
        /// Read-only; only ShowLoader and HideLoader change it.
        /// </summary>
        public bool isLoading { get{return _isLoading;} }
        public StripPanel stripPanel { get{return _stripPanel; } }
        public InGameUI ingameUI { get { return _ingameUI; } }
        public AutoActiveParticle ticketParticleTop { get { return _ticketParticleTop; } }
        public AutoActiveParticle ticketParticleScore { get { return _ticketParticleScore; } }
        public AutoActiveParticle ticketParticleBank { get { return _ticketParticleBank; } }

        /// <summary>
        /// Converts a world point on the particle layer to screen coordinates; requires
        /// CreateTouchParticle to have run, since _particleCamera is null before that.
        /// </summary>
        public Vector3 GetScreenPosFromParticleCamera(Vector3 pos)
        {
            return _particleCamera.GetComponent<Camera>().WorldToScreenPoint(pos);
        }

        /// <summary>
        /// The overlay is shown first and hidden again in the capture or mini-game dev modes; Init
        /// then wires up children, and DontDestroyOnLoad keeps this foreground alive across scene
        /// loads.
        /// </summary>
        void Awake()
        {
            ShowUIOverlay();
            if (ExclusiveConstants.CAPTURE_CROSS_PROMO_MODE ||  ExclusiveConstants.MINI_GAME_DEV_MODE)
            {
                HideUIOverlay();
            }
            Init();
            DontDestroyOnLoad(gameObject);
        }

        /// <summary>
        /// Runs only while _particleCamera is null, so the camera, name lookups and pools are built
        /// at most once per manager. The camera sits at world z -100 and every pooled object is
        /// placed at local z 50 in front of it.
        /// </summary>
        void CreateTouchParticle()
        {
            if (_particleCamera == null)
            {
                var prefab = Resources.Load<GameObject>("TALNETRO/UI/ParticleCamera");
                _particleCamera = Instantiate(prefab);
                _particleCamera.name = "ParticleCamera";
                _particleCamera.transform.position = new Vector3(0, 0, -100);
                // Searches children of the particle camera; the fly methods look it up again there
                // on each call.
                _particleCameraCanvas = _particleCamera.GetComponentInChildren<ParticleCameraCanvas>();
                // The true argument includes inactive children, so burst particles that start
                // disabled are still found.
                AutoActiveParticle[] autoActiveParticles = _particleCamera.GetComponentsInChildren<AutoActiveParticle>(true);
                for (int i = 0; i < autoActiveParticles.Length; i++)
                {
                    // Names are compared exactly; a renamed child in the prefab leaves the
                    // matching field null.
                    if (autoActiveParticles[i].name == "Ticket_Aquired_Burst_Top")
                    {
                        _ticketParticleTop = autoActiveParticles[i];
                    } else if (autoActiveParticles[i].name == "Ticket_Aquired_Burst_Ring")
                    {
                        _ticketParticleScore = autoActiveParticles[i];
                    }else if (autoActiveParticles[i].name == "Ticket_Aquired_Burst_Bank")
                    {
                        _ticketParticleBank = autoActiveParticles[i];
                    }
                }

                // One shared prefab is instantiated MAX_TOUCH times, named Touch0 onward, so taps
                // never allocate new rings.
                var touchPrefab = Resources.Load<GameObject>("TALNETRO/Particle/Touch_Ring");
                _touchParticlesPool = new AutoActiveParticle[MAX_TOUCH];
                for(int i = 0; i < MAX_TOUCH; i++)
                {
                    var obj = Instantiate(touchPrefab);
                    obj.name = "Touch" + i;
                    obj.transform.SetParent(_particleCamera.transform);
                    obj.transform.localPosition = new Vector3(0, 0, 50);
                    // Touch rings get the same -90 X rotation as the tutorial particles; flying
                    // tickets below keep zero rotation.
                    obj.transform.localEulerAngles = new Vector3(-90, 0, 0);
                    _touchParticlesPool[i] = obj.GetComponent<AutoActiveParticle>();
                }

                // The flying-ticket pool is built the same way, with MAX_FLY copies named
                // FlyingTicket0 onward.
                var flyingTicketPrefab = Resources.Load<GameObject>("TALNETRO/Particle/FlyingTicket");
                _flyingTickets = new FlyingTicket[MAX_FLY];
                for(int i = 0; i < MAX_FLY; i++)
                {
                    var obj = Instantiate(flyingTicketPrefab);
                    obj.name = "FlyingTicket" + i;
                    obj.transform.SetParent(_particleCamera.transform);
                    obj.transform.localPosition = new Vector3(0, 0, 50);
                    obj.transform.localEulerAngles = new Vector3(0, 0, 0);
                    _flyingTickets[i] = obj.GetComponent<FlyingTicket>();
                }
            }
        }

        /// <summary>
        /// Safe to call more than once: each lookup runs only while its field is null, and
        /// CreateTouchParticle guards itself. Every GetComponentsInChildren(true)[0] here needs the
        /// prefab to hold at least one such component, active or not, because indexing an empty
        /// array throws.
        /// </summary>
        public void Init()
        {
            if (!_isInit)
            {
                _isInit = true;
            }

            if (_canvasTransform == null)
            {
                // The first Canvas found, inactive ones included, supplies both the canvas camera
                // and the popup parent.
                var canvas = this.GetComponentsInChildren<Canvas>(true)[0];
                if (canvas != null)
                {
                    // In capture mode the whole canvas is deactivated, but its transform and
                    // camera are still cached below.
                    if (ExclusiveConstants.CAPTURE_CROSS_PROMO_MODE)
                    {
                        canvas.gameObject.SetActive(false);
                    }

                    if (_canvasCamera == null)
                    {
                        // Kept from the first canvas seen; later calls do not replace it.
                        _canvasCamera = canvas.worldCamera;
                    }

                    _canvasTransform = canvas.transform;
                }
            }

            if (_ingameUI == null)
            {
                // The component lookups below each search inactive children too, so UI that starts
                // hidden is still cached.
                _ingameUI = this.GetComponentsInChildren<InGameUI>(true)[0];
            }

            if (_stripPanel == null)
            {
                _stripPanel = this.GetComponentsInChildren<StripPanel>(true)[0];
            }

            if (_loading == null)
            {
                _loading = this.GetComponentsInChildren<Loading>(true)[0];
            }

            if(_talnetroAdForeground == null)
            {
                _talnetroAdForeground = this.GetComponentsInChildren<TalnetroAdForeground>(true)[0];
            }

            if (_popup == null)
            {
                _popup = this.GetComponentsInChildren<Popup>(true)[0];
            }

#pragma warning disable CS0252 // Possible unintended reference comparison; left hand side needs cast
            // The unsafe-area panel is switched on here only when it is assigned and
            // ResolutionManager reports that vertical bars are needed; this class never turns it
            // off.
            if (_unsafeAreaPanel != null && ResolutionManager.Instance.AppNeedsVerticalBars())
#pragma warning restore CS0252 // Possible unintended reference comparison; left hand side needs cast
            {
                _unsafeAreaPanel.gameObject.SetActive(true);
            }

            // Called last so the particle camera and pools exist before any effect or popup method
            // runs.
            CreateTouchParticle();
        }

        /// <summary>
        /// Opening creates the sparkle at local (0, 0.75, 50) the first time and re-enables it
        /// later; closing turns it off and destroys it, so the next open instantiates a new one.
        /// Requires the particle camera built by Init.
        /// </summary>
        public void TutorialParticle(bool isOpen)
        {
            Debug.Log("_tutorialParticle = " + _tutorialParticle);

            if (isOpen)
            {
                if (_tutorialParticle == null)
                {
                    var prefab = Resources.Load<GameObject>("TALNETRO/Particle/Tutorial_Sparkle");
                    var obj = Instantiate(prefab);
                    obj.transform.SetParent(_particleCamera.transform);
                    obj.transform.localPosition = new Vector3(0, 0.75f, 50);
                    obj.transform.localEulerAngles = new Vector3(-90, 0, 0);

                    // Takes the first AutoActiveParticle in the spawned object, inactive included,
                    // and turns it on straight away.
                    _tutorialParticle = obj.GetComponentsInChildren<AutoActiveParticle>(true)[0];
                    _tutorialParticle.ToggleParticle(true);
                }
                else
                {
                    _tutorialParticle.ToggleParticle(true);
                }
            }
            else
            {
                if (_tutorialParticle != null)
                {
                    _tutorialParticle.ToggleParticle(false);
                    // Destroying the whole GameObject, not just the particle, is why the field is
                    // reset to null.
                    Destroy(_tutorialParticle.gameObject);
                    _tutorialParticle = null;
                }
            }
        }

        /// <summary>
        /// Flies one pooled ticket per screen point toward screenTo, staggering starts by i *
        /// delayIncrease seconds, and calls callback once after every ticket has finished or been
        /// skipped. For example, with three points, delayIncrease 0.2 and two free tickets, tickets
        /// start at 0 and 0.2 s, the third finds none and drops countDown from 3 to 2, and the two
        /// completion callbacks bring it to 0. With an empty array the loop never runs and callback
        /// is never called.
        /// </summary>
        public void PlayFlyTicket(Vector3[] screenFrom, Vector3 screenTo, float delayIncrease = 0.0f, Action callback = null)
        {
            bool isTicketMultiply = false;
            // More than one source point marks the batch as multiplied when it is passed to
            // FlyingTicket.Play.
            if (screenFrom.Length > 1)
            {
                isTicketMultiply = true;
            }

            // Counts outstanding tickets; each completion or skipped slot removes one, and the
            // caller's callback runs on reaching zero.
            int countDown = screenFrom.Length;

            for (int i = 0; i < screenFrom.Length; i++)
            {
                FlyingTicket tempFlyingTicket = GetFlyingTicket();
                if (tempFlyingTicket != null)
                {
                    // Delay grows with the index: with delayIncrease 0.3 the third ticket (i = 2)
                    // starts after 0.6 s.
                    float delay = i * delayIncrease;
                    // Both ends keep only the x and y the screen point maps to and are moved onto
                    // the z = 50 plane used by the pooled effects.
                    Vector3 from = _particleCamera.GetComponent<Camera>().ScreenToWorldPoint(screenFrom[i]);
                    from = new Vector3(from.x, from.y, 50);
                    Vector3 to = _particleCamera.GetComponent<Camera>().ScreenToWorldPoint(screenTo);
                    to = new Vector3(to.x, to.y, 50);

                    // The lambda captures the shared countDown local, so completions from every
                    // ticket in this call decrement the same counter.
                    tempFlyingTicket.Play(from, to, i, () =>
                        {
                            countDown--;
                            if (countDown == 0)
                            {
                                if (callback != null)
                                {
                                    callback();
                                }
                            }
                        }, isTicketMultiply, true, delay);   
                }
                else
                {
                    // A missing ticket counts as finished at once, so the final callback still
                    // fires when the started tickets report; if this slot brings the count to zero
                    // the loop stops.
                    countDown--;
                    if (countDown == 0)
                    {
                        if (callback != null)
                        {
                            callback();
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Flies a single ticket from the strip panel's ticket locator to a screen position; with
        /// no free ticket the callback is called right away.
        /// </summary>
        public void PlayFlyTicketToBank(Vector3 bankPositions, Action callback = null)
        {
            FlyingTicket tempFlyingTicket = GetFlyingTicket();
            if (tempFlyingTicket != null)
            {
                
                // Fixed start point used when no ParticleCameraCanvas sits under the particle
                // camera; otherwise the strip panel locator's local position replaces it.
                Vector3 from = new Vector3(-5.01f, 8.125f, 50);
                if (_particleCamera.GetComponentInChildren<ParticleCameraCanvas>() != null)
                {
                    from = _particleCamera.GetComponentInChildren<ParticleCameraCanvas>().stripPanelTicketLocator.transform.localPosition;
                }
                
                // Only the target comes from a screen point; the start is already a particle-layer
                // position.
                Vector3 to = _particleCamera.GetComponent<Camera>().ScreenToWorldPoint(bankPositions);
                to = new Vector3(to.x, to.y, 50);

                // Index 0, no multiply flag and no delay, since only one ticket flies.
                tempFlyingTicket.Play(from, to, 0, () =>
                    {
                        if (callback != null)
                        {
                            callback();
                        }
                    }, false, true, 0f);
            }
            else if (callback != null)
            {
                callback();
            }
        }

        /// <summary>
        /// Same counting as PlayFlyTicket, but every ticket targets the strip panel's ticket
        /// locator (or the fixed fallback) and all start without delay.
        /// </summary>
        public void PlayFlyTicketToStripBar(Vector3[] fromPositions, Action callback = null)
        {
            bool isTicketMultiply = false;
            if (fromPositions.Length > 1)
            {
                isTicketMultiply = true;
            }

            int countDown = fromPositions.Length;

            for (int i = 0; i < fromPositions.Length; i++)
            {
                FlyingTicket tempFlyingTicket = GetFlyingTicket();
                if (tempFlyingTicket != null)
                {
                    // Each source is converted separately, while the target is re-read for every
                    // ticket in the loop.
                    Vector3 from = _particleCamera.GetComponent<Camera>().ScreenToWorldPoint(fromPositions[i]);
                    from = new Vector3(from.x, from.y, 50);
                    
                    Vector3 to = new Vector3(-5.01f, 8.125f, 50);
                    if (_particleCamera.GetComponentInChildren<ParticleCameraCanvas>() != null)
                    {
                        to = _particleCamera.GetComponentInChildren<ParticleCameraCanvas>().stripPanelTicketLocator.transform.localPosition;
                    }

                    tempFlyingTicket.Play(from, to, i, () =>
                        {
                            countDown--;
                            if (countDown == 0)
                            {
                                if (callback != null)
                                {
                                    callback();
                                }
                            }
                        }, isTicketMultiply, true, 0f);   
                }
                else
                {
                    countDown--;
                    // Unlike the screenTo overload, a skipped slot here does not stop the loop
                    // when the count reaches zero.
                    if (countDown == 0 && callback != null)
                    {
                        callback();
                    }
                }
            }
        }

        /// <summary>
        /// Overload without a target: tickets head for the in-game UI ticket locator, fall back to
        /// a different fixed point, and pass false where the other fly methods pass true to Play.
        /// </summary>
        public void PlayFlyTicket(Vector3[] fromPositions, Action callback = null)
        {
            bool isTicketMultiply = false;
            if (fromPositions.Length > 1)
            {
                isTicketMultiply = true;
            }

            int countDown = fromPositions.Length;

            for (int i = 0; i < fromPositions.Length; i++)
            {
                FlyingTicket tempFlyingTicket = GetFlyingTicket();
                if (tempFlyingTicket != null)
                {
                    Vector3 from = _particleCamera.GetComponent<Camera>().ScreenToWorldPoint(fromPositions[i]);
                    from = new Vector3(from.x, from.y, 50);
                    
                    Vector3 to = new Vector3(-4.89f, 8.8f, 50);
                    if (_particleCamera.GetComponentInChildren<ParticleCameraCanvas>() != null)
                    {
                        // Uses the in-game UI locator rather than the strip panel one chosen by
                        // PlayFlyTicketToStripBar.
                        to = _particleCamera.GetComponentInChildren<ParticleCameraCanvas>().inGameUITicketLocator.transform.localPosition;
                    }

                    tempFlyingTicket.Play(from, to, i, () =>
                        {
                            countDown--;
                            if (countDown == 0)
                            {
                                if (callback != null)
                                {
                                    callback();
                                }
                            }
                        }, isTicketMultiply, false, 0f);   
                }
                else
                {
                    countDown--;
                    if (countDown == 0 && callback != null)
                    {
                        callback();
                    }
                }
            }
        }

        /// <summary>
        /// Linear scan returning the first inactive ticket, or null when all MAX_FLY are in use.
        /// </summary>
        FlyingTicket GetFlyingTicket()
        {
            for(int i = 0; i < MAX_FLY; i++)
            {
                if(!_flyingTickets[i].gameObject.activeSelf)
                {
                    return _flyingTickets[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Same first-inactive scan over the touch-ring pool, returning null when all MAX_TOUCH
        /// rings are busy.
        /// </summary>
        AutoActiveParticle GetParticle()
        {
            for(int i = 0; i < MAX_TOUCH; i++)
            {
                if(!_touchParticlesPool[i].gameObject.activeSelf)
                {
                    return _touchParticlesPool[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Both touch sounds use the same AudioManager.Play settings and differ only in the clip
        /// path.
        /// </summary>
        public void PlayTouchEffectForwardSound()
        {
            AudioManager.Play("Audio/SFX/Shell/dash click forward sfx", SoundType.SFX, 1f, null, false, false, false, 2, 2.0f, 1);
        }

        public void PlayTouchEffectBackwardSound()
        {
            AudioManager.Play("Audio/SFX/Shell/dash click backwards sfx", SoundType.SFX, 1f, null, false, false, false, 2, 2.0f, 1);
        }

        /// <summary>
        /// Moves a free ring to the touch point's x and y while keeping its own z, then starts it;
        /// with every ring busy the tap shows nothing.
        /// </summary>
        public void PlayTouchEffectAtPosition(Vector3 touchPosition)
        {
            AutoActiveParticle touchParticle = GetParticle();
            if (touchParticle != null)
            {
                Vector3 pos = _particleCamera.GetComponent<Camera>().ScreenToWorldPoint(touchPosition);
                // Keeping the ring's z leaves it at the depth it was given when the pool was
                // built.
                touchParticle.transform.position = new Vector3(pos.x, pos.y, touchParticle.transform.position.z);
                touchParticle.ToggleParticle(true);
            }
        }

        /// <summary>
        /// The effect always plays first; only a null soundPath skips audio, and any other value,
        /// including the default, is passed to AudioManager.Play.
        /// </summary>
        public void PlayTouchEffectWithSound(Vector3 touchPosition, string soundPath = "" , SoundType type = SoundType.SFX)
        {
            PlayTouchEffectAtPosition(touchPosition);
            if (soundPath != null)
            {
                AudioManager.Play(soundPath, type, 1f, null, false, false, false, 2, 2.0f, 1);
            }
        }

        /// <summary>
        /// Calls CleanupParticle only on rings that are currently active, leaving idle ones
        /// untouched.
        /// </summary>
        public void StopAllTouchEffect()
        {
            for(int i = 0; i < MAX_TOUCH; i++)
            {
                if(_touchParticlesPool[i].gameObject.activeSelf)
                {
                    _touchParticlesPool[i].CleanupParticle();
                }
            }
        }

        /// <summary>
        /// Forwards the connection state to the strip panel when one was found.
        /// </summary>
        public void UpdateConnection(bool isConnect)
        {
            if (_stripPanel != null)
            {
                _stripPanel.UpdateConnection(isConnect);
            }
        }

        /// <summary>
        /// Same answer as SkipTransactions, under a second name.
        /// </summary>
        public bool IsSkipAddCredit()
        {
            return SkipTransactions();
        }

        /// <summary>
        /// Returns true inside windows around a draw. When Constants.SCHEDULED_DRAW_DATE has a year
        /// other than 1970, secondsLeft counts down to it and a value from 0 to
        /// TIME_SKIP_ADD_CREDIT before the draw, or up to TIME_SKIP_ADD_CREDIT_ANNOUCEMENT after
        /// it, skips. The TIME_TO_DRAW countdowns are checked next, and every decision is logged.
        /// </summary>
        public bool SkipTransactions()
        {
            if (Constants.SCHEDULED_DRAW_DATE.Year != 1970)
            {
                PlatformDebugConsole.Print("checking draw time with Constants.SCHEDULED_DRAW_DATE " + Constants.SCHEDULED_DRAW_DATE, false);
                // Worked example with a 300-second window: a draw 120 s away gives secondsLeft 120
                // and the first test returns true; 400 s away gives 400 and falls through.
                double secondsLeft = (Constants.SCHEDULED_DRAW_DATE - DateTime.UtcNow).TotalSeconds;
                if (secondsLeft >= 0 && secondsLeft <= Constants.TIME_SKIP_ADD_CREDIT)
                {
                    PlatformDebugConsole.Print("skipping transactions because secondsLeft " + secondsLeft + " <= Constants.TIME_SKIP_ADD_CREDIT " + Constants.TIME_SKIP_ADD_CREDIT, false);
                    return true;
                }
                // After the draw secondsLeft is negative; with an announcement window of 600, -30
                // passes this test and -700 does not.
                if (secondsLeft < 0 && secondsLeft >= -Constants.TIME_SKIP_ADD_CREDIT_ANNOUCEMENT)
                {
                    PlatformDebugConsole.Print("skipping transactions because secondsLeft " + secondsLeft + " >= -Constants.TIME_SKIP_ADD_CREDIT_ANNOUCEMENT " + -Constants.TIME_SKIP_ADD_CREDIT_ANNOUCEMENT, false);
                    return true;
                }
            }

            // These countdown checks run whether or not the scheduled-date block ran, so either
            // source can trigger a skip; a countdown of exactly 0 never does.
            if (Constants.TIME_TO_DRAW.timeLeftInSeconds > 0 && Constants.TIME_TO_DRAW.timeLeftInSeconds <= Constants.TIME_SKIP_ADD_CREDIT)
            {
                PlatformDebugConsole.Print("skipping transactions timeLeftInSeconds " + Constants.TIME_TO_DRAW.timeLeftInSeconds + " <= Constants.TIME_SKIP_ADD_CREDIT " + Constants.TIME_SKIP_ADD_CREDIT, false);
                return true;
            }
            else if (Constants.TIME_TO_DRAW.timeLeftInSecondsToAnnouncement > 0 && Constants.TIME_TO_DRAW.timeLeftInSecondsToAnnouncement >= (3600f - Constants.TIME_SKIP_ADD_CREDIT_ANNOUCEMENT))
            {
                // Reached when the draw countdown is outside its window; with an announcement
                // window of 600 the threshold is 3600 - 600 = 3000, so 3200 seconds to the
                // announcement skips and 2900 does not.
                PlatformDebugConsole.Print("skipping transactions timeLeftInSecondsToAnnouncement " + Constants.TIME_TO_DRAW.timeLeftInSecondsToAnnouncement + " >= (3600f - Constants.TIME_SKIP_ADD_CREDIT_ANNOUCEMENT) " + (3600f - Constants.TIME_SKIP_ADD_CREDIT_ANNOUCEMENT), false);
                return true;
            }

            PlatformDebugConsole.Print("not skipping transactions SkipTransactions", false);
            return false;
        }

        /// <summary>
        /// Refreshes the strip panel icons when a strip panel was found.
        /// </summary>
        public void UpdateIcon()
        {
            if (_stripPanel != null)
            {
                _stripPanel.UpdateIcon();
            }
        }

        /// <summary>
        /// Null and DAILY_BONUS panels make the strip panel show or hide as a whole; any other
        /// panel goes through StripPanel.CheckPanel. The in-game UI is then shown only when a panel
        /// closes in the GAME scene with no move to MAIN, no tutorial and no challenge (and, on the
        /// single-game platform, the game has focus), or when a pause panel is involved; every
        /// other case hides it.
        /// </summary>
        public void CheckPanel(Panel panel, bool isOpen, Action callback = null)
        {
            if(panel == null || (panel != null && panel.type == PANEL.DAILY_BONUS))
            {
                if (_stripPanel != null)
                {
                    // callback is only forwarded on this branch; StripPanel.CheckPanel below never
                    // receives it.
                    _stripPanel.ShowAndHidePanel(isOpen, callback);
                    _stripPanel.UpdateIcon();
                }
                if (_ingameUI != null)
                {
                    // FORCE INGAME UI HIDE
                    // IF opening panel is nNULL
                    // OR current panel is DAILY_BONUS SCENE
                    if(!isOpen
                        && ( (ExclusiveConstants.SINGLE_GAME_PLATFORM && PlatformPanelManager.Instance.currentScene == SCENE.GAME)
                            || (!ExclusiveConstants.SINGLE_GAME_PLATFORM && SceneManager.Instance.currentScene == SCENE.GAME))
                        )
                    {
                        // SINGLE_GAME_PLATFORM decides which manager is asked:
                        // PlatformPanelManager when set, SceneManager otherwise; the same split
                        // repeats in each test below.
                        if( (ExclusiveConstants.SINGLE_GAME_PLATFORM && PlatformPanelManager.Instance.toScene == SCENE.MAIN)
                            || (!ExclusiveConstants.SINGLE_GAME_PLATFORM && SceneManager.Instance.toScene == SCENE.MAIN))
                        {
                            _ingameUI.gameObject.SetActive(false);
                        }
                        else if(ExclusiveConstants.SINGLE_GAME_PLATFORM && PlatformPanelManager.Instance.CheckTutorial()
                            || !ExclusiveConstants.SINGLE_GAME_PLATFORM && SceneManager.Instance.CheckTutorial())
                        {
                            // A running tutorial keeps the in-game UI hidden even though a panel
                            // just closed in the game scene.
                            _ingameUI.gameObject.SetActive(false);
                        }
                        else if((ExclusiveConstants.SINGLE_GAME_PLATFORM &&
                            (PlatformPanelManager.Instance.isShowChallenge || !PlatformPanelManager.Instance.GameIsTheFocus))
                            || !ExclusiveConstants.SINGLE_GAME_PLATFORM && SceneManager.Instance.isShowChallenge)
                        {
                            // On the single-game platform the UI also stays hidden while the game
                            // is not the focus.
                            _ingameUI.gameObject.SetActive(false);
                        }
                        else
                        {
                            _ingameUI.gameObject.SetActive(true);
                        }
                    }
                    else if(PanelManager.Instance.type == PANEL.PAUSE)
                    {
                        // In this branch the pause check reads PanelManager's current type,
                        // because panel itself may be null here.
                        _ingameUI.gameObject.SetActive(true);
                    }
                    else
                    {                    
                        _ingameUI.gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                if (_stripPanel != null)
                {
                    // Non-daily panels let the strip panel decide per panel, then refresh its
                    // icons.
                    _stripPanel.CheckPanel(panel, isOpen);
                    _stripPanel.UpdateIcon();
                }
                if (_ingameUI != null)
                {
                    if(!isOpen
                        && ( (ExclusiveConstants.SINGLE_GAME_PLATFORM && PlatformPanelManager.Instance.currentScene == SCENE.GAME)
                            || (!ExclusiveConstants.SINGLE_GAME_PLATFORM && SceneManager.Instance.currentScene == SCENE.GAME))
                        )
                    {
                        if( (ExclusiveConstants.SINGLE_GAME_PLATFORM && PlatformPanelManager.Instance.toScene == SCENE.MAIN)
                            || (!ExclusiveConstants.SINGLE_GAME_PLATFORM && SceneManager.Instance.toScene == SCENE.MAIN))
                        {
                            _ingameUI.gameObject.SetActive(false);
                        }
                        else if(ExclusiveConstants.SINGLE_GAME_PLATFORM && PlatformPanelManager.Instance.CheckTutorial()
                            || !ExclusiveConstants.SINGLE_GAME_PLATFORM && SceneManager.Instance.CheckTutorial())
                        {
                            _ingameUI.gameObject.SetActive(false);
                        }
                        else if((ExclusiveConstants.SINGLE_GAME_PLATFORM &&
                            (PlatformPanelManager.Instance.isShowChallenge || !PlatformPanelManager.Instance.GameIsTheFocus))
                            || !ExclusiveConstants.SINGLE_GAME_PLATFORM && SceneManager.Instance.isShowChallenge)
                        {
                            _ingameUI.gameObject.SetActive(false);
                        }
                        else
                        {
                            _ingameUI.gameObject.SetActive(true);
                        }
                    }
                    else if(panel != null && panel.type == PANEL.PAUSE)
                    {
                        // Here the passed panel's own type decides the pause case.
                        _ingameUI.gameObject.SetActive(true);
                    }
                    else
                    {                    
                        _ingameUI.gameObject.SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// Returns without touching the loader or _isLoading when the mini-game hides the platform
        /// visually.
        /// </summary>
        public void ShowLoader(bool showBackdrop = true, bool showUIOverlay = false)
        {
            if (MiniGameProperties.Instance.HidePlatformVisually())
            {
                return;
            }
            
            if (_loading != null)
            {
                _isLoading = true;
                // The Loading component receives showBackdrop and false.
                _loading.ShowLoader(showBackdrop, false);
            }
        }
        /// <summary>
        /// Clears _isLoading only when a Loading component exists, matching the guard in
        /// ShowLoader.
        /// </summary>
        public void HideLoader()
        {
            if (_loading != null)
            {
                _loading.HideLoader();
                _isLoading = false;
            }
        }
        public void ShowBlack()
        {
            if (_loading != null)
            {
                _loading.ShowBlack();
            }
        }
        public void HideBlack()
        {
            if (_loading != null)
            {
                _loading.HideBlack();
            }
        }

        /// <summary>
        /// False when there is no Loading component.
        /// </summary>
        public bool IsProgressShow()
        {
            if (_loading != null)
            {
                return _loading.IsProgressShow();
            }
            return false;
        }

        /// <summary>
        /// Forwards the value unchanged; any range check is left to Loading.UpdateProgress.
        /// </summary>
        public void UpdateLoaderProgress(float percent)
        {
            if (_loading != null)
            {
                _loading.UpdateProgress(percent);
            }
        }

        /// <summary>
        /// Activates the object before calling Show so the component runs while active.
        /// </summary>
        public void ShowTalnetroAdForeground()
        {
            if(_talnetroAdForeground != null)
            {
                _talnetroAdForeground.gameObject.SetActive(true);
                _talnetroAdForeground.Show();
            }
        }

        public void HideTalnetroAdForeground()
        {
            if(_talnetroAdForeground != null)
            {
                _talnetroAdForeground.Hide();
            }
        }

        /// <summary>
        /// Reads the object's active state directly; requires Init to have found a
        /// TalnetroAdForeground.
        /// </summary>
        public bool TalnetroAdIsOpen()
        {
            return _talnetroAdForeground.gameObject.activeSelf;
        }

        void ShowUIOverlay()
        {
            if (_uiOverlay != null)
            {
                _uiOverlay.gameObject.SetActive(true);
            }
        }

        void HideUIOverlay()
        {
            if (_uiOverlay != null)
            {
                _uiOverlay.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// False when no overlay is assigned.
        /// </summary>
        public bool UIOverlayIsVisible()
        {
            if (_uiOverlay != null)
            {
                return _uiOverlay.gameObject.activeSelf;
            }
            return false;
        }

        /// <summary>
        /// Each canvas reports its name once ready; duplicates are ignored, and once both
        /// MidgroundCanvas and ForegroundCanvas are recorded the overlay is hidden on that call and
        /// every later one.
        /// </summary>
        public void RecordCanvasReady(string canvasName)
        {
            if(!_canvasReadyList.Contains(canvasName))
            {
                _canvasReadyList.Add(canvasName);
            }

            var allCanvasesReady = _canvasReadyList.Contains("MidgroundCanvas") && _canvasReadyList.Contains("ForegroundCanvas");
            if(allCanvasesReady)
            {
                HideUIOverlay();
            }
        }

        /// <summary>
        /// Names of canvases reported ready; only membership matters, so a list used as a set is
        /// enough.
        /// </summary>
        List<string> _canvasReadyList = new List<string>();

        /// <summary>
        /// Shared by the whole level-up chain and called then cleared by AwardBooster's popup
        /// buttons; a second CheckUnlockedGame before the chain ends replaces it.
        /// </summary>
        Action _callbackLevelUp;
        /// <summary>
        /// Starts the level-up chain: an unlock popup for the decrypted level if it is one of the
        /// listed multiples of three from 3 to 30, then CheckUnlockedCharacter, then AwardBooster,
        /// whose popup finally calls the stored callback. On the single-game platform the unlock
        /// step is skipped. Each unlock popup logs a Level Up analytics event first.
        /// </summary>
        public void CheckUnlockedGame(Action callbackLevelUp = null)
        {
            _callbackLevelUp = callbackLevelUp;

            Debug.Log("_callbackLevelUp = " + _callbackLevelUp);

            // The level is stored encrypted on PlayerProfile and decrypted with the shared key and
            // salt each time one of these methods reads it.
            long levelPlayer = Encryption.DecryptLong(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, PlayerProfile.Level.Number);

            if (ExclusiveConstants.SINGLE_GAME_PLATFORM)
            {
                CheckUnlockedCharacter();
                return;
            }            

            if(levelPlayer == 3)
            {
                UnityEngine.Analytics.Analytics.CustomEvent("Level Up", new Dictionary<string, object>{ { "Level", levelPlayer } });
                
                // The character check runs from callbackBtn1 only, so the chain continues after
                // that button is pressed.
                Instance.OpenPopupSpecial(POPUP.UNLOCK_CC, TALNETRO.Constants.GetSpecialInfo("unlock_game"), null, new string[]{"Chrono Combine"},
                (data)=>{
                    CheckUnlockedCharacter();
                });
            }
            else if(levelPlayer == 6)
            {
                UnityEngine.Analytics.Analytics.CustomEvent("Level Up", new Dictionary<string, object>{ { "Level", levelPlayer } });
                Instance.OpenPopupSpecial(POPUP.UNLOCK_OO, TALNETRO.Constants.GetSpecialInfo("unlock_game"), null, new string[]{"Outer Orbit"},
                    (data)=>{
                        CheckUnlockedCharacter();
                    });
            }
            else if(levelPlayer == 9)
            {
                UnityEngine.Analytics.Analytics.CustomEvent("Level Up", new Dictionary<string, object>{ { "Level", levelPlayer } });
                Instance.OpenPopupSpecial(POPUP.UNLOCK_DD, TALNETRO.Constants.GetSpecialInfo("unlock_game"), null, new string[]{"RalteVel"},
                    (data)=>{
                        CheckUnlockedCharacter();
                    });
            }
            else if(levelPlayer == 12)
            {
                UnityEngine.Analytics.Analytics.CustomEvent("Level Up", new Dictionary<string, object>{ { "Level", levelPlayer } });
                Instance.OpenPopupSpecial(POPUP.UNLOCK_SS, TALNETRO.Constants.GetSpecialInfo("unlock_game"), null, new string[]{"Simple Strider"},
                    (data)=>{
                        CheckUnlockedCharacter();
                    });
            }
            else if(levelPlayer == 15)
            {
                UnityEngine.Analytics.Analytics.CustomEvent("Level Up", new Dictionary<string, object>{ { "Level", levelPlayer } });
                Instance.OpenPopupSpecial(POPUP.UNLOCK_TV, TALNETRO.Constants.GetSpecialInfo("unlock_game"), null, new string[]{"Thrust Vector"},
                    (data)=>{
                        CheckUnlockedCharacter();
                    });
            }
            else if(levelPlayer == 18)
            {
                UnityEngine.Analytics.Analytics.CustomEvent("Level Up", new Dictionary<string, object>{ { "Level", levelPlayer } });
                Instance.OpenPopupSpecial(POPUP.UNLOCK_TOR, TALNETRO.Constants.GetSpecialInfo("unlock_game"), null, new string[]{"Total Recall"},
                    (data)=>{
                        CheckUnlockedCharacter();
                    });
            }
            else if(levelPlayer == 21)
            {
                UnityEngine.Analytics.Analytics.CustomEvent("Level Up", new Dictionary<string, object>{ { "Level", levelPlayer } });
                Instance.OpenPopupSpecial(POPUP.UNLOCK_TR, TALNETRO.Constants.GetSpecialInfo("unlock_game"), null, new string[]{"Terra Rova"},
                    (data)=>{
                        CheckUnlockedCharacter();
                    });
            }
            else if(levelPlayer == 24)
            {
                UnityEngine.Analytics.Analytics.CustomEvent("Level Up", new Dictionary<string, object>{ { "Level", levelPlayer } });
                Instance.OpenPopupSpecial(POPUP.UNLOCK_DED, TALNETRO.Constants.GetSpecialInfo("unlock_game"), null, new string[]{"Depth Dodge"},
                    (data)=>{
                        CheckUnlockedCharacter();
                    });
            }
            else if(levelPlayer == 27)
            {
                UnityEngine.Analytics.Analytics.CustomEvent("Level Up", new Dictionary<string, object>{ { "Level", levelPlayer } });
                Instance.OpenPopupSpecial(POPUP.UNLOCK_BA, TALNETRO.Constants.GetSpecialInfo("unlock_game"), null, new string[]{"Bubbling Abyss"},
                    (data)=>{
                        CheckUnlockedCharacter();
                    });
            }
            else if(levelPlayer == 30)
            {
                UnityEngine.Analytics.Analytics.CustomEvent("Level Up", new Dictionary<string, object>{ { "Level", levelPlayer } });
                Instance.OpenPopupSpecial(POPUP.UNLOCK_CS, TALNETRO.Constants.GetSpecialInfo("unlock_game"), null, new string[]{"Creation Station"},
                    (data)=>{
                        CheckUnlockedCharacter();
                    });
            }
            else
            {
                // Levels without a game unlock go straight to the character check.
                CheckUnlockedCharacter();
            }
        }           


        /// <summary>
        /// Opens the character popup when the level equals that character's unlock level and its
        /// PlayerPrefs flag is still 0, then awards the booster from the popup's first button;
        /// otherwise goes straight to AwardBooster. Only the first matching branch runs, and the
        /// flags are read here but not set.
        /// </summary>
        void CheckUnlockedCharacter()
        {
            long levelPlayer = Encryption.DecryptLong(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, PlayerProfile.Level.Number);
            if(levelPlayer == Constants.LV_FLORA && PlayerPrefs.GetInt("BigTimePlayerUnlockedFlora", 0) == 0)
            {
                Instance.OpenPopupSpecial(POPUP.GOT_FLORA, TALNETRO.Constants.GetSpecialInfo("got_character"), null, new string[]{ CHARACTER.Flora.ToString() }, (data) => {
                    AwardBooster();
                });
            }
            else if(levelPlayer == Constants.LV_BOADY && PlayerPrefs.GetInt("BigTimePlayerUnlockedBoady", 0) == 0)
            {
                Instance.OpenPopupSpecial(POPUP.GOT_BOADY, TALNETRO.Constants.GetSpecialInfo("got_character"), null, new string[]{ CHARACTER.Boady.ToString() }, (data) => {
                    AwardBooster();
                });
            }
            else if(levelPlayer == Constants.LV_GEORGE && PlayerPrefs.GetInt("BigTimePlayerUnlockedGeorge", 0) == 0)
            {
                Instance.OpenPopupSpecial(POPUP.GOT_GEORGE, TALNETRO.Constants.GetSpecialInfo("got_character"), null, new string[]{ CHARACTER.George.ToString() }, (data) => {
                    AwardBooster();
                });
            }
            else if(levelPlayer == Constants.LV_AYCE && PlayerPrefs.GetInt("BigTimePlayerUnlockedAyce", 0) == 0)
            {
                Instance.OpenPopupSpecial(POPUP.GOT_AYCE, TALNETRO.Constants.GetSpecialInfo("got_character"), null, new string[]{ CHARACTER.Ayce.ToString() }, (data) => {
                    AwardBooster();
                });
            }
            else if(levelPlayer == Constants.LV_LUNA && PlayerPrefs.GetInt("BigTimePlayerUnlockedLuna", 0) == 0)
            {
                Instance.OpenPopupSpecial(POPUP.GOT_LUNA, TALNETRO.Constants.GetSpecialInfo("got_character"), null, new string[]{ CHARACTER.Luna.ToString() }, (data) => {
                    AwardBooster();
                });
            }
            else if(levelPlayer == Constants.LV_POPS && PlayerPrefs.GetInt("BigTimePlayerUnlockedPops", 0) == 0)
            {
                Instance.OpenPopupSpecial(POPUP.GOT_POPS, TALNETRO.Constants.GetSpecialInfo("got_character"), null, new string[]{ CHARACTER.Pops.ToString() }, (data) => {
                    AwardBooster();
                });
            }
            else if(levelPlayer == Constants.LV_CELESTE && PlayerPrefs.GetInt("BigTimePlayerUnlockedCeleste", 0) == 0)
            {
                Instance.OpenPopupSpecial(POPUP.GOT_CELESTE, TALNETRO.Constants.GetSpecialInfo("got_character"), null, new string[]{ CHARACTER.Celeste.ToString() }, (data) => {
                    AwardBooster();
                });
            }
            else if(levelPlayer == Constants.LV_PHIL && PlayerPrefs.GetInt("BigTimePlayerUnlockedPhil", 0) == 0)
            {
                Instance.OpenPopupSpecial(POPUP.GOT_PHIL, TALNETRO.Constants.GetSpecialInfo("got_character"), null, new string[]{ CHARACTER.Phil.ToString() }, (data) => {
                    AwardBooster();
                });
            }
            else if(levelPlayer == Constants.LV_NOLYC && PlayerPrefs.GetInt("BigTimePlayerUnlockedNolyc", 0) == 0)
            {
                Instance.OpenPopupSpecial(POPUP.GOT_NOLYC, TALNETRO.Constants.GetSpecialInfo("got_character"), null, new string[]{ CHARACTER.Nolyc.ToString() }, (data) => {
                    AwardBooster();
                });
            }
            else if(levelPlayer == Constants.LV_DOGE && PlayerPrefs.GetInt("BigTimePlayerUnlockedDoge", 0) == 0)
            {
                Instance.OpenPopupSpecial(POPUP.GOT_DOGE, TALNETRO.Constants.GetSpecialInfo("got_character"), null, new string[]{ CHARACTER.Doge.ToString() }, (data) => {
                    AwardBooster();
                });
            }
            else
            {
                AwardBooster();
            }
        }

        /// <summary>
        /// Asks BoosterManager which booster the level earns and opens the matching popup with
        /// fixed name, multiplier and count strings. The first button activates the booster through
        /// NetworkCommunication before running _callbackLevelUp; the second only runs it. For any
        /// other booster type no popup opens and _callbackLevelUp is neither called nor cleared.
        /// </summary>
        void AwardBooster()
        {
            long levelPlayer = Encryption.DecryptLong(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, PlayerProfile.Level.Number);
            var rewardType = BoosterManager.Instance.GetBoosterForNextLevel(levelPlayer);
            switch(rewardType)
            {
                case BoosterType.SUPER:
                // Strings substituted into the got_booster dialog text through replaceStrings.
                string[] numbers = new string[] { "Super", "2x", "5" };
                Instance.OpenPopupSpecial(POPUP.BOOSTER_SUPER, TALNETRO.Constants.GetSpecialInfo("got_booster"), null, numbers, (temp)=>{
                    NetworkCommunication.Instance.AddAndActivateBooster(BoosterType.SUPER);
                    if(_callbackLevelUp != null)
                    {
                        _callbackLevelUp();
                    }
                    // Cleared after the call so a later press cannot run the same level-up
                    // callback twice.
                    _callbackLevelUp = null;
                }, (temp)=>{
                    if(_callbackLevelUp != null)
                    {
                        _callbackLevelUp();
                    }
                    _callbackLevelUp = null;
                });
                break;
                case BoosterType.MEGA:
                numbers = new string[] { "Mega", "3x", "5" };
                Instance.OpenPopupSpecial(POPUP.BOOSTER_MEGA, TALNETRO.Constants.GetSpecialInfo("got_booster"), null, numbers, (temp)=>{
                    NetworkCommunication.Instance.AddAndActivateBooster(BoosterType.MEGA);
                    if(_callbackLevelUp != null)
                    {
                        _callbackLevelUp();
                    }
                    _callbackLevelUp = null;
                }, (temp)=>{
                    if(_callbackLevelUp != null)
                    {
                        _callbackLevelUp();
                    }
                    _callbackLevelUp = null;
                });
                break;
                case BoosterType.EPIC:
                 numbers = new string[] { "Epic", "4x", "5" };
                Instance.OpenPopupSpecial(POPUP.BOOSTER_EPIC, TALNETRO.Constants.GetSpecialInfo("got_booster"), null, numbers, (temp)=>{
                    NetworkCommunication.Instance.AddAndActivateBooster(BoosterType.EPIC);
                    if(_callbackLevelUp != null)
                    {
                        _callbackLevelUp();
                    }
                    _callbackLevelUp = null;
                }, (temp)=>{
                    if(_callbackLevelUp != null)
                    {
                        _callbackLevelUp();
                    }
                    _callbackLevelUp = null;
                });
                break;
            }
        }

        #region popups

        /// <summary>
        /// Wraps a single body string in a one-element array and marks a popup as shown; nothing
        /// happens if Init found no Popup.
        /// </summary>
        public void OpenPopup1Btn(POPUP type, string body = "", string subject = "Info", string btn1 = "Ok", Action<string> callbackBtn1 = null, TextAnchor anchor = TextAnchor.MiddleLeft)
        {
            if (_popup != null)
            {
                _isShow = true;
                _popup.OpenPopup1Button(type, subject, new string[]{body}, btn1, callbackBtn1, anchor);
            }
        }
        /// <summary>
        /// Two-button version of the single-body wrapper, with the same guard and flag.
        /// </summary>
        public void OpenPopup2Btn(POPUP type, string body = "", string subject = "Info", string btn1 = "Ok", string btn2 = "Cancel", Action<string> callbackBtn1 = null, Action<string> callbackBtn2 = null, TextAnchor anchor = TextAnchor.MiddleLeft)
        {
            if (_popup != null)
            {
                _isShow = true;
                _popup.OpenPopup2Button(type, subject, new string[]{body}, btn1, btn2, callbackBtn1, callbackBtn2, anchor);
            }
        }
        /// <summary>
        /// Array-body overloads pass the lines through unchanged.
        /// </summary>
        public void OpenPopup1Btn(POPUP type, string[] body, string subject = "Info", string btn1 = "Ok", Action<string> callbackBtn1 = null, TextAnchor anchor = TextAnchor.MiddleLeft)
        {
            if (_popup != null)
            {
                _isShow = true;
                _popup.OpenPopup1Button(type, subject, body, btn1, callbackBtn1, anchor);
            }
        }
        public void OpenPopup2Btn(POPUP type, string[] body, string subject = "Info", string btn1 = "Ok", string btn2 = "Cancel", Action<string> callbackBtn1 = null, Action<string> callbackBtn2 = null, TextAnchor anchor = TextAnchor.MiddleLeft)
        {
            if (_popup != null)
            {
                _isShow = true;
                _popup.OpenPopup2Button(type, subject, body, btn1, btn2, callbackBtn1, callbackBtn2, anchor);
            }
        }
        /// <summary>
        /// Fills dialogInfo's placeholders from the optional arrays (copied into lists, or null
        /// when absent), then picks the button layout: NONE uses two buttons when the template
        /// defines more than one, ONE forces one, and any other value forces two and reads
        /// NewButtons[1].
        /// </summary>
        public void OpenPopupSimple(POPUP type, DialogInfo dialogInfo, long[] replaceNumbers = null, string[] replaceStrings = null, Action<string> callbackBtn1 = null, Action<string> callbackBtn2 = null, TextAnchor anchor = TextAnchor.MiddleLeft, BUTTON_NUM buttonNum = BUTTON_NUM.NONE)
        {
            if (_popup != null)
            {
                _isShow = true;
                List<long> numberList = null;
                List<string> stringList = null;
                if(replaceNumbers != null)
                {
                    numberList = new List<long>(replaceNumbers);
                }
                if(replaceStrings != null)
                {
                    stringList = new List<string>(replaceStrings);
                }
                // Init must run before NewSubject, NewBody and NewButtons are read, since those
                // carry the substituted text.
                dialogInfo.Init(stringList, numberList);
                if(buttonNum == BUTTON_NUM.NONE)
                {
                    if(dialogInfo.buttons.Length > 1)
                    {
                        _popup.OpenPopup2Button(type, dialogInfo.NewSubject, dialogInfo.NewBody, dialogInfo.NewButtons[0], dialogInfo.NewButtons[1], callbackBtn1, callbackBtn2, anchor);
                    }
                    else
                    {
                        _popup.OpenPopup1Button(type, dialogInfo.NewSubject, dialogInfo.NewBody, dialogInfo.NewButtons[0], callbackBtn1,  anchor);
                    }
                }
                else if(buttonNum == BUTTON_NUM.ONE)
                {
                    _popup.OpenPopup1Button(type, dialogInfo.NewSubject, dialogInfo.NewBody, dialogInfo.NewButtons[0], callbackBtn1,  anchor);
                }
                else
                {
                    _popup.OpenPopup2Button(type, dialogInfo.NewSubject, dialogInfo.NewBody, dialogInfo.NewButtons[0], dialogInfo.NewButtons[1], callbackBtn1, callbackBtn2, anchor);
                }
            }
        }

        /// <summary>
        /// Always a two-button CASH_OUT popup; it requires Init to have found a Popup and does not
        /// set _isShow.
        /// </summary>
        public void OpenCashOutPopup(string[] body, string subject = "Info", string btn1 = "Ok", string btn2 = "Cancel", Action<string> callbackBtn1 = null, Action<string> callbackBtn2 = null)
        {
            _popup.OpenPopup2Button(POPUP.CASH_OUT, subject, body, btn1, btn2, callbackBtn1, callbackBtn2);
        }

        /// <summary>
        /// Works like OpenPopupSimple but also hides the UI overlay and, when dialogInfo is null,
        /// looks up the template by popup type. Types with no entry log an error and open nothing.
        /// </summary>
        public void OpenPopupSpecial(POPUP type, DialogInfo dialogInfo = null, long[] replaceNumbers = null, string[] replaceStrings = null, Action<string> callbackBtn1 = null, Action<string> callbackBtn2 = null, TextAnchor anchor = TextAnchor.MiddleLeft, BUTTON_NUM buttonNum = BUTTON_NUM.NONE)
        {
            if (_popup != null)
            {
                HideUIOverlay();
                _isShow = true;
                if(dialogInfo == null)
                {
                    switch(type)
                    {
                        // Several popup types share one template key, such as every GOT_ character
                        // type mapping to got_character.
                        case POPUP.INFO:
                        case POPUP.INFO_TUTORIAL:
                            dialogInfo = TALNETRO.Constants.GetSpecialInfo("info");
                            break;
                        case POPUP.REF_WELCOME:
                            dialogInfo = TALNETRO.Constants.GetSpecialInfo("ref_welcome");
                            break;
                        case POPUP.FB_FAILED:
                            dialogInfo = TALNETRO.Constants.GetSpecialInfo("facebook_failed");
                            break;
                        case POPUP.BOOSTER_EPIC:
                        case POPUP.BOOSTER_MEGA:
                        case POPUP.BOOSTER_SUPER:
                            dialogInfo = TALNETRO.Constants.GetSpecialInfo("got_booster");
                            break;
                        case POPUP.SESSION_EXPIRED:
                            dialogInfo = TALNETRO.Constants.GetSpecialInfo("session_expired");
                            break;
                        case POPUP.VERSION_NEED:
                            dialogInfo = TALNETRO.Constants.GetSpecialInfo("version_need");
                            break;
                        case POPUP.VERSION_AVAILABLE:
                            dialogInfo = TALNETRO.Constants.GetSpecialInfo("version_available");
                            break;
                        case POPUP.NO_INTERNET:
                            dialogInfo = TALNETRO.Constants.GetSpecialInfo("no_internet");
                            break;
                        case POPUP.TICKET_EARNED:
                            dialogInfo = TALNETRO.Constants.GetSpecialInfo("watched_video");
                            break;
                        case POPUP.GOT_FRENDAL:
                        case POPUP.GOT_FLORA:
                        case POPUP.GOT_BOADY:
                        case POPUP.GOT_GEORGE:
                        case POPUP.GOT_AYCE:
                        case POPUP.GOT_LUNA:
                        case POPUP.GOT_POPS:
                        case POPUP.GOT_CELESTE:
                        case POPUP.GOT_PHIL:
                        case POPUP.GOT_NOLYC:
                        case POPUP.GOT_DOGE:
                            dialogInfo = TALNETRO.Constants.GetSpecialInfo("got_character");
                            break;
                        case POPUP.REF_BONUS:
                            dialogInfo = TALNETRO.Constants.GetSpecialInfo("ref_bonus");
                            break;
                        default:
                            Debug.LogError("You neeed to use the OpenPopupSimple() instead");
                            return;
                    }
                }
                List<long> numberList = null;
                List<string> stringList = null;
                if(replaceNumbers != null)
                {
                    numberList = new List<long>(replaceNumbers);
                }
                if(replaceStrings != null)
                {
                    stringList = new List<string>(replaceStrings);
                }
                // Substitution lists are applied before any New* property is read.
                dialogInfo.Init(stringList, numberList);

                // Button choice follows the same rules as OpenPopupSimple.
                if(buttonNum == BUTTON_NUM.NONE)
                {
                    if(dialogInfo.buttons.Length > 1)
                    {
                        _popup.OpenPopup2Button(type, dialogInfo.NewSubject, dialogInfo.NewBody, dialogInfo.NewButtons[0], dialogInfo.NewButtons[1], callbackBtn1, callbackBtn2, anchor);
                    }
                    else
                    {
                        _popup.OpenPopup1Button(type, dialogInfo.NewSubject, dialogInfo.NewBody, dialogInfo.NewButtons[0], callbackBtn1,  anchor);
                    }
                }
                else if(buttonNum == BUTTON_NUM.ONE)
                {
                    _popup.OpenPopup1Button(type, dialogInfo.NewSubject, dialogInfo.NewBody, dialogInfo.NewButtons[0], callbackBtn1,  anchor);
                }
                else
                {
                    _popup.OpenPopup2Button(type, dialogInfo.NewSubject, dialogInfo.NewBody, dialogInfo.NewButtons[0], dialogInfo.NewButtons[1], callbackBtn1, callbackBtn2, anchor);
                }
            }
        }
        #endregion

        /// <summary>
        /// Destroys the highlight particles made by WaitForPanelReady so the next tutorial step
        /// recreates them.
        /// </summary>
        public void CleanupFirstTutorialParticle()
        {
            if (_tutorialParticle_Circle != null)
            {
                Destroy(_tutorialParticle_Circle.gameObject);
                _tutorialParticle_Circle = null;
            }
            if (_tutorialParticle_Rect != null)
            {
                Destroy(_tutorialParticle_Rect.gameObject);
                _tutorialParticle_Rect = null;
            }
        }

        /// <summary>
        /// Does nothing while another popup is showing. When the strip panel's Online object is
        /// active it clears masking, starts WaitForPanelReady to highlight the target, and adds a
        /// PopupFirstTutorial at the canvas center plus offset whose close callback clears _isShow,
        /// unmasks and calls callback. Otherwise it finishes at once with the same cleanup.
        /// </summary>
        public void OpenFirstTutorial(TUTORIAL_MASK mask, ROBOT_POS robotPos, Action callback = null, Vector3 offset = default)
        {
            if(!_isShow)
            {
                _isShow = true;
                if (_stripPanel == null)
                {
                    // Looked up again here in case the strip panel was not found during Init.
                    _stripPanel = this.GetComponentsInChildren<StripPanel>(true)[0];
                }
                if (_stripPanel != null)
                {
                    if (_stripPanel.Online.gameObject.activeSelf)
                    {
                        _stripPanel.ShowMasking(TUTORIAL_MASK.NONE);
                        // The coroutine applies the real mask later; the popup below is created in
                        // the same frame.
                        StartCoroutine(WaitForPanelReady(mask));

                        var prefab = Resources.Load<GameObject>("TALNETRO/UI/PopupFirstTutorial");
                        var obj = Instantiate(prefab);
                        obj.transform.SetParent(_canvasTransform);
                        obj.transform.localPosition = Vector3.zero + offset;
                        obj.transform.localRotation = Quaternion.identity;
                        obj.transform.localScale = Vector3.one;
                        // Last sibling draws it above the canvas's other children.
                        obj.transform.SetAsLastSibling();

                        var guide = obj.GetComponent<PopupFirstTutorial>();
                        string body = string.Empty;
                        // Masks without a case leave body empty.
                        switch(mask)
                        {
                            case TUTORIAL_MASK.TICKET:
                                body = "TALNETRO.Text.Tutorial.Ticket";
                                break;
                            case TUTORIAL_MASK.POT:
                                body = "TALNETRO.Text.Tutorial.Pot";
                                break;
                            case TUTORIAL_MASK.CHARITY:
                                body = "TALNETRO.Text.Tutorial.Charity";
                                break;
                            case TUTORIAL_MASK.CHARITY_BTN:
                                body = "TALNETRO.Text.Tutorial.CharityBtn";
                                break;
                            case TUTORIAL_MASK.WINRS_BTN:
                                body = "TALNETRO.Text.Tutorial.TalnetroBtn";
                                break;
                            case TUTORIAL_MASK.HOME_BTN:
                                body = "TALNETRO.Text.Tutorial.HomeBtn";
                                break;
                            case TUTORIAL_MASK.BANK_BTN:
                                body = "TALNETRO.Text.Tutorial.BankBtn";
                                break;
                        }


                        
                        // The close callback resets the shared flag before the caller's callback,
                        // so that callback may open another popup.
                        guide.SetCallBack(()=>{
                            _isShow = false;
                            if (_stripPanel != null)
                            {
                                _stripPanel.UnMasking();
                            }
                            if (callback != null)
                            {
                                callback();
                            }
                        });
                        guide.Show(robotPos, body);
                    }
                    else
                    {
                        _isShow = false;
                        if (_stripPanel != null)
                        {
                            _stripPanel.UnMasking();
                        }
                        if (callback != null)
                        {
                            callback();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Polls at each end of frame until the strip panel reports ready, waits a further half
        /// second, then applies the mask. A zero center from ShowMasking means no highlight;
        /// otherwise the center goes from world to screen through the canvas camera and back to
        /// world through the particle camera, so the particle lands over the masked element.
        /// Ticket, pot and charity use the rectangle particle, the others the circle.
        /// </summary>
        IEnumerator WaitForPanelReady(TUTORIAL_MASK mask)
        {
            while(!_stripPanel.isReady)
            {
                yield return new WaitForEndOfFrame();
            }
            yield return new WaitForSeconds(0.5f);
            if (_stripPanel != null)
            {
                Vector3 center = _stripPanel.ShowMasking(mask);
                // Vector3.zero is the only value that skips the particle, so a target exactly at
                // the world origin gets no highlight.
                if(center != Vector3.zero)
                {
                    Vector3 screenPos = _canvasCamera.WorldToScreenPoint(center);
                    if(mask == TUTORIAL_MASK.TICKET || mask == TUTORIAL_MASK.POT || mask == TUTORIAL_MASK.CHARITY)
                    {
                        if(_tutorialParticle_Rect == null)
                        {
                            GameObject prefab;
                            // The long rectangle prefab is used when charity is off.
                            if(Constants.HAS_CHARITY)
                            {
                                prefab = Resources.Load<GameObject>("TALNETRO/Particle/Tutorial_Small_Rect");
                            }
                            else
                            {
                                prefab = Resources.Load<GameObject>("TALNETRO/Particle/Tutorial_Small_Rect_Long");
                            }

                            var obj = Instantiate(prefab);
                            obj.transform.SetParent(_particleCamera.transform);
                            obj.transform.localPosition = new Vector3(0, 0, 50);
                            obj.transform.localEulerAngles = new Vector3(-90, 0, 0);
                            _tutorialParticle_Rect = obj.GetComponent<AutoActiveParticle>();
                        }
                        // Only x and y follow the target; the particle keeps the z it was given at
                        // creation.
                        Vector3 pos = _particleCamera.GetComponent<Camera>().ScreenToWorldPoint(screenPos);
                        _tutorialParticle_Rect.transform.position = new Vector3(pos.x, pos.y, _tutorialParticle_Rect.transform.position.z);
                        _tutorialParticle_Rect.ToggleParticle(true);
                    }
                    else
                    {
                        if(_tutorialParticle_Circle == null)
                        {
                            var prefab = Resources.Load<GameObject>("TALNETRO/Particle/Tutorial_Small_Circle");
                            var obj = Instantiate(prefab);
                            obj.transform.SetParent(_particleCamera.transform);
                            obj.transform.localPosition = new Vector3(0, 0, 50);
                            obj.transform.localEulerAngles = new Vector3(-90, 0, 0);
                            _tutorialParticle_Circle = obj.GetComponent<AutoActiveParticle>();
                        }
                        Vector3 pos = _particleCamera.GetComponent<Camera>().ScreenToWorldPoint(screenPos);
                        _tutorialParticle_Circle.transform.position = new Vector3(pos.x, pos.y, _tutorialParticle_Circle.transform.position.z);
                        _tutorialParticle_Circle.ToggleParticle(true);
                    }
                }
            }
        }

        /// <summary>
        /// Guarded by _isShow; the tabulating popup is parented to the particle camera at local z
        /// 50 rather than the canvas, and its close callback clears _isShow and calls callback.
        /// </summary>
        public void OpenTabulatingTicket(Action callback = null)
        {
            if(!_isShow)
            {
                _isShow = true;
                var prefab = Resources.Load<GameObject>("TALNETRO/UI/PopupTabulating");
                var obj = Instantiate(prefab);
                obj.transform.SetParent(_particleCamera.transform);
                obj.transform.localPosition = new Vector3(0, 0, 50);
                obj.transform.localRotation = Quaternion.identity;
                obj.transform.localScale = Vector3.one;
                
                var guide = obj.GetComponent<PopupTabulating>();
                guide.SetCallBack(()=>{
                    _isShow = false;
                    if (callback != null)
                    {
                        callback();
                    }
                });
            }
        }

        /// <summary>
        /// Sets _isShow before choosing a prefab and resets it for unknown types, which open
        /// nothing.
        /// </summary>
        public void OpenStaticPopup(POPUP type, Action callback = null)
        {
            _isShow = true;
            GameObject prefab;
            switch(type)
            {
                case POPUP.DAILY:
                    prefab = Resources.Load<GameObject>("TALNETRO/UI/PopupDaily");
                    break;
                case POPUP.NEW_TUTORIAL:
                    prefab = Resources.Load<GameObject>("TALNETRO/UI/PopupTutorial");
                    break;
                case POPUP.INVITE_FRIENDS:
                    prefab = Resources.Load<GameObject>("TALNETRO/UI/PopupInviteFriends");
                    break;
                case POPUP.CHARACTER_INFO:
                    prefab = Resources.Load<GameObject>("TALNETRO/UI/PopupCharacterInfo");
                    break;
                default :
                    _isShow = false;
                    return;
            }
            var obj = Instantiate(prefab);
            obj.transform.SetParent(_canvasTransform);
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localRotation = Quaternion.identity;
            obj.transform.localScale = Vector3.one;
            obj.transform.SetAsLastSibling();
            // Moved after the popup so the loader stays drawn on top of it.
            _loading.transform.SetAsLastSibling();
            var guide = obj.GetComponent<StaticPopup>();
            guide.SetCallBack(()=>{
                _isShow = false;
                if (callback != null)
                {
                    callback();
                }
            });
        }

        /// <summary>
        /// Only DAILY is accepted, which is why the close callback can cast to PopupDaily and pass
        /// its isCountDown value. Unlike OpenStaticPopup it does not move the loader to the front.
        /// </summary>
        public void OpenStaticPopupWithBool(POPUP type, Action<bool> callback = null)
        {
            _isShow = true;

            GameObject prefab;

            switch(type)
            {
                case POPUP.DAILY:
                    prefab = Resources.Load<GameObject>("TALNETRO/UI/PopupDaily");
                    break;
                default :
                    _isShow = false;
                    return;
            }

            var obj = Instantiate(prefab);
            obj.transform.SetParent(_canvasTransform);
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localRotation = Quaternion.identity;
            obj.transform.localScale = Vector3.one;
            obj.transform.SetAsLastSibling();
            var sp = obj.GetComponent<StaticPopup>();
            sp.SetCallBack(()=>{
                _isShow = false;
                if (callback != null)
                {
                    // The cast reads the popup's state when it closes, not when it opened.
                    callback(((PopupDaily)sp).isCountDown);
                }
            });
        }
    }
}
