/*
 * Runs one button on a free-rewards panel. It sets up the button's look from offer data, sends a
 * click to the matching video, social, invite, survey or offer-wall action, and then runs a
 * cooldown. The cooldown's start time is stored as UTC ticks in two places: a PlayerPrefs string
 * keyed by the offer type, and an encrypted copy kept by CheatCatchManager. When loading, the
 * later of the two wins, and StartCountDown, StopCountDown and OnDisable write or clear both
 * together. Awake caches child widgets, Start restores a pending cooldown and hooks the click
 * handler, and Update ticks the shown time until StopCountDown unlocks the button again. Refresh
 * recomputes the video allowance and raises the static onRefresh event.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.IO;
using System.Collections;
using System.Text;
using Facebook.Unity;
using System.Collections.Generic;
using SmartLocalization;
using UnityEngine.Analytics;

namespace TALNETRO
{
    /// <summary>
    /// RequireComponent guarantees the Button that Awake caches into _button. Start, Refresh,
    /// StartCountDown and StopCountDown all use that Button without checking it.
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class FreeButton : MonoBehaviour
    {
        /// <summary>
        /// Static event, so every FreeButton instance raises the same one. Subscribers learn that
        /// some button refreshed, but not which one.
        /// </summary>
        public delegate void OnRefresh();        
        public static event OnRefresh onRefresh;
        /// <summary>
        /// Picks the click action in ClickFreeButton and is the suffix of both countdown storage
        /// keys. Two buttons with the same type therefore read and write one shared stored
        /// cooldown.
        /// </summary>
        public OFFER_TYPE ButtonType;
        /// <summary>
        /// Cooldown length in hours. Awake and InitializeFrom turn it into _waitSeconds; for
        /// example, 4 hours gives 4 * 3600 = 14400 seconds.
        /// </summary>
        public int updateEveryHours = 4;
        [SerializeField]
        protected Image IconImage;
        [SerializeField]
        protected Image IconBackground;
        [SerializeField]
        protected Text ButtonTitle;
        [SerializeField]
        protected LocalizedTextUI ButtonTitleLocalized;
        [SerializeField]
        protected Text ButtonDescription;
        [SerializeField]
        protected LocalizedTextUI ButtonDescriptionLocalized;
        [SerializeField]
        protected Text RewardText;
        [SerializeField]
        protected Text RewardText2;
        [SerializeField]
        protected LocalizedTextUI RewardText2Localized;
        /// <summary>
        /// InitializeFrom hides this and shows it only when a plain (non-localized) title holds a
        /// '*' followed by text.
        /// </summary>
        [SerializeField]
        protected Text AdText;
        /// <summary>
        /// Ticket reward text captured in Start from _textInfo. StopCountDown writes it back,
        /// because the countdown overwrites that same Text with the remaining time.
        /// </summary>
        private string _ticketAmount = string.Empty;

        private Button _button;
        private LocalizedTextUI _textVideo;
        private Text _textInfo;
        private Text _textCashInfo;
        /// <summary>
        /// Ticket icon next to the reward label. StartCountDown hides it while a cooldown runs and
        /// StopCountDown shows it again.
        /// </summary>
        private Transform _ticketImage;
        /// <summary>
        /// UTC start of the current cooldown. UpdateTime measures the remaining time from this
        /// moment, not from when the button was created.
        /// </summary>
        private DateTime _countdown;
        /// <summary>
        /// True while a cooldown is running. Update ticks only when this is set, and IsAvailiable
        /// reports its inverse.
        /// </summary>
        private bool _startCountdown;
        /// <summary>
        /// Cooldown length in seconds, derived from updateEveryHours in Awake and again in
        /// InitializeFrom.
        /// </summary>
        private double _waitSeconds;

        /// <summary>
        /// InitializeFrom overwrites these only when the offer data gives non-empty values, so an
        /// empty field keeps whatever was there before.
        /// </summary>
        protected string _gameRewardType; 
        protected string _androidID = string.Empty;
        protected string _appleID = string.Empty;


        /// <summary>
        /// Remaining video allowance, recomputed by Refresh. It is static, so every instance shares
        /// and overwrites the same value.
        /// </summary>
        private static int _videoToWatch = 10;

        /// <summary>
        /// False while the cooldown is running, true otherwise.
        /// </summary>
        public bool IsAvailiable
        {
            get
            {
                return !_startCountdown;
            }
        }

        /// <summary>
        /// Reloads the stored start time and returns the seconds left: _waitSeconds minus the
        /// seconds elapsed since _countdown. If both stores hold values, the larger tick count (the
        /// later start) wins. The PlayerPrefs read defaults to "0", so a key that was never saved
        /// gives tick 0 (year 1), a huge elapsed time and a negative result, which callers treat as
        /// expired. If both stores hold empty strings, _countdown keeps its previous value.
        /// </summary>
        private double UpdateTime()
        {
            string rawcountdown = PlayerPrefs.GetString("BigTimeOfferCountdown" + ButtonType.ToString(), "0");
            string encrytedKey = CheatCatchManager.Instance.GetSavedCountdownEncrytedKey(ButtonType);
           

            if ((rawcountdown != string.Empty) || (encrytedKey!=string.Empty))
            {
                if(rawcountdown == string.Empty)
                {
                    rawcountdown = encrytedKey;
                }
                else if((rawcountdown != string.Empty) && (encrytedKey != string.Empty) && (encrytedKey != string.Empty))
                {
                    if((long.Parse(rawcountdown) < long.Parse(encrytedKey)) || (rawcountdown == string.Empty))
                    {
                        rawcountdown = encrytedKey;
                    }
                }
                _countdown = new DateTime(Convert.ToInt64(rawcountdown));
            }
            // Example: with _waitSeconds 14400 and a start 3600 seconds ago, this returns 10800. A
            // start 5 hours ago gives -3600, which counts as expired.
            TimeSpan ts = DateTime.UtcNow - _countdown;
            return _waitSeconds - ts.TotalSeconds;
        }

        /// <summary>
        /// Video-finished and Facebook-switch events reach this button only while it is enabled.
        /// OnDisable removes both handlers again.
        /// </summary>
        void OnEnable()
        {
            AdMediator.onVideoFinished += OnVideoWatched;
            NetworkCommunication.OnSwitchFb += OnFbSwitch;

        }
        void OnDisable()
        {
            AdMediator.onVideoFinished -= OnVideoWatched;
            NetworkCommunication.OnSwitchFb -= OnFbSwitch;

            // Persists the running cooldown's start in both stores so it survives the panel
            // closing. When idle, both are blanked, so the next Start finds empty strings and
            // takes the no-cooldown path.
            if (_startCountdown)
            {
                PlayerPrefs.SetString("BigTimeOfferCountdown" + ButtonType.ToString(), _countdown.Ticks.ToString());

                CheatCatchManager.Instance.SaveCountdownEncryptedKey(ButtonType, _countdown.Ticks.ToString());
            }
            else
            {
                PlayerPrefs.SetString("BigTimeOfferCountdown" + ButtonType.ToString(), string.Empty);
                CheatCatchManager.Instance.SaveCountdownEncryptedKey(ButtonType, string.Empty);
            }
        }

        /// <summary>
        /// Requests a video from AdMediator. OnEnable routes AdMediator.onVideoFinished to
        /// OnVideoWatched.
        /// </summary>
        private void ShowVideo(int videoWatched)
        {
            AdMediator.Instance.ShowVideo(100);
        }

        /// <summary>
        /// Handles a finished video by showing the ticket-earned popup, whose callbacks add the
        /// credit, and then refreshing the allowance count.
        /// </summary>
        private void OnVideoWatched()
        {
            // onVideoFinished is a static event, so every enabled FreeButton receives it; only the
            // video button reacts.
            if (ButtonType != OFFER_TYPE.VIDEO) { return; }
            int videoWatched = PlayerPrefs.GetInt("BigTimeVideosWatchedToday", 0);
            string ticketEventAmountToGive = Conversion.AddCommas(TicketEvent.Events["AdMediation-WatchAVideo"]);
            
            // Below the allowance, the popup has two callbacks: one only credits, and the other
            // credits, logs analytics and starts another video straight away. At or above the
            // allowance, the one-button popup only credits.
            if (videoWatched < Constants.VIDEO_TO_WATCH)
            {
                ForegroundManager.Instance.OpenPopupSpecial(POPUP.TICKET_EARNED, Constants.GetSpecialInfo("watched_video"), new long[] { TicketEvent.Events["AdMediation-WatchAVideo"] }, new string[] { ticketEventAmountToGive }, (type) =>
                {
                    ScoreManager.Instance.AddCredit("AdMediation", "AdMediation-WatchAVideo", 1);
                }, (type) =>
                {
                    ScoreManager.Instance.AddCredit("AdMediation", "AdMediation-WatchAVideo", 1);
                    Analytics.CustomEvent("Free Stuff", new Dictionary<string, object>
                    {
                        { "Type", "Offer" },
                        { "Action", "Watch Video" }
                    });
                    ShowVideo(videoWatched);
                }, TextAnchor.UpperCenter, BUTTON_NUM.NONE);
            } else
            {
                ForegroundManager.Instance.OpenPopupSpecial(POPUP.TICKET_EARNED, Constants.GetSpecialInfo("watched_video"), new long[] { TicketEvent.Events["AdMediation-WatchAVideo"] }, new string[] { ticketEventAmountToGive }, (type) =>
                {
                    ScoreManager.Instance.AddCredit("AdMediation", "AdMediation-WatchAVideo", 1);
                }, null, TextAnchor.UpperCenter, BUTTON_NUM.ONE);
            }
            
            // Refresh recomputes the remaining allowance; once it reaches zero, Refresh starts the
            // cooldown.
            Refresh(false);
        }

        /// <summary>
        /// After a successful Facebook switch, refreshes without starting a cooldown and asks the
        /// server for the user's info again.
        /// </summary>
        private void OnFbSwitch(bool success)
        {
            if (success)
            {
                Refresh(false);
                NetworkCommunication.Instance.GetUserInfo();
            }
        }

        /// <summary>
        /// A completed share starts the cooldown through Refresh(true). No credit is added in this
        /// class for sharing.
        /// </summary>
        private void FbShareCallback(bool success)
        {
            if (success)
            {
                Refresh(true);
            }
        }

        /// <summary>
        /// Adds the tweet reward first, then starts the cooldown through Refresh(true).
        /// </summary>
        private void TweetUSCallback(bool success)
        {
            if (success)
            {
                ScoreManager.Instance.AddCredit("AdMediation", "AdMediation-TweetAboutUs", 1);
                Refresh(true);
            }
        }

        /// <summary>
        /// Grants the follow reward at most once, using two encrypted PlayerPrefs flags that must
        /// both still be 0.
        /// </summary>
        private void FollowTweetCallback(bool success)
        {
            if (success)
            {
                string defaultFollowUs = Encryption.Encrypt("YOUR_GAME_KEY", "foll1Twit", 0);
                // Missing prefs fall back to an encrypted 0, so on the first follow both flags
                // decrypt to 0.
                string followUsEncrypted = PlayerPrefs.GetString("btfut", defaultFollowUs);
                string defaultPermFollow = Encryption.Encrypt("YOUR_GAME_KEY", "foll2Twet", 0);
                string permFollowEncrypted = PlayerPrefs.GetString("pft", defaultPermFollow);

                int followUs = Encryption.DecryptInt("YOUR_GAME_KEY", "foll1Twit", followUsEncrypted);
                int permFollow = Encryption.DecryptInt("YOUR_GAME_KEY", "foll2Twet", permFollowEncrypted);

                // After crediting, both flags are set to 1, so later follow callbacks find
                // non-zero values and grant nothing while these prefs persist.
                if (followUs == 0 && permFollow == 0)
                {
                    ScoreManager.Instance.AddCredit("AdMediation", "AdMediation-FollowUsOnTwitter", 1);

                    string followUsSet = Encryption.Encrypt("YOUR_GAME_KEY", "foll1Twit", 1);
                    string permFollowSet = Encryption.Encrypt("YOUR_GAME_KEY", "foll2Twet", 1);

                    PlayerPrefs.SetString("btfut", followUsSet);
                    PlayerPrefs.SetString("pft", permFollowSet);
                }
                // Follows get no cooldown; Refresh(false) only updates the video count and
                // notifies listeners.
                Refresh(false);

            }
        }       

        

        /// <summary>
        /// Does nothing outside play mode. A video button (one with _textVideo) recomputes its
        /// allowance. Any other button starts the cooldown only when isStart is true. Every path in
        /// play mode ends by raising onRefresh.
        /// </summary>
        private void Refresh(bool isStart = false)
        {
            if (Application.isPlaying)
            {
                if (_textVideo != null)
                {
                    // Example: if the allowance were 10 and 3 videos were watched, 7 is shown and
                    // the button stays clickable. At 10 watched the result is 0 and the cooldown
                    // starts.
                    _videoToWatch = Constants.VIDEO_TO_WATCH - PlayerPrefs.GetInt("BigTimeVideosWatchedToday", 0);
                    _textVideo.ReplaceWithNumber(false, _videoToWatch);
                    if (_videoToWatch > 0)
                        _button.interactable = true;
                    else
                    {
                        // StartCountDown does nothing while a cooldown is already running, so
                        // repeated refreshes at zero have no further effect.
                        StartCountDown();
                    }
                }
                else if (isStart == true)
                {
                    // Locks the button before starting the cooldown. StartCountDown unlocks it
                    // again through StopCountDown if the stored start has already run out.
                    _button.interactable = false;
                    StartCountDown();
                }
                if (onRefresh != null)
                {
                    onRefresh();
                }
            }
        }

        /// <summary>
        /// Empty in this class; a derived class can override it.
        /// </summary>
        public virtual void UpdateGameOfferButton()
        {
           
        }
              
        /// <summary>
        /// Copies an offer's type, name, icon, texts, reward labels, store IDs and cooldown length
        /// onto this button. It then looks up the type-specific info label again, because
        /// ButtonType may have changed since Awake.
        /// </summary>
        public virtual void InitializeFrom(FreeStuffOffer offerData)
        {
            ButtonType = offerData.Type;
            if(!string.IsNullOrEmpty(offerData.name))
            {
                gameObject.name = offerData.name;
            }
            if(IconBackground != null)
            {
                IconBackground.color = offerData.IconColour;
            }
            if(string.IsNullOrEmpty(offerData.iconImage))
            {
                // No icon given: use the built-in ticket sprite at a fixed size, with a fixed
                // background colour.
                IconImage.sprite = Resources.Load<Sprite>("TALNETRO/FreeStuffIcons/Ticket_Icon");
                IconImage.GetComponent<RectTransform>().sizeDelta = new Vector2(156.25f, 142.5f);
                if (IconBackground != null) { IconBackground.color = new Color(0, 154f / 255, 120f / 255, 1); }
            } else if(IconImage != null && !string.IsNullOrEmpty(offerData.iconImage))
            {
                // A "//" marks the icon as a URL. The ticket fallback is shown now, and the
                // coroutine replaces it if the image loads.
                if (offerData.iconImage.Contains("//"))
                {
                    IconImage.sprite = Resources.Load<Sprite>("TALNETRO/FreeStuffIcons/Ticket_Icon");
                    IconImage.GetComponent<RectTransform>().sizeDelta = new Vector2(156.25f, 142.5f);
                    if (IconBackground != null) { IconBackground.color = new Color(0,154f/255,120f/255,1); }

                    // Example: for ".../icons/star.png", the last segment "star.png" becomes the
                    // cache file name. If the last segment has no ".png", no download is started
                    // and the fallback stays.
                    string[] splitUrl = offerData.iconImage.Split('/');
                    if(splitUrl.Length>0)
                    {
                        string filename = splitUrl[splitUrl.Length - 1];
                        if(filename.Contains(".png"))
                        StartCoroutine(WaitForImageLoading(offerData.iconImage, filename, offerData.IconColour));
                    }                    

                } else
                {
                    // Without "//", iconImage is treated as a Resources path.
                    IconImage.sprite = Resources.Load<Sprite>(offerData.iconImage);
                }
            }
            updateEveryHours = offerData.updateEveryHours;
            // Keeps the cooldown length in step with the offer's hours; Awake's value came from
            // the serialized field.
            _waitSeconds = updateEveryHours * 3600;
            if (AdText != null) { AdText.gameObject.SetActive(false);}
            // A localization key takes precedence. Otherwise the localizer component is disabled
            // and the literal title is written.
            if(!string.IsNullOrEmpty(offerData.buttonTitleKey) && ButtonTitleLocalized!=null)
            {
                ButtonTitleLocalized.UpdateKey(offerData.buttonTitleKey);
            } else
            {
                if(ButtonTitleLocalized != null) { ButtonTitleLocalized.enabled = false; }
                string title = offerData.buttonTitle;
                // Example: "Watch*AD" gives the title "Watch" and shows "AD" in AdText. "*AD" has
                // an empty first part, so the title stays "*AD" while AdText still shows "AD".
                if (!string.IsNullOrEmpty(title) && title.Contains("*"))
                {
                    string[] splits = title.Split('*');
                    if (!string.IsNullOrEmpty(splits[0])) { title = splits[0];  }
                    if( splits.Length>1 && !string.IsNullOrEmpty(splits[1]) && AdText != null)
                    {
                        AdText.gameObject.SetActive(true);
                        AdText.text = splits[1];
                    }
                }
                ButtonTitle.text = title;
            }
            if (!string.IsNullOrEmpty(offerData.buttonInfoKey) && ButtonDescriptionLocalized != null)
            {
                ButtonDescriptionLocalized.UpdateKey(offerData.buttonInfoKey);
            }else
            {
                if (ButtonDescriptionLocalized != null) { ButtonDescriptionLocalized.enabled = false; }
                ButtonDescription.text = offerData.buttonInfo;
            }
            RewardText.text = offerData.rewardText1;
            // An empty or "0" first reward hides both reward bars; any other value shows them.
            if (string.IsNullOrEmpty(offerData.rewardText1) || offerData.rewardText1 == "0")
            {
                if (this.gameObject.transform.Find("Bar") != null) { this.gameObject.transform.Find("Bar").gameObject.SetActive(false); }
                if (this.gameObject.transform.Find("Bar2") != null) { this.gameObject.transform.Find("Bar2").gameObject.SetActive(false); }
            } else
            {
                if (this.gameObject.transform.Find("Bar") != null) { this.gameObject.transform.Find("Bar").gameObject.SetActive(true); }
                if (this.gameObject.transform.Find("Bar2") != null) { this.gameObject.transform.Find("Bar2").gameObject.SetActive(true); }
            }
            // Same rule for the second reward: a key wins, re-enabling the localizer. Otherwise
            // the localizer is disabled and literal text is used.
            if (!string.IsNullOrEmpty(offerData.rewardText2Key) && RewardText2Localized!=null)
            {
                RewardText2Localized.enabled = true;
                RewardText2Localized.UpdateKey(offerData.rewardText2Key);
            } else
            {
                if (RewardText2Localized != null) { RewardText2Localized.enabled = false; }
                if (!string.IsNullOrEmpty(offerData.rewardText2))
                {
                    RewardText2.text = offerData.rewardText2;
                }
                else
                {
                    // With neither a key nor literal text for the second reward, Bar2 is hidden.
                    Transform bar2 = this.transform.Find("Bar2");
                    bar2.gameObject.SetActive(false);
                }
            }
            if (!string.IsNullOrEmpty(offerData.androidID)) { this._androidID = offerData.androidID; }
            if (!string.IsNullOrEmpty(offerData.appleID)) { this._appleID = offerData.appleID; }
            if (!string.IsNullOrEmpty(offerData.gameRewardType)) { this._gameRewardType = offerData.gameRewardType; }
            // Redoes Awake's child lookup for the possibly new type: video buttons bind _textVideo
            // and invite buttons bind _textCashInfo.
            if (ButtonType == OFFER_TYPE.VIDEO)
            {
                Transform textInfoTransform = this.transform.Find("Bar2/TextInfo");
               
                if (textInfoTransform != null) { this._textVideo = textInfoTransform.GetComponent<LocalizedTextUI>();  }                
            } else if(ButtonType == OFFER_TYPE.INVITE || ButtonType == OFFER_TYPE.INVITE_50)
            {
                Transform textInfoTransform = this.transform.Find("Bar2/TextInfo");
                if (textInfoTransform != null) { this._textCashInfo = textInfoTransform.GetComponent<Text>() ; }
            }        
        }
        /// <summary>
        /// Caches the Button and the child labels found by fixed hierarchy paths. This runs with
        /// the serialized ButtonType, so InitializeFrom repeats the type-specific lookup.
        /// </summary>
        private void Awake()
        {

            _button = GetComponent<Button>();
            if (ButtonType == OFFER_TYPE.VIDEO)
            {
                Transform textInfoTransform = this.transform.Find("Bar2/TextInfo");
                if (textInfoTransform != null) { this._textVideo = textInfoTransform.GetComponent<LocalizedTextUI>(); }
            }
            else if (ButtonType == OFFER_TYPE.INVITE || ButtonType == OFFER_TYPE.INVITE_50)
            {
                Transform textInfoTransform = this.transform.Find("Bar2/TextInfo");
                if (textInfoTransform != null) { this._textCashInfo = textInfoTransform.GetComponent<Text>(); }
            }
            // _textInfo is the ticket-amount label. Start fills it, and the countdown overwrites
            // it with the remaining time.
            Transform ticketInfoTransform = this.transform.Find("Bar/BackgroundTickets/TextInfo");
            if (ticketInfoTransform != null) { this._textInfo = ticketInfoTransform.GetComponent<Text>(); }

            _ticketImage = this.transform.Find("Bar/BackgroundTickets/TKImage");

            // Example: the default 4 hours gives 14400 seconds.
            _waitSeconds = updateEveryHours * 3600;
        }

        // Use this for initialization
        void Start()
        {
            // Fills the invite labels and records the ticket text for later restoring. It then
            // restores any stored cooldown and finally attaches ClickFreeButton to the button.
            if (_textInfo != null)
            {
                if(ButtonType == OFFER_TYPE.INVITE)
                {
                    _textInfo.text = Conversion.AddCommas( Constants.INVITE_TICKET_AMOUNT);
                } else if(ButtonType == OFFER_TYPE.INVITE_50)
                {
                    // INVITE_50 shows fifty times the single invite amount, formatted with commas
                    // by Conversion.AddCommas.
                    _textInfo.text = Conversion.AddCommas(Constants.INVITE_TICKET_AMOUNT * 50);
                }
                _ticketAmount = _textInfo.text;

            }
            if(_textCashInfo != null)
            {
                if (ButtonType == OFFER_TYPE.INVITE)
                {
                    // Two-decimal format: a constant of 1.5 shows "1.50", and the INVITE_50 label
                    // shows "75.00".
                    _textCashInfo.text = string.Format("{0:0.00}", Constants.CASH_DATA.CashConstantAmount);
                }
                else if (ButtonType == OFFER_TYPE.INVITE_50)
                {
                    _textCashInfo.text = string.Format("{0:0.00}", Constants.CASH_DATA.CashConstantAmount * 50);
                }
            }

           
            // The same merge as UpdateTime: the later of the PlayerPrefs and encrypted start ticks
            // is used.
            string rawcountdown = PlayerPrefs.GetString("BigTimeOfferCountdown" + ButtonType.ToString(), "0");
            string encrytedKey = CheatCatchManager.Instance.GetSavedCountdownEncrytedKey(ButtonType);
            if ((rawcountdown != string.Empty) || (encrytedKey != string.Empty))
            {
                if (rawcountdown == string.Empty)
                {
                    rawcountdown = encrytedKey;
                }
                else if ((rawcountdown != string.Empty) && (encrytedKey != string.Empty) && (encrytedKey != string.Empty))
                {
                    if (((rawcountdown != string.Empty)&&(long.Parse(rawcountdown) < long.Parse(encrytedKey))) || (rawcountdown == string.Empty))
                    {
                        rawcountdown = encrytedKey;
                    }
                }
                _countdown = new DateTime(Convert.ToInt64(rawcountdown));
                // If expired, StopCountDown clears both stores and unlocks the button. If still
                // running, Refresh(true) resumes the cooldown for non-video buttons, while a video
                // button resumes it only once its allowance is used up.
                double timer = UpdateTime();
                if (timer <= 0)
                {
                    StopCountDown();
                }
                else
                {
                    Refresh(true);
                }
            }
            else
            {
                // Both stores hold empty strings, so there is no cooldown to restore.
                Refresh(false);
            }
            // The click listener is added here, after the cooldown state has been restored.
            _button.onClick.AddListener(ClickFreeButton);
        }

        /// <summary>
        /// Loads a remote icon and, if that works, replaces the fallback sprite. With storage
        /// permission it reuses or fills a file cache; without it, it downloads into memory only.
        /// </summary>
        IEnumerator WaitForImageLoading(string url, string filename, Color backgroundColour)
        {
            Sprite rewardSprite = null;
            

            if(!PermissionsManager.Instance.HasReadAndWritePermissions())
            {
                WWW www = new WWW(url);
                yield return www;

                Texture2D texture;

                // On error rewardSprite stays null, so the fallback icon set by InitializeFrom
                // remains.
                if (!string.IsNullOrEmpty(www.error))
                {
                    yield return null;
                }
                else if((texture = www.texture) != null)
                {
                    rewardSprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100.0f);
                }

                www.Dispose();
            } else
            {
                // The persistent-data copy under the URL's file name is the first cache location
                // checked.
                string imgFile = Application.persistentDataPath + "/" + filename;
                PlatformDebugConsole.Print(" ###### imgFile " + imgFile);

                string imgStorageFilePath = imgFile;
                string cachePath = Application.temporaryCachePath;
                PlatformDebugConsole.Print(" ###### cachePath " + cachePath);

                // The second cache directory comes from temporaryCachePath with one package
                // segment replaced. It is created if it doesn't exist.
                string finalCachePath = cachePath.Replace("com.dranevels.daringdescent", "com.dranevels.shared");
                string imgCacheFilePath = finalCachePath + "/" + filename;

                {
                    if (!Directory.Exists(finalCachePath)) { Directory.CreateDirectory(finalCachePath); }
                    bool fileExist = false;

                    string imgFilePath = string.Empty;
                    if (File.Exists(imgStorageFilePath))
                    {
                        fileExist = true;
                        imgFilePath = imgStorageFilePath;
                    }
                    // If both copies exist, the temporary-cache copy wins because it is checked
                    // second.
                    if ((imgCacheFilePath != string.Empty) && (File.Exists(imgCacheFilePath)))
                    {
                        fileExist = true;
                        imgFilePath = imgCacheFilePath;
                    }
                    // When neither copy exists, downloads are written to the temporary-cache path.
                    if (!fileExist)
                    {
                        imgFilePath = imgCacheFilePath;
                    }

                    if (!File.Exists(imgFilePath))
                    {
                        PlatformDebugConsole.Print(" ###### imgFilePath " + imgFilePath + " does not exist");
                        WWW www = new WWW(url);
                        yield return www;
                        // Only a finished, error-free download is written to disk. The finally
                        // block closes the FileStream even if the write throws.
                        if ((www != null) && (www.isDone) && (www.error == null))
                        {
                            FileStream fs = new FileStream(imgFilePath, FileMode.Create);
                            try
                            {
                                fs.Write(www.bytes, 0, www.bytes.Length);
                            }
                            finally
                            {
                                fs.Close();
                            }
                        }
                        www.Dispose();
                    }



                    if (!string.IsNullOrEmpty(imgFilePath) && File.Exists(imgFilePath))
                    {
                        byte[] bytes = File.ReadAllBytes(imgFilePath);

                        // The texture starts at 8x8. A sprite is built only when both its width
                        // and height differ from 8 after LoadImage.
                        Texture2D tex2d = new Texture2D(8, 8);
                        if (tex2d != null)
                        {
                            tex2d.LoadImage(bytes);

                            if ((tex2d.width != 8) && (tex2d.height != 8))
                            {
                                rewardSprite = Sprite.Create(tex2d, new Rect(0, 0, tex2d.width, tex2d.height), new Vector2(0.5f, 0.5f), 100.0f);
                            }
                        }
                    }
                }
            }

            

            // A loaded image replaces the fallback at 230x230, and the background keeps the
            // offer's colour but with alpha 0, so it is fully transparent.
            if(rewardSprite != null)
            {
                IconImage.sprite = rewardSprite;
                IconImage.GetComponent<RectTransform>().sizeDelta = new Vector2(230, 230);
                if (IconBackground != null)
                {
                    backgroundColour.a = 0;
                    IconBackground.color = backgroundColour;
                }
            }

        }
        void AddListners()
        {
            if (_button == null)
            {
                _button = GetComponent<Button>();
            }

            switch (ButtonType)
            {
                case OFFER_TYPE.VIDEO:
                    _button.onClick.AddListener(ShowPopup);
                    break;
                case OFFER_TYPE.INVITE:
                    {
                        if(ExclusiveConstants.SINGLE_GAME_PLATFORM && PlatformPanelManager.Instance.currentScene == SCENE.MAIN)
                        {
                            _button.onClick.AddListener(InviteChangePanel);
                        } else if(!ExclusiveConstants.SINGLE_GAME_PLATFORM && SceneManager.Instance.currentScene == SCENE.MAIN)
                        {
                            _button.onClick.AddListener(InviteChangePanel);
                        } else
                        {
                            _button.onClick.AddListener(InviteChangeScene);
                        }
                    }
                    break;
                case OFFER_TYPE.INVITE_50:
                    break;
                case OFFER_TYPE.FOLLOW_TWEET:
                    _button.onClick.AddListener(ShowPopup);
                    break;
                case OFFER_TYPE.TWEET:
                    _button.onClick.AddListener(ShowPopup);
                    break;
                case OFFER_TYPE.LIKE_FB:
                    _button.onClick.AddListener(CallbackFbLike);
                    break;
                case OFFER_TYPE.CONNECT_FB:
                    _button.onClick.AddListener(CallbackFbConnect);
                    break;
                case OFFER_TYPE.SHARE_FB:
                    _button.onClick.AddListener(CallbackFbShare);
                    break;
                case OFFER_TYPE.NATIVE_X:
                    _button.onClick.AddListener(ShowPopup);
                    break;
                case OFFER_TYPE.SUPERSONIC_OFFERS:
                    _button.onClick.AddListener(ShowPopup);
                    break;

                case OFFER_TYPE.GAME_REWARD:
                    _button.onClick.AddListener(ShowPopup);
                    break;

                case OFFER_TYPE.TAPRESEARCH_SURVEY:
                    _button.onClick.AddListener(ShowPopup);
                    break;

                case OFFER_TYPE.TAPJOY:
                    _button.onClick.AddListener(ShowPopup);
                    break;


            }
        }

        void ShowPopup()
        {
            ForegroundManager.Instance.OpenPopup2Btn(POPUP.SIMPLE_DIALOG, "This feature is only available on mobile. Click \"Download\" to download it now!", "Not Available", "Download", "Cancel", (x) => { Application.OpenURL("https://www.studio.example/wgw/rO");  }, null, TextAnchor.UpperCenter);
            
        }

        void InviteChangePanel()
        {
            PanelManager.Instance.OpenPanel(PANEL.INVITE_FRIENDS);
        }

        void InviteChangeScene()
        {
            if(ExclusiveConstants.SINGLE_GAME_PLATFORM)
            {
                PlatformPanelManager.Instance.SwitchScene(SCENE.MAIN, PANEL.INVITE_FRIENDS);
            } else
            {
                SceneManager.Instance.SwitchScene(SCENE.MAIN, PANEL.INVITE_FRIENDS);
            }            
        }

        /// <summary>
        /// Ticks the running cooldown each frame and ends it once no time remains.
        /// </summary>
        void Update()
        {
            // While CheatCatchManager sets IgnoreFreeStuffPanel, the timer neither updates its
            // text nor expires.
            if (CheatCatchManager.Instance.IgnoreFreeStuffPanel)
            {
                return;
            }
            if (_startCountdown)
            {
                // Remaining time is recomputed from the stored start on every frame, so it follows
                // the wall clock rather than adding up frame times.
                double timer = UpdateTime();
                if (timer <= 0)
                {
                    if (_textInfo != null) { _textInfo.text = "00:00:00"; }
                    StopCountDown();
                }
                else if (_textInfo != null)
                {
                    _textInfo.text = Conversion.TimeSecToHoursNoMilisec(timer);
                }
            }
        }

        /// <summary>
        /// Starts a cooldown unless one is already running. It reuses a stored start if one exists,
        /// so re-entering doesn't extend a cooldown already in progress.
        /// </summary>
        void StartCountDown()
        {
            if (!_startCountdown)
            {
                if (_ticketImage == null)
                {
                    _ticketImage = this.transform.Find("Bar/BackgroundTickets/TKImage");
                }
                // The default here is empty, unlike Start and UpdateTime, so a never-saved key
                // counts as absent and a fresh start is recorded.
                string rawcountdown = PlayerPrefs.GetString("BigTimeOfferCountdown" + ButtonType.ToString(), string.Empty);
                string encrytedKey = CheatCatchManager.Instance.GetSavedCountdownEncrytedKey(ButtonType);
                if (rawcountdown == string.Empty && encrytedKey == string.Empty)
                {
                    // The current UTC time becomes the start and is written to both stores
                    // together, keeping them in agreement.
                    _countdown = DateTime.UtcNow;
                    PlayerPrefs.SetString("BigTimeOfferCountdown" + ButtonType.ToString(), _countdown.Ticks.ToString());

                    CheatCatchManager.Instance.SaveCountdownEncryptedKey(ButtonType, _countdown.Ticks.ToString());
                }

                double timer = UpdateTime();
                if (timer > 0)
                {
                    _ticketImage.gameObject.SetActive(false);
                    if (_textInfo != null)
                    {
                        _textInfo.text = Conversion.TimeSecToHoursNoMilisec(timer);
                    }
                    // Video buttons stay clickable during the cooldown; all other types are
                    // locked.
                    if (ButtonType != OFFER_TYPE.VIDEO)
                    {
                        _button.interactable = false;
                    }

                    _startCountdown = true;
                }
                else
                {
                    // A stored start that has already run out ends the cooldown immediately
                    // instead of starting it.
                    StopCountDown();
                }
            }
        }

        /// <summary>
        /// Ends the cooldown. It clears the flag and both stores, unlocks the button, shows the
        /// ticket icon and restores the reward text, then refreshes.
        /// </summary>
        void StopCountDown()
        {
            _startCountdown = false;
            _button.interactable = true;
            PlayerPrefs.SetString("BigTimeOfferCountdown" + ButtonType.ToString(), string.Empty);
            CheatCatchManager.Instance.SaveCountdownEncryptedKey(ButtonType, string.Empty);

            _ticketImage.gameObject.SetActive(true);
            if (ButtonType == OFFER_TYPE.VIDEO)
            {
                // Resets the watched count, so the following Refresh gives back the full
                // allowance.
                PlayerPrefs.SetInt("BigTimeVideosWatchedToday", 0);
            }
            if (_textInfo != null)
            {
                _textInfo.text = _ticketAmount;
            }
            // With the video count reset, Refresh sees the full allowance and leaves the video
            // button clickable.
            Refresh(false);
        }

        /// <summary>
        /// Checks the network again, because this may run later as a deferred connection callback.
        /// Online, it logs the event and requests a video; offline, it shows the no-internet popup.
        /// </summary>
        void CallbackVideo()
        {
            if (NetworkListener.Instance.AbleToConnectWithNetwork(false))
            {
                Analytics.CustomEvent("Free Stuff", new Dictionary<string, object>
                {
                    { "Type", "Offer" },
                    { "Action", "Watch Video" }
                });

                int videoWatched = PlayerPrefs.GetInt("BigTimeVideosWatchedToday", 0);
                ShowVideo(videoWatched);
            } else
            {
                ForegroundManager.Instance.OpenPopupSpecial(POPUP.NO_INTERNET, Constants.GetSpecialInfo("no_internet"), null, null, null, null, TextAnchor.UpperCenter, BUTTON_NUM.NONE);
            }
        }

        /// <summary>
        /// Logs the follow attempt and, if online, asks TwitterManager to follow, with
        /// FollowTweetCallback handling the once-only reward.
        /// </summary>
        void CallbackFollowTwitter()
        {
            Analytics.CustomEvent("Free Stuff", new Dictionary<string, object>
            {
                { "Type", "Social" },
                { "Action", "FollowTwitter" },
            });
            if (NetworkListener.Instance.AbleToConnectWithNetwork(false))
            {
                TwitterManager.Instance.FollowUs(FollowTweetCallback);
            }
            else {
                ForegroundManager.Instance.OpenPopupSpecial(POPUP.NO_INTERNET, Constants.GetSpecialInfo("no_internet"), null, null, null, null, TextAnchor.UpperCenter, BUTTON_NUM.NONE);
            }
        }

        /// <summary>
        /// Composes a tweet if online. A configured TWITTER_TEXT wins; otherwise a default text
        /// with the current pot's EndSize, formatted with commas, is used. TweetUSCallback credits
        /// and starts the cooldown.
        /// </summary>
        void CallbackTwitter()
        {
            Analytics.CustomEvent("Free Stuff", new Dictionary<string, object>
            {
                { "Type", "Social" },
                { "Action", "Tweet" },
            });
            if (NetworkListener.Instance.AbleToConnectWithNetwork(false))
            {
                // Sets CheatCatchManager's ClosePanelOnPause before handing off to the tweet
                // composer.
                CheatCatchManager.Instance.ClosePanelOnPause = true;
                if (Constants.TWITTER_TEXT != string.Empty)
                {
                    TwitterManager.Instance.ComposeTweet(Constants.TWITTER_TEXT, string.Empty, TweetUSCallback);
                } else
                {
                    TwitterManager.Instance.ComposeTweet("@BigTimeApp Pick my ticket for the $" + Conversion.AddCommas(Pots.Instance.CurrentPot.EndSize) + " prize!", string.Empty, TweetUSCallback);
                }
            }
            else {
                ForegroundManager.Instance.OpenPopupSpecial(POPUP.NO_INTERNET, Constants.GetSpecialInfo("no_internet"), null, null, null, null, TextAnchor.UpperCenter, BUTTON_NUM.NONE);
            }
        }

        /// <summary>
        /// Opens the like action and marks the like in PlayerPrefs. It refreshes without a cooldown
        /// and adds no credit here.
        /// </summary>
        void CallbackFbLike()
        {
            Analytics.CustomEvent("Free Stuff", new Dictionary<string, object>
            {
                { "Type", "Social" },
                { "Action", "LikeFacebook" },
            });
            if (NetworkListener.Instance.AbleToConnectWithNetwork(false))
            {
                FacebookManager.Instance.LikeUsOnFacebook();
                PlayerPrefs.SetInt("BigTimePlayerLikedUsOnFacebook", 1);
                Refresh(false);
            }
            else {
                ForegroundManager.Instance.OpenPopupSpecial(POPUP.NO_INTERNET, Constants.GetSpecialInfo("no_internet"), null, null, null, null, TextAnchor.UpperCenter, BUTTON_NUM.NONE);
            }
        }

        /// <summary>
        /// Starts the Facebook account switch if online; OnFbSwitch, subscribed in OnEnable,
        /// handles the switch event.
        /// </summary>
        void CallbackFbConnect()
        {
            Analytics.CustomEvent("Free Stuff", new Dictionary<string, object>
            {
                { "Type", "Social" },
                { "Action", "ConnectFacebook" },
            });
            if (NetworkListener.Instance.AbleToConnectWithNetwork(false))
            {
                FacebookManager.Instance.CallFBSwitch();
            }
            else {
                ForegroundManager.Instance.OpenPopupSpecial(POPUP.NO_INTERNET, Constants.GetSpecialInfo("no_internet"), null, null, null, null, TextAnchor.UpperCenter, BUTTON_NUM.NONE);
            }
        }

        /// <summary>
        /// Shares with FbShareCallback if online. A configured FACEBOOK_TEXT wins over the default
        /// message; a successful share starts the cooldown.
        /// </summary>
        void CallbackFbShare()
        {
            Analytics.CustomEvent("Free Stuff", new Dictionary<string, object>
            {
                { "Type", "Social" },
                { "Action", "ShareFacebook" },
            });
            if (NetworkListener.Instance.AbleToConnectWithNetwork(false))
            {
                // Sets the same pause flag as the tweet path, before the share dialog opens.
                CheatCatchManager.Instance.ClosePanelOnPause = true;
                if (Constants.FACEBOOK_TEXT != string.Empty)
                {
                    FacebookManager.Instance.ShareUsOnFBWithCallBack("https://www.studio.example/s/img/game_BT.jpg", FbShareCallback, Constants.FACEBOOK_TEXT, "Big Time - Play. Earn. Win!", "https://www.studio.example/wgw/rO");
                }
                else
                {
                    FacebookManager.Instance.ShareUsOnFBWithCallBack("https://www.studio.example/s/img/game_BT.jpg", FbShareCallback, "Play FREE GAMES for a chance to WIN WEEKLY CASH!", "Big Time - Play. Earn. Win!", "https://www.studio.example/wgw/rO");
                }                
            }
            else {
                ForegroundManager.Instance.OpenPopupSpecial(POPUP.NO_INTERNET, Constants.GetSpecialInfo("no_internet"), null, null, null, null, TextAnchor.UpperCenter, BUTTON_NUM.NONE);
            }
        }

        /// <summary>
        /// Logs the offer-wall visit and, if online, opens the NativeX wall through the retrying
        /// WaitForOfferWall coroutine.
        /// </summary>
        void CallbackNativeX()
        {
            Analytics.CustomEvent("Free Stuff", new Dictionary<string, object>
            {
                { "Type", "Offer" },
                { "Action", "Offer Wall" },
            });
            if (NetworkListener.Instance.AbleToConnectWithNetwork(false))
            {
                StartCoroutine(WaitForOfferWall(AdProviders.NativeX));
            }
            else {
                ForegroundManager.Instance.OpenPopupSpecial(POPUP.NO_INTERNET, Constants.GetSpecialInfo("no_internet"), null, null, null, null, TextAnchor.UpperCenter, BUTTON_NUM.NONE);
            }
        }

        /// <summary>
        /// The visited flag is set before the network check, so it is recorded even when offline.
        /// </summary>
        void CallbackSuperSonicOffers()
        {
            Analytics.CustomEvent("Free Stuff", new Dictionary<string, object>
            {
                { "Type", "Offer" },
                { "Action", "Offer Wall" },
            });

            PlayerPrefs.SetInt("BigTimeVisitedSupersonicOffers", 1);
            if (NetworkListener.Instance.AbleToConnectWithNetwork(false))
            {
                StartCoroutine(WaitForOfferWall(AdProviders.SuperSonicAds));
            }
            else
            {
                ForegroundManager.Instance.OpenPopupSpecial(POPUP.NO_INTERNET, Constants.GetSpecialInfo("no_internet"), null, null, null, null, TextAnchor.UpperCenter, BUTTON_NUM.NONE);
            }
        }

        /// <summary>
        /// Unlike the offer-wall handlers, the survey flag is set only when online, just before the
        /// survey opens.
        /// </summary>
        void CallbackTapResearchSurveys()
        {
            Analytics.CustomEvent("Free Stuff", new Dictionary<string, object>
            {
                { "Type", "Offer" },
                { "Action", "Tap Research" },
            });
            if (NetworkListener.Instance.AbleToConnectWithNetwork(false))
            {
                PlayerPrefs.SetInt("uvtr", 1);
                TapResearchManager.Instance.ShowSurvey();
            }
            else
            {
                ForegroundManager.Instance.OpenPopupSpecial(POPUP.NO_INTERNET, Constants.GetSpecialInfo("no_internet"), null, null, null, null, TextAnchor.UpperCenter, BUTTON_NUM.NONE);
            }
        }

        /// <summary>
        /// Same offer-wall flow as the other providers, using the TapJoy provider.
        /// </summary>
        void CallbackTapJoy()
        {
            Analytics.CustomEvent("Free Stuff", new Dictionary<string, object>
            {
                { "Type", "Offer" },
                { "Action", "Offer Wall" },
            });
            if (NetworkListener.Instance.AbleToConnectWithNetwork(false))
            {
                StartCoroutine(WaitForOfferWall(AdProviders.TapJoy));
            }
            else
            {
                ForegroundManager.Instance.OpenPopupSpecial(POPUP.NO_INTERNET, Constants.GetSpecialInfo("no_internet"), null, null, null, null, TextAnchor.UpperCenter, BUTTON_NUM.NONE);
            }
        }

        /// <summary>
        /// Tries to open the provider's offer wall, retrying a few times. If no attempt succeeds,
        /// it shows a localized no-offers message.
        /// </summary>
        IEnumerator WaitForOfferWall(AdProviders provider)
        {
            int count = 0;

            bool offersShown = AdMediator.Instance.ShowOffers(provider);

            // One immediate try plus up to three retries one second apart: at most four ShowOffers
            // calls over about three seconds.
            while (!offersShown && count < 3)
            {
                yield return new WaitForSeconds(1f);
                offersShown = AdMediator.Instance.ShowOffers(provider);
                count++;
            }

            if (!offersShown)
            {
                string message = LanguageManager.Instance.GetTextValue("TALNETRO.Text.NoOffers");
                ForegroundManager.Instance.OpenPopup1Btn(POPUP.SIMPLE_DIALOG, message, "Info", "Ok", null, TextAnchor.UpperCenter);
            }
        }

        /// <summary>
        /// Plays the touch sound and dispatches on ButtonType. When the network check fails, the
        /// matching handler is passed to CheckConnectionWithCallback instead of being called
        /// directly.
        /// </summary>
        void ClickFreeButton()
        {
            ForegroundManager.Instance.PlayTouchEffectForwardSound();
            switch (ButtonType)
            {
                case OFFER_TYPE.VIDEO:
                    {
                        if (NetworkListener.Instance.AbleToConnectWithNetwork(false))
                        {
                            CallbackVideo();
                        }
                        else
                        {
                            // Each handler repeats the network check itself, so a deferred call
                            // that is still offline shows the no-internet popup.
                            NetworkCommunication.Instance.CheckConnectionWithCallback(CallbackVideo);
                        }
                    }
                    break;
                case OFFER_TYPE.INVITE:
                    // Either way the invite panel opens: directly when the main scene is current,
                    // or by switching to the main scene with that panel as its target.
                    if (ExclusiveConstants.SINGLE_GAME_PLATFORM)
                    {
                        if (PlatformPanelManager.Instance.currentScene == SCENE.MAIN)
                        {
                            PanelManager.Instance.OpenPanel(PANEL.INVITE_FRIENDS);
                        }
                        else
                        {
                            PlatformPanelManager.Instance.SwitchScene(SCENE.MAIN, PANEL.INVITE_FRIENDS);
                        }
                    }
                    else
                    {
                        if (SceneManager.Instance.currentScene == SCENE.MAIN)
                        {
                            PanelManager.Instance.OpenPanel(PANEL.INVITE_FRIENDS);
                        }
                        else
                        {
                            SceneManager.Instance.SwitchScene(SCENE.MAIN, PANEL.INVITE_FRIENDS);
                        }
                    }
                    break;
                // INVITE_50 has no click action.
                case OFFER_TYPE.INVITE_50:
                    break;
                case OFFER_TYPE.FOLLOW_TWEET:
                    {
                        if (NetworkListener.Instance.AbleToConnectWithNetwork(false))
                        {
                            CallbackFollowTwitter();
                        }
                        else
                        {
                            NetworkCommunication.Instance.CheckConnectionWithCallback(CallbackFollowTwitter);
                        }
                    }
                    break;
                case OFFER_TYPE.TWEET:
                    {
                        if (NetworkListener.Instance.AbleToConnectWithNetwork(false))
                        {
                            CallbackTwitter();
                        }
                        else
                        {
                            NetworkCommunication.Instance.CheckConnectionWithCallback(CallbackTwitter);
                        }
                    }
                    break;
                case OFFER_TYPE.LIKE_FB:
                    {
                        if (NetworkListener.Instance.AbleToConnectWithNetwork(false))
                        {
                            CallbackFbLike();
                        }
                        else
                        {
                            NetworkCommunication.Instance.CheckConnectionWithCallback(CallbackFbLike);
                        }
                    }
                    break;
                case OFFER_TYPE.CONNECT_FB:
                    {
                        if (NetworkListener.Instance.AbleToConnectWithNetwork(false))
                        {
                            CallbackFbConnect();
                        }
                        else
                        {
                            NetworkCommunication.Instance.CheckConnectionWithCallback(CallbackFbConnect);
                        }
                    }
                    break;
                case OFFER_TYPE.SHARE_FB:
                    {
                        if (NetworkListener.Instance.AbleToConnectWithNetwork(false))
                        {
                            CallbackFbShare();
                        }
                        else
                        {
                            NetworkCommunication.Instance.CheckConnectionWithCallback(CallbackFbShare);
                        }
                    }
                    break;
                case OFFER_TYPE.NATIVE_X:
                    {
                        if (NetworkListener.Instance.AbleToConnectWithNetwork(false))
                        {
                            CallbackNativeX();
                        }
                        else
                        {
                            NetworkCommunication.Instance.CheckConnectionWithCallback(CallbackNativeX);
                        }
                    }
                    break;

                case OFFER_TYPE.SUPERSONIC_OFFERS:
                    {
                        if (NetworkListener.Instance.AbleToConnectWithNetwork(false))
                        {
                            CallbackSuperSonicOffers();
                        }
                        else
                        {
                            NetworkCommunication.Instance.CheckConnectionWithCallback(CallbackSuperSonicOffers);
                        }
                    }
                    break;
                case OFFER_TYPE.GAME_REWARD:
                    // The game-reward action lives on a sibling NewGameRewardButton component;
                    // without one, the click does nothing.
                    if(GetComponent<NewGameRewardButton>()!=null)
                    {
                        if (NetworkListener.Instance.AbleToConnectWithNetwork(false))
                        {
                            GetComponent<NewGameRewardButton>().CallbackDraneVelsOffers();
                        }
                        else
                        {
                            NetworkCommunication.Instance.CheckConnectionWithCallback(GetComponent<NewGameRewardButton>().CallbackDraneVelsOffers);
                        }
                    }                                       
                    break;

                case OFFER_TYPE.TAPRESEARCH_SURVEY:
                    {
                        if (NetworkListener.Instance.AbleToConnectWithNetwork(false))
                        {
                            CallbackTapResearchSurveys();
                        }
                        else
                        {
                            NetworkCommunication.Instance.CheckConnectionWithCallback(CallbackTapResearchSurveys);
                        }
                    }
                    break;

                case OFFER_TYPE.TAPJOY:
                    {
                        if (NetworkListener.Instance.AbleToConnectWithNetwork(false))
                        {
                            CallbackTapJoy();
                        }
                        else
                        {
                            NetworkCommunication.Instance.CheckConnectionWithCallback(CallbackTapJoy);
                        }
                    }
                    break;
                
            }
        }
              
    }
}
