/*
 * Starts a mini game from a selection button. ClickButton switches to the GAME scene for GameName
 * only when the main scene is current and the open panel, if any, is game selection or first
 * tutorial. OnEnable hides the first slot's button during the first tutorial; otherwise it waits
 * in a coroutine for a challenge to be set before reporting IsReady.
 */
using UnityEngine;
using System.Collections;

namespace TALNETRO {
public class PlayGameButton : MonoBehaviour {
	public GameId GameName;

	private bool _isDown;
	private bool _isReady;
	private bool _isLoaded;
	private bool _isLoading;

	private float _angle;

	public bool IsReady {
		get {
			return _isReady;
		}
	}

	public bool IsLoaded {
		get {
			return _isLoaded;
		}
	}
	
	public float Angle {
		get {
			return _angle;
		}
		set {
			_angle = value;
		}
	}
	
	void OnEnable () {
		// OnEnable and OnDisable both set this to true, and only Awake clears it, so IsLoaded is
		// false only between Awake and the first enable.
		_isLoaded = true;
		// if in 1st tutorial mode
		if(GameName==GameId.Slot001 && PanelManager.Instance.type == PANEL.FIRST_TUTORIAL)
			gameObject.SetActive(false);
		else {
			gameObject.SetActive(true);
			StartCoroutine(WaitForReady());
		}
	}

	void OnDisable() {
		_isLoaded = true;

		StopAllCoroutines();
	}

	void Awake () {
		_isLoaded = false;
	}

	IEnumerator WaitForReady() {
		// Outside the first-time tutorial, readiness waits one frame at a time for isSetChallenge.
		// Disabling the object ends this wait through StopAllCoroutines in OnDisable.
		if(!Constants.IS_FIRST_TIME_TUTORIAL) {
			while(!PlatformPanelManager.Instance.isSetChallenge) {
				yield return new WaitForEndOfFrame();
			}
			_isReady = true;
		}
		else {
			_isReady = true;
		}
	}

	public void UpdateChallenge()
	{
	}
	
	public void PressButton() {
		if(!_isLoading && !_isDown) {
			_isDown = true;
		}
	}
	
	public void ReleaseButton() {
		if(!_isLoading && _isDown) {
			_isDown = false;
		}
	}

	public void ClickButton() {
		if(PanelManager.Instance.currentPanel!=null)
		{
			if(PanelManager.Instance.currentPanel.type!=PANEL.GAME_SELECTION && 
			   PanelManager.Instance.currentPanel.type!=PANEL.FIRST_TUTORIAL)
				return;
			if(PanelManager.Instance.currentPanel.isOpen==false)
				return;
		}

		if(_isLoaded && !_isLoading) {
			if(PlatformPanelManager.Instance.currentScene == SCENE.MAIN) {
				ForegroundManager.Instance.PlayTouchEffectForwardSound();
				StopAllCoroutines();
				PlatformPanelManager.Instance.SwitchScene (SCENE.GAME, GameName);
			}
		}
	}

	public void StopAndCleanup() {
		StopAllCoroutines();
	}

	void Update()
	{
	}
}
}
