/*
 * AES (256-bit key, CBC, PKCS7 padding) implementation of ISimmetricCryptoService with the one
 * key and IV of the product, so that what one part encrypts another decrypts: the export writes
 * the player's credentials with Encrypt(x, Unicode, UTF8) and the player reads them back with
 * Decrypt(x, UTF8, Unicode); the DAL keeps its settings file and passwords the same way. Cipher
 * text in string form is Base64, which reads the same in every encoding the callers name.
 * Decrypting data that was not encrypted with this key throws CryptographicException (a Base64
 * string that is not well formed throws FormatException).
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Spark.Utils.CryptoService
{
	public class AesCryptoService : ISimmetricCryptoService
	{
		private const int AES_BLOCK_SIZE = 16;

		private static readonly byte[] AES_KEY = new byte[]
		{
			0x59, 0x66, 0x32, 0x36, 0x66, 0xB0, 0xE7, 0xB2, 0x09, 0x20, 0xCC, 0xDC, 0xCE, 0x5F, 0xC5, 0xFE,
			0x98, 0x5A, 0x06, 0x89, 0xF7, 0x13, 0x5C, 0xDC, 0x48, 0x16, 0x33, 0x47, 0x72, 0x1D, 0x27, 0x62
		};

		private static readonly byte[] AES_IV = new byte[]
		{
			0xC6, 0x42, 0x56, 0x81, 0xB8, 0x44, 0x6F, 0x2C, 0x82, 0xD3, 0x01, 0x2C, 0x2F, 0xAC, 0xCE, 0xEA
		};

		public byte[] Key
		{
			get { return (byte[])AES_KEY.Clone(); }
		}

		public byte[] IV
		{
			get { return (byte[])AES_IV.Clone(); }
		}

		#region file/stream

		public void Encrypt(string sourceFilename, string encryptedFilename)
		{
			File.WriteAllBytes(encryptedFilename, Encrypt(File.ReadAllBytes(sourceFilename)));
		}

		public void Decrypt(string sourceFilename, string decryptedFilename)
		{
			File.WriteAllBytes(decryptedFilename, Decrypt(File.ReadAllBytes(sourceFilename)));
		}

		public void Encrypt(Stream sourceStream, string encryptedFilename)
		{
			File.WriteAllBytes(encryptedFilename, Encrypt(ReadAll(sourceStream)));
		}

		public void Decrypt(Stream sourceStream, string decryptedFilename)
		{
			File.WriteAllBytes(decryptedFilename, Decrypt(ReadAll(sourceStream)));
		}

		public Stream Encrypt(Stream sourceStream)
		{
			return new MemoryStream(Encrypt(ReadAll(sourceStream)));
		}

		public Stream Decrypt(Stream sourceStream)
		{
			return new MemoryStream(Decrypt(ReadAll(sourceStream)));
		}

		public Stream Encrypt(string sourceFilename)
		{
			return new MemoryStream(Encrypt(File.ReadAllBytes(sourceFilename)));
		}

		public Stream Decrypt(string sourceFilename)
		{
			return new MemoryStream(Decrypt(File.ReadAllBytes(sourceFilename)));
		}

		#endregion

		#region byte/string

		public byte[] Encrypt(byte[] sourceBytes)
		{
			using (var aes = CreateAes())
			using (var transform = aes.CreateEncryptor())
			{
				return Transform(sourceBytes, transform);
			}
		}

		public byte[] Decrypt(byte[] sourceBytes)
		{
			// Cipher text comes in whole AES blocks; anything else (e.g. a plain file) is refused
			// the same way on every runtime.
			if (sourceBytes.Length == 0 || sourceBytes.Length % AES_BLOCK_SIZE != 0)
			{
				throw new CryptographicException("The length of the data to decrypt is invalid.");
			}
			using (var aes = CreateAes())
			using (var transform = aes.CreateDecryptor())
			{
				return Transform(sourceBytes, transform);
			}
		}

		/// <summary>
		/// The text is turned into bytes with <paramref name="inputEncoding"/>, encrypted and given
		/// back as Base64 (plain ASCII, so the same characters in <paramref name="outputEncoding"/>).
		/// </summary>
		public string Encrypt(string input, Encoding inputEncoding, Encoding outputEncoding)
		{
			return Convert.ToBase64String(Encrypt(inputEncoding.GetBytes(input)));
		}

		/// <summary>
		/// The Base64 cipher text (ASCII, so the same characters in <paramref name="inputEncoding"/>)
		/// is decrypted and its bytes read as text with <paramref name="outputEncoding"/>.
		/// </summary>
		public string Decrypt(string input, Encoding inputEncoding, Encoding outputEncoding)
		{
			return outputEncoding.GetString(Decrypt(Convert.FromBase64String(input)));
		}

		#endregion

		private static Aes CreateAes()
		{
			var aes = Aes.Create();
			aes.KeySize = 256;
			aes.Mode = CipherMode.CBC;
			aes.Padding = PaddingMode.PKCS7;
			aes.Key = AES_KEY;
			aes.IV = AES_IV;
			return aes;
		}

		/// <summary>
		/// The whole buffer in one final block: a cipher text of the wrong length or padding
		/// throws CryptographicException.
		/// </summary>
		private static byte[] Transform(byte[] sourceBytes, ICryptoTransform transform)
		{
			return transform.TransformFinalBlock(sourceBytes, 0, sourceBytes.Length);
		}

		/// <summary>
		/// The whole content of the stream, from its start when it can seek (a writer that just
		/// filled a memory stream leaves it at its end).
		/// </summary>
		private static byte[] ReadAll(Stream sourceStream)
		{
			if (sourceStream.CanSeek)
			{
				sourceStream.Seek(0, SeekOrigin.Begin);
			}
			using (var buffer = new MemoryStream())
			{
				sourceStream.CopyTo(buffer);
				return buffer.ToArray();
			}
		}
	}
}
