namespace Spark.Client.Sdk
{
    /// <summary>
    /// Class that represents the result of a client SDK request.
    /// </summary>
    public class CommandResult : Result
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="commandSent">True if server is connected at the time the method was called.</param>
        /// <param name="answerReceived">Whether of a response was received.</param>
        /// <param name="commandSucceeded">Whether a result buffer is valid or not.</param>
        protected CommandResult(bool commandSent, bool answerReceived, bool commandSucceeded)
            : base(commandSent, answerReceived)
        {
            CommandSucceeded = commandSucceeded;
        }

        /// <summary>
        /// Get a value that indicates whether the command was succeeded or not.
        /// </summary>
        public bool CommandSucceeded { get; private set; }

        /// <summary>
        /// Creates a result based on an incoming answer.
        /// </summary>
        /// <param name="commandSucceeded">Whether a result is valid or not.</param>
        /// <returns>The result</returns>
        public static CommandResult FromAnswer(bool commandSucceeded)
        {
            return new CommandResult(true, true, commandSucceeded);
        }

        /// <summary>
        /// Creates a result based on an unsent command or an unanswered one.
        /// </summary>
        /// <param name="commandSent">True if command was sent, false otherwise.</param>
        /// <returns>The result.</returns>
        public static CommandResult NoAnswer(bool commandSent)
        {
            return new CommandResult(commandSent, false, false);
        }
    }
}
