using UnityEngine;

namespace LanlaTix {
	/// <summary>
	/// Leaderboard score that is used by leaderboard
	/// </summary>
	public struct LeaderboardScore {
		public string fbId; // fb id of user
		public string created; // created date of the score 
		public string userId; // user id that matches the score
		public long score; // the score
		public int rank; // rank of the user
		public string productName; // product name which the score have been collected
		public string gameName; // game name of product
		public string lastUpdated; // last date of updated score
		public string userScoreId; // uuid of user score
		public string name; // user name
		public string lastName; // user lastname
		public string profileImage; // profile image of user

		/// <summary>
		/// Gets the full name.
		/// </summary>
		/// <value>The full name.</value>
		public string fullName {
			get {
				return name + " " + lastName;
			}
		}
	}
}
