using UnityEngine;

namespace LanlaTix {
	/// <summary>
	/// Challenge Data used to determine the current challenge that the users is on
	/// </summary>
	public struct ChallengeDetails {
		public long credit; // credit total
		public string userId; // user id
		public string specialEventId; // special event id
		public string created;// created of challenge
		public string lastUpdate; // last update
		public string eventName; // name of the event
		public int times; // amount of times to complete this event
		public int type; // type of game event

		/// <summary>
		/// Challenge Details Structure Constructor
		/// </summary>
		/// <param name="credit">Credit.</param>
		/// <param name="userId">User identifier.</param>
		/// <param name="specialEventId">Special event identifier.</param>
		/// <param name="created">Created.</param>
		/// <param name="lastUpdate">Last update.</param>
		/// <param name="eventName">Event name.</param>
		/// <param name="times">Times.</param>
		/// <param name="type">Type.</param>
		public ChallengeDetails( long credit=0, string userId="", string specialEventId="", string created="", string lastUpdate="", string eventName="", int times=0, int type=-1) {
			this.credit = credit;  
			this.userId = userId;  
			this.specialEventId = specialEventId;  
			this.created = created;  
			this.lastUpdate = lastUpdate;  
			this.eventName = eventName;  
			this.times = times;
			this.type = type;
		}
	}
}
