namespace Spark.Client.Sdk
{
    /// <summary>
    /// Class that represents the result of a client sdk request.
    /// </summary>
    public abstract class Result
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="commandSent">True if server is connected at the time the method was called.</param>
        /// <param name="answerReceived"> Whether of a response was received</param>
        protected Result(bool commandSent, bool answerReceived)
        {
            CommandSent = commandSent;
            AnswerReceived = answerReceived;
        }

        /// <summary>
        /// Get a value that indicates whether the command was sent to server or not.
        /// </summary>
        public bool CommandSent { get; private set; }

        /// <summary>
        /// Get a value that indicates whether anwser was received or not.
        /// </summary>
        public bool AnswerReceived { get; private set; }
    }
}
