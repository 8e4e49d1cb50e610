using UnityEngine;

namespace LanlaTix {
	/// <summary>
	/// Time to draw data structure.
	/// </summary>
	public struct TimeToDraw {
		public string potName; // Name of the pot
		public string finishedPotName; // name of last pot
		public long timeLeftInSeconds; // time lefts in seconds.
		public long timeLeftInSecondsToAnnouncement; // time left in seconds to annoucement

		/// <summary>
		/// Initializes a new instance of the <see cref="LanlaTix.TimeToDraw"/> struct.
		/// </summary>
		/// <param name="potName">Pot name.</param>
		/// <param name="finishedPotName">Finished pot name.</param>
		/// <param name="timeLeftInSeconds">Time left in seconds.</param>
		/// <param name="timeLeftInSecondsToAnnouncement">Time left in seconds to announcement.</param>
		public TimeToDraw( string potName = "", string finishedPotName = "", long timeLeftInSeconds = -1, long timeLeftInSecondsToAnnouncement = -1 ) {
			this.potName = potName;
			this.finishedPotName = finishedPotName;
			this.timeLeftInSeconds = timeLeftInSeconds;
			this.timeLeftInSecondsToAnnouncement = timeLeftInSecondsToAnnouncement;
		}
	}


}
