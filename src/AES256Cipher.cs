/*
 * Encrypts and decrypts strings with AES in CBC mode and PKCS7 padding, turning UTF-8 text into
 * Base64 ciphertext and back. Both methods set up the cipher the same way, with the key string's
 * UTF-8 bytes as the key and a fresh 16-byte IV. A value from AES_encrypt therefore only
 * round-trips through AES_decrypt given the same key string.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;


class AES256Cipher
{
	public static string AES_encrypt(string Input, string key)
	{
		RijndaelManaged aes = new RijndaelManaged();
		aes.KeySize = 256;
		aes.BlockSize = 128;
		aes.Mode = CipherMode.CBC;
		aes.Padding = PaddingMode.PKCS7;
		// The key is the raw UTF-8 bytes of the string, so a 32-character ASCII key gives the
		// 256-bit key.
		aes.Key = System.Text.Encoding.UTF8.GetBytes(key);
		aes.IV = new byte[16];

		ICryptoTransform encrypt = aes.CreateEncryptor(aes.Key, aes.IV);

		byte[] encrypted = null;

		using (MemoryStream ms = new MemoryStream())
		{
			using (CryptoStream cs = new CryptoStream(ms, encrypt, CryptoStreamMode.Write))
			{
				byte[] inputBytes = Encoding.UTF8.GetBytes(Input);
				cs.Write(inputBytes, 0, inputBytes.Length);
			}
			// Read only after the CryptoStream is closed, because closing writes the final padded
			// block; a 5-byte input becomes one 16-byte block, which is 24 Base64 characters.
			encrypted = ms.ToArray();
		}
		encrypt.Dispose();
		aes.Dispose();

		return System.Convert.ToBase64String(encrypted);
	}

	public static string AES_decrypt(string Input, string key)
	{
		RijndaelManaged aes = new RijndaelManaged();
		aes.KeySize = 256;
		aes.BlockSize = 128;
		aes.Mode = CipherMode.CBC;
		aes.Padding = PaddingMode.PKCS7;
		aes.Key = System.Text.Encoding.UTF8.GetBytes(key);
		aes.IV = new byte[16];

		ICryptoTransform decrypt = aes.CreateDecryptor();

		byte[] decrypted = null;

		using (MemoryStream ms = new MemoryStream())
		{
			using (CryptoStream cs = new CryptoStream(ms, decrypt, CryptoStreamMode.Write))
			{
				// Input that is not valid Base64 throws here before anything is decrypted.
				byte[] inputBytes = System.Convert.FromBase64String(Input);
				cs.Write(inputBytes, 0, inputBytes.Length);
			}

			decrypted = ms.ToArray();
		}
		decrypt.Dispose();
		aes.Dispose();

		return Encoding.UTF8.GetString(decrypted);
	}
}
