namespace TALNETRO
{
    /// <summary>
    /// A game value held only in encrypted form, so a memory scanner does not find the plain number.
    /// EncryptedVariable takes the plain value as text; EncryptedString is the cipher text, which
    /// MiniGame.GameManager stores and decrypts with the same key pair. An unset value reads as 0.
    /// </summary>
    public class EncryptedGameVariable
    {
        private const string KEY = "ENCRYPTION_KEY_PLACEHOLDER";
        private const string SALT = "ENCRYPTION_SALT_PLACEHOLDER";

        private ENCRYPTTYPE _type;
        private string _value;

        public EncryptedGameVariable(ENCRYPTTYPE type)
        {
            _type = type;
        }

        public string EncryptedVariable
        {
            set { _value = _type == ENCRYPTTYPE.NONE ? value : Encryption.Encrypt(KEY, SALT, value); }
        }

        public string EncryptedString
        {
            get { return _value; }
        }

        public int GetDecryptedInt
        {
            get { return int.Parse(Plain); }
        }

        public long GetDecryptedLong
        {
            get { return long.Parse(Plain); }
        }

        public float GetDecryptedFloat
        {
            get { return float.Parse(Plain); }
        }

        private string Plain
        {
            get
            {
                if (_value == null)
                {
                    return "0";
                }
                return _type == ENCRYPTTYPE.NONE ? _value : Encryption.Decrypt(KEY, SALT, _value);
            }
        }
    }
}
