/*
 * Exception thrown for a protocol that is not supported. Its constructors only pass the message
 * and inner exception to Exception.
 */
using System;

namespace Spark.Utils.Exceptions
{
    [Serializable]
    public class UnsupportedProtocolException : Exception
    {
        public UnsupportedProtocolException() { }
        public UnsupportedProtocolException(string message) : base(message) { }
        public UnsupportedProtocolException(string message, Exception innerException) : base(message, innerException) { }
    }
}
