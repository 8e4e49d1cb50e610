/*
 * Settings panel that binds two sliders to the music and sound-effect volumes and returns to the
 * account panel. Each enable reloads the slider positions from AudioManager and resets the tap
 * counter that ShowBuild uses to reveal a build string.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TALNETRO
{
	public class Settings : Panel 
	{
		public Slider music;
		public Slider sfx;
		public Button backButton;

		public Text version;
		public Text build;
		private string _version;

		// AWAKE AND ONENABLE
		private void OnEnable()
		{
			this.OnEnabled();

			// _version is null only on the first enable, so the version label is set and the build
			// label cleared once per panel lifetime.
			if(this._version == null)
			{
				this._version = "version 1.0.9";
				this.version.text = this._version;
				this.build.text = string.Empty;
			}

			this.music.value = AudioManager.MusicVolume;
			this.sfx.value = AudioManager.SoundEffectsVolume;
			// The counter starts again on every enable, so the taps must all happen within one
			// visit.
			this.tapCount = 0;
		}

		// ONDISABLE
		private void OnDisable()
		{
			this.OnDisabled();
		}

		// Init
		public override void Init ()
		{
			base.Init();

			this._panelType = PANEL.SETTINGS;
			this._isShowStripPanel = true;
			this._isFadeInPanel = true;
			this._isSlideInPanel = true;

			this.InitiliazeTransition();
		} // Init

		private int tapCount = 0;
		public void ShowBuild()
		{
			this.tapCount++;
			// The build string appears from the sixth tap onward, and each later tap reloads the
			// "build" text asset. If the asset is missing, the label stays as it was.
			if(this.tapCount > 5)
			{
				TextAsset line = Resources.Load<TextAsset>("build");
				if(line != null)
					this.build.text = string.Format("Build {0}", line.text);
			}
		}

		public override void OnPanelReady()
		{
			base.OnPanelReady();
		}

		// ADD LISTENERS
		public override void AddListeners ()
		{
			base.AddListeners();
			this.backButton.onClick.AddListener(ClickBack);
			this.music.onValueChanged.AddListener(OnMusicValueChange);
			this.sfx.onValueChanged.AddListener(OnSFXValueChange);
		} // Add Listeners

		// REMOVE LISTENERS
		public override void RemoveListeners ()
		{
			this.backButton.onClick.RemoveAllListeners();
			this.music.onValueChanged.RemoveAllListeners();
			this.sfx.onValueChanged.RemoveAllListeners();
		} // Remove Listeners

		private void OnMusicValueChange(float value)
		{
			// Store the new level, then UpdateVolumes applies it; the sound-effect handler below
			// follows the same pattern.
			AudioManager.MusicVolume = value;
			AudioManager.UpdateVolumes();
		}

		private void OnSFXValueChange(float value)
		{
			AudioManager.SoundEffectsVolume = value;
			AudioManager.UpdateVolumes();
		}

		private void ClickBack()
		{
			ForegroundManager.Instance.PlayTouchEffectBackwardSound();

			PanelManager.Instance.OpenPanel (PANEL.ACCOUNT);
		}
	}
} // End namespace
