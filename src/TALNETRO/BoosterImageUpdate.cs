/*
 * Refreshes a booster indicator from the active booster in BoosterManager. UpdateBooster reads the
 * booster's influence, then switches the image sprite, the inactive and active objects, and an
 * optional particle effect, timer animator and timer text between a normal state and a boosted
 * state. Subclasses pass in whichever of the optional particle, animator and text they own, and
 * can read _isStartCountDown, which is true only after the boosted state was applied. Without
 * influenceText the normal image is boosterFrendal, or hidden when that sprite is unassigned; with
 * influenceText the normal sprite follows the current character and the multiplier is written as
 * text.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using System;

namespace TALNETRO
{
public class BoosterImageUpdate : MonoBehaviour
{
    [SerializeField]
	public Text influenceText;
    [SerializeField]
	public GameObject inactiveBooster;
	[SerializeField]
	public GameObject activeBooster;
    [SerializeField]
	public Image boosterImage;
    [SerializeField]
	public Sprite boosterFrendal;
    [SerializeField]
	public Sprite boosterFlora;
    [SerializeField]
	public Sprite boosterBoady;
    [SerializeField]
	public Sprite boosterGeorge;
    [SerializeField]
	public Sprite boosterAyce;
    [SerializeField]
	public Sprite boosterSuper;
    [SerializeField]
	public Sprite boosterMega;
    [SerializeField]
	public Sprite boosterEpic;

	/// <summary>
	/// Set false when the normal state is applied and true once the boosted state has been applied,
	/// for subclasses to read.
	/// </summary>
	protected bool _isStartCountDown;

	private Booster _booster;
	/// <summary>
	/// Multiplier of the active booster, where 1 means no booster; each UpdateBooster call resets
	/// it to 1 before querying the manager.
	/// </summary>
	protected int _boosterInfluence = 1;

    #region Public Methods
    /// <summary>
    /// Only hides the image object; the inactive and active objects keep their state until the next
    /// UpdateBooster.
    /// </summary>
    public void HideBooster()
    {
        boosterImage.gameObject.SetActive(false);
    }

	protected void UpdateBooster(UnityEngine.ParticleSystem particle = null, UnityEngine.Animator boosterTimeAnimator = null, Text boosterTime = null)
    {
		// Reset first so a booster that ended since the last call falls back to the normal state;
		// a null booster or one of type NONE leaves influence at 1.
		_boosterInfluence = 1;
		_booster = null;

		_booster = BoosterManager.Instance.ActiveBooster;
		if (_booster != null && _booster.Type != BoosterType.NONE) {
			_boosterInfluence = _booster.Influence;
		}

        // Two layouts share this method: without influenceText the multiplier is not shown and the
        // normal sprite is fixed, while with it the normal sprite depends on the character and the
        // text shows the multiplier.
        if (influenceText == null)
        {
			//normal
            if (_boosterInfluence == 1)
			{
				// Influence 1 is the normal state: the timer animator closes, any particle is
				// stopped, cleared and disabled, and the timer text resets.
				_isStartCountDown = false;
				if (boosterTimeAnimator != null) {
			        boosterTimeAnimator.Play("Closed");
				}
                if (particle != null)
                {
                    particle.Stop();
                    particle.Clear();
                    particle.gameObject.SetActive(false);
                }
                if (boosterTime != null) 
				{
					boosterTime.text = "0:00";
				}

                boosterImage.SetNativeSize();

				// An unassigned boosterFrendal hides the image instead of showing it without that
				// sprite.
				if (boosterFrendal == null) {
					boosterImage.gameObject.SetActive (false); 
				} else {
					boosterImage.gameObject.SetActive (true); 
					
					boosterImage.sprite = boosterFrendal;
				}

				// activeBooster is only toggled when inactiveBooster is also assigned.
				if (inactiveBooster != null)
				{
					inactiveBooster.SetActive(true);
					if (activeBooster != null)
					{
						activeBooster.SetActive(false);
					}
				}
            }
            else
            {
				// This branch needs influence other than 1, which only a non-null booster whose
				// type is not NONE can set, so _booster is never null here.
				if (inactiveBooster != null)
				{
					inactiveBooster.SetActive(false);
					if (activeBooster != null)
					{
						activeBooster.SetActive(true);
					}
				}

				boosterImage.gameObject.SetActive(true);

				// Types other than SUPER, MEGA and EPIC keep the previous sprite and give a white
				// particle colour.
				Color pColor = Color.white;
                switch (_booster.Type)
				{
				case BoosterType.SUPER:
					boosterImage.sprite = boosterSuper;
					pColor = Color.green;
					break;
				case BoosterType.MEGA:
					boosterImage.sprite = boosterMega;
					pColor = new Color(0, 0.29411766f, 1.0f);
                    break;
				case BoosterType.EPIC:
					boosterImage.sprite = boosterEpic;
					pColor = Color.red;
					break;
                }

                if (particle != null)
                {
					// The particle only starts in the GAME scene, read from the platform manager
					// or the scene manager depending on SINGLE_GAME_PLATFORM, and only while the
					// strip panel is not active; its start colour is set in every case.
					if( (ExclusiveConstants.SINGLE_GAME_PLATFORM && PlatformPanelManager.Instance.currentScene == SCENE.GAME) || (!ExclusiveConstants.SINGLE_GAME_PLATFORM && SceneManager.Instance.currentScene == SCENE.GAME) )
					{
						if(!Singleton<ForegroundManager>.Instance.stripPanel.gameObject.activeInHierarchy)
						{
	                    	particle.gameObject.SetActive(true);
	                    	particle.Play(true);
						}
					}
                    var main = particle.main;
                    main.startColor = pColor;
                }

				if (boosterTimeAnimator != null) {
                boosterTimeAnimator.Play("Open");
				}

                // Resized after the sprite swap so the image matches the new sprite's native size.
                boosterImage.SetNativeSize();

				_isStartCountDown = true;
            }
        }
        else
        {
            //normal
			if (_boosterInfluence == 1)
			{
				_isStartCountDown = false;


				if (boosterTimeAnimator != null) {
			        boosterTimeAnimator.Play("Closed");
				}
                if (particle != null)
                {
                    particle.Stop();
                    particle.Clear();
                    particle.gameObject.SetActive(false);
                }
                if (boosterTime != null) 
				{
					boosterTime.text = "0:00";
				}

                // The normal sprite follows the current character; a character not listed leaves
                // the sprite unchanged.
                switch (PlayerProfile.currentCharacter)
                {
                    case CHARACTER.Frendal:
                        boosterImage.sprite = boosterFrendal;
                        break;
                    case CHARACTER.Flora:
                        boosterImage.sprite = boosterFlora;
                        break;
                    case CHARACTER.Boady:
                        boosterImage.sprite = boosterBoady;
                        break;
                    case CHARACTER.George:
                        boosterImage.sprite = boosterGeorge;
                        break;
                    case CHARACTER.Ayce:
                        boosterImage.sprite = boosterAyce;
                        break;
                }

                boosterImage.SetNativeSize();

				if (inactiveBooster != null)
				{
					inactiveBooster.SetActive(true);
					if (activeBooster != null)
					{
						activeBooster.SetActive(false);
					}
				}
			}
			else
			{
				if (inactiveBooster != null)
				{
					inactiveBooster.SetActive(false);
					if (activeBooster != null)
					{
						activeBooster.SetActive(true);
					}
				}

				Color pColor = Color.white;
                switch (_booster.Type)
				{
				case BoosterType.SUPER:
					boosterImage.sprite = boosterSuper;
					pColor = Color.green;
					break;
				case BoosterType.MEGA:
					boosterImage.sprite = boosterMega;
					pColor = Color.blue;
                    break;
				case BoosterType.EPIC:
					boosterImage.sprite = boosterEpic;
					pColor = Color.red;
					break;
                }

                if (particle != null)
                {
					if((ExclusiveConstants.SINGLE_GAME_PLATFORM && PlatformPanelManager.Instance.currentScene == SCENE.GAME) || (!ExclusiveConstants.SINGLE_GAME_PLATFORM && SceneManager.Instance.currentScene == SCENE.GAME))
					{
						if(!Singleton<ForegroundManager>.Instance.stripPanel.gameObject.activeInHierarchy)
						{
	                    	particle.gameObject.SetActive(true);
	                    	particle.Play(true);
						}
					}
                    var main = particle.main;
                    main.startColor = pColor;
                }

                boosterImage.SetNativeSize();

				if (boosterTimeAnimator != null) {
                boosterTimeAnimator.Play("Open");
				}

				_isStartCountDown = true;
            }
            // Written in both states; for example, influence 2 gives "2x" and the normal state
            // gives "1x".
            influenceText.text = _boosterInfluence.ToString() + "x";
        }
    }
 	#endregion
}
}
