using UnityEngine;

namespace LanlaTix {
	/// <summary>
	/// Free stuff data.
	/// </summary>
	public struct FreeStuffData {
		public int id;
		public string offerType;
		public string gameRewardType;
		public string name;
		public string iconColour;
		public string icon;
		public int updateFrequency;
		public string title;
		public string titleKey;
		public string subtitle;
		public string subtitleKey;
		public string rewardText1;
		public string rewardText1Key;
		public string rewardText2;
		public string rewardText2Key;
		public string androidID;
		public string iOSID;

		/// <summary>
		/// Initializes a new instance of the <see cref="LanlaTix.FreeStuffData"/> struct.
		/// </summary>
		/// <param name="id">Identifier.</param>
		/// <param name="offerType">Offer type.</param>
		/// <param name="gameRewardType">Game reward type.</param>
		/// <param name="name">Name.</param>
		/// <param name="iconColour">Icon colour.</param>
		/// <param name="icon">Icon.</param>
		/// <param name="updateFrequency">Update frequency.</param>
		/// <param name="title">Title.</param>
		/// <param name="titleKey">Title key.</param>
		/// <param name="subtitle">Subtitle.</param>
		/// <param name="subtitleKey">Subtitle key.</param>
		/// <param name="rewardText1">Reward text1.</param>
		/// <param name="rewardText1Key">Reward text1 key.</param>
		/// <param name="rewardText2">Reward text2.</param>
		/// <param name="rewardText2Key">Reward text2 key.</param>
		/// <param name="androidID">Android ID.</param>
		/// <param name="iOSID">iOS ID.</param>
		public FreeStuffData( int id=-1, string offerType="", string gameRewardType="", string name="", string iconColour="", string icon="", int updateFrequency=1, string title="", string titleKey="", string subtitle="", string subtitleKey="", 
			string rewardText1="", string rewardText1Key="", string rewardText2="", string rewardText2Key="", string androidID="", string iOSID="" ) {
			this.id = id;
			this.offerType = offerType;
			this.gameRewardType = gameRewardType;
			this.name = name;
			this.iconColour = iconColour;
			this.icon = icon;
			this.updateFrequency = updateFrequency;
			this.title = title;
			this.titleKey = titleKey;
			this.subtitle = subtitle;
			this.subtitleKey = subtitleKey;
			this.rewardText1 = rewardText1;
			this.rewardText1Key = rewardText1Key;
			this.rewardText2 = rewardText2;
			this.rewardText2Key = rewardText2Key;
			this.androidID = androidID;
			this.iOSID = iOSID;
		}
	}
}
