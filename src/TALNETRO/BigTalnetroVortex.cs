/*
 * Plays the prize-draw winner reveal. Start fills the winner ticket from PlayerPrefs, or from
 * fixed values in the dragon click case, begins photo downloads and schedules the background music
 * after the vortex sound. While Constants.IS_DRAWING is set, Update drains the strip panel's
 * ticket bar over seconds one to seven and advances on a tap: from the winner ticket to the
 * charity ticket when enabled, then to EndDraw. WinnerTicketStart calls UpdateWinner and
 * ReadyForPrize, and ShowNextPrize waits for the latter before opening the prize animation.
 */
using UnityEngine;
using System.Collections;

namespace TALNETRO
{
	public class BigTalnetroVortex : MonoBehaviour 
	{
        /// <summary>
        /// Subtracted from the value the vortex sound returns to time the music loop, and also used
        /// as that loop's fade-in length.
        /// </summary>
        private const float FADE_TIME = 2.75f;
        public MeshRenderer facebookImage;
        public Texture2D defaultImage;

        public Texture2D dragonImage;
        public Texture2D dragonCharityImage;
    
        private TalnetroBarFade _talnetroBarFade;
        
        private Animator _talnetroWithStar;
		private Animator _prizeAnimation;
		private TextMesh _prizeText;
        private Animator ticketAnimation;
        private TextMesh ticketNameText;
        private TextMesh ticketInfoText;

		private float timeIn;
		/// <summary>
		/// Cleared once the bar reaches zero, so the drain runs only once per reveal.
		/// </summary>
		private bool drainTickets = true;

		private StripPanel _stripPanel;

		private float _soundTime;
		private float _volumn;

        private string _url;
        private string _urlCharity;
        /// <summary>
        /// When set, a tap on the finished winner ticket shows the charity ticket instead of ending
        /// the draw.
        /// </summary>
        private bool _showCharity;
		/// <summary>
		/// After EndDraw, Update ignores taps and only closes the prize animation.
		/// </summary>
		private bool _isDrawEnd;
		private bool _readyForPrize;
        private Texture2D charityImage;
        private Vector2 _charityScale = Vector2.one;
        private Vector2 _charityOffset = Vector2.zero;

        private Camera _camera;

		void Awake()
		{
			// Children are found by exact name; a renamed child makes Find return null and the
			// GetComponent call throw.
			_talnetroWithStar = transform.Find ("Winrs_With_Stars").GetComponent<Animator> ();
			_prizeAnimation = transform.Find ("NextPrize").GetComponent<Animator> ();
			_prizeText = _prizeAnimation.transform.Find ("Prize").GetComponent<TextMesh> ();
			ticketAnimation = transform.Find ("Big_Talnetro_Ticket").GetComponent<Animator>();
            ticketNameText = ticketAnimation.transform.Find ("BigWinnerName").GetComponent<TextMesh> ();
            ticketInfoText = ticketAnimation.transform.Find ("BigWinnerQuote").GetComponent<TextMesh> ();
            // The material is shared, so the crop left by an earlier photo is reset to the full
            // texture here, before any download sets a new one.
            facebookImage.sharedMaterial.SetTextureScale("_MainTex", Vector2.one);
            facebookImage.sharedMaterial.SetTextureOffset("_MainTex", Vector2.zero);
			_stripPanel = FindObjectOfType<StripPanel>();
            _talnetroBarFade = FindObjectOfType<TalnetroBarFade>();
            _camera = GetComponentInChildren<Camera>();
			_isDrawEnd = false;
			_readyForPrize = false;
		}

