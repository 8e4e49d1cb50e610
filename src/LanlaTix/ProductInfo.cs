using UnityEngine;

namespace LanlaTix {
	/// <summary>
	/// Product info.
	/// </summary>
	public struct ProductInfo {
		public float scoreEventFactor;
		public string version;
		public string time;
		public string talnetroAdIdData;
		public string talnetroAdFreeStuff;

		/// <summary>
		/// Initializes a new instance of the <see cref="LanlaTix.ProductInfo"/> struct.
		/// </summary>
		/// <param name="scoreEventFactor">Score event factor.</param>
		/// <param name="version">Version.</param>
		/// <param name="time">Time.</param>
		public ProductInfo( float scoreEventFactor = 1.0f, string version = "", string time = "", string talnetroAdIdData="", string talnetroAdFreeStuff="" ) {
			this.scoreEventFactor = scoreEventFactor;
			this.version = version;
			this.time = time;
			this.talnetroAdIdData = talnetroAdIdData;
			this.talnetroAdFreeStuff = talnetroAdFreeStuff;
		}
	}
}
