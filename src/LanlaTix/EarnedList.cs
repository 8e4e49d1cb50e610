using UnityEngine;
using TALNETRO;

namespace LanlaTix {
	/// <summary>
	/// Earned list.
	/// </summary>
	public struct EarnedList {
		public string userId;
		public int type;
		public double amount;
		public string baseLastname;
		public string baseName;
		public string baseFbId;

		/// <summary>
		/// Gets the full name.
		/// </summary>
		/// <value>The full name of the invitee.</value>
		public string fullName {
			get {
				string fullName = Conversion.FirstCapLetter(baseName) + " " + Conversion.FirstCapLetter(baseLastname);
				if ( baseName == " " ) {
					fullName = Conversion.FirstCapLetter(baseLastname);
				} else if ( baseLastname == " " ) {
					fullName = Conversion.FirstCapLetter(baseName);
				}
				return fullName;
			}
		}
	}
}
