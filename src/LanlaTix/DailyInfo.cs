/*
 * Holds one daily reward: an amount, a multiplier, and whether it grants tickets or a booster.
 */
using UnityEngine;

namespace LanlaTix {
	/// <summary>
	/// Daily info struct.
	/// </summary>
	public struct DailyInfo {
		
		public enum TYPE {
			TICKET,
			BOOSTER
		}

		public long amount;
		public int multiplier;
		public TYPE type;

		/// <summary>
		/// Omitted arguments give -1 and TICKET, but new DailyInfo() with no arguments skips this
		/// constructor and yields zeros.
		/// </summary>
		public DailyInfo( long amount = -1, int multiplier = -1, TYPE type = TYPE.TICKET ) {
			this.amount = amount;
			this.multiplier = multiplier;
			this.type = type;
		}
	}
}
