using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Analytics;
 
namespace TALNETRO
{
	public class HighScorePanel : Panel
	{
		#region Serialized Variables

		[SerializeField]
		private Text bestScoreText;
		[SerializeField]
		private Text scoreText;
		public Button restartButton;

		#endregion

		#region Private Variables
		private long _score;
		private long _bestScore;

		private static System.Action xp;
		#endregion

		#region Unity Methods
		void OnEnable() { OnEnabled(); 

			_score = PlayerPrefs.GetInt("mg_pltf_s",0);
			scoreText.text = _score.ToString ();
			PlatformPanelManager.Instance.BlurGame ();

			if (ExclusiveConstants.SINGLE_GAME_PLATFORM) {
				if(PlatformPanelManager.Instance.gameInfo.IdAsString!=string.Empty){
				UnityEngine.Analytics.Analytics.CustomEvent("Played Game", new Dictionary<string, object> {
					{"Game Name", PlatformPanelManager.Instance.gameInfo.IdAsString}
				});
			}

			} else {
				if(SceneManager.Instance.gameInfo.IdAsString!=string.Empty){
				UnityEngine.Analytics.Analytics.CustomEvent("Played Game", new Dictionary<string, object> {
					{"Game Name", SceneManager.Instance.gameInfo.IdAsString}
				});
				}
			}
			BestScore ();

		}
		void OnDisable() { OnDisabled(); }

		private void BestScore()
		{
			_bestScore = PlayerPrefs.GetInt("mg_pltf_hs" , 0);

			if(_bestScore <= _score)
			{
				_bestScore = _score;
				PlayerPrefs.SetInt("mg_pltf_hs" , (int)_bestScore);
			}
			bestScoreText.text = _bestScore.ToString ();
		}
		#endregion



		#region Panel Methods
		public override void Init()
		{
			base.Init();
			_panelType = PANEL.HIGHSCORE;
			_isShowStripPanel = true;
			_isFadeInPanel = true;
     		InitiliazeTransition ();
		}
		public override void Open(bool openingFromQueue = false)
		{
			base.Open(openingFromQueue);
		}

		public override void Close(bool openingSlidingChild = false)
		{
			base.Close(openingSlidingChild);
		}
		public override void OnPanelReady()
		{
			base.OnPanelReady ();

			if (PanelManager.Instance.lastType != PANEL.FREE_STUFF) {

				if (_score > 0 && _bestScore > 0) {
					if (_score > _bestScore) {
						bestScoreText.text = Conversion.AddCommas (_score);
					}	
				} else if (_bestScore > 0) {
					bestScoreText.text = Conversion.AddCommas (_bestScore);
				} else {
					bestScoreText.text = "--";
				}
				AdMediator.Instance.ShowAds (true, true);
			}
		}
		public override void AddListeners()
		{
			base.AddListeners ();
			restartButton.interactable = true;
			restartButton.onClick.AddListener (ClickRestart);
		}
		public override void RemoveListeners()
		{
			restartButton.onClick.RemoveAllListeners();
		}
		void ClickRestart()
		{
			#if UNITY_STANDALONE_WIN || UNITY_IOS
            Handheld.StopActivityIndicator();
#endif
			AdMediator.Instance.DestroyBanner(false);
			ForegroundManager.Instance.PlayTouchEffectForwardSound (); 
			PanelManager.Instance.CloseCurrentPanel (()=> {
				if (ExclusiveConstants.SINGLE_GAME_PLATFORM) {
					PlatformPanelManager.Instance.Restart ();
					PlatformPanelManager.Instance.UnBlurGame ();
				}
			});
		}
		#endregion


	}
}
