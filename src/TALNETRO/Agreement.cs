/*
 * Collects a birth date through three scroll pickers and submits it with the terms agreement. The
 * month, day and year buttons each toggle their own ScrollBtnSelection and close the other two.
 * RecieveMessage takes each chosen value, stores it and updates the button label; after a month or
 * year change it clamps the day to what that month and year allow. Continue stays disabled until
 * all three values are positive, and then sends the date to NetworkCommunication. Init sets up the
 * three scrollers and OnPanelReady readies them, while AddListeners and RemoveListeners wire and
 * unwire all seven buttons.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;

namespace TALNETRO
{
	public class Agreement : Panel
	{
		/// <summary>
		/// Relative paths; OpenURL prefixes each with the site root before opening it in the
		/// browser.
		/// </summary>
		private const string PRIVACY_LINK = "/wgw/policy";
		private const string TERMS_LINK = "/wgw/terms";
		private const string CONTEST_LINK = "/wgw/rules";

		public Button continueButton;
		public Button privacyButton;
		public Button termButton;
		public Button contestButton;

		public Button monthButton;
		public Button dayButton;
		public Button yearButton;

		public ScrollBtnSelection monthScroller;
		public ScrollBtnSelection dayScroller;
		public ScrollBtnSelection yearScroller;

		private Text _monthText;
		private Text _dayText;
		private Text _yearText;

		/// <summary>
		/// Selected date parts. 0 means not chosen yet, which keeps continue disabled in
		/// RecieveMessage.
		/// </summary>
		private int _month;
		private int _day;
		private int _year;

		/// <summary>
		/// Runs only when HideBigTimeVisually is set. It widens the BigTime heading to 95% of the
		/// parent's width (a parent 800 wide gives 760) and fills it with the special name split at
		/// capitals and upper-cased, or a fixed fallback name when that name is empty. It also
		/// hides parts of LogoTop.
		/// </summary>
		private void Awake()
		{
			if(MiniGameProperties.Instance.HideBigTimeVisually())
			{
				float parentWidth = 0;
				if(transform.parent != null)
				{
					RectTransform parentRect = transform.parent.GetComponent<RectTransform>();
					if(parentRect != null)
					{
						parentWidth = parentRect.rect.width;
					}
				}

				Transform tmpTrans = transform.Find("BigTime");
				if(tmpTrans != null)
				{
					GameObject tmpObj = tmpTrans.gameObject;
					if(tmpObj != null)
					{
						RectTransform tmpRect = tmpObj.GetComponent<RectTransform>();
						if(tmpRect != null)
						{
							tmpRect.sizeDelta = new Vector2(parentWidth * 0.95f, tmpRect.sizeDelta.y);
						}

						Text tmpText = tmpObj.GetComponent<Text>();
						if(tmpText != null)
						{
							string tempSpecialName = MiniGameProperties.Instance.SpecialiOSName();
							string goodName = !string.IsNullOrEmpty(tempSpecialName)? Conversion.SeperateByCapLetter(tempSpecialName) : Conversion.SeperateByCapLetter("DaringDescent");
							tmpText.text = goodName.ToUpper();

							// Long names (more than 12 characters after splitting, spaces
							// included) switch to the bold dynamic font and let the text shrink to
							// fit.
							if(goodName.Length > 12)
							{
								Font tmpFont = FontManager.Instance.GetBoldDynamicFont();
								if(tmpFont != null && tmpText.font != tmpFont)
								{
									tmpText.font = tmpFont;
								}

								tmpText.resizeTextForBestFit = true;
							}
						}
					}
				}

				Transform tmpTrans1 = transform.Find("LogoTop");
				if(tmpTrans1 != null)
				{
					GameObject tmpObj1 = tmpTrans1.gameObject;
					if(tmpObj1 != null)
					{
						Transform bigTimeLogoTrans = tmpObj1.transform.Find("BigTimeLogo");
						GameObject bigTimeLogoObj = bigTimeLogoTrans.gameObject;
						if(bigTimeLogoObj != null)
						{
							bigTimeLogoObj.SetActive(false);
						}

						Transform textTrans = tmpObj1.transform.Find("Text");
						if(textTrans != null)
						{
							GameObject textObj = textTrans.gameObject;
							if(textObj != null)
							{
								textObj.SetActive(false);
							}
						}

						Transform gameLogoTrans = tmpObj1.transform.Find("GameLogo");
						if(gameLogoTrans != null)
						{
							GameObject gameLogoObj = gameLogoTrans.gameObject;
							if(gameLogoObj != null && gameLogoObj.GetComponent<RectTransform>() != null)
							{
								// Moves the game logo to horizontal anchor 0 and keeps its
								// vertical position.
								gameLogoObj.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, gameLogoObj.GetComponent<RectTransform>().anchoredPosition.y);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Label Text references are looked up once and kept. Continue is disabled on every enable,
		/// so it turns on again only after a new pick reaches RecieveMessage.
		/// </summary>
		private void OnEnable()
		{
			OnEnabled();
			if (_monthText == null)
			{
				_monthText = monthButton.GetComponentInChildren<Text>();
			}
			if (_dayText == null)
			{
				_dayText = dayButton.GetComponentInChildren<Text>();
			}
			if (_yearText == null)
			{
				_yearText = yearButton.GetComponentInChildren<Text>();
			}
			continueButton.interactable = false;
			Analytics.CustomEvent("Agreement Screen", new Dictionary<string, object> { });
		}

		private void OnDisable()
		{
			OnDisabled();
		}

		public override void Init()
		{
			base.Init();
			_panelType = PANEL.AGREEMENT;
			_showGameIcons = false;
			monthScroller.Init();
			dayScroller.Init();
			yearScroller.Init();
			InitiliazeTransition();
		}

		public override void OnPanelReady()
		{
			base.OnPanelReady();
			monthScroller.OnReady();
			dayScroller.OnReady();
			yearScroller.OnReady();
		}

		public override void AddListeners()
		{
			base.AddListeners();
			continueButton.onClick.AddListener(ClickContinueButton);
			privacyButton.onClick.AddListener(ClickPrivacy);
			termButton.onClick.AddListener(ClickTerm);
			contestButton.onClick.AddListener(ClickContest);
			monthButton.onClick.AddListener(ClickMonth);
			dayButton.onClick.AddListener(ClickDay);
			yearButton.onClick.AddListener(ClickYear);
		}

		public override void RemoveListeners()
		{
			continueButton.onClick.RemoveAllListeners();
			privacyButton.onClick.RemoveAllListeners();
			termButton.onClick.RemoveAllListeners();
			contestButton.onClick.RemoveAllListeners();
			monthButton.onClick.RemoveAllListeners();
			dayButton.onClick.RemoveAllListeners();
			yearButton.onClick.RemoveAllListeners();
		}

		/// <summary>
		/// Zero-pads month and day, so year 1990, month 3 and day 7 are sent as 1990-03-07.
		/// </summary>
		private void ClickContinueButton()
		{
			Analytics.CustomEvent("Clicked Submit Age", new Dictionary<string, object> { });
			ForegroundManager.Instance.ShowLoader(true, false);
			ForegroundManager.Instance.PlayTouchEffectForwardSound();
			string y = _year.ToString();
			string m = (_month < 10) ? "0" + _month.ToString() : _month.ToString();
			string d = (_day < 10) ? "0" + _day.ToString() : _day.ToString();
			NetworkCommunication.Instance.AgreeToTermsAndSubmitAge(y + "-" + m + "-" + d);
		}

		private void ClickPrivacy()
		{
			OpenURL(PRIVACY_LINK);
		}

		private void ClickTerm()
		{
			OpenURL(TERMS_LINK);
		}

		private void ClickContest()
		{
			OpenURL(CONTEST_LINK);
		}

		/// <summary>
		/// Toggles the month picker. Opening it hides the other two pickers and disables continue
		/// until the next pick; clicking again just hides it.
		/// </summary>
		private void ClickMonth()
		{
			if (!monthScroller.gameObject.activeSelf)
			{
				continueButton.interactable = false;
				monthScroller.gameObject.SetActive(true);
				dayScroller.gameObject.SetActive(false);
				yearScroller.gameObject.SetActive(false);
				monthScroller.CreateMonth();
			}
			else
			{
				monthScroller.gameObject.SetActive(false);
			}
		}

		private void ClickDay()
		{
			if (!dayScroller.gameObject.activeSelf)
			{
				continueButton.interactable = false;
				dayScroller.gameObject.SetActive(true);
				monthScroller.gameObject.SetActive(false);
				yearScroller.gameObject.SetActive(false);
				// The day list is built from the current month and year, so it follows the latest
				// picks.
				dayScroller.CreateDay(_month, _year);
			}
			else
			{
				dayScroller.gameObject.SetActive(false);
			}
		}

		private void ClickYear()
		{
			if (!yearScroller.gameObject.activeSelf)
			{
				continueButton.interactable = false;
				yearScroller.gameObject.SetActive(true);
				dayScroller.gameObject.SetActive(false);
				monthScroller.gameObject.SetActive(false);
				yearScroller.CreateYear();
			}
			else
			{
				yearScroller.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Every pick closes all three pickers. Month and year changes go through CheckUpdateDay,
		/// but a day pick does not.
		/// </summary>
		public void RecieveMessage(string text, int data, BIRTHDAY type)
		{
			switch (type)
			{
				case BIRTHDAY.MONTH:
					_month = data;
					_monthText.text = text;
					CheckUpdateDay();
					break;
				case BIRTHDAY.DAY:
					_day = data;
					_dayText.text = text;
					break;
				case BIRTHDAY.YEAR:
					_year = data;
					_yearText.text = text;
					CheckUpdateDay();
					break;
			}

			monthScroller.gameObject.SetActive(false);
			dayScroller.gameObject.SetActive(false);
			yearScroller.gameObject.SetActive(false);

			if (_month > 0 && _day > 0 && _year > 0)
			{
				continueButton.interactable = true;
			}
		}

		/// <summary>
		/// NeedUpdateDay gives the upper limit for the day from the current month and year. A
		/// larger stored day is clamped: day 31 with a limit of 30 becomes 30 and is shown as "30",
		/// and days under 10 get a leading zero. The day list is rebuilt only in that case.
		/// </summary>
		private void CheckUpdateDay()
		{
			int days_num = dayScroller.NeedUpdateDay(_month, _year);
			if (_day > days_num)
			{
				_day = days_num;
				_dayText.text = (_day < 10) ? "0" + _day.ToString() : _day.ToString();
				dayScroller.CreateDay(_month, _year);
			}
		}

		private void OpenURL(string url)
		{
			Application.OpenURL("https://www.gameportal.example" + url);
		}
	}
}
