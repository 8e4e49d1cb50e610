/*
 * Shows one winner tile: it downloads the winner's picture and flag, sizes the picture,
 * abbreviates the prize, and on click stores the winner and page in Constants before opening the
 * winner panel. The downloaded sprites are stored on the Winner object, so re-enabling a tile with
 * a picture skips the download. The fields _www, _flagWww and _loadingRoutine track in-flight
 * requests, so OnDisable can dispose them and UpdateWinner can cancel a previous load. The button
 * stays disabled with no listener until ShowWinner runs.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Facebook.Unity;

namespace TALNETRO
{
	public class TalnetroObject : MonoBehaviour 
	{
		/// <summary>
		/// Target length of the picture's shorter side.
		/// </summary>
		private const float IMAGE_WH = 350f;

		public GameObject	imageDefault;
		public GameObject	loading;
		public Image		flag;
		public Image		background;
		public Text			prizeText;
		public int			page;

		private Winner		_winner;
		private Button		_button;
		private long		_prize;
		private WWW			_www;
		private WWW			_flagWww;
		private Coroutine	_loadingRoutine;

		private void OnEnable()
		{
			// Clears any listener first so ShowWinner's AddListener cannot register OnClick twice.
			RemoveListener();

			if (_winner != null && _winner.Picture != null) 
			{
				ShowWinner();
			}
			else if(_winner != null && _winner.Picture == null) 
			{
				UpdateWinner(_winner);
			}
			else
			{
				ShowDefault();
			}
		}

		private void OnDisable()
		{
			// Disposes any in-flight downloads and nulls the handles so a later UpdateWinner does
			// not touch them again.
			if (_www != null)
			{
				_www.Dispose();
				_www = null;
			}
			if (_flagWww != null)
			{
				_flagWww.Dispose();
				_flagWww = null;
			}
		}

		private void OnClick()
		{
			ForegroundManager.Instance.PlayTouchEffectForwardSound();
			Constants.CURRENT_TALNETRO = _winner;
			Constants.CURRENT_TALNETRO_PAGE = page;
			RemoveListener();
			PanelManager.Instance.OpenPanel(PANEL.WINNER);
		}

		private void ShowWinner()
		{
			imageDefault.SetActive(false);
			background.transform.parent.gameObject.SetActive(true);
			prizeText.transform.parent.gameObject.SetActive(true);
			loading.SetActive(false);

			// The flag is downloaded again on each ShowWinner call. With no location, the flag is
			// hidden.
			if (!string.IsNullOrEmpty(_winner.FlagLocation)) 
			{
				StartCoroutine(WaitForLoadingFlag(_winner.FlagLocation));
			}
			else
			{
				flag.gameObject.SetActive(false);
			}

			_button.enabled = true;
			_button.onClick.AddListener(OnClick);
		}

		private void ShowDefault()
		{
			imageDefault.SetActive(true);
			background.transform.parent.gameObject.SetActive(false);
			prizeText.transform.parent.gameObject.SetActive(false);
			loading.SetActive(false);
			flag.gameObject.SetActive(false);
			RemoveListener();
		}

		private void Awake()
		{
			_button = GetComponent<Button>();
			// Disabled until a winner's picture has loaded.
			_button.enabled = false;
		}

		public void RemoveListener()
		{
			_button.onClick.RemoveAllListeners();
			_button.enabled = false;
		}

		public void UpdateWinner(Winner winner)
		{
			_winner				= winner;

			ShowDefault();
			loading.SetActive(true);

			string endLocation	= _winner.ImageLocation;

			// A placeholder selfie is replaced by the winner's Facebook image.
			if(endLocation.IndexOf("SelfieComingSoon.png") >= 0) 
			{
				endLocation				= _winner.FBImageLocation;
			}

			// Stops and disposes a pending picture load so that a stale response cannot overwrite
			// the new winner.
			if (_loadingRoutine != null)
			{
				StopCoroutine(_loadingRoutine);
			}
			if (_www != null)
			{
				_www.Dispose();
				_www = null;
			}

			_loadingRoutine = StartCoroutine(WaitForLoading(endLocation));

			_prize				= _winner.Prize;

			if (_prize < 10000)
			{
				prizeText.text = "$" + Conversion.AddCommas(_prize);
			}
			else if(_prize >= 10000 && _prize < 1000000)
			{
				string value	= _prize.ToString();
				prizeText.text	= "$" + value.Substring(0, value.Length-3) + "K";
			}
			else
			{
				// Drops six digits: 1234567 becomes "$1M".
				string value	= _prize.ToString();
				prizeText.text	= "$" + value.Substring(0, value.Length-6) + "M";
			}
		}

		IEnumerator WaitForLoadingFlag(string url) 
		{
			WWW www						= new WWW(url);
			// Stored so OnDisable can dispose the request while it is still running.
			_flagWww					= www;

			yield return www;

			Texture2D texture;

			if(!string.IsNullOrEmpty(www.error))
			{
				flag.gameObject.SetActive(false);
			}
			else if ((texture = www.texture) != null) 
			{
				_winner.Flag			= Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100f);
				flag.sprite				= _winner.Flag;
				flag.gameObject.SetActive(true);
			}
			else
			{
				flag.gameObject.SetActive(false);
			}

			www.Dispose();
			_flagWww = null;
		}

		IEnumerator WaitForLoading (string url) 
		{
			WWW www						= new WWW(url);
			_www						= www;

			yield return www;

			Texture2D texture;

			if(!string.IsNullOrEmpty(www.error))
			{
				ShowDefault();
			}
			else if ((texture = www.texture) != null) 
			{
				_winner.Picture			= Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100f);

				float width				= texture.width;
				float height			= texture.height;
				float scale;

				// Scales the shorter side to 350. Example: 700×500 gives scale 0.7, so the picture
				// is 490×350.
				if(width < height)
				{
					scale				= IMAGE_WH/width;
				}
				else
				{
					scale				= IMAGE_WH/height;
				}

				width					*= scale;
				height					*= scale;

				background.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
				background.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
				background.sprite		= _winner.Picture;
				ShowWinner();
			}
			else
			{
				ShowDefault();
			}

			www.Dispose();
			_www = null;
		}
	}
}
