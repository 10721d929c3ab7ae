/*
 * Contract for symmetric encryption with an exposed key and IV, applied to files, streams, byte
 * arrays and strings.
 */
using System.IO;
using System.Text;
namespace Spark.Utils.CryptoService
{
	public interface ISimmetricCryptoService
	{
		byte[] Key { get; }
		byte[] IV { get; }

		#region file/stream

		void Encrypt(string sourceFilename,string encryptedFilename);
		void Decrypt(string sourceFilename, string decryptedFilename);

		void Encrypt(Stream sourceStream, string encryptedFilename);
		void Decrypt(Stream sourceStream, string decryptedFilename);

		/// <summary>
		/// Return the encryted/decrypted source using a memory stream
		/// </summary>
		/// <param name="sourceStream"></param>
		/// <returns></returns>
		Stream Encrypt(Stream sourceStream);
		Stream Decrypt(Stream sourceStream);
		/// <summary>
		/// These forms take a file path and return the result as a stream instead of writing a
		/// file.
		/// </summary>
		Stream Encrypt(string sourceFilename);
		Stream Decrypt(string sourceFilename);
		
		#endregion

		#region byte/string

		byte[] Encrypt(byte[] sourceBytes);
		byte[] Decrypt(byte[] sourceBytes);
		/// <summary>
		/// The string forms take separate encodings for the input text and for the output text.
		/// </summary>
		string Encrypt(string input, Encoding inputEncoding, Encoding outputEncoding);
		string Decrypt(string input, Encoding inputEncoding, Encoding outputEncoding);

		#endregion
	}
}
