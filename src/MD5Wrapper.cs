/*
 * Hashes a string's UTF-8 bytes with MD5 and returns the 16-byte digest as 32 lowercase
 * hexadecimal characters. A null input makes GetBytes throw.
 */
using UnityEngine;
using System.Security.Cryptography;
using System.Text;


public static class MD5Wrapper
{
	public static string Md5Sum(string input)
	{
        System.Text.UTF8Encoding utf8 = new System.Text.UTF8Encoding();
        byte[] bytes = utf8.GetBytes(input);

        // hash bytes
        byte[] hashBytes;
        using (System.Security.Cryptography.MD5CryptoServiceProvider md5 = new System.Security.Cryptography.MD5CryptoServiceProvider())
        {
            hashBytes = md5.ComputeHash(bytes);
        }

        // Convert the hash bytes to a string (base 16)
        string hashString = "";

        for (int i = 0; i < hashBytes.Length; i++)
        {
            // The padding keeps each byte at two digits, so 0x0A becomes "0a", not "a".
            hashString += System.Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
        }

        return hashString.PadLeft(32, '0');
    }
}
