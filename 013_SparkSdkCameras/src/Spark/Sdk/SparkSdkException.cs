/*
 * Exception for errors that the camera reports. It keeps the raw integer code and a
 * SparkSdkErrorCode derived from it. Integers with no matching enum member map to Unknown, while
 * NativeErrorCode keeps the original value. Constructors without a message take their text from
 * GetDefaultErrorMessage. Only NativeErrorCode is written during serialization; ErrorCode is
 * recomputed when the exception is rebuilt.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Spark.Sdk {
	[Serializable]
	public class SparkSdkException : Exception {
		public SparkSdkException(int nativeErrorCode) : this(GetDefaultErrorMessage(nativeErrorCode), nativeErrorCode) { }
        public SparkSdkException(int nativeErrorCode, Exception innerException) : this(GetDefaultErrorMessage(nativeErrorCode), innerException, nativeErrorCode) { }
        public SparkSdkException(string message, int nativeErrorCode) : this(message, null, nativeErrorCode) { }
        
        /// <summary>
        /// Every other public constructor chains here, so ErrorCode is always derived from
        /// nativeErrorCode and cannot disagree with it.
        /// </summary>
        public SparkSdkException(string message, Exception innerException, int nativeErrorCode) : base(message, innerException) {
			NativeErrorCode = nativeErrorCode;
			ErrorCode = GetErrorCodeFromNativeErrorCode(nativeErrorCode);
		}

		[SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
		protected SparkSdkException(SerializationInfo info, StreamingContext context) : base(info, context) {
			// Reads the value that GetObjectData stores under "NativeErrorCode"; the key must
			// match on both sides.
			NativeErrorCode = info.GetInt32("NativeErrorCode");
			ErrorCode = GetErrorCodeFromNativeErrorCode(NativeErrorCode);
		}

		public int NativeErrorCode { get; private set; }
		
		public SparkSdkErrorCode ErrorCode { get; private set; }

		[SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context) {
			if (info == null) throw new ArgumentNullException("info");

			info.AddValue("NativeErrorCode", NativeErrorCode);

			base.GetObjectData(info, context);
		}

		/// <summary>
		/// An integer with no SparkSdkErrorCode member maps to Unknown and falls through to the
		/// default text, as does any defined member not listed here.
		/// </summary>
		public static string GetDefaultErrorMessage(int nativeErrorCode) {
			switch(GetErrorCodeFromNativeErrorCode(nativeErrorCode)) {
				case SparkSdkErrorCode.None:
					return "No error.";
				case SparkSdkErrorCode.InvalidParameter:
					return "Invalid parameter.";
				case SparkSdkErrorCode.MalformedRequest:
					return "Malformed request.";
				case SparkSdkErrorCode.LoginRequired:
					return "Login required.";
				case SparkSdkErrorCode.InsufficentPrivileges:
					return "Insufficient privileges.";
				case SparkSdkErrorCode.ForbiddenRequest:
					return "Forbidden request.";
				case SparkSdkErrorCode.FunctionNotImplemented:
					return "Function not implemented.";
				case SparkSdkErrorCode.InvalidUsername:
					return "Invalid username.";
				case SparkSdkErrorCode.InvalidStream:
					return "Invalid stream.";
                case SparkSdkErrorCode.InvalidRecording:
                    return "Invalid recording.";
                case SparkSdkErrorCode.InvalidEncoder:
                    return "Invalid encoder.";
                case SparkSdkErrorCode.InvalidOverlay:
                    return "Invalid overlay.";
                case SparkSdkErrorCode.UsernameConflict:
					return "Username conflict.";
				case SparkSdkErrorCode.OverlayConfigurationConflict:
					return "Overlay configuration conflict.";
				case SparkSdkErrorCode.FailedToFulfillTheRequest:
					return "Failed to fulfill the request.";
				default:
					return "Unknown";
			}
		}

		private static SparkSdkErrorCode GetErrorCodeFromNativeErrorCode(int nativeErrorCode) {
			if (Enum.IsDefined(typeof(SparkSdkErrorCode), nativeErrorCode)) return (SparkSdkErrorCode)nativeErrorCode;
			return SparkSdkErrorCode.Unknown;
		}
	}
}
