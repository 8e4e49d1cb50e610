/*
 * Panel that spawns the big winner animation and forwards strip panel updates to it. OnPanelReady
 * adds one to a witnessed-draws count in PlayerPrefs and instantiates the prefab. While the panel
 * is enabled, the static StripPanel event drives ShowNextPrize with the current pot's end size.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TALNETRO
{
	public class TalnetroVortex : Panel 
	{
		public GameObject 									bigWinnerPrefab;

		private GameObject 									_bigWinnerObj;
		private BigTalnetroVortex 								_talnetroVortexAnimation;

		// AWAKE AND ONENABLE
		private void OnEnable()
		{
			this.OnEnabled();

			StripPanel.onUpdateTalnetroVortex 					+= this.HandleonUpdateTalnetroVortex;
		}

		// ONDISABLE
		private void OnDisable()
		{
			// Unsubscribing from the static event on disable stops it from calling this panel
			// after the panel is hidden.
			StripPanel.onUpdateTalnetroVortex 					-= this.HandleonUpdateTalnetroVortex;
			this.OnDisabled();
		}

		private void HandleonUpdateTalnetroVortex()
		{
			// The component is looked up again if it was not found when the prefab was created.
			if(this._talnetroVortexAnimation == null)
			{
				this._talnetroVortexAnimation 					= this._bigWinnerObj.GetComponent<BigTalnetroVortex>();
			}

			// EndSize is cast to int, so any fraction is dropped.
			if(this._talnetroVortexAnimation != null)
				this._talnetroVortexAnimation.ShowNextPrize((int)Pots.Instance.CurrentPot.EndSize);
			
		}

		// Init
		public override void Init ()
		{
			base.Init();

			this._panelType 							= PANEL.TALNETRO_VORTEX;
			this._isShowStripPanel 						= true;
			this._isFadeInPanel 						= true;
			this._showGameIcons 						= false;

			this.InitiliazeTransition();
		} // Init

		// ADD LISTENERS
		public override void AddListeners ()
		{
			base.AddListeners();
		} // Add Listeners

		// REMOVE LISTENERS
		public override void RemoveListeners ()
		{

		} // Remove Listeners

		public override void OnPanelReady()
		{
			base.OnPanelReady();

			PlayerPrefs.SetInt("BigTimeDrawsWitnessed", PlayerPrefs.GetInt("BigTimeDrawsWitnessed", 0) + 1);

			// A new instance is created each time the panel becomes ready, and the fields point at
			// the newest one.
			this._bigWinnerObj 							= GameObject.Instantiate(this.bigWinnerPrefab);
			this._bigWinnerObj.transform.localScale 	= Vector3.one;

			this._talnetroVortexAnimation 					= this._bigWinnerObj.GetComponent<BigTalnetroVortex>();
		}
	}
} // End namespace
