/*
 * Result types for PTZ commands. PtzCommandResult carries the operation result of an answered
 * command. PtzSyncCommandResult starts as not completed with Details set to Unknown. SDK code
 * calls SetResult once the answer or a timeout is known, which updates its state and raises
 * OnPtzSyncCommandResult with the same values in a PtzSyncCommandResultArgs.
 */
using System;

namespace Spark.Client.Sdk
{
    public class PtzCommandResult : Result
    {
        public PtzOperationResult AnswerDetails { get; }

        protected PtzCommandResult(bool commandSent, bool answerReceived, PtzOperationResult operationResult) : base(commandSent, answerReceived)
        {
            this.AnswerDetails = operationResult;
        }

        public static PtzCommandResult FromAnswer(PtzOperationResult deviceAnswerDetails)
        {
            return new PtzCommandResult(true, true, deviceAnswerDetails);
        }

        public static PtzCommandResult NoAnswer(bool commandSent)
        {
            // No answer reports PtzOperationResult.Unknown.
            return new PtzCommandResult(commandSent, false, PtzOperationResult.Unknown);
        }

        /// <summary>The device's answer as the protocol reports it (same values).</summary>
        internal static PtzCommandResult FromAnswer(Spark.Protocol.Interop.Packets.PTZ.OperationResultType deviceAnswerDetails)
        {
            // The cast maps by number only, so a protocol value with no matching member passes
            // through unnamed.
            return FromAnswer((PtzOperationResult)deviceAnswerDetails);
        }
    }

    public class PtzSyncCommandResult
    {
        /// <summary>
        /// Unlike the other properties, CommandSent has an internal setter, so it can be changed
        /// after construction.
        /// </summary>
        public bool CommandSent { get; internal set; }
        public bool Completed { get; private set; }
        public bool TimedOut { get; private set; }
        public PtzOperationResult Details { get; private set; }

        internal PtzSyncCommandResult() : this(false) { }

        internal PtzSyncCommandResult(bool commandSent)
        {
            this.CommandSent = commandSent;
            this.Completed = false;
            this.TimedOut = false;
            this.Details = PtzOperationResult.Unknown;
        }

        /// <summary>
        /// Finishes the command. No answer sets TimedOut to true, and Details then defaults to
        /// Unknown unless a value is given.
        /// </summary>
        internal void SetResult(bool answerReceived, PtzOperationResult answerDetails = PtzOperationResult.Unknown)
        {
            this.Completed = true;
            this.TimedOut = !answerReceived;
            this.Details = answerDetails;

            // The properties are set before the event is raised, so handlers can read the object's
            // state as well as the args. The null-conditional call skips raising when there are no
            // subscribers.
            OnPtzSyncCommandResult?.Invoke(this, new PtzSyncCommandResultArgs(answerReceived, answerDetails));
        }

        public event PtzSyncCommandResultEventHandler OnPtzSyncCommandResult;
    }

    public class PtzSyncCommandResultArgs : EventArgs
    {
        public bool AnswerReceived { get; private set; }

        public PtzOperationResult AnswerDetails { get; private set; }

        public PtzSyncCommandResultArgs(bool answerReceived, PtzOperationResult answerDetails = PtzOperationResult.Unknown)
        {
            this.AnswerReceived = answerReceived;
            this.AnswerDetails = answerDetails;
        }
    }
}
