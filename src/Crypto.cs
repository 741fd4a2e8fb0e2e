/*
 * Provides MD5 hashing, random bytes and AES encryption helpers. The WhiteLabel overloads turn the
 * label into a key with DeriveKey and pass it to AesEncrypt or AesDecrypt. EncryptWithPassphrase
 * instead uses the 16-byte MD5 of the UTF-8 passphrase as its key. AesEncrypt outputs a random
 * 16-byte IV followed by the ciphertext, and AesDecrypt expects that exact layout with the same
 * key. EncryptJson serializes the value with System.Text.Json before encrypting it.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

internal sealed class Crypto
{
	public static string ComputeMd5Hex(string text)
	{
		using (var md5 = MD5.Create())
		{
			var hash = md5.ComputeHash(Encoding.ASCII.GetBytes(text));
			var builder = new StringBuilder();
			for (var i = 0; i < hash.Length; i++)
			{
				// Each of the 16 hash bytes is appended using a format string taken from
				// ResourceStrings.
				builder.Append(hash[i].ToString(ResourceStrings.GetString(1582509018)));
			}

			return builder.ToString();
		}
	}

	public static byte[] ComputeMd5Bytes(string text)
	{
		using (var md5 = MD5.Create())
		{
			return md5.ComputeHash(Encoding.ASCII.GetBytes(text));
		}
	}

	public static byte[] Md5HashUtf8(string text)
	{
		using (HashAlgorithm md5 = MD5.Create())
		{
			return md5.ComputeHash(Encoding.UTF8.GetBytes(text));
		}
	}

	public static byte[] RandomBytes(int count)
	{
		byte[] bytes = new byte[count];
		RandomNumberGenerator.Fill(bytes);
		return bytes;
	}

	public static byte[] DeriveKey(FCore.WhiteLabel label)
	{
		// The label is lower-cased, UTF-8 encoded and Base64 encoded, and one resource string is
		// removed from the result. The key is then built from this text and a pattern string.
		var encoded = Convert.ToBase64String(Encoding.UTF8.GetBytes(label.ToString().ToLower())).Replace(ResourceStrings.GetString(1582528055), string.Empty);
		var pattern = ResourceStrings.GetString(1582303104);
		var key = string.Empty;
		for (var i = 0; i < pattern.Length; i++)
		{
			// Even positions take the next encoded character and odd positions keep the pattern
			// character. For example, i=0 gives encoded[0], i=1 gives pattern[1] and i=2 gives
			// encoded[1]. Once encoded runs out, the rest of the pattern is copied as is. The key
			// therefore always has the pattern's character count.
			if (i / 2 < encoded.Length)
			{
				if (i % 2 == 0)
				{
					key += encoded[i / 2];
				}
				else
				{
					key += pattern[i];
				}
			}
			else
			{
				key += pattern[i];
			}
		}

		return Encoding.UTF8.GetBytes(key);
	}

	public static string DecryptToString(byte[] data, FCore.WhiteLabel label)
	{
		return Encoding.UTF8.GetString(DecryptBytes(data, label));
	}

	public static byte[] DecryptBytes(byte[] data, FCore.WhiteLabel label)
	{
		byte[] key = DeriveKey(label);
		return AesDecrypt(data, key);
	}

	public static byte[] EncryptJson(object value, FCore.WhiteLabel label)
	{
		var json = System.Text.Json.JsonSerializer.Serialize(value);
		return EncryptBytes(Encoding.UTF8.GetBytes(json), label);
	}

	public static byte[] EncryptBytes(byte[] data, FCore.WhiteLabel label)
	{
		byte[] key = DeriveKey(label);
		return AesEncrypt(data, key);
	}

	public static byte[] EncryptWithPassphrase(byte[] data, string passphrase)
	{
		byte[] key = Md5HashUtf8(passphrase);
		return AesEncrypt(data, key);
	}

	public static byte[] AesEncrypt(byte[] data, byte[] key)
	{
		// A fresh IV is drawn on every call, so encrypting the same data twice gives different
		// output.
		byte[] iv = RandomBytes(16);
		if (data == null || data.Length == 0)
		{
			// Both null and empty data are rejected with ArgumentNullException before any AES work
			// starts.
			throw new ArgumentNullException(ResourceStrings.GetString(1582301273));
		}

		if (key == null || key.Length == 0)
		{
			throw new ArgumentNullException(ResourceStrings.GetString(1582301266));
		}

		if (iv == null || iv.Length == 0)
		{
			throw new ArgumentNullException(ResourceStrings.GetString(1582301255));
		}

		byte[] encrypted;
		using (var aes = Aes.Create())
		{
			aes.Key = key;
			aes.IV = iv;
			var encryptor = aes.CreateEncryptor(aes.Key, aes.IV);
			using (var stream = new MemoryStream())
			{
				using (var cryptoStream = new CryptoStream(stream, encryptor, CryptoStreamMode.Write))
				{
					cryptoStream.Write(data, 0, data.Length);
					cryptoStream.FlushFinalBlock();
					encrypted = stream.ToArray();
				}
			}
		}

		// The IV array is grown and the ciphertext copied in after its first 16 bytes, so the
		// returned buffer is the IV followed by the ciphertext.
		Array.Resize(ref iv, iv.Length + encrypted.Length);
		Array.Copy(encrypted, 0, iv, 16, encrypted.Length);
		return iv;
	}

	public static byte[] AesDecrypt(byte[] data, byte[] key)
	{
		// The first 16 bytes are the IV and the remainder is the ciphertext. Input of 16 bytes or
		// fewer leaves the ciphertext empty, which throws below.
		byte[] iv = Enumerable.Take(data, 16).ToArray(), cipher = Enumerable.Skip(data, 16).Take(data.Length - 16).ToArray();
		if (cipher == null || cipher.Length == 0)
		{
			throw new ArgumentNullException(ResourceStrings.GetString(1582301310));
		}

		if (key == null || key.Length == 0)
		{
			throw new ArgumentNullException(ResourceStrings.GetString(1582301299));
		}

		if (iv == null || iv.Length == 0)
		{
			throw new ArgumentNullException(ResourceStrings.GetString(1582301255));
		}

		byte[] decrypted = null;
		using (var aes = Aes.Create())
		{
			aes.Key = key;
			aes.IV = iv;
			var decryptor = aes.CreateDecryptor(aes.Key, aes.IV);
			using (var input = new MemoryStream(cipher))
			{
				using (var output = new MemoryStream())
				{
					using (var cryptoStream = new CryptoStream(input, decryptor, CryptoStreamMode.Read))
					{
						// Reading the CryptoStream to the end removes the padding, so the output
						// holds only the original plaintext bytes.
						cryptoStream.CopyTo(output);
						decrypted = output.ToArray();
					}
				}
			}
		}

		return decrypted;
	}
}
