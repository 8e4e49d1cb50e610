/*
 * Offer record read from data. Type parses offerType into OFFER_TYPE case-insensitively.
 * IconColour turns a four-entry RGBA array on a 0–255 scale into a Unity Color.
 */
using UnityEngine;

namespace TALNETRO
{
	public struct FreeStuffOffer
	{
		public string offerType;
		public string gameRewardType;
		public string name;
		public int[] iconColour;
		public string iconImage;
		public int updateEveryHours;
		
		public string buttonTitle;
		public string buttonTitleKey;
		public string buttonInfo;
		public string buttonInfoKey;
		
		public string rewardText1;
		public string rewardText2;
		public string rewardText2Key;
		
		public string androidID;
		public string appleID;
		
		public bool hideiOS;
		public bool hideAndroid;
		
		private OFFER_TYPE _type;
		public OFFER_TYPE Type
		{
			get{
				if(offerType != null) _type = (OFFER_TYPE)System.Enum.Parse(typeof(OFFER_TYPE), offerType, true);
				return _type;
			}
		}
		
		private Color _iconColour;
		public Color IconColour
		{
			get{
				// Example: [255, 128, 0, 255] gives (1, about 0.502, 0, 1). A value set through
				// the setter only survives when the array does not have four entries.
				if(iconColour.Length == 4) _iconColour = new Color(iconColour[0]/255f, iconColour[1]/255f, iconColour[2]/255f, iconColour[3]/255f);
				return _iconColour;
			}
			set
			{
				_iconColour = value;
			}
		}

	}
}
