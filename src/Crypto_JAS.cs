/*
 * Encrypts and decrypts strings with AES-256 in CBC mode, keyed by the SHA-256 hash of
 * crypto_jas_pass_key. ENCRYPT returns Base64 of the ciphertext, then "::", then a 16-byte IV.
 * DECRYPT gets that IV from getIVForDecryption and decrypts everything before the last 18 bytes.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.Networking;


public class Crypto_JAS
{
	public static string crypto_jas_pass_key = "REPLACE_WITH_PASS_KEY";

	public static string ENCRYPT(string input)
	{
		byte[] hashValue;
		SHA256 sha256Hash = SHA256.Create();
		hashValue = sha256Hash.ComputeHash(Encoding.ASCII.GetBytes(crypto_jas_pass_key));

		byte[] IV = getRandomIV();

		Aes aesAlg = Aes.Create();
		aesAlg.Mode = CipherMode.CBC;
		byte[] key = new byte[32];
		// SHA-256 yields exactly 32 bytes, so the copy fills the whole AES-256 key.
		Array.Copy(hashValue, 0, key, 0, 32);
		aesAlg.Key = key;
		aesAlg.IV = IV;
		MemoryStream ms = new MemoryStream();
		ICryptoTransform encryptor = aesAlg.CreateEncryptor();
		CryptoStream cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write);
		// Characters outside ASCII become '?' here, so they do not survive a round trip.
		byte[] _input = Encoding.ASCII.GetBytes(input);
		byte[] splitter = Encoding.ASCII.GetBytes("::");

		cs.Write(_input, 0, _input.Length);
		cs.FlushFinalBlock();

		byte[] ciphertext = ms.ToArray();
		// For example, "hello" pads to one 16-byte block, giving 16 + 2 + 16 = 34 bytes before
		// Base64.
		byte[] combined = new byte[ciphertext.Length + splitter.Length + IV.Length];

		for (int i = 0; i < ciphertext.Length; i++) combined[i] = ciphertext[i];
		for (int i = 0; i < splitter.Length; i++) combined[i + ciphertext.Length] = splitter[i];
		for (int i = 0; i < IV.Length; i++) combined[i + ciphertext.Length + splitter.Length] = IV[i];

		ms.Close();
		cs.Close();

		return Convert.ToBase64String(combined, 0, combined.Length);
	}

	public static string DECRYPT(string input)
	{
		byte[] hashValue;
		SHA256 sha256Hash = SHA256.Create();
		hashValue = sha256Hash.ComputeHash(Encoding.ASCII.GetBytes(crypto_jas_pass_key));

		// This call is outside the try, so input that is not valid Base64 throws rather than
		// returning empty.
		byte[] IV = getIVForDecryption(input);

		Aes aesAlg = Aes.Create();
		aesAlg.Mode = CipherMode.CBC;
		byte[] key = new byte[32];
		Array.Copy(hashValue, 0, key, 0, 32);
		aesAlg.Key = key;
		aesAlg.IV = IV;
		MemoryStream ms = new MemoryStream();
		ICryptoTransform decryptor = aesAlg.CreateDecryptor();
		CryptoStream cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Write);
		string output = string.Empty;

		try
		{      
			// The 18 dropped bytes are the two "::" bytes and the 16 IV bytes, which leaves 16
			// ciphertext bytes in the 34-byte example.
			byte[] ciphertext = new byte[Convert.FromBase64String(input).Length - 18];
			for (int i = 0; i < Convert.FromBase64String(input).Length - 18; i++) ciphertext[i] = Convert.FromBase64String(input)[i];

			cs.Write(ciphertext, 0, ciphertext.Length);
			cs.FlushFinalBlock();

			byte[] plainbytes = ms.ToArray();
			output = Encoding.ASCII.GetString(plainbytes, 0, plainbytes.Length);
		}
		catch (System.Exception e)
		{
			// A failure such as a wrong key or bad padding is logged, and output stays empty.
			Debug.LogError(e.Message + ", " + e.StackTrace);
		}
		finally
		{
			ms.Close();
			// After a failed decryption the final block was never flushed, and closing the crypto
			// stream would try it again and throw out of finally instead of returning empty output.
			if (cs.HasFlushedFinalBlock) cs.Close();
		}

		return output;
	}

	public static byte[] getRandomIV()
	{
		const string chars = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
		byte[] randomBytes = new byte[16];
		using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
		{
			rng.GetBytes(randomBytes);
		}
		char[] ivChars = new char[16];
		// Each random byte picks one of 62 characters by its remainder, so byte 200 gives 200 % 62
		// = 14, which is 'o'.
		for (int i = 0; i < ivChars.Length; i++) ivChars[i] = chars[randomBytes[i] % chars.Length];
		return Encoding.ASCII.GetBytes(ivChars);
	}

	public static byte[] getIVForDecryption(string input)
	{
		byte[] input_bytes = Convert.FromBase64String(input);
		string text_input = Encoding.UTF8.GetString(input_bytes);
		// The trailing IV bytes are ASCII, so each decodes to one character, and the last 16
		// characters are the IV however the ciphertext bytes decode.
		string text_IV = text_input.Substring(text_input.Length-16, 16);
		return Encoding.ASCII.GetBytes(text_IV);
	}
}