		void Start()
		{
            AudioManager.StopSoundOfType(SoundType.MUSIC);     

            // The value returned by Play, less FADE_TIME, becomes the delay WaitForSound waits
            // before starting the music loop.
            _soundTime = AudioManager.Play("Vortex sequence", SoundType.SFX, 1f, null, false, false, false, 2f, 2f, 1f) - FADE_TIME;

            // The dragon click case uses a fixed name, prize and local textures, with no charity
            // step and no downloads.
            if (Constants.IS_DRAGON && Constants.IS_CLICK_DRAGON)
            {
                _showCharity = false;
                SetName("Jordan", "Rivers", 1000000L);
                    facebookImage.sharedMaterial.mainTexture = dragonImage;
                    charityImage = dragonCharityImage;
            }
            else
            {
                _url = PlayerPrefs.GetString("BigTimeWinnerImageUrl", string.Empty);
                string firstName = PlayerPrefs.GetString("BigTimeWinnerFirstName", "no name");
                string lastName = PlayerPrefs.GetString("BigTimeWinnerLastName", "no name");
                long prizeValue = 0;
                string prizeString = PlayerPrefs.GetString("BigTimeWinnerPrize", string.Empty);

                // A missing or non-numeric prize becomes 0, which makes SetName hide the prize
                // line.
                if (string.IsNullOrEmpty(prizeString))
                {
                    prizeValue = 0;
                }
                else if (!long.TryParse(prizeString, out prizeValue))
                {
                    prizeValue = 0;
                }

                // Charity is shown only when the stored flag is exactly 1.
                _showCharity = PlayerPrefs.GetInt("BigTimeWinnerCharityEnable", 0) == 1 ? true : false;
                _urlCharity = PlayerPrefs.GetString("BigTimeWinnerCharityImageUrl", string.Empty);
                SetName(firstName, lastName, prizeValue);

                if (!string.IsNullOrEmpty(_url))
                {
                    StartCoroutine(WaitForLoading(_url));
                }

                if (!string.IsNullOrEmpty(_urlCharity))
                {
                    StartCoroutine(WaitForLoadingCharity(_urlCharity));
                }
            }

            // On screens longer than the reference, the orthographic size grows by RatioFactor but
            // never shrinks: size 5 with factor 1.2 becomes 6, while factor 0.9 leaves it at 5.
            if (_camera != null && ResolutionManager.Instance.LongerThanReference())
            {
                float scaleFactor = ResolutionManager.Instance.RatioFactor();
                float valueToCheck = scaleFactor * _camera.orthographicSize;

                if (valueToCheck > _camera.orthographicSize)
                {
                    _camera.orthographicSize = valueToCheck;
                }
            }

			StartCoroutine(WaitForSound());
        }

        private IEnumerator WaitForSound()
        {
			yield return new WaitForSeconds (_soundTime);
            AudioManager.PlayLoop("Winner Page BGM Loop NORM", SoundType.MUSIC, 0f, true, FADE_TIME);
        }

        /// <summary>
        /// Downloads the winner photo; an error or a missing texture shows defaultImage instead.
        /// </summary>
        private IEnumerator WaitForLoading(string url)
        {
            Debug.Log("url = " + url);
            WWW www = new WWW(url);
            yield return www;

            Texture2D texture;

            if(!string.IsNullOrEmpty(www.error))
            {
                Debug.LogWarning("Can't load the image = " + www.error);
                facebookImage.sharedMaterial.mainTexture = defaultImage;
            }
            else if((texture = www.texture) != null)
            {

                // Crops to a centred square: an 800 by 400 photo gives factor 2, scale (0.5, 1)
                // and offset 0.25, so the middle half of the width shows. A square image takes the
                // else branch with factor 1, scale 1 and offset 0.
                if(texture.width > texture.height)
                {
                    float factor = (float)texture.width / (float)texture.height;

                    facebookImage.sharedMaterial.SetTextureScale("_MainTex", new Vector2(1f / factor, 1f));

                    float offset = (1f - (1f / factor)) / 2f;
                    facebookImage.sharedMaterial.SetTextureOffset("_MainTex", new Vector2(offset,0f));
                }
                else
                {
                    float factor = (float)texture.height / (float)texture.width;

                    facebookImage.sharedMaterial.SetTextureScale("_MainTex", new Vector2(1f,1f / factor));

                    float offset = (1f - (1f / factor)) / 2f;
                    facebookImage.sharedMaterial.SetTextureOffset("_MainTex", new Vector2(0f, offset));
                }

                facebookImage.sharedMaterial.mainTexture = texture;
            }
            else
            {
                facebookImage.sharedMaterial.mainTexture = defaultImage;
            }

            www.Dispose();
        }

