/*
 * One character's configuration entry, filled from JSON, whose unlock level and ticket values
 * arrive as encrypted strings; each getter decrypts its string on first read and caches the number
 * in a private field.
 */
namespace TALNETRO
{
	public struct CharacterData 
	{
		public string name;
		public string icon;
		public string unlockIcon;
		public string info;
		public string ticketsScore;
		public string ticketsIngame;
		public string unlockedLV;
		private int _unlockLevel;
		private float _ticketScore;
		private float _ticketInGame;
		public int GetUnLockLV
		{
			get{
				// A cached value of 0 or below counts as not yet decoded, so a value that decrypts
				// to 0 is decrypted again on every read.
				if (_unlockLevel > 0) {
					return _unlockLevel;
				}
				if (unlockedLV != null) {
					_unlockLevel = Encryption.DecryptInt ("CHARACTER_SALT_PLACEHOLDER", "SECRET_KEY_PLACEHOLDER", unlockedLV);
					return _unlockLevel;
				}
				return 0;
			}
		}

		public float GetTicketScore
		{
			get{
				if (_ticketScore > 0) {
					return _ticketScore;
				}
				if (ticketsScore != null) {
					_ticketScore = Encryption.DecryptFloat ("CHARACTER_SALT_PLACEHOLDER", "SECRET_KEY_PLACEHOLDER", ticketsScore);
					return _ticketScore;
				}
				return 1;
			}
		}

		public float GetTicketInGame
		{
			get{
				if (_ticketInGame > 0) {
					return _ticketInGame;
				}
				if (ticketsIngame != null) {
					_ticketInGame = Encryption.DecryptFloat ("CHARACTER_SALT_PLACEHOLDER", "SECRET_KEY_PLACEHOLDER", ticketsIngame);
					return _ticketInGame;
				}
				return 1;
			}
		}

	}
}
