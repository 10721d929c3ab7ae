namespace Spark.Client.Sdk
{
    /// <summary>
    /// Class that represents the result of LogLevel client request.
    /// </summary>
    public class LogLevelResult: CommandResult
    {
        public LogLevelResult(bool commandSent, bool answerReceived, bool commandSucceeded, LogLevel logLevel)
            : base(commandSent, answerReceived, commandSucceeded)
        {
            this.LogLevel = logLevel;
        }
        
        /// <summary>
        /// Get the log level.
        /// </summary>
        public LogLevel LogLevel { get; private set; }

        /// <summary>
        /// Creates a result based on an incoming answer.
        /// </summary>
        /// <param name="commandSucceeded">Whether a result is valid or not.</param>
        /// <param name="logLevel">The log level.</param>
        /// <returns>The result.</returns>
        public static LogLevelResult FromAnswer(bool commandSucceeded, LogLevel logLevel)
        {
            return new LogLevelResult(true, true, commandSucceeded, logLevel);
        }

        /// <summary>
        /// Creates a result based on an unsent command or an unanswered one.
        /// </summary>
        /// <param name="commandSent">True if command was sent, false otherwise.</param>
        /// <returns>The result.</returns>
        public static LogLevelResult NoAnswer(bool commandSent)
        {
            return new LogLevelResult(commandSent, false, false, LogLevel.Fatal);
        }
    }
}
