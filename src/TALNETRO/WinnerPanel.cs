/*
 * Detail panel for the winner stored in Constants.CURRENT_TALNETRO. Each enable resizes the
 * picture, shows or hides the flag, and writes likes, tickets, elapsed time, prize and blurb.
 * Blurb scrolling is turned on only when the text is taller than its box. Double-clicking the
 * picture records one like per winner in PlayerPrefs and sends it over the network.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using SmartLocalization;

namespace TALNETRO
{
	public class WinnerPanel : Panel 
	{
		/// <summary>
		/// Prefix of the localization key; CheckTime appends Month, Week or Day to it.
		/// </summary>
		private const string								DATE_KEY							= "TALNETRO.Main.WINNER.";
		/// <summary>
		/// Target length in UI units for the picture's shorter side.
		/// </summary>
		private const float									IMAGE_WH							= 440f;
		/// <summary>
		/// A blurb taller than this turns on scrolling.
		/// </summary>
		private const float 								MAX_RECT							= 90f;

		public Button 										backButton;

		public Image 										image;
		public Image 										flag;
		public Animator 									heart;

		public Text											ticketEntered;
		public Text 										time;
		public Text 										like;
		public Text 										prize;

		public Scrollbar									blurbScorllBar;
		public ScrollRect									blurbScorllRect;

		public Text											blurb;

		private LocalizedTextUI 							_likeText;
		private LocalizedTextUI 							_ticketText;
		private LocalizedTextUI 							_timeText;

		public DoubleClickButton							imageButton;

		private void Awake()
		{
			// The localized text components are cached once, and the update methods use them to
			// substitute numbers.
			this._likeText 				= this.like.GetComponent<LocalizedTextUI>();
			this._ticketText 			= this.ticketEntered.GetComponent<LocalizedTextUI>();
			this._timeText 				= this.time.GetComponent<LocalizedTextUI>();
		}

		// AWAKE AND ONENABLE
		private void OnEnable()
		{
			this.OnEnabled();

			if(Constants.CURRENT_TALNETRO != null)
			{
				float pictureWidth 			= Constants.CURRENT_TALNETRO.Picture.texture.width;
				float pictureHeight 		= Constants.CURRENT_TALNETRO.Picture.texture.height;
				float percentSize;

				// The shorter side is scaled to 440 and the longer side keeps the aspect ratio.
				// For example, an 880x1320 texture gives a factor of 0.5 and a 440x660 image.
				if(pictureWidth < pictureHeight)
					percentSize = WinnerPanel.IMAGE_WH / pictureWidth;
				else
					percentSize = WinnerPanel.IMAGE_WH / pictureHeight;

				pictureWidth *= percentSize;
				pictureHeight *= percentSize;

				this.image.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, pictureWidth);
				this.image.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, pictureHeight);

				this.image.sprite 			= Constants.CURRENT_TALNETRO.Picture;

				if(Constants.CURRENT_TALNETRO.Flag != null)
				{
					this.flag.sprite = Constants.CURRENT_TALNETRO.Flag;
					this.flag.gameObject.SetActive(true);
				}
				else
				{
					this.flag.gameObject.SetActive(false);
				}

				this.UpdateLike(Constants.CURRENT_TALNETRO.NumLikes);
				this.UpdateTickets((int)Constants.CURRENT_TALNETRO.Tickets);
				this.CheckTime(Constants.CURRENT_TALNETRO.DrawTime);

				this.prize.text 			= "$" + Conversion.AddCommas(Constants.CURRENT_TALNETRO.Prize);

				this.blurb.text				= Constants.CURRENT_TALNETRO.Blurb;

				// The blurb's rect grows to its full preferred height, and the scroll rect decides
				// whether that can scroll.
				this.blurb.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, this.blurb.preferredHeight);

				// In both branches the scrollbar is reset to 1, so a new winner's blurb does not
				// open at the previous scroll position.
				if(this.blurb.preferredHeight > WinnerPanel.MAX_RECT)
				{
					this.blurbScorllBar.value 		= 1f;
					this.blurbScorllRect.vertical 	= true;
					this.blurbScorllBar.gameObject.SetActive(true);
				}
				else
				{
					this.blurbScorllBar.value 		= 1f;
					this.blurbScorllRect.vertical 	= false;
					this.blurbScorllBar.gameObject.SetActive(false);
				}
			}
		}

		// ONDISABLE
		private void OnDisable()
		{
			this.OnDisabled();
		}

		private void UpdateTickets(int tickets)
		{			
			this._ticketText.ReplaceWithNumber(false, tickets);
		}

		private void UpdateLike(int num)
		{
			this._likeText.ReplaceWithNumber(true, num);
		}

		private void CheckTime(DateTime date)
		{
			// Whole elapsed days pick the unit, using integer division: 45 days gives 1 Month, 20
			// days gives 2 Week and 3 days gives 3 Day. Less than a day shows 0 Day.
			TimeSpan timeSpan 				= DateTime.UtcNow - date;
			int number 						= 0;
			string key 						= WinnerPanel.DATE_KEY;

			if(timeSpan.Days >= 30)
			{
				number 						= timeSpan.Days / 30;
				key += "Month";
			}
			else if(timeSpan.Days >= 7)
			{
				number 						= timeSpan.Days / 7;
				key += "Week";
			}
			else
			{
				number						= timeSpan.Days;
				key += "Day";
			}

			this._timeText.UpdateKeyAndReplaceNumber(true, key, number);
		}

		// Init
		public override void Init ()
		{
			base.Init();

			this._panelType = PANEL.WINNER;
			this._isShowStripPanel = true;
			this._isFadeInPanel = true;
			this._isSlideInPanel = true;
			this._slideInTime = 0.5f;

			this.InitiliazeTransition();
		} // Init 

		public override void OnPanelReady()
		{
			base.OnPanelReady();

			this.imageButton.Init();
		}

		// ADD LISTENERS
		public override void AddListeners ()
		{
			base.AddListeners();
			this.backButton.onClick.AddListener(ClickBack);

			if(this.imageButton != null)
			{
				this.imageButton.onDoubleClick += OnDoubleClick;
			}
		} // Add Listeners

		// REMOVE LISTENERS
		public override void RemoveListeners ()
		{
			this.backButton.onClick.RemoveAllListeners();

			if(this.imageButton != null)
			{
				this.imageButton.onDoubleClick -= OnDoubleClick;
			}
		} // Remove Listeners

		protected override void UpdateConnection()
		{
			
		}

		private void OnDoubleClick()
		{
			string key = "BigTimeLikeTALNETRO" + Constants.CURRENT_TALNETRO.WinnerId;
			// The per-winner PlayerPrefs flag lets each winner be liked once on this device; later
			// double-clicks do nothing.
			bool liked = PlayerPrefs.GetInt(key, 0) == 0 ? false : true;

			if(liked == false)
			{
				heart.Play("Open");
				NetworkCommunication.Instance.LikeWinner(Constants.CURRENT_TALNETRO.WinnerId, Constants.CURRENT_TALNETRO.WinnerUserId, Constants.CURRENT_TALNETRO_PAGE);
				// The local like count is raised and shown right after the request is sent,
				// without waiting for a reply.
				Constants.CURRENT_TALNETRO.NumLikes++;
				this.UpdateLike(Constants.CURRENT_TALNETRO.NumLikes);
				// After the heart's Closed animation, DisabledHeart clears the image button's
				// trigger flag.
				TimeManager.Instance.AnimatorDelayed(heart, "Closed", DisabledHeart, true);
				PlayerPrefs.SetInt(key, 1);
			}
		}

		private void DisabledHeart()
		{
			this.imageButton.isTrigger = false;
		}

		private void ClickBack()
		{
			ForegroundManager.Instance.PlayTouchEffectBackwardSound();

			PanelManager.Instance.OpenPanel (PANEL.WINNERS);
		}
	}
} // End namespace
