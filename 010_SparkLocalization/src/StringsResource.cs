using System;

namespace Spark.Localization
{
    public class StringsResource : Strings
    {
        /// <summary>
        ///   The message shown for a failed operation: the localized "Error" with the error code and the
        ///   message the media pipeline gave (not localized).
        /// </summary>
        public static string GetErrorMessage(uint errorCode, string unlocalizedMessage)
        {
            if (String.IsNullOrEmpty(unlocalizedMessage))
                return String.Format("{0} {1}", Error, errorCode);

            return String.Format("{0} {1}: {2}", Error, errorCode, unlocalizedMessage);
        }
    }
}
