/*
 * Holds login details for connecting over the Spark protocol, adding a certificate file name,
 * listening port, display name, description and configuration path to the common fields. Equality,
 * hashing and cloning follow one pattern: == compares all eleven fields with the address ignoring
 * case, != and Equals defer to it, and GetHashCode and Clone cover the same list, so a new field
 * must be added to all four. Two static helpers say where a connection's certificate is kept: the
 * store directory under a working folder, and a file name inside it that pairs the certificate's
 * bare name with the connection id.
 */
using System;
using Spark.Utils;
using System.IO;

namespace Spark.DAL
{
	/// <summary>
	/// Login parameters specific to using Spark connection protocol.  
	/// </summary>
	public class SparkProtocolLoginParameters : LoginParameters, ICanBeResolvedByLoginParametersResolver
	{
		/// <summary>
		/// String format for the filename for the certificate store. For example:
		/// @"{0}_{1}" when passed to string.Format with "Certificate.cer" and "f67d6cb4-93d6-4150-8dad-ee47090131fa"
		/// will result in Certificate.cer_f67d6cb4-93d6-4150-8dad-ee47090131fa 
		/// </summary>
		public static readonly string CERTIFICATE_FILENAME_FORMAT = @"{0}_{1}";

		/// <summary>
		/// Constructor.        
		/// </summary>
		public SparkProtocolLoginParameters()
		{
			// Every string property starts empty rather than null and Port starts at 0, so a new
			// instance has defined values in all the added fields.
			CertificateFilename = string.Empty;
			Port = 0;
			Name = string.Empty;
			Description = string.Empty;
			ConfigurationPath = string.Empty;
		}

		/// <summary>
		/// Filename of the certificate used for this MSConnection.
		/// This parameter will only be valid for the Hub msConnection.
		/// When Workspace is using the Hub to log-in, this parameter
		/// can be used to determine whether a certificate is used
		/// or not.  
		/// Only the filename is stored.
		/// </summary>
		public string CertificateFilename { get; set; }

		/// <summary>
		/// Return the full path of the certificate store directory.
		/// </summary>
		/// <returns>Full path of the certificate store directory.</returns>
		public static string GetCertificateStoreDirectory(string workingFolder)
		{
			// The directory name from Constants is appended to the caller's working folder, so
			// each working folder has its own certificate store.
			return Path.Combine(workingFolder, Constants.CERTIFICATE_DIRECTORY_NAME);
		}

		/// <summary>
		/// Make a filename to be used in the certificate store.
		/// </summary> 
		/// <param name="workingFolder">The working folder</param>
		/// <param name="certificateFilename">The certificate filename.</param>
		/// <param name="connectionId">The protocol connection ID.</param>
		/// <returns>Full filename of the target certificate file.</returns>
		public static string CreateCertificateStoreFilename(string workingFolder, string certificateFilename, Guid connectionId)
		{
			// Only the bare name is kept, so for example a path ending in \certs\Certificate.cer
			// becomes Certificate.cer.
			string file = Path.GetFileName(certificateFilename);
			// With the format, Certificate.cer and a connection id, the name becomes
			// Certificate.cer_ followed by the id in its 36-character hyphenated form, inside the
			// store directory; the id suffix keeps certificates of different connections apart
			// even when they share a file name.
			string filename = Path.Combine(GetCertificateStoreDirectory(workingFolder), string.Format(CERTIFICATE_FILENAME_FORMAT, file, connectionId));
			// 260 characters is the classic Windows path length limit; a 275-character result, for
			// example, keeps its first 260 characters and drops its last 15.
			if (filename.Length > 260)
			{
				filename = filename.Substring(0, 260);
			}
			return filename;
		}

		/// <summary>
		/// The port number that a MS or CS listens to incoming connections.  
		/// This parameter is only valid for Workspace created to listen to 
		/// incoming connections.
		/// </summary>
		public ushort Port { get; set; }

