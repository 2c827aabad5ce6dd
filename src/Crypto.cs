using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using UnityEngine;


/// <summary>
/// Symmetric text encryption keyed from MCP.secretKey and MCP.salt; Encrypt and Decrypt must keep
/// the same iterations, key size, block size, padding and mode or old ciphertext stops decrypting.
/// </summary>
public class Crypto
{
    public static string Decrypt(string cipherText)
    {
        string plainText = String.Empty;
        try
        {
            int iterations = 1000;
            int keySize = 256;

            byte[] saltStringBytes = Encoding.ASCII.GetBytes(MCP.salt);

            byte[] cipherTextBytes = Convert.FromBase64String(cipherText);
            byte[] key = new Rfc2898DeriveBytes(MCP.secretKey, saltStringBytes, iterations).GetBytes(keySize / 8);
            var symmetricKey = new RijndaelManaged() { BlockSize = 256, KeySize = 256, Padding = PaddingMode.ISO10126, Mode = CipherMode.CBC };
            
            // The first IV-length bytes of the decoded input are the IV, so input shorter than 32
            // bytes throws and the catch returns an empty string.
            byte[] ivStringBytes = new byte[symmetricKey.IV.Length];

            for (int char_point = 0; char_point < symmetricKey.IV.Length; char_point++)
            {
                ivStringBytes[char_point] = cipherTextBytes[char_point];
            }
          
            symmetricKey.IV = ivStringBytes;

            // Everything after the IV is the encrypted body, e.g. 96 decoded bytes give a 64-byte
            // body.
            byte[] plainTextMessageByteTrimmed = new byte[cipherTextBytes.Length - symmetricKey.IV.Length];
           
            for (int char_point = 0; char_point < cipherTextBytes.Length - symmetricKey.IV.Length; char_point++)
            {
                plainTextMessageByteTrimmed[char_point] = cipherTextBytes[symmetricKey.IV.Length + char_point];
            }

            cipherTextBytes = plainTextMessageByteTrimmed;

            var decryptor = symmetricKey.CreateDecryptor(key, symmetricKey.IV);
            var memoryStream = new MemoryStream(cipherTextBytes);

            symmetricKey.IV = ivStringBytes;

            var cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read);
            // A buffer the size of the body is enough because padding only shrinks the decrypted
            // result.
            var byteMessageSize = new byte[cipherTextBytes.Length];
            // Only one Read call is made, so decryptedCount is what that call returned and only
            // those bytes are decoded.
            var decryptedCount = cryptoStream.Read(byteMessageSize, 0, byteMessageSize.Length);

            memoryStream.Close();
            cryptoStream.Close();

            plainText = Encoding.UTF8.GetString(byteMessageSize, 0, decryptedCount);
            // Stray whitespace and NUL characters are removed from both ends of the decoded text.
            char[] trim = { ' ', '\t', '\r', '\n', '\0' };
            plainText = plainText.Trim(trim);
        }
        catch (Exception e)
        {
            Debug.Log(e.ToString() + "'" + cipherText + "'");

        }
        return plainText;
    }

    public static string Encrypt(string plainText)
    {
        string cipherText = string.Empty;
        try
        {
            int iterations = 1000;
            int keySize = 256;

            byte[] saltStringBytes = Encoding.ASCII.GetBytes(MCP.salt);
            byte[] plainTextMessageByte = Encoding.UTF8.GetBytes(plainText);
            byte[] key = new Rfc2898DeriveBytes(MCP.secretKey, saltStringBytes, iterations).GetBytes(keySize / 8);
            var symmetricKey = new RijndaelManaged() { BlockSize = 256, KeySize = 256, Padding = PaddingMode.ISO10126, Mode = CipherMode.CBC };

            // The IV is the random one RijndaelManaged made itself, so each call gives a different
            // ciphertext for the same text.
            var encryptor = symmetricKey.CreateEncryptor(key, symmetricKey.IV);
            var memoryStream = new MemoryStream();
            var cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write);
            // The IV goes through the encryptor too, so the output starts with an encrypted IV
            // block and then the message; Decrypt reads its IV from those leading bytes.
            cryptoStream.Write(symmetricKey.IV, 0, symmetricKey.IV.Length);
            cryptoStream.Write(plainTextMessageByte, 0, plainTextMessageByte.Length);

            // FlushFinalBlock writes the padded last block before the stream is read back.
            cryptoStream.FlushFinalBlock();
            memoryStream.Close();
            cryptoStream.Close();
            cipherText = Convert.ToBase64String(memoryStream.ToArray());
            return cipherText;

        }
        catch (Exception e)
        {
            Debug.Log(e.ToString());
        }
        return cipherText;
    }
}