        /// <summary>
        /// Downloads the charity photo into charityImage for UpdateWinner to show; the
        /// centred-square crop is stored and written to the shared material when the image is
        /// shown.
        /// </summary>
        private IEnumerator WaitForLoadingCharity(string url)
        {
            Debug.Log("url = " + url);
            WWW www = new WWW(url);
            yield return www;


            Texture2D texture;

            if(!string.IsNullOrEmpty(www.error))
            {
                Debug.LogWarning("Can't load the image = " + www.error);
                charityImage = defaultImage;
            }
            else if((texture = www.texture) != null)
            {

                Debug.Log("texture.width = " + texture.width);
                Debug.Log("texture.height = " + texture.height);

                if(texture.width > texture.height)
                {
                    float factor = (float)texture.width / (float)texture.height;

                    _charityScale = new Vector2(1f / factor, 1f);

                    float offset = (1f - (1f / factor)) / 2f;
                    _charityOffset = new Vector2(offset,0f);
                }
                else
                {
                    float factor = (float)texture.height / (float)texture.width;

                    _charityScale = new Vector2(1f,1f / factor);

                    float offset = (1f - (1f / factor)) / 2f;
                    _charityOffset = new Vector2(0f, offset);
                }

                charityImage = texture;
            }
            else
            {
                charityImage = defaultImage;
            }

            www.Dispose();
        }

        /// <summary>
        /// Empty names, or a name equal to no one in any case, give No winner. A single name is
        /// shown alone and, from 25 characters, cut to 21 plus an ellipsis. Two names whose joined
        /// length reaches 25 keep only the last initial: 10 and 16 characters plus the space give
        /// 27.
        /// </summary>
        public void SetName(string first, string last, long prize)
        {
            if(!string.IsNullOrEmpty(first) || !string.IsNullOrEmpty(last))
            {
                if(first.ToLower() != "no one" && last.ToLower() != "no one")
                {
                    if (string.IsNullOrEmpty(first) || string.IsNullOrEmpty(last))
                    {
                        string f;
                        int len;
                        if (string.IsNullOrEmpty(first))
                        {
                            len = last.Length;
                            f = last;
                        }
                        else
                        {
                            len = first.Length;
                            f = first;
                        }

                        if (len >= 25)
                        {
                            ticketNameText.text = Conversion.FirstCapLetter(f.Substring(0, 21) + "...");
                        }
                        else
                        {
                            ticketNameText.text = Conversion.FirstCapLetter(f);
                        }
                    }
                    else
                    {
                        int length = first.Length + last.Length + 1;
                        if (length >= 25)
                        {
                            ticketNameText.text = Conversion.FirstCapLetter(first) + " " + Conversion.FirstCapLetter(last.Substring(0, 1) + ".");
                        }
                        else
                        {
                            ticketNameText.text = Conversion.FirstCapLetter(first) + " " + Conversion.FirstCapLetter(last);
                        }
                    }
                }
                else
                {
                    ticketNameText.text = "No winner";
                }
            }
            else
            {
                ticketNameText.text = "No winner";
            }

            // A prize of 0 hides the info line; any other value is shown with a dollar sign and
            // passed through Conversion.AddCommas.
            if (prize == 0)
            {
                ticketInfoText.gameObject.SetActive(false);
            }
            else
            {
                ticketInfoText.gameObject.SetActive(true);
                ticketInfoText.text = "$" + Conversion.AddCommas(prize);
            }
        }

        /// <summary>
        /// Switches the ticket to the charity. The last name is always empty, so SetName takes its
        /// single-name path, and the photo and bar text change to their charity versions.
        /// </summary>
        public void UpdateWinner()
        {
            if (Constants.IS_DRAGON && Constants.IS_CLICK_DRAGON)
            {
                    SetName("UNICEF", string.Empty, 1000000L);
            }
            else
            {
                string firstName = PlayerPrefs.GetString("BigTimeWinnerCharityFirstName", string.Empty);
                string lastName = string.Empty;
                long prizeValue = 0;
                if (!long.TryParse(PlayerPrefs.GetString("BigTimeWinnerCharityPrize", string.Empty), out prizeValue))
                {
                    prizeValue = 0;
                }
                SetName(firstName, lastName, prizeValue);
            }

            facebookImage.sharedMaterial.SetTextureScale("_MainTex", _charityScale);
            facebookImage.sharedMaterial.SetTextureOffset("_MainTex", _charityOffset);
            facebookImage.sharedMaterial.mainTexture = charityImage;
            _talnetroBarFade.UpdateCharityText();
        }

