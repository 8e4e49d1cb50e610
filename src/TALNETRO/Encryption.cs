/*
 * Turns strings and numbers into Base64 Rijndael ciphertext and back, and keeps serialized objects
 * in PlayerPrefs. Each number overload formats the value as text and calls the string Encrypt;
 * each Decrypt* method runs the string Decrypt and parses the text, so a value must be read back
 * with the same two keys. Both keys pass through ConvertTo128BitsString, which fixes key and IV at
 * 16 bytes. The save and load pair works apart from the cipher, storing BinaryFormatter output as
 * Base64 behind a key prefix.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using UnityEngine;

namespace TALNETRO
{
    public static class Encryption
    {
        #region Int32

        public static string Encrypt(string key1, string key2, int number)
        {
            string stringValue = number.ToString();
            return Encrypt(key1, key2, stringValue);
        }

        public static int DecryptInt(string key1, string key2, char[] base64Input)
        {
            // Convert.ToInt32 throws FormatException when the decrypted text isn't an integer and
            // OverflowException outside the Int32 range.
            int intVal = Convert.ToInt32(Decrypt(key1, key2, base64Input));
            return intVal;
        }

        public static int DecryptInt(string key1, string key2, string base64Input)
        {
            int intVal = Convert.ToInt32(Decrypt(key1, key2, base64Input));
            return intVal;
        }

        #endregion

        #region Long

        public static string Encrypt(string key1, string key2, long number)
        {
            string stringValue = number.ToString();
            return Encrypt(key1, key2, stringValue);
        }

        public static long DecryptLong(string key1, string key2, char[] base64Input)
        {
            long longVal = Convert.ToInt64(Decrypt(key1, key2, base64Input));
            return longVal;
        }

        public static long DecryptLong(string key1, string key2, string base64Input)
        {
            long longVal = Convert.ToInt64(Decrypt(key1, key2, base64Input));
            return longVal;
        }

        #endregion

        #region Float

        /// <summary>
        /// ToString uses the current culture, so 1.5 may become "1,5"; DecryptFloat parses with the
        /// current culture too, so both sides must run under the same one.
        /// </summary>
        public static string Encrypt(string key1, string key2, float number)
        {
            string stringValue = number.ToString();
            return Encrypt(key1, key2, stringValue);
        }

        public static float DecryptFloat(string key1, string key2, char[] base64Input)
        {
            float longVal = float.Parse(Decrypt(key1, key2, base64Input));
            return longVal;
        }

        public static float DecryptFloat(string key1, string key2, string base64Input)
        {
            float longVal = float.Parse(Decrypt(key1, key2, base64Input));
            return longVal;
        }

        #endregion

        #region Double

        public static string Encrypt(string key1, string key2, double number)
        {
            string stringValue = number.ToString();
            return Encrypt(key1, key2, stringValue);
        }

        public static double DecryptDouble(string key1, string key2, char[] base64Input)
        {
            double longVal = Convert.ToDouble(Decrypt(key1, key2, base64Input));
            return longVal;
        }

        public static double DecryptDouble(string key1, string key2, string base64Input)
        {
            double longVal = Convert.ToDouble(Decrypt(key1, key2, base64Input));
            return longVal;
        }

        #endregion

        public static string Encrypt(string key1, string key2, string input)
        {
            byte[] result;
            // The Mode and Padding set here equal Rijndael's defaults, which Decrypt relies on
            // because it leaves them unset; changing either here alone breaks decryption.
            using (SymmetricAlgorithm algorithm = Rijndael.Create())
            {
                algorithm.Mode = CipherMode.CBC;
                // Key and IV are 16 bytes each, giving a 128-bit key and an IV that matches the
                // 128-bit block size.
                algorithm.Key = ConvertTo128BitsString(key1);
                algorithm.IV = ConvertTo128BitsString(key2);
                algorithm.Padding = PaddingMode.PKCS7;
                ICryptoTransform encryptor = algorithm.CreateEncryptor();
                using (MemoryStream Memory = new MemoryStream())
                {
                    using (CryptoStream Encryptor = new CryptoStream(Memory, encryptor, CryptoStreamMode.Write))
                    {
                        byte[] bytes = Encoding.UTF8.GetBytes(input);
                        Encryptor.Write(bytes, 0, bytes.Length);
                        // Writes the final PKCS7-padded block, which would be missing from Memory
                        // without this call; 5 bytes of input give 16 bytes, or 24 Base64
                        // characters, and empty input still gives one block.
                        Encryptor.FlushFinalBlock();
                        result = Memory.ToArray();
                    }
                }
            }
            return Convert.ToBase64String(result);
        }

        public static string Decrypt(string key1, string key2, char[] base64Input)
        {
            return Decrypt(key1, key2, new string(base64Input));
        }

        public static string Decrypt(string key1, string key2, string base64Input)
        {
            string result;
            using (Rijndael RijndaelAlg = Rijndael.Create())
            {
                RijndaelAlg.Key = ConvertTo128BitsString(key1);
                RijndaelAlg.IV = ConvertTo128BitsString(key2);
                // A wrong key usually fails the padding check with a CryptographicException, while
                // a wrong IV alone garbles only the first 16 bytes.
                ICryptoTransform decryptor = RijndaelAlg.CreateDecryptor(RijndaelAlg.Key, RijndaelAlg.IV);
                // Throws FormatException on text that isn't valid Base64; StreamReader then
                // decodes as UTF-8, matching Encrypt.
                byte[] buffer = Convert.FromBase64String(base64Input);
                using (MemoryStream msDecrypt = new MemoryStream(buffer))
                {
                    using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                    {
                        using (StreamReader srDecrypt = new StreamReader(csDecrypt))
                        {
                            result = srDecrypt.ReadToEnd();
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Repeats or cuts input to exactly 8 chars, then encodes them as UTF-16 at 2 bytes each,
        /// giving 16 bytes: "abc" becomes "abcabcab", and keys that share their first 8 chars act
        /// as one key. An empty string makes i % 0 throw DivideByZeroException.
        /// </summary>
        static byte[] ConvertTo128BitsString(string input)
        {
            StringBuilder a = new StringBuilder();
            for (int i = 0; i < 8; i++)
            {
                a.Append(input[i % input.Length]);
            }
            input = a.ToString();

            byte[] outputBytes = Encoding.Unicode.GetBytes(input);

            return outputBytes;
        }

        /// <summary>
        /// The stored value is key + "_" + Base64 of the serialized bytes, kept under that same
        /// key; T must be marked Serializable or Serialize throws.
        /// </summary>
        public static void SaveSerializeObject<T>(T obj, string key)
        {
            MemoryStream stream;

            stream = new MemoryStream();
            BinaryFormatter bf = new BinaryFormatter();
            bf.Serialize(stream, obj);
            string toSave = key + "_" + Convert.ToBase64String(stream.GetBuffer());

            PlayerPrefs.SetString(key, toSave);
        }

        public static T LoadSerializeObject<T>(string key)
        {
            var loaded = PlayerPrefs.GetString(key, string.Empty);

            // An absent key comes back as the empty default, so missing data yields default(T),
            // which is null for reference types.
            if (loaded != string.Empty)
            {
                try
                {
                    // Base64 never contains '_', so every match of key + "_" ends inside the
                    // prefix, and Replace removes only that prefix.
                    string toOpen = loaded.Replace(key + "_", string.Empty);
                    MemoryStream stream = new MemoryStream(Convert.FromBase64String(toOpen));
                    BinaryFormatter bf = new BinaryFormatter();
                    stream.Seek(0, System.IO.SeekOrigin.Begin);
                    return (T)bf.Deserialize(stream);
                }
                catch (Exception)
                {
                    // Bad Base64, unreadable data or a cast to the wrong T all delete the entry,
                    // so later loads return default(T) at once.
                    PlayerPrefs.DeleteKey(key);
                    return default(T);
                }
            }
            else
            {
                return default(T);
            }
        }
    }
}
