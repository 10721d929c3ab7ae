/*
 * Declares six exception types with the same shape. Each derives directly from Exception, is
 * marked Serializable, adds no fields and has only the three usual constructors, which pass their
 * arguments to the base class. They share no common base other than Exception, so callers must
 * catch each type by name or catch Exception itself. Since none holds state, the message and any
 * inner exception are the only details a thrower can attach.
 */
using System;

namespace Spark.Utils.Exceptions
{
    /// <summary>
    /// InvalidPortException is a custom exception - designed to be thrown when someone tries to assign
    /// a controller to an invalid port
    /// </summary>
    [Serializable]
    public class InvalidPortException : Exception
    {
        /// <summary>
        /// With no arguments, Message falls back to the generic text that Exception supplies.
        /// </summary>
        public InvalidPortException() { }

        public InvalidPortException(string message) :
            base(message)
        { }

        /// <summary>
        /// Keeps the causing error reachable through InnerException, so a lower-level failure can
        /// be wrapped without losing its own stack trace.
        /// </summary>
        public InvalidPortException(string message, Exception innerException) 
            : base(message, innerException)
        {}
    }

    /// <summary>
    /// BadAllocException is a custom exception - designed to be thrown when someone tries to allocate too many controllers
    /// </summary>
    [Serializable]
    public class BadAllocException : Exception
    {
        public BadAllocException() { }

        public BadAllocException(string message) :
            base(message)
        { }

        public BadAllocException(string message, Exception innerException)
            : base(message, innerException)
        { }
    }

    /// <summary>
    /// BufferTooShortException is a custom exception - designed to be thrown when asked for too many bytes
    /// </summary>
    [Serializable]
    public class BufferTooShortException : Exception
    {
        public BufferTooShortException() { }

        /// <summary>
        /// The message goes to the base class unchanged and becomes Message; nothing is added or
        /// checked here.
        /// </summary>
        public BufferTooShortException(string message) :
            base(message)
        { }

        public BufferTooShortException(string message, Exception innerException)
            : base(message, innerException)
        { }
    }

    /// <summary>
    /// InvalidBufferException is a custom exception - designed to be thrown when someone is trying to use a disposed buffer
    /// </summary>
    [Serializable]
    public class InvalidBufferException : Exception
    {
        public InvalidBufferException() { }

        public InvalidBufferException(string message) :
            base(message)
        { }

        public InvalidBufferException(string message, Exception innerException)
            : base(message, innerException)
        { }
    }

    /// <summary>
    /// NoSubsessionsException is a custom exception used when trying to update a subsession and none are recorded
    /// </summary>
    [Serializable]
    public class NoSubsessionsException : Exception
    {
        /// <summary>
        /// This type records no subsession details of its own, so anything a handler needs must be
        /// written into the message.
        /// </summary>
        public NoSubsessionsException() { }

        public NoSubsessionsException(string message) :
            base(message)
        { }

        public NoSubsessionsException(string message, Exception innerException)
            : base(message, innerException)
        { }
    }

    /// <summary>
    /// NotInitException is a custom exception used when component is used, but not yet initialised
    /// </summary>
    [Serializable]
    public class NotInitException : Exception
    {
        public NotInitException() { }

        public NotInitException(string message) :
            base(message)
        { }

        /// <summary>
        /// Both arguments are forwarded to Exception as given, with no validation in this class.
        /// </summary>
        public NotInitException(string message, Exception innerException)
            : base(message, innerException)
        { }
    }
}
