/*
 * Exception thrown for a command that is not supported. Its constructors only pass the message and
 * inner exception to Exception.
 */
using System;

namespace Spark.Utils.Exceptions
{
    [Serializable]
    public class UnsupportedCommandException : Exception
    {
        public UnsupportedCommandException() { }
        public UnsupportedCommandException(string message) : base(message) { }
        public UnsupportedCommandException(string message, Exception innerException) : base(message, innerException) { }
    }
}
