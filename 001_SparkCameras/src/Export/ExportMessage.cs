/*
 * Holds one export log entry made of a message type, a timestamp and text; the constructor sets
 * all three, and each stays publicly settable.
 */
using System;

namespace Spark.Cameras.Export
{
    public class ExportMessage
    {
        public ExportMessage(ExportMessageType messageType, DateTime messageTime, string message)
        {
            MessageType = messageType;
            MessageTime = messageTime;
            Message = message;
        }

        public ExportMessageType MessageType { get; set; }

        public DateTime MessageTime { get; set; }

        public string Message { get; set; }
    }
}
