using UnityEngine;
using TALNETRO;

namespace LanlaTix {
	/// <summary>
	/// This is to save incoming invite data when checking for it.
	/// </summary>
	public struct InviteData {
		public string name; // name of this user
		public string lastName; // lastname of this person
		public string profileImage; // Profile image of this user
		public long amount; // Amount of ticket that you have gotten
		public string fbId; // Facebook ID of user
		public string created; // created invite
		public string lastUpdate; // last update of invite
		public string refCode; // Referral code given
		public long totalDrawAmount;

		/// <summary>
		/// Invite Data Structure Constructor
		/// </summary>
		/// <param name="name">Name.</param>
		/// <param name="lastName">Last name.</param>
		/// <param name="profileImage">Profile image.</param>
		/// <param name="amount">Amount.</param>
		/// <param name="fbId">Fb identifier.</param>
		/// <param name="created">Created.</param>
		/// <param name="lastUpdate">Last update.</param>
		public InviteData(string name=" ", string lastName=" ", string profileImage="", long amount=0, string fbId="", string created="", string lastUpdate="", string refCode="", long totalDrawAmount=0) {
			this.name = name;  
			this.lastName = lastName;  
			this.profileImage = profileImage;  
			this.amount = amount;  
			this.fbId = fbId;  
			this.created = created;  
			this.lastUpdate = lastUpdate;  
			this.refCode = refCode;
			this.totalDrawAmount = totalDrawAmount;
		}


		/// <summary>
		/// Gets the full name and lastname.
		/// </summary>
		/// <value>The full name.</value>
		public string fullName {
			get {
				string fullName = Conversion.FirstCapLetter(name) + " " + Conversion.FirstCapLetter(lastName);
				if ( name == " " ) {
					fullName = Conversion.FirstCapLetter(lastName);
				} else if ( lastName == " " ) {
					fullName = Conversion.FirstCapLetter(name);
				}
				return fullName;
			}
		}
	}
}