		void Update()
		{
			if (Constants.IS_DRAWING)
			{
				if (drainTickets)
				{
					timeIn += Time.deltaTime;

					// Maps seconds 1 to 7 onto the bar from full to empty: at 4 s the ratio is 0.5
					// and ReduceTicket gets 0.5. Past 7 s the bar is set to 0 and the drain stops;
					// a frame at exactly 7.0 matches neither branch, and the next frame finishes
					// it.
					if (timeIn > 1.0f && timeIn < 7.0f)
					{
						float timeRatio = (timeIn - 1.0f)/ 6.0f;
						_stripPanel.ReduceTicket(1.0f - timeRatio);
					}
					else if (timeIn > 7.0f)
					{
						_stripPanel.ReduceTicket(0.0f);
						drainTickets = false;
					}
				}

				if (!_isDrawEnd)
				{
					// A tap counts only once the ticket animation is in a finished state:
					// FinishedWinner leads to the charity ticket or the end, and Finished ends the
					// draw.
					if (ticketAnimation.GetCurrentAnimatorStateInfo(0).IsName("FinishedWinner") && Input.GetMouseButtonDown(0))
					{					
                        if (!_showCharity)
                        {
					        EndDraw ();
                        }
                        else
                        {
                            _talnetroBarFade.FadeOut();
                            ticketAnimation.Play ("Big_Talnetro_Ticket_Charity");
                        }
				    }
                    else if (ticketAnimation.GetCurrentAnimatorStateInfo(0).IsName("Finished") && Input.GetMouseButtonDown(0))
                    {
                        EndDraw();
                    }
				}
				else
				{
					// The prize animation closes itself by clearing Open once it reaches
					// PrizeStay.
					if (_prizeAnimation.GetBool ("Open"))
					{
						if (_prizeAnimation.GetCurrentAnimatorStateInfo(0).IsName("PrizeStay"))
						{
							_prizeAnimation.SetBool ("Open", false);
						}
					}
				}
			}
		}

		public void ReadyForPrize()
		{
			_readyForPrize = true;
		}

		/// <summary>
		/// Abbreviates by dropping digits, not by rounding: 7,500 goes through AddCommas, 25,000
		/// becomes $25K, 12,500 becomes $12K and 1,500,000 becomes $1M.
		/// </summary>
		public void ShowNextPrize(int prize)
		{
			if (prize < 10000)
			{
				_prizeText.text = "$" + Conversion.AddCommas(prize);
			}
			else if (prize >= 10000 && prize < 1000000)
			{
				string prizeString = prize.ToString ();
				_prizeText.text = "$" + prizeString.Substring (0, prizeString.Length - 3) +  "K";
			}
			else
			{
				string prizeString = prize.ToString ();
				_prizeText.text = "$" + prizeString.Substring (0, prizeString.Length - 6) +  "M";
			}

			StartCoroutine (WaitForPrize ());
		}

		private IEnumerator WaitForPrize()
		{
			// Polls once per frame until ReadyForPrize has been called, so the prize can be set
			// before the ticket animation is ready to show it.
			while (!_readyForPrize)
			{
				yield return new WaitForEndOfFrame ();
			}

			_prizeAnimation.SetBool ("Open", true);
		}

		private void EndDraw()
		{
			// _isDrawEnd is set first so that the next Update stops reading taps and only handles
			// the prize animation.
			_isDrawEnd = true;
			ticketAnimation.Play("Big_Talnetro_Ticket_End");
			_talnetroWithStar.Play ("WinrsDrawUp");
            _talnetroBarFade.FadeOut();

			PlayerProfile.IsDrawViewed = true;
			NetworkCommunication.Instance.GetUserPot();
            // Clearing the dragon click flag makes the next reveal read its winner from
            // PlayerPrefs.
            Constants.IS_CLICK_DRAGON = false;

            // With a shared key in use, the current user's shared record is refreshed from server
            // data; this is skipped when no record exists for the user ID.
            if (PlatformSharedDataManager.Instance.UsingSharedKey)
            {
                SharedAppData sharedData = PlatformSharedDataManager.Instance.GetUserWithUserID(NetworkID.UserID);
                if (sharedData != null)
                {
                    sharedData.RefreshCurrentUserWithServerDataForDraw();
                }
            }
		}
	}
}
