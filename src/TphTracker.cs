/*
 * Reports tickets earned per hour of unpaused play on whichever display is active. Time
 * accumulates in Update only after the scene's pause event reports unpaused, and each ticket award
 * recomputes the rate from the running totals.
 */
using UnityEngine;

public class TphTracker : MonoBehaviour {
	public TextMesh display3D;
	public UnityEngine.UI.Text display;
	/// <summary>
	/// Starts paused, so no time counts until the pause event fires with false.
	/// </summary>
	private bool _isPause = true;

	private float totalTimePassed = 0;
	private long totalTicketsTracked = 0;
	private float currentTimePassed = 0;

	private void OnEnable() {
		TALNETRO.Scene.onPause += OnPause;
	}

	private void OnDisable() {
		TALNETRO.Scene.onPause -= OnPause;
	}

    private void OnPause(bool isPause){
		_isPause = isPause;
	}

	public void AddTicketsToTracker(long amount) {
		totalTicketsTracked += amount;
		if (totalTimePassed > 0){
			// E.g. 50 tickets over 120 seconds gives 3600*50/120 = 1500.
			float tph = (3600f * totalTicketsTracked) / totalTimePassed;
			if (display != null && display.IsActive()) {
				display.text = "TPH: " + tph;
			}
			else if (display3D != null && display3D.gameObject.activeInHierarchy) {
				display3D.text = "TPH: " + tph;
            }
		}
        else {
			if (display != null && display.IsActive()) {
				display.text = "TPH: 0";
			}
			else if (display3D != null && display3D.gameObject.activeInHierarchy) {
				display3D.text = "TPH: 0";
			}
		}
		currentTimePassed = 0;
	}

	private void Update () {
		if (!_isPause) {
			currentTimePassed += Time.deltaTime;
			totalTimePassed += Time.deltaTime;
		}
	}
}
