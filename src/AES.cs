/*
 * Encrypts and decrypts strings with AES in CBC mode, exchanging everything as Base64. Encode
 * turns UTF-8 text into Base64 ciphertext and Decode reverses it, each taking the IV and key as
 * Base64 strings, so both calls must get the same pair. Null or empty text, and any exception
 * inside either method, give an empty string.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System;

public class AES
{
	/// <summary>
	/// 文字列をAES暗号化
	/// </summary>
	/// <param name="strCryptoText"></param>
	public static string Encode(string strCryptoText, string iv, string key)
	{
		if (String.IsNullOrEmpty(strCryptoText) || String.IsNullOrEmpty(strCryptoText))
		{
			return String.Empty;
		}
		string returnCrypto;
		try
		{
			byte[] encriptText = Encoding.UTF8.GetBytes(strCryptoText);

			using (RijndaelManaged RijndaelCipher = new RijndaelManaged())
			{
				RijndaelCipher.Mode = CipherMode.CBC;
				// The decoded IV must be 16 bytes, the Rijndael default block size, and the key
				// 16, 24 or 32 bytes; other lengths throw and so end as an empty result.
				RijndaelCipher.IV = Convert.FromBase64String(iv);
				RijndaelCipher.Key = Convert.FromBase64String(key);
				ICryptoTransform Encryptor = RijndaelCipher.CreateEncryptor(RijndaelCipher.Key, RijndaelCipher.IV);

				using (MemoryStream memStrm = new MemoryStream())
				{
					using (CryptoStream cryStrm = new CryptoStream(memStrm, Encryptor, CryptoStreamMode.Write))
					{
						cryStrm.Write(encriptText, 0, encriptText.Length);
						// Writes the padded last block; without it the final partial block would
						// be missing from memStrm.
						cryStrm.FlushFinalBlock();

						byte[] encrypted = memStrm.ToArray();
						returnCrypto = System.Convert.ToBase64String(encrypted);
					}
				}
			}
		}
		catch
		{
			returnCrypto = String.Empty;
		}

		return returnCrypto;
	}
	
	/// <summary>
	/// 文字列をAES複号化
	/// </summary>
	/// <param name="strCryptoText"></param>
	public static string Decode(string strCryptoText, string iv, string key)
	{
		if (String.IsNullOrEmpty(strCryptoText) || String.IsNullOrEmpty(strCryptoText))
		{
			return String.Empty;
		}
		
		string returnDecrypted;
		try
		{
			byte[] encriptText = System.Convert.FromBase64String(strCryptoText);

			using (RijndaelManaged RijndaelCipher = new RijndaelManaged())
			{
				RijndaelCipher.Mode = CipherMode.CBC;
				RijndaelCipher.IV = Convert.FromBase64String(iv);
				RijndaelCipher.Key = Convert.FromBase64String(key);
				ICryptoTransform Decryptor = RijndaelCipher.CreateDecryptor(RijndaelCipher.Key, RijndaelCipher.IV);

				using (MemoryStream memStrm = new MemoryStream(encriptText))
				{
					using (CryptoStream cryStrm = new CryptoStream(memStrm, Decryptor, CryptoStreamMode.Read))
					{
						// With the default PKCS7 padding the ciphertext is always longer than the
						// plaintext, so this buffer fits: 5 bytes of text give 16 bytes here and n
						// comes back as 5.
						byte[] decrypted = new byte[encriptText.Length];
						// One Read may stop short of the end, so read until the stream ends.
						int n = cryStrm.ReadAtLeast(decrypted, decrypted.Length, false);
						returnDecrypted = Encoding.UTF8.GetString(decrypted, 0, n);
					}
				}
			}
		}
		catch
		{
			returnDecrypted = String.Empty;
		}
		
		return returnDecrypted;
	}
}