		/// <summary>
		/// Name of a Hub or CS that clients use to Log-on.  
		/// To aide administrators in selecting between multiple Hub or CS 
		/// instances, this field can be used.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// To aide administrators in selecting between multiple Hub or CS 
		/// instances, this field can be used and any useful text.
		/// </summary>
		public string Description { get; set; }

		/// <summary>
		/// Path where the Configuration files are located.
		/// </summary>
		public string ConfigurationPath { get; set; }

		/// <summary>
		/// Overload of operator==.
		/// </summary>
		/// <param name="a">Spark protocol login parameters to compare.</param>
		/// <param name="b">Another login parameters to compare.</param>
		/// <returns>True if they are the same, False if they are not.</returns> 
		public static bool operator ==(SparkProtocolLoginParameters a, SparkProtocolLoginParameters b)
		{
			// Check for reference equality first
			if (ReferenceEquals(a, b))
			{
				// The same reference, including both sides being null, counts as equal without
				// reading any field.
				return true;
			}

			// Check if either is null
			if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
			{
				// Only one side can be null here, and returning early keeps the field reads below
				// from dereferencing it.
				return false;
			}

			// Do the comparison
			return ((a.Id == b.Id) &&
					(a.ProductName == b.ProductName) &&
					(a.Address.ToLowerInvariant() == b.Address.ToLowerInvariant()) &&
					(a.Username == b.Username) &&
					(a.EncryptedPassword == b.EncryptedPassword) &&
					(a.AuthenticationType == b.AuthenticationType) &&
					(a.CertificateFilename == b.CertificateFilename) &&
					(a.Port == b.Port) &&
					(a.Name == b.Name) &&
					(a.Description == b.Description) &&
					(a.ConfigurationPath == b.ConfigurationPath));
		}

		/// <summary>
		/// Overload of operator!=.
		/// </summary>
		/// <param name="a">Spark protocol login parameters to compare.</param>
		/// <param name="b">Another login parameters to compare.</param>
		/// <returns>True if they are different, False if they are the same.</returns>
		public static bool operator !=(SparkProtocolLoginParameters a, SparkProtocolLoginParameters b)
		{
			// Defined through == so the two operators can never disagree.
			if (a == b)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Overload of Equals.
		/// </summary>
		/// <param name="obj">Spark login parameters to compare</param>
		/// <returns>True if they are the same, False if they are not.</returns>
		public override bool Equals(object obj)
		{
			// Are they of the same type?
			if (obj == null || GetType() != obj.GetType())
			{
				// Comparing runtime types means an instance of a derived class never equals an
				// instance of this class, even with matching fields.
				return false;
			}

			SparkProtocolLoginParameters loginParameters = (SparkProtocolLoginParameters)obj;
			// This calls the overloaded == because loginParameters is statically typed as this
			// class.
			return (this == loginParameters);
		}

		/// <summary>
		/// Overload of GetHashCode.
		/// </summary>
		/// <returns>Hash code of the object.</returns>
		public override int GetHashCode()
		{
			// Covers the same eleven fields that == compares, in the same order.
			return HashCodeHelper.GetHashCode(Id, ProductName, (Address == null ? null : Address.ToLowerInvariant()), Username, EncryptedPassword, AuthenticationType, 
												CertificateFilename, Port, Name, Description, ConfigurationPath);
		}

		/// <summary>
		/// Create a copy.
		/// </summary>
		/// <returns>A copy of these login parameters.</returns>
		public override object Clone()
		{
			// All eleven fields are copied, because leaving one out would make the copy compare
			// unequal to its original under ==.
			var retVal = new SparkProtocolLoginParameters
							 {
								 Id = Id,
								 ProductName = ProductName,
								 Address = Address,
								 Username = Username,
								 EncryptedPassword = EncryptedPassword,
								 AuthenticationType = AuthenticationType,
								 CertificateFilename = CertificateFilename,
								 Port = Port,
								 Name = Name,
								 Description = Description,
								 ConfigurationPath = ConfigurationPath
							 };
			return retVal;
		}
	}
}
