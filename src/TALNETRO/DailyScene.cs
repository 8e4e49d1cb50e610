/*
 * Sets up the daily bonus scene: Awake creates a DailyPanel component on a new object and parents
 * it under a new MidgroundCanvas object, and Start waits until that panel exists before hiding the
 * loader and opening the DAILY_BONUS panel. Connection and login-finished callbacks keep the
 * foreground connection state and the open panel's isConnect flag in step. On disable, both
 * NetworkCommunication handlers are removed, and on the single-game platform the created canvas
 * object is destroyed.
 */
using System;
using System.Collections;
using UnityEngine;

namespace TALNETRO
{
	public class DailyScene : Scene
	{
		#region Component
		//----------------------------------------------------------------------
		private DailyPanel _dailyPanel;
		//----------------------------------------------------------------------
		#endregion

		#region Function
		//----------------------------------------------------------------------
		protected override void CheckConnection(Boolean isConnect, REST rest)
		{
			ForegroundManager.Instance.UpdateConnection(isConnect);

			// currentPanel is only written when a panel type is set, so no panel is touched while
			// none is open.
			if (PanelManager.Instance.type != PANEL.NONE) PanelManager.Instance.currentPanel.isConnect = isConnect;
		}

		protected override void OnLoginGameFinished()
		{
			ForegroundManager.Instance.HideLoader();
		}
		//----------------------------------------------------------------------
		#endregion

		#region Unity Function
		//----------------------------------------------------------------------
		private void Awake()
		{
			// Daily Panel
			var dailyPanelGo = new GameObject("DailyPanel");
			// Midground Canvas
			var middlePanelCanvas = new GameObject("MidgroundCanvas");

			// Add Component with parent transform
			_dailyPanel = dailyPanelGo.AddComponent<DailyPanel>();
			_dailyPanel.transform.SetParent(middlePanelCanvas.transform);
			// Zeroing the local position after SetParent puts the panel at the canvas object's
			// origin.
			_dailyPanel.transform.localPosition = Vector3.zero;

			if (ExclusiveConstants.SINGLE_GAME_PLATFORM)
			{
				// 21/255 gives about 0.082 on each channel, a dark uniform gray ambient light.
				var ambientLevel = 21f / 255f;
				RenderSettings.ambientLight = new Color(ambientLevel, ambientLevel, ambientLevel);
			}
		}

		private void OnDisable()
		{
			NetworkCommunication.OnConnection -= CheckConnection;
			NetworkCommunication.OnLoginGameFinished -= OnLoginGameFinished;
			if (ExclusiveConstants.SINGLE_GAME_PLATFORM)
			{
				// Destroying the parent object also removes the DailyPanel under it; the null
				// check skips this when Awake never made the panel.
				if (_dailyPanel != null) Destroy(_dailyPanel.gameObject.transform.parent.gameObject);
			}
		}

		IEnumerator Start()
		{
			// Awake normally assigns _dailyPanel before Start runs, so this wait usually ends at
			// once.
			while (_dailyPanel == null)
			{
				yield return new WaitForEndOfFrame();
			}
			ForegroundManager.Instance.HideLoader();
			PanelManager.Instance.OpenPanel(PANEL.DAILY_BONUS);
		}
		//----------------------------------------------------------------------
		#endregion
	}
}
