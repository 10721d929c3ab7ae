/*
 * Result of a configuration command: the base flags for sent, answered and succeeded, plus the
 * network configuration the answer carried.
 */
namespace Spark.Client.Sdk
{
    public class ConfigurationResult : CommandResult
    {
        public NetworkConfiguration Configuration { get; private set; }

        /// <summary>
        /// The constructor is private, so the two factories are the only way to create an instance.
        /// </summary>
        private ConfigurationResult(bool commandSent, bool answerReceived, bool commandSucceeded, NetworkConfiguration configuration)
                : base(commandSent, answerReceived, commandSucceeded)
        {
            this.Configuration = configuration;
        }

        public static ConfigurationResult FromAnswer(bool commandSucceeded, NetworkConfiguration configuration)
        {
            return new ConfigurationResult(true, true, commandSucceeded, configuration);
        }

        public static ConfigurationResult NoAnswer(bool commandSent)
        {
            // Without an answer, success is false and Configuration is null.
            return new ConfigurationResult(commandSent, false, false, null);
        }
    }
}
