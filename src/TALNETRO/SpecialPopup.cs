/*
 * Shows an illustrated information popup. SetImage maps a POPUP value to an icon type and an image
 * path, then loads the sprite from Resources or, failing that, from the dialog asset bundle, and
 * runs the callback once the sprite is ready. SetInfo, which reads that sprite, sizes the image by
 * its aspect ratio, joins the body lines into the text and returns the popup height, turning on
 * scrolling once the content reaches the maximum. CleanupTexture releases the sprite, so SetImage
 * must run again before the next image is shown.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace TALNETRO
{
	// Special popup dialogue
	public class SpecialPopup : BasePopup
	{
		#region Data
		//----------------------------------------------------------------------
		private const float		kTextPreferHeight		= 286f;
		private const float		kHeight					= 1430f;

		/// <summary>
		/// Display widths: the small one for game unlock icons, the large one for images wider than
		/// tall, the middle one for the rest.
		/// </summary>
		private const float		kImageSizeSm			= 500f;
		private const float		kImageSize				= 700f;
		private const float		kImageSizeLg			= 800f;

		private const String	kSessionExpireImagePath	= "TALNETRO/DialogImage/multiple_device_conflict";
		private const String	kExtraTicketImagePath	= "TALNETRO/DialogImage/extra_tickets_dialog";
		private const String	kNoInternetImagePath	= "TALNETRO/DialogImage/no_internet_connection";
		private const String	kVersionAvailableImagePath	= "TALNETRO/DialogImage/new_version_available";
		private const String	kVersionNeedImagePath	= "TALNETRO/DialogImage/new_version_needed";
		private const String	kBoosterEpicImagePath	= "TALNETRO/DialogImage/boosters_earned_epic";
		private const String	kBoosterMegaImagePath	= "TALNETRO/DialogImage/boosters_earned_mega";
		private const String	kBoosterSuperImagePath	= "TALNETRO/DialogImage/boosters_earned_super";

		private const String	kGotFrendalImagePath	= "TALNETRO/DialogImage/frendal_illustration";
		private const String	kGotFloraImagePath		= "TALNETRO/DialogImage/flora_illustration";
		private const String	kGotBoadyImagePath		= "TALNETRO/DialogImage/boady_illustration";
		private const String	kGotGeorgeImagePath		= "TALNETRO/DialogImage/george_illustration";
		private const String	kGotAyceImagePath		= "TALNETRO/DialogImage/ayce_illustration";
		private const String	kGotLunaImagePath		= "TALNETRO/DialogImage/luna_illustration";
		private const String	kGotPopsImagePath		= "TALNETRO/DialogImage/pops_illustration";
		private const String	kGotCelesteImagePath	= "TALNETRO/DialogImage/celeste_illustration";
		private const String	kGotPhilImagePath		= "TALNETRO/DialogImage/phil_illustration";
		private const String	kGotNolycImagePath		= "TALNETRO/DialogImage/nolyc_illustration";
		private const String	kGotDogeImagePath		= "TALNETRO/DialogImage/doge_illustration";

		private const String	kCharityImagePath		= "TALNETRO/DialogImage/charity_support";

		private const String	kCCImagePath			= "TALNETRO/GameIcons/Chrono_Combine_Icon";
		private const String	kOOImagePath			= "TALNETRO/GameIcons/Outer_Orbit_Icon";
		private const String	kDDImagePath			= "TALNETRO/GameIcons/RalteVel_Icon";
		private const String	kSSImagePath			= "TALNETRO/GameIcons/Simple_Strider_Icon";
		private const String	kTVImagePath			= "TALNETRO/GameIcons/Thrust_Vector_Icon";
		private const String	kTORImagePath			= "TALNETRO/GameIcons/Total_Recall_Icon";
		private const String	kTRImagePath			= "TALNETRO/GameIcons/Terra_Rova_Icon";
		private const String	kDEDImagePath			= "TALNETRO/GameIcons/Depth_Dodge_Icon";
		private const String	kBAImagePath			= "TALNETRO/GameIcons/Bubbling_Abyss_Icon";
		private const String	kCSImagePath			= "TALNETRO/GameIcons/Creation_Station_Icon";
		//----------------------------------------------------------------------
		#endregion

		#region Component
		//----------------------------------------------------------------------
		public	RectTransform	textGroup;
		public	Image			imageSpecial;

		private	Scrollbar		_scrollbar;
		private	ScrollRect		_scrollRect;
		private	Text			_info;
		private	Sprite			_image;
		/// <summary>
		/// Run once the sprite is available, either at once or after the bundle load finishes.
		/// </summary>
		private Action			_callback;

		/// <summary>
		/// Set only by the UNLOCK_* cases so SetInfo uses the small width.
		/// </summary>
		private Boolean			_isGameUnlock;
		//----------------------------------------------------------------------
		#endregion

		#region Unity Function
		//----------------------------------------------------------------------
		void Awake()
		{
			_scrollbar = GetComponentInChildren<Scrollbar>();
			_scrollRect = GetComponentInChildren<ScrollRect>();
			_info = GetComponentInChildren<Text>();
			_image = null;

			_iconType = POPUP_ICON.INFO;

			// The image stays hidden until SetInfo has sized it.
			imageSpecial.gameObject.SetActive(false);
		}

		void OnEnable()
		{
			imageSpecial.gameObject.SetActive(false);
		}
		//----------------------------------------------------------------------
		#endregion

		#region Function
		//----------------------------------------------------------------------
		public void SetImage(POPUP popup, Action callback = null)
		{
			// Cleared on each call so an earlier unlock popup does not change the next one's size.
			_isGameUnlock = false;

			_callback = callback;

			String newImagePath = String.Empty;

			switch(popup)
			{
				// EMAIL_FAIL shares the session expired image; a popup with no case keeps the
				// previous _iconType.
				case POPUP.EMAIL_FAIL:
					_iconType = POPUP_ICON.INFO;
					newImagePath = kSessionExpireImagePath;
					break;
				case POPUP.FB_FAILED:
					_iconType = POPUP_ICON.NO_INTERNET;
					newImagePath = kNoInternetImagePath;
					break;
				case POPUP.BOOSTER_EPIC:
					_iconType = POPUP_ICON.STAR;
					newImagePath = kBoosterEpicImagePath;
					break;
				case POPUP.BOOSTER_MEGA:
					_iconType = POPUP_ICON.STAR;
					newImagePath = kBoosterMegaImagePath;
					break;
				case POPUP.BOOSTER_SUPER:
					_iconType = POPUP_ICON.STAR;
					newImagePath = kBoosterSuperImagePath;
					break;
				case POPUP.SESSION_EXPIRED:
					_iconType = POPUP_ICON.STAR;
					newImagePath = kSessionExpireImagePath;
					break;
				case POPUP.VERSION_NEED:
					_iconType = POPUP_ICON.GEAR;
					newImagePath = kVersionNeedImagePath;
					break;
				case POPUP.VERSION_AVAILABLE:
					_iconType = POPUP_ICON.GEAR;
					newImagePath = kVersionAvailableImagePath;
					break;
				case POPUP.NO_INTERNET:
					_iconType = POPUP_ICON.NO_INTERNET;
					newImagePath = kNoInternetImagePath;
					break;
				case POPUP.SLOTS_NO_CONNECTION:
					_iconType = POPUP_ICON.NO_INTERNET;
					newImagePath = kNoInternetImagePath;
					break;
				case POPUP.TICKET_EARNED:
					_iconType = POPUP_ICON.TICKET;
					newImagePath = kExtraTicketImagePath;
					break;
				case POPUP.GOT_FRENDAL:
					_iconType = POPUP_ICON.STAR;
					newImagePath = kGotFrendalImagePath;
					break;
				case POPUP.GOT_FLORA:
					_iconType = POPUP_ICON.STAR;
					newImagePath = kGotFloraImagePath;
					break;
				case POPUP.GOT_BOADY:
					_iconType = POPUP_ICON.STAR;
					newImagePath = kGotBoadyImagePath;
					break;
				case POPUP.GOT_GEORGE:
					_iconType = POPUP_ICON.STAR;
					newImagePath = kGotGeorgeImagePath;
					break;
				case POPUP.GOT_AYCE:
					_iconType = POPUP_ICON.STAR;
					newImagePath = kGotAyceImagePath;
					break;
				case POPUP.GOT_LUNA:
					_iconType = POPUP_ICON.STAR;
					newImagePath = kGotLunaImagePath;
					break;
				case POPUP.GOT_POPS:
					_iconType = POPUP_ICON.STAR;
					newImagePath = kGotPopsImagePath;
					break;
				case POPUP.GOT_CELESTE:
					_iconType = POPUP_ICON.STAR;
					newImagePath = kGotCelesteImagePath;
					break;
				case POPUP.GOT_PHIL:
					_iconType = POPUP_ICON.STAR;
					newImagePath = kGotPhilImagePath;
					break;
				case POPUP.GOT_NOLYC:
					_iconType = POPUP_ICON.STAR;
					newImagePath = kGotNolycImagePath;
					break;
				case POPUP.GOT_DOGE:
					_iconType = POPUP_ICON.STAR;
					newImagePath = kGotDogeImagePath;
					break;
				case POPUP.REF_BONUS:
					_iconType = POPUP_ICON.TICKET;
					newImagePath = kExtraTicketImagePath;
					break;
				case POPUP.CHARITY:
					_iconType = POPUP_ICON.CHARITY;
					newImagePath = kCharityImagePath;
					break;

				case POPUP.UNLOCK_CC:
					_iconType = POPUP_ICON.STAR;
					newImagePath = kCCImagePath;
					_isGameUnlock = true;
					break;
				case POPUP.UNLOCK_OO:
					_iconType = POPUP_ICON.STAR;
					newImagePath = kOOImagePath;
					_isGameUnlock = true;
					break;
				case POPUP.UNLOCK_DD:
					_iconType = POPUP_ICON.STAR;
					newImagePath = kDDImagePath;
					_isGameUnlock = true;
					break;
				case POPUP.UNLOCK_SS:
					_iconType = POPUP_ICON.STAR;
					newImagePath = kSSImagePath;
					_isGameUnlock = true;
					break;
				case POPUP.UNLOCK_TV:
					_iconType = POPUP_ICON.STAR;
					newImagePath = kTVImagePath;
					_isGameUnlock = true;
					break;
				case POPUP.UNLOCK_TOR:
					_iconType = POPUP_ICON.STAR;
					newImagePath = kTORImagePath;
					_isGameUnlock = true;
					break;
				case POPUP.UNLOCK_TR:
					_iconType = POPUP_ICON.STAR;
					newImagePath = kTRImagePath;
					_isGameUnlock = true;
					break;
				case POPUP.UNLOCK_DED:
					_iconType = POPUP_ICON.STAR;
					newImagePath = kDEDImagePath;
					_isGameUnlock = true;
					break;
				case POPUP.UNLOCK_BA:
					_iconType = POPUP_ICON.STAR;
					newImagePath = kBAImagePath;
					_isGameUnlock = true;
					break;
				case POPUP.UNLOCK_CS:
					_iconType = POPUP_ICON.STAR;
					newImagePath = kCSImagePath;
					_isGameUnlock = true;
					break;
			}

			// Resources is tried first; the bundle is used only when this returns null.
			_image = Resources.Load<Sprite>(newImagePath);

			if (_image == null)
			{
				// The callback then runs from the coroutine after loading, not here.
				StartCoroutine(WaitForImageLoading(newImagePath));
			}
			else if (_callback != null)
			{
				_callback();
			}
		}

		private IEnumerator WaitForImageLoading(String imagePath)
		{
			var splitPath = imagePath.Split('/');
			// The bundle asset is named by the last path segment, e.g.
			// "TALNETRO/DialogImage/charity_support" gives "charity_support".
			var newName = splitPath[splitPath.Length - 1];

			if (ExclusiveConstants.SINGLE_GAME_PLATFORM)
			{
				yield return StartCoroutine(PlatformPanelManager.Instance.LoadDialogBundleWithCache<Sprite>(newName));
			}
			else
			{
				yield return StartCoroutine(SceneManager.Instance.LoadDialogBundleWithCache<Sprite>(newName));	
			}

			// Repeats the load, on the same manager as the first attempt, until the shared
			// LoadedObject is non-null.
			while (AssetBundleManager.LoadedObject == null)
			{
				if (ExclusiveConstants.SINGLE_GAME_PLATFORM)
				{
					yield return StartCoroutine(PlatformPanelManager.Instance.LoadDialogBundleWithCache<Sprite>(newName));
				}
				else
				{
					yield return StartCoroutine(SceneManager.Instance.LoadDialogBundleWithCache<Sprite>(newName));
				}
			}

			// The as cast leaves _image null if the loaded object is not a Sprite.
			_image = AssetBundleManager.LoadedObject as Sprite;

			if (_callback != null)
			{
				_callback();
			}
		}

		public override void SetTextAlignment(TextAnchor anchor)
		{
			_info.alignment = anchor;
		}

		public override float SetInfo(String[] body, POPUP popup)
		{
			_scrollbar.gameObject.SetActive(false);
			_scrollRect.vertical = false;

			if (_image != null)
			{
				// Height keeps the texture's aspect ratio; every branch below recomputes it with
				// its own width.
				Single imageHeight = kImageSize / _image.texture.width * _image.texture.height;

				if (_isGameUnlock)
				{
					imageHeight = kImageSizeSm / _image.texture.width * _image.texture.height;
					imageSpecial.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, kImageSizeSm);
				}
				else
				{
					// E.g. a 1400x700 texture is wider than tall, so it gets width 800 and height
					// 800/1400*700 = 400; an unlock icon of 1000x1000 gets 500x500.
					if (_image.texture.width > _image.texture.height)
					{
						imageHeight = kImageSizeLg / _image.texture.width * _image.texture.height;
						imageSpecial.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, kImageSizeLg);
					}
					else
					{
						imageHeight = kImageSize / _image.texture.width * _image.texture.height;
						imageSpecial.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, kImageSize);
					}
				}

				imageSpecial.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, imageHeight);
				imageSpecial.sprite = _image;
			}

			// Body lines are joined with newlines, so {"A","B"} becomes "A\nB"; when the first
			// entry is empty the previous text stays.
			if (body != null && body.Length >= 1 && body[0] != String.Empty)
			{
				String start = body[0];

				for (Int32 count = 1; count < body.Length; count++)
				{
					start = start + "\n" + body[count];
				}

				_info.text = start;
			}

			imageSpecial.gameObject.SetActive(true);

			// With preferred height 200 this is 1430-286+200 = 1344, below kHeight, so no
			// scrolling; any preferred height of 286 or more reaches 1430 and scrolls.
			Single textHeight = kHeight - kTextPreferHeight + _info.preferredHeight;

			// The text rect matches its preferred height so the scroll view covers all of it.
			_info.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, _info.preferredHeight);

			if (textHeight >= kHeight)
			{
				_scrollRect.vertical = true;
				_scrollbar.gameObject.SetActive(true);
				// The scrollbar value is reset to 1 in both branches.
				_scrollbar.value = 1f;

				return kHeight;
			}
			else
			{
				_scrollRect.vertical = false;
				_scrollbar.gameObject.SetActive(false);
				_scrollbar.value = 1f;

				return textHeight;
			}
		}

		/// <summary>
		/// Destroys the sprite, unloads unused assets and clears _image, so SetInfo skips image
		/// sizing until SetImage loads a new one.
		/// </summary>
		public void CleanupTexture()
		{
			if (_image != null)
			{
				Destroy(_image);

				Resources.UnloadUnusedAssets();

				_image = null;
			}
		}
		//----------------------------------------------------------------------
		#endregion
	}
}
