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
		private int _uLV;
		private float _tScore;
		private float _tInGame;
		public int GetUnLockLV
		{
			get{
				if (_uLV > 0) {
					return _uLV;
				}
				if (unlockedLV != null) {
					_uLV = Encryption.DecryptInt ("CHARACTER_SALT_PLACEHOLDER", "SECRET_KEY_PLACEHOLDER", unlockedLV);
					return _uLV;
				}
				return 0;
			}
		}

		public float GetTicketScore
		{
			get{
				if (_tScore > 0) {
					return _tScore;
				}
				if (ticketsScore != null) {
					_tScore = Encryption.DecryptFloat ("CHARACTER_SALT_PLACEHOLDER", "SECRET_KEY_PLACEHOLDER", ticketsScore);
					return _tScore;
				}
				return 1;
			}
		}

		public float GetTicketInGame
		{
			get{
				if (_tInGame > 0) {
					return _tInGame;
				}
				if (ticketsIngame != null) {
					_tInGame = Encryption.DecryptFloat ("CHARACTER_SALT_PLACEHOLDER", "SECRET_KEY_PLACEHOLDER", ticketsIngame);
					return _tInGame;
				}
				return 1;
			}
		}

	}
}
