/*
 * Declares the IPC AnswerHandler, which receives a Packet result, plus sender-only logging
 * handlers for init, completion and failure, and others that carry a text chunk or a timestamped
 * entry.
 */
using System;

namespace Spark.Protocol.Interop.Packet.Ipc
{
    public delegate void AnswerHandler(object sender, Packet result);
}

namespace Spark.Protocol.Interop
{
    public delegate void LogChunkHandler(object sender, string chunk);
    public delegate void LogCompleteHandler(object sender);
    public delegate void LogEntryHandler(object sender, DateTime timestamp, string entry);
    public delegate void LogFailedHandler(object sender);
    public delegate void LogInitHandler(object sender);
}
