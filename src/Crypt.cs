/*
 * Encrypts and decrypts text with a password into and from one Base64 blob laid out as salt, IV,
 * cipher text, then MAC. Both calls derive their keys through DeriveKeys from the salt stored in
 * the blob, so Decrypt needs nothing from Encrypt but the password.
 */
using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Encryption of the save data with a password: AES-256-CBC with a key made from the password
/// (PBKDF2-SHA256, random salt) and an HMAC-SHA256 over salt, IV and cipher text. The result is Base64 text.
/// Decrypt gives null for a wrong password or changed data, so neither is read.
/// </summary>
public static class Crypt
{
	private const int SALT_SIZE = 16;
	private const int IV_SIZE = 16;
	private const int MAC_SIZE = 32;
	private const int ITERATIONS = 10000;

	public static string Encrypt(string text, string password)
	{
		if (text == null)
		{
			return null;
		}
		byte[] salt = RandomNumberGenerator.GetBytes(SALT_SIZE);
		DeriveKeys(password, salt, out byte[] aesKey, out byte[] macKey);
		using (Aes aes = Aes.Create())
		{
			aes.Key = aesKey;
			aes.GenerateIV();
			byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(text), aes.IV, PaddingMode.PKCS7);
			// For 5 UTF-8 bytes, PKCS7 pads to one 16-byte block, so the blob is 16 + 16 + 16 + 32
			// = 80 bytes.
			byte[] data = new byte[SALT_SIZE + IV_SIZE + cipher.Length + MAC_SIZE];
			Buffer.BlockCopy(salt, 0, data, 0, SALT_SIZE);
			Buffer.BlockCopy(aes.IV, 0, data, SALT_SIZE, IV_SIZE);
			Buffer.BlockCopy(cipher, 0, data, SALT_SIZE + IV_SIZE, cipher.Length);
			byte[] mac = HMACSHA256.HashData(macKey, new ReadOnlySpan<byte>(data, 0, data.Length - MAC_SIZE));
			Buffer.BlockCopy(mac, 0, data, data.Length - MAC_SIZE, MAC_SIZE);
			return Convert.ToBase64String(data);
		}
	}

	public static string Decrypt(string text, string password)
	{
		if (text == null)
		{
			return null;
		}
		byte[] data;
		try
		{
			data = Convert.FromBase64String(text);
		}
		catch (FormatException)
		{
			return null;
		}
		int cipherLength = data.Length - SALT_SIZE - IV_SIZE - MAC_SIZE;
		// Cipher text must be at least one whole AES block, so data shorter than 80 bytes, or not
		// on a 16-byte step, is refused before any key work.
		if (cipherLength <= 0 || cipherLength % 16 != 0)
		{
			return null;
		}
		byte[] salt = new byte[SALT_SIZE];
		Buffer.BlockCopy(data, 0, salt, 0, SALT_SIZE);
		DeriveKeys(password, salt, out byte[] aesKey, out byte[] macKey);
		byte[] mac = HMACSHA256.HashData(macKey, new ReadOnlySpan<byte>(data, 0, data.Length - MAC_SIZE));
		// The MAC is checked before decrypting, so altered bytes never reach the AES step; the
		// compare takes the same time whatever the bytes.
		if (!CryptographicOperations.FixedTimeEquals(mac, new ReadOnlySpan<byte>(data, data.Length - MAC_SIZE, MAC_SIZE)))
		{
			return null;
		}
		using (Aes aes = Aes.Create())
		{
			aes.Key = aesKey;
			byte[] plain = aes.DecryptCbc(new ReadOnlySpan<byte>(data, SALT_SIZE + IV_SIZE, cipherLength),
				new ReadOnlySpan<byte>(data, SALT_SIZE, IV_SIZE), PaddingMode.PKCS7);
			return Encoding.UTF8.GetString(plain);
		}
	}

	private static void DeriveKeys(string password, byte[] salt, out byte[] aesKey, out byte[] macKey)
	{
		// Derives 64 bytes and splits them in half: the first 32 are the AES-256 key, the last 32
		// the HMAC key. A null password counts as empty.
		byte[] keys = Rfc2898DeriveBytes.Pbkdf2(Encoding.UTF8.GetBytes(password ?? string.Empty), salt, ITERATIONS, HashAlgorithmName.SHA256, 64);
		aesKey = new byte[32];
		macKey = new byte[32];
		Buffer.BlockCopy(keys, 0, aesKey, 0, 32);
		Buffer.BlockCopy(keys, 32, macKey, 0, 32);
	}
}
