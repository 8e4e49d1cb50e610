using UnityEngine;

namespace LanlaTix {
	/// <summary>
	/// Ad data.
	/// </summary>
	public struct TalnetroAdData {
		public int adId;
		public float priority;
		public string iOSID;
		public string androidID;
		public string adLink;
		public string name;

		/// <summary>
		/// Initializes a new instance of the <see cref="LanlaTix.TalnetroAdData"/> struct.
		/// </summary>
		/// <param name="adId">Ad identifier.</param>
		/// <param name="adLink">Ad link.</param>
		/// <param name="iOSID">iOS app ID.</param>
		/// <param name="androidID">Android ID.</param>
		/// <param name="priority">Priority.</param>
		/// <param name="name">Name.</param>
		public TalnetroAdData( int adId=-1, string adLink="", string iOSID="YOUR_IOS_APP_ID", 
			string androidID = "com.example.app", float priority=-1f, string name = "DefaultAd" ) {
			this.adId = adId;
			this.adLink = adLink;
			this.iOSID = iOSID;
			this.androidID = androidID;
			this.priority = priority;
			this.name = name;
		}
	}
}
