/*
 * Shows or hides each configured offer button according to values saved in PlayerPrefs, then
 * resizes its own RectTransform so the vertical layout fits exactly the buttons left active.
 * RefreshLayout runs in Start, again on every later re-enable, and whenever the static
 * FreeButton.onRefresh event fires while this panel is enabled, so any button can make the whole
 * panel recount. The follow-offer branch can also move an older plain flag into two encrypted
 * PlayerPrefs entries before it decides visibility.
 */
using UnityEngine;
using LanlaTix;
using UnityEngine.UI;

namespace TALNETRO
{
    [RequireComponent(typeof(VerticalLayoutGroup))]
    public class FreePanelContent : MonoBehaviour
    {

        /// <summary>
        /// Buttons inspected on every refresh; each element is dereferenced without a null check,
        /// so every slot must be assigned.
        /// </summary>
        public FreeButton[] freeButtons;
        /// <summary>
        /// Height of one visible row; combined with the layout spacing to size the panel.
        /// </summary>
        public float itemHeight = 250;

       
        private RectTransform _rectTransform;
        private VerticalLayoutGroup _layout;
        /// <summary>
        /// Number of active buttons found by the last refresh; reset to zero at the start of each
        /// refresh.
        /// </summary>
        private int _children;
        /// <summary>
        /// Stays false until Start has run, so the first OnEnable, which Unity calls before Start,
        /// leaves the first refresh to Start.
        /// </summary>
        private bool _isInit;

        #region Unity
       

        private void OnEnable()
        {
            if (_isInit == true)
            {
                RefreshLayout();
            }
            // Subscribed on enable and removed on disable, so a disabled panel does not react to
            // onRefresh.
            FreeButton.onRefresh += this.RefreshLayout;
        }

        private void OnDisable()
        {
            FreeButton.onRefresh -= this.RefreshLayout;
        }

        private void Awake()
        {
            _layout = GetComponent<VerticalLayoutGroup>();
            _rectTransform = GetComponent<RectTransform>();
            _children = 0;
        }

        private void Start()
        {
            RefreshLayout();
            if (_isInit == false)
            {
                _isInit = true;
            }
        }
        #endregion

        /// <summary>
        /// Works in two passes: first each button's active state is set from its offer type, then
        /// the active buttons are counted and the height is derived from that count. TWEET and any
        /// type not listed in the switch keep whatever active state they already had.
        /// </summary>
        public void RefreshLayout()
        {
            _children = 0;
            for (int i = 0; i < freeButtons.Length; i++)
            {
              switch ( freeButtons[i].ButtonType)
	            {
                  case OFFER_TYPE.INVITE_50:
                        // The INVITE_50 offer is hidden on every refresh.
                        freeButtons[i].gameObject.SetActive(false);
                  break;
                  case OFFER_TYPE.FOLLOW_TWEET:
                  // Defaults for the three entries when they are absent; each is encrypted with
                  // the same label that its later DecryptInt call uses, with a value of 0.
                  string defaultFollowed = Encryption.Encrypt(Constants.MASTER_STRING_KEY, "follTwit", 0);
                  string hideTwitter = PlayerPrefs.GetString("BigTimePlayerFollowedUsOnTwitter", defaultFollowed);

                  string defaultFollowUs = Encryption.Encrypt(Constants.MASTER_STRING_KEY, "foll1Twit", 0);
                  string twit = PlayerPrefs.GetString("btfut", defaultFollowUs);


                  string defaultPermFollow = Encryption.Encrypt(Constants.MASTER_STRING_KEY, "foll2Twet", 0);
                  string follTwt = PlayerPrefs.GetString("pft", defaultPermFollow);

                    // The same key is also read as an int; a 1 here or a decrypted 1 from the
                    // string read counts as an earlier follow.
                    int hideTwit = PlayerPrefs.GetInt("BigTimePlayerFollowedUsOnTwitter", 0);
                  int followedCheck = Encryption.DecryptInt(Constants.MASTER_STRING_KEY, "follTwit", hideTwitter);


                    int twitCheck = Encryption.DecryptInt(Constants.MASTER_STRING_KEY, "foll1Twit", twit);
                    int follTwtCheck = Encryption.DecryptInt(Constants.MASTER_STRING_KEY, "foll2Twet", follTwt);

                    // When neither encrypted flag is set, the older key is deleted and, if it
                    // recorded a follow, both encrypted flags are written as 1 and the local
                    // checks are set to 1, so the button hides in this same pass.
                    if (twitCheck == 0 && follTwtCheck == 0)
                    {
                        PlayerPrefs.DeleteKey("BigTimePlayerFollowedUsOnTwitter");

                        if (hideTwit == 1 || followedCheck == 1)
                        {
                            //follow us
                            string follUs = Encryption.Encrypt(Constants.MASTER_STRING_KEY, "foll1Twit", 1);
                            PlayerPrefs.SetString("btfut", follUs);

                            //perm follow us
                            string permFollow = Encryption.Encrypt(Constants.MASTER_STRING_KEY, "foll2Twet", 1);
                            PlayerPrefs.SetString("pft", permFollow);
                            twitCheck = follTwtCheck = 1;
                        }
                    }

                   // The follow button stays hidden once either encrypted flag is non-zero.
                   if (twitCheck != 0 ||  follTwtCheck != 0)
                   {
                       freeButtons[i].gameObject.SetActive(false);
                   }
					else
					{
						freeButtons[i].gameObject.SetActive(true);
					}
                    break;
                  case OFFER_TYPE.TWEET:
                  break;
                  case OFFER_TYPE.LIKE_FB:
				  // The like button shows until the liked flag becomes non-zero.
				  if (PlayerPrefs.GetInt("BigTimePlayerLikedUsOnFacebook", 0) != 0)
                  {
                      freeButtons[i].gameObject.SetActive(false);
                  }
					else
					{
						freeButtons[i].gameObject.SetActive(true);
					}
                  break;
                  case OFFER_TYPE.SHARE_FB:
                  // The share button shows only when the Facebook-user flag is exactly 1.
                  if (PlayerPrefs.GetInt("BigTimeFacebookUser", 0) != 1)
                  {
                      freeButtons[i].gameObject.SetActive(false);
                  }
					else
					{
						freeButtons[i].gameObject.SetActive(true);
					}
                  break;
                  case OFFER_TYPE.CONNECT_FB:
                      // The connect button hides for a Facebook user; otherwise it shows only when
                      // no guest ID is stored, and hides when one is.
                      if (PlayerPrefs.GetInt("BigTimeFacebookUser", 0) == 1)
                      {
                          freeButtons[i].gameObject.SetActive(false);
                      }
                      else if (PlayerPrefs.GetString("BigTimeGuestID", string.Empty) == string.Empty)
                      {
                          if (!freeButtons[i].gameObject.activeSelf)
                          {
                              freeButtons[i].gameObject.SetActive(true);
                          }
                      }
                      else
                      {
                          freeButtons[i].gameObject.SetActive(false);
                      }                   
                  break;
			    }

            }

            // Counts activeSelf, so a button counts even when one of its parents is inactive.
            for (int i = 0; i < freeButtons.Length; i++)
            {
                if (freeButtons[i].gameObject.activeSelf)
                    _children++;
            }

            // Rows plus the gaps between them: 3 active buttons at 250 with spacing 20 give 750 +
            // 40 = 790; Max keeps the height at 0, not -spacing, when no button is active.
            float height = itemHeight * _children + _layout.spacing * Mathf.Max(0, _children - 1);
            _rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
        }
      
        
    }
}
