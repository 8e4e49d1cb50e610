/*
 * Implements the pause panel: a fading Panel that, when enabled, loads the current character's
 * illustration and shows the description of the active booster. While shown, it keeps the
 * average-ticket text updated every frame. Its overlay Animator is opened with the panel and is
 * animated closed and hidden by a coroutine only when the close follows a Resume click. The
 * buttons lead home, back to the game or to the FREE_STUFF panel. During the first-time tutorial,
 * only Resume is clickable and wired.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace TALNETRO
{
    public class Pause : Panel
    {
        /// <summary>
        /// Resources folder prefix; LoadImage appends the character's file name.
        /// </summary>
        const string IMAGE_PATH = "TALNETRO/DialogImage/";

        public Animator overlay;

        // Booster desc on Pause
        public GameObject boosterSuper;
        public GameObject boosterMega;
        public GameObject boosterEpic;

        public Image character;
        public AutoUpdateTextField autoUpdateText;

        public Button homeButton;
        public Button resumeButton;
        public Button freeStuffButton;

        /// <summary>
        /// Remembers what was loaded, so re-enabling the panel for the same character skips loading
        /// again.
        /// </summary>
        CHARACTER _currentChar;
        Sprite _sprite;

        BoosterType _currentBooster;
        int _avgTicket;

        /// <summary>
        /// Hash of the overlay Animator's Open bool, set in Init. Open, Close and WaitForClose all
        /// drive the overlay through it.
        /// </summary>
        private int _openParameterId;
        /// <summary>
        /// Set to true only by ClickResume and reset on enable, Home and Free Stuff. Close animates
        /// the overlay away only while it is true.
        /// </summary>
        private bool _isFadeOut;

        void OnEnable()
        {
            OnEnabled();
            _isFadeOut = false;
            // Reloads when no sprite is shown, none is cached, or the character changed. The old
            // reference is dropped before Resources.UnloadUnusedAssets so its texture can be
            // freed.
            if (character.sprite == null || _sprite == null)
            {
                if (_sprite != null)
                {
                    _sprite = null;
                    Resources.UnloadUnusedAssets();
                }
                _currentChar = PlayerProfile.currentCharacter;
                LoadImage();
            }
            else if (_currentChar != PlayerProfile.currentCharacter)
            {
                if (_sprite != null)
                {
                    _sprite = null;
                    Resources.UnloadUnusedAssets();
                }
                _currentChar = PlayerProfile.currentCharacter;
                LoadImage();
            }

            // All three descriptions are hidden first, so only the active booster's one ends up
            // shown.
            boosterSuper.SetActive(false);
            boosterMega.SetActive(false);
            boosterEpic.SetActive(false);
            CheckBooster();

            autoUpdateText.UpdateAverageTicket(Pots.Instance.AvgTicket, true);

        }

        void OnDisable()
        {
            // In the single-game platform build, the overlay is hidden directly rather than
            // through WaitForClose.
            if (ExclusiveConstants.SINGLE_GAME_PLATFORM)
            {
                overlay.gameObject.SetActive(false);
            }

            OnDisabled();
        }

        /// <summary>
        /// With no active booster nothing changes, so during Update the descriptions keep whatever
        /// they showed last.
        /// </summary>
        void CheckBooster()
        {
            if (BoosterManager.Instance.ActiveBooster != null)
            {
                _currentBooster = BoosterManager.Instance.ActiveBooster.Type;
                boosterSuper.SetActive(_currentBooster == BoosterType.SUPER);
                boosterMega.SetActive(_currentBooster == BoosterType.MEGA);
                boosterEpic.SetActive(_currentBooster == BoosterType.EPIC);
                switch (_currentBooster)
                {
                    case BoosterType.SUPER:
                        boosterSuper.SetActive(true);
                        break;
                    case BoosterType.MEGA:
                        boosterMega.SetActive(true);
                        break;
                    case BoosterType.EPIC:
                        boosterEpic.SetActive(true);
                        break;
                    default:
                        break;
                }
            }
        }

        void LoadImage()
        {
            string newName = string.Empty;
            switch (_currentChar)
            {
                case CHARACTER.Frendal:
                    newName = "frendal_illustration";
                    break;
                case CHARACTER.Flora:
                    newName = "flora_illustration";
                    break;
                case CHARACTER.Boady:
                    newName = "boady_illustration";
                    break;
                case CHARACTER.George:
                    newName = "george_illustration";
                    break;
                case CHARACTER.Ayce:
                    newName = "ayce_illustration";
                    break;
                case CHARACTER.Luna:
                    newName = "luna_illustration";
                    break;
                case CHARACTER.Pops:
                    newName = "pops_illustration";
                    break;
                case CHARACTER.Celeste:
                    newName = "celeste_illustration";
                    break;
                case CHARACTER.Phil:
                    newName = "phil_illustration";
                    break;
                case CHARACTER.Nolyc:
                    newName = "nolyc_illustration";
                    break;
                case CHARACTER.Doge:
                    newName = "doge_illustration";
                    break;
                default:
                    break;
            }
			// Tries Resources first and falls back to the asset-bundle coroutine when no sprite is
			// found there.
			_sprite = Resources.Load<Sprite> ( IMAGE_PATH + newName );
            if (_sprite == null)
            {
                StartCoroutine(WaitForLoadImage(newName));
            }
            else
            {
                character.sprite = _sprite;
            }
        }

        /// <summary>
        /// Requests the sprite through the active build's scene manager and repeats the request
        /// until AssetBundleManager.LoadedObject is non-null. The result is cast with as, so an
        /// object that is not a Sprite leaves a null sprite.
        /// </summary>
        IEnumerator WaitForLoadImage(string newName)
        {
            if (ExclusiveConstants.SINGLE_GAME_PLATFORM)
            {
                yield return StartCoroutine(PlatformPanelManager.Instance.LoadDialogBundleWithCache<Sprite>(newName));
            }
            else
            {
                yield return StartCoroutine(SceneManager.Instance.LoadDialogBundleWithCache<Sprite>(newName));
            }
	        while (AssetBundleManager.LoadedObject == null)
            {
                if (ExclusiveConstants.SINGLE_GAME_PLATFORM)
                {
                    yield return StartCoroutine(PlatformPanelManager.Instance.LoadDialogBundleWithCache<Sprite>(newName));
                }
                else
                {
                    yield return StartCoroutine(SceneManager.Instance.LoadDialogBundleWithCache<Sprite>(newName));
                }
	        }
            _sprite = AssetBundleManager.LoadedObject as Sprite;
            character.sprite = _sprite;
        }

        protected override void Update()
        {
            // Base transition tracking runs first; booster and average-ticket text then refresh
            // every frame so changes made while paused show.
            base.Update();
            CheckBooster();
            autoUpdateText.UpdateAverageTicket(Pots.Instance.AvgTicket, true);
        }

        public override void Init()
        {
            // base.Init must come first so the controller exists before InitiliazeTransition.
            // Since the panel does not slide, only fade timings are copied.
            base.Init();

            _panelType = PANEL.PAUSE;

            _openParameterId = Animator.StringToHash("Open");

            _isShowStripPanel = true;
            _isFadeInPanel = true;

            InitiliazeTransition();
        }

        public override void Open(bool openingFromQueue = false)
        {
            base.Open(openingFromQueue);

	        // Reactivates the overlay every time, because WaitForClose or OnDisable may have
	        // hidden it.
	        if ( overlay != null )
	        {
                overlay.gameObject.SetActive(true);
		        overlay.SetBool( _openParameterId, true );
	        }
        }

        public override void Close(bool openingSlidingChild = false)
        {
            base.Close(openingSlidingChild);

	        // The overlay closes only after a Resume click and only when it is active.
	        if ( _isFadeOut && overlay != null && overlay.gameObject.activeSelf )
            {
		        overlay.SetBool( _openParameterId, false );
                StartCoroutine(WaitForClose());
            }
        }

        /// <summary>
        /// Checks each frame, outside Animator transitions, for the Closed state. If the Open bool
        /// is set again meanwhile, as when the panel reopens, the loop stops and the overlay stays
        /// visible.
        /// </summary>
        IEnumerator WaitForClose()
        {
            bool closedStateReached = false;
            bool wantToClose = true;
            while (!closedStateReached && wantToClose)
            {
                if (!overlay.IsInTransition(0))
                    closedStateReached = overlay.GetCurrentAnimatorStateInfo(0).IsName("Closed");

                wantToClose = !overlay.GetBool(_openParameterId);

                yield return new WaitForEndOfFrame();
            }

            if (wantToClose)
                overlay.gameObject.SetActive(false);
        }

        public override void OnPanelReady()
        {
            base.OnPanelReady();
        }

        public override void AddListeners()
        {
            // Base clears all three buttons' listeners first, so each handler is registered once.
            base.AddListeners();

	        if ( !Constants.IS_FIRST_TIME_TUTORIAL )
		    {
			    homeButton.interactable = true;
			    resumeButton.interactable = true;
			    freeStuffButton.interactable = true;

		        homeButton.onClick.AddListener ( ClickHome );
		        resumeButton.onClick.AddListener ( ClickResume );
		        freeStuffButton.onClick.AddListener ( ClickFreeStuff );
	        }
			else
			{
				homeButton.interactable = false;
				resumeButton.interactable = true;
				freeStuffButton.interactable = false;

				resumeButton.onClick.AddListener ( ClickResume );
			}
        }

        /// <summary>
        /// RemoveAllListeners removes runtime-added listeners only; listeners set in the Inspector
        /// stay.
        /// </summary>
        public override void RemoveListeners()
        {
            homeButton.onClick.RemoveAllListeners();
            resumeButton.onClick.RemoveAllListeners();
            freeStuffButton.onClick.RemoveAllListeners();
        }

        /// <summary>
        /// Clears queued credit and booster particles before leaving for the main scene's game
        /// selection. Single-game builds quit the game first.
        /// </summary>
        void ClickHome()
        {
            ForegroundManager.Instance.PlayTouchEffectForwardSound();
            ScoreManager.Instance.ResetQueueCredit();
            _isFadeOut = false;
            ForegroundManager.Instance.ingameUI.ToggleBoosterParticle( false );
            ForegroundManager.Instance.ingameUI.RemoveBooseterParticle();
            if (ExclusiveConstants.SINGLE_GAME_PLATFORM)
            {
                PlatformPanelManager.Instance.QuitGame();
                PlatformPanelManager.Instance.SwitchScene(SCENE.MAIN, PANEL.GAME_SELECTION);
            }
            else
            {
                SceneManager.Instance.SwitchScene(SCENE.MAIN, PANEL.GAME_SELECTION);
            }
        }

        /// <summary>
        /// _isFadeOut is set before the close request so that a Close during it animates the
        /// overlay away. The callback resumes the game through the active build's scene manager.
        /// </summary>
        void ClickResume()
        {
            ForegroundManager.Instance.PlayTouchEffectBackwardSound();
            _isFadeOut = true;
            PanelManager.Instance.CloseCurrentPanel(() =>
            {
                if (ExclusiveConstants.SINGLE_GAME_PLATFORM)
                {
                    PlatformPanelManager.Instance.Resume();
                }
                else
                {
                    SceneManager.Instance.Resume();
                }
            });
        }

        void ClickFreeStuff()
        {
            ForegroundManager.Instance.PlayTouchEffectForwardSound();
            _isFadeOut = false;
            // Unlike OpenPanel in the base class, no Cleanup runs, so this panel's listeners and
            // coroutines are left in place.
            PanelManager.Instance.OpenPanel(PANEL.FREE_STUFF);
        }
    }
}
