/*
 * Holds server connection parameters from a command answer: a local address and port, a public
 * address and port, a user name, a password and an id. These sit alongside the base sent, answered
 * and succeeded flags. Only the two factory methods create instances outside derived classes.
 */
namespace Spark.Client.Sdk
{
    public class EvaPerimeterServerConnectionParametersResult : CommandResult
    {
        /// <summary>
        /// Ip and PublicIp are kept as plain strings, with no parsing or validation here.
        /// </summary>
        public string Ip { get; private set; }
        public ushort Port { get; private set; }

        public string PublicIp { get; private set; }
        public ushort PublicPort { get; private set; }

        public string Username { get; private set; }
        public string Password { get; private set; }

        public string Id { get; private set; }

        /// <summary>
        /// The constructor is protected, so callers use FromAnswer or NoAnswer.
        /// </summary>
        protected EvaPerimeterServerConnectionParametersResult(bool commandSent, bool answerReceived, bool commandSucceeded, string ip, ushort port, string publicIp, ushort publicPort, string username, string password, string id)
        : base(commandSent, answerReceived, commandSucceeded)
        {
            this.Ip = ip;
            this.Port = port;

            this.PublicIp = publicIp;
            this.PublicPort = publicPort;

            this.Username = username;
            this.Password = password;

            this.Id = id;
        }

        public static EvaPerimeterServerConnectionParametersResult FromAnswer(bool commandSucceeded, string ip, ushort port, string publicIp, ushort publicPort, string username, string password, string id)
        {
            return new EvaPerimeterServerConnectionParametersResult(true, true, commandSucceeded, ip, port, publicIp, publicPort, username, password, id);
        }
        public static EvaPerimeterServerConnectionParametersResult NoAnswer(bool commandSent)
        {
            // Without an answer every string is empty rather than null and both ports are 0, so
            // callers can read the fields without null checks.
            return new EvaPerimeterServerConnectionParametersResult(commandSent, false, false, string.Empty, 0, string.Empty, 0, string.Empty, string.Empty, string.Empty);
        }
    }
}
