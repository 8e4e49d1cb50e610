/*
 * Drives the in-game display of the ticket count, the booster countdown text and glow particle,
 * and the pause button. Each time it is enabled it zeroes the ticket counters, wires the pause
 * button and makes sure one booster glow exists under the particle camera. AddVisualTicketDisplay
 * multiplies awarded tickets by the inherited _boosterInfluence unless told not to, and adds the
 * result to two parallel counters. It then refreshes the text either at once or after the
 * fly-ticket animation ends. Update polls BoosterManager for remaining booster time while the
 * inherited countdown flag is set. Ticket changes, effects and polling run only between OnEnable
 * and OnDisable, which is tracked by _isEnabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TALNETRO
{
    /// <summary>
    /// A UI representation for InGame scene
    /// </summary>
    public class InGameUI : BoosterImageUpdate
    {
        /// <summary>
        /// Animator for showing player amounts of tickets
        /// </summary>
        public Animator ticketAnimator;
        /// <summary>
        /// Animator for showing remaining booster time
        /// </summary>
        public Animator boosterTimeAnimator;
        /// <summary>
        /// Particle to show different boosters
        /// </summary>
        public ParticleSystem boosterParticle;
        /// <summary>
        /// Text for showing player's amount of tickets
        /// </summary>
        public Text ticketText;
        /// <summary>
        /// Text for showing remaining booster time
        /// </summary>
        public Text boosterTime;
        /// <summary>
        /// A pause button
        /// </summary>
        public Button pauseButton;
        /// <summary>
        /// A reference to booster management seconds
        /// </summary>
        private float _boosterSeconds;
        /// <summary>
        /// A reference to current tickets
        /// </summary>
        private long _inGameTicket;
        /// <summary>
        /// A reference to current tickets in string
        /// </summary>
        private string _inGameTicketCopy;
        /// <summary>
        /// A reference to scene status
        /// </summary>
        private bool _isEnabled;
        /// <summary>
        /// A reference to a particle camera
        /// </summary>
        private GameObject _particleCamera;
        /// <summary>
        /// A reference to particle ticket locator
        /// </summary>
        private AutoActiveParticle _particleTicket;

        /// <summary>
        /// Reports the smaller of the long counter and the parsed string copy. Both start at 0 in
        /// ResetTicket and grow by the same amount in UpdateTicketAmount, so they normally match.
        /// Example: _inGameTicket 150 with copy "120" gives 120.
        /// </summary>
        public long inGameTicket
        {
            get
            {
                return Convert.ToInt32(_inGameTicketCopy) < _inGameTicket ? Convert.ToInt32(_inGameTicketCopy) : _inGameTicket;
            }
        }

        /// <summary>
        /// Does nothing unless the glow exists and BoosterManager reports an active booster.
        /// Play(true) also starts child particle systems, and the object's active state follows the
        /// flag.
        /// </summary>
        public void ToggleBoosterParticle(bool isEnable)
        {
            if (boosterParticle != null && BoosterManager.Instance.ActiveBooster != null)
            {
                if (isEnable)
                {
                    boosterParticle.Play(true);
                }
                else
                {
                    boosterParticle.Stop();
                }
                boosterParticle.gameObject.SetActive(isEnable);
            }
        }

        /// <summary>
        /// Applies the same minimum rule as inGameTicket and is used when refreshing the ticket
        /// text.
        /// </summary>
        private long GetInGameTicket()
        {
            return Convert.ToInt32(_inGameTicketCopy) < _inGameTicket ? Convert.ToInt32(_inGameTicketCopy) : _inGameTicket;
        }

        /// <summary>
        /// Clearing the reference after Destroy lets a later CreateBoosterParticle call, for
        /// example from OnEnable, load a new glow instead of touching the destroyed one.
        /// </summary>
        public void RemoveBooseterParticle()
        {
            if (boosterParticle != null)
            {
                boosterParticle.Stop();
                Destroy(boosterParticle.gameObject);
                boosterParticle = null;
            }
        }

        /// <summary>
        /// Skips the work when a glow already exists, so calls from both Awake and OnEnable produce
        /// only one. Requires _particleCamera to be found first, because the new object is parented
        /// to it. The glow is left stopped, cleared and inactive until ToggleBoosterParticle shows
        /// it.
        /// </summary>
        private void CreateBoosterParticle()
        {
            if (boosterParticle == null)
            {
                GameObject boosterParticleOriginal = Resources.Load<GameObject>("TALNETRO/Particle/Booster_Glow");
                GameObject boosterParticleTemp = Instantiate(boosterParticleOriginal);
                // Parenting first makes the local position, rotation and scale below relative to
                // the particle camera.
                boosterParticleTemp.transform.SetParent(_particleCamera.transform);
                boosterParticleTemp.transform.localPosition = new Vector3(2.7f, 9f, 50f);
                boosterParticleTemp.transform.localEulerAngles = new Vector3(-90f, 0f, 0f);
                boosterParticleTemp.transform.localScale = Vector3.one;
                // SetParent does not change the layer, so the camera's layer is copied explicitly.
                boosterParticleTemp.layer = _particleCamera.layer;
                boosterParticle = boosterParticleTemp.GetComponent<ParticleSystem>();
                boosterParticle.Stop();
                boosterParticle.Clear();
                boosterParticle.gameObject.SetActive(false);
                // When the particle canvas exists it re-parents and moves the glow using the
                // device panel layout, replacing the fixed local position set above.
                if (ForegroundManager.Instance.ParticleCameraCanvas != null)
                {
                    ForegroundManager.Instance.ParticleCameraCanvas.SetBoosterPosition(boosterParticleTemp);
                }
            }
        }

        /// <summary>
        /// Finds the particle camera by name before CreateBoosterParticle, which parents the glow
        /// to it.
        /// </summary>
        private void Awake()
        {
            if (_particleCamera == null)
            {
                _particleCamera = GameObject.Find("ParticleCamera");
            }
            CreateBoosterParticle();
            if (_particleTicket == null)
            {
                _particleTicket = ForegroundManager.Instance.ticketParticleTop;
            }
        }

        private void OnEnable()
        {
            // Deactivates the whole UI when MiniGameProperties says the platform is hidden
            // visually.
            if (MiniGameProperties.Instance.HidePlatformVisually())
            {
                this.gameObject.SetActive(false);
            }
            _isEnabled = true;
            // Starting each enable with zeroed counters means tickets from an earlier game do not
            // carry over.
            ResetTicket(true);
            if (_particleCamera == null)
            {
                _particleCamera = GameObject.Find("ParticleCamera");
            }
            // Removing listeners first leaves exactly one ClickPause handler, however many times
            // the UI is enabled.
            pauseButton.onClick.RemoveAllListeners();
            pauseButton.onClick.AddListener(ClickPause);
            CreateBoosterParticle();
            // Booster display is refreshed only while a booster is active and the scene is GAME.
            // ExclusiveConstants.SINGLE_GAME_PLATFORM decides whether PlatformPanelManager or
            // SceneManager is asked.
            if (boosterParticle != null && BoosterManager.Instance.ActiveBooster != null)
            {
                if ((ExclusiveConstants.SINGLE_GAME_PLATFORM && PlatformPanelManager.Instance.currentScene == SCENE.GAME) ||
                    (!ExclusiveConstants.SINGLE_GAME_PLATFORM && SceneManager.Instance.currentScene == SCENE.GAME))
                {
                    UpdateBooster(boosterParticle, boosterTimeAnimator, boosterTime);
                }
            }
            if (_particleTicket == null)
            {
                _particleTicket = ForegroundManager.Instance.ticketParticleTop;
            }
            // The ticket particle starts switched off so no earlier burst shows when the UI
            // appears.
            if (_particleTicket != null)
            {
                _particleTicket.ToggleParticle(false);
            }
        }

        /// <summary>
        /// Clearing _isEnabled blocks ticket updates, ticket effects and countdown polling until
        /// the next OnEnable.
        /// </summary>
        private void OnDisable()
        {
            if (boosterParticle != null)
            {
                boosterParticle.Stop();
                boosterParticle.Clear();
                boosterParticle.gameObject.SetActive(false);
            }
            _isEnabled = false;
            pauseButton.onClick.RemoveAllListeners();
        }

        /// <summary>
        /// Outside a tutorial, the touch sound always plays. The game pauses only when the scene is
        /// GAME, no panel is open (PANEL.NONE) and the game is not already over. The manager used
        /// depends on SINGLE_GAME_PLATFORM.
        /// </summary>
        private void ClickPause()
        {
            if (ExclusiveConstants.SINGLE_GAME_PLATFORM)
            {
                if (!(PlatformPanelManager.Instance.CheckTutorial()))
                {
                    ForegroundManager.Instance.PlayTouchEffectForwardSound();
                    if (PlatformPanelManager.Instance.currentScene == SCENE.GAME && PanelManager.Instance.type == PANEL.NONE &&
                        !(PlatformPanelManager.Instance.GameIsAlreadyOver))
                    {
                        PlatformPanelManager.Instance.Pause(true);
                    }
                }
            }
            else
            {
                if (!(SceneManager.Instance.CheckTutorial()))
                {
                    ForegroundManager.Instance.PlayTouchEffectForwardSound();
                    if (SceneManager.Instance.currentScene == SCENE.GAME && PanelManager.Instance.type == PANEL.NONE)
                    {
                        Debug.Log(" SceneManager.Instance.GameIsAlreadyOver " + SceneManager.Instance.GameIsAlreadyOver);
                        if (!(SceneManager.Instance.GameIsAlreadyOver))
                        {
                            SceneManager.Instance.Pause(true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads the remaining booster seconds every frame while the countdown flag is set. At zero
        /// or below it calls UpdateBooster once and clears the flag; otherwise it writes the time
        /// through Conversion.TimeSecToMinNoMilisec.
        /// </summary>
        private void Update()
        {
            if (_isEnabled)
            {
                if (_isStartCountDown)
                {
                    _boosterSeconds = BoosterManager.Instance.GetActiveBoosterTimeSeconds();
                    if (_boosterSeconds <= 0f)
                    {
                        UpdateBooster(boosterParticle, boosterTimeAnimator, boosterTime);
                        _isStartCountDown = false;
                    }
                    else
                    {
                        boosterTime.text = Conversion.TimeSecToMinNoMilisec(_boosterSeconds);
                    }
                }
            }
        }

        /// <summary>
        /// Runs only while enabled and with a ticket particle. Above timeScale 1 the animator speed
        /// is divided by the time scale, so at timeScale 2 the speed is 0.5 and "Open" plays at
        /// real-time pace. Below 1 the speed is left unchanged.
        /// </summary>
        private void PlayEffect()
        {
            if (_isEnabled && _particleTicket != null)
            {
                if (Time.timeScale > 1f)
                {
                    ticketAnimator.speed = 1f / Time.timeScale;
                }
                else if (Time.timeScale == 1f)
                {
                    ticketAnimator.speed = 1f;
                }
                ticketAnimator.Play("Open");
                // Only y is forced to 8.85; x and z keep their current values.
                _particleTicket.transform.localPosition = new Vector3(_particleTicket.transform.localPosition.x, 8.85f, _particleTicket.transform.localPosition.z);
                _particleTicket.ToggleParticle(true);
                // The coroutine is started without a callback, so it only waits.
                StartCoroutine(WaitForParticle(_particleTicket));
            }
        }

        /// <summary>
        /// Resets both counters together so that inGameTicket's minimum rule starts from 0 and 0.
        /// </summary>
        public void ResetTicket(bool updateBooster=true)
        {
            _inGameTicket = 0;
            _inGameTicketCopy = "0";
            ticketText.text = Conversion.AddCommas(_inGameTicket);
            if (updateBooster)
            {
                UpdateBooster(boosterParticle, boosterTimeAnimator, boosterTime);
            }
        }

        /// <summary>
        /// Counters change immediately. With positions, the text and effect wait for the
        /// PlayFlyTicket callback; with null positions they update at once.
        /// </summary>
        public void AddVisualTicketDisplay(long amt, Vector3[] positions, bool ignoreBoosters=false)
        {
            if (!(_isEnabled))
            {
                return;
            }
            UpdateTicketAmount(amt, ignoreBoosters);
            if (positions != null)
            {
                ForegroundManager.Instance.PlayFlyTicket(positions, delegate ()
                {
                    ticketText.text = Conversion.AddCommas(GetInGameTicket());
                    PlayEffect();
                });
            }
            else
            {
                ticketText.text = Conversion.AddCommas(GetInGameTicket());
                PlayEffect();
            }
        }

        /// <summary>
        /// Unlike the overload above, the text shows _inGameTicket directly rather than the minimum
        /// of the two counters.
        /// </summary>
        public void AddVisualTicketDisplay(long amt, bool ignoreBoosters = false)
        {
            if (!_isEnabled)
            {
                return;
            }
            UpdateTicketAmount(amt, ignoreBoosters);
            ticketText.text = Conversion.AddCommas(_inGameTicket);
            PlayEffect();
        }

        /// <summary>
        /// A function to manage the amount of tickets gained in a game
        /// </summary>
        /// <param name="amt">A reference to amount of tickets</param>
        private void UpdateTicketAmount(long amt, bool ignoreBoosters = false)
        {
            // UpdateBooster is called before the multiplication below, which reads the inherited
            // _boosterInfluence.
            UpdateBooster(boosterParticle, boosterTimeAnimator, boosterTime);
            if (!(ignoreBoosters))
            {
                // Example: amt 10 with influence 2 adds 20 to both counters; with ignoreBoosters
                // it adds 10.
                amt *= _boosterInfluence;
            }
            _inGameTicket += amt;
            // The string copy is parsed, increased and rewritten, so "120" plus 20 becomes "140".
            _inGameTicketCopy = string.Empty + (Convert.ToInt32(_inGameTicketCopy) + amt);
        }

        /// <summary>
        /// Checks once per frame, at the end of the frame, until the particle's GameObject is
        /// inactive. It then invokes the optional callback with value.
        /// </summary>
        private IEnumerator WaitForParticle(AutoActiveParticle particle, Action<bool> callback = null, bool value = false)
        {
            while (particle.gameObject.activeSelf)
            {
                yield return new WaitForEndOfFrame();
            }
            if (callback != null)
            {
                callback(value);
            }
        }
    }
}
