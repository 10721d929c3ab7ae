/*
 * Builds and runs netsh interface portproxy commands that add, set, delete or reset TCP
 * port-forwarding rules. The public methods check ports against an inclusive range and addresses
 * against a host-name, IPv4 or colon-hex pattern. They then build a key=value argument string and
 * pass it, with a command and a conversion schema, to PortForwardingRule. That method rejects
 * unknown commands or schemas, launches netsh elevated through the shell, waits up to 30 seconds,
 * and reports success as exit code 0.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Configuration;

namespace Spark.Utils.Net
{
    public static class PortForwarding
    {
        /// <summary>
        /// MinPort and MaxPort are mutable and are read on each Set or Add call; Delete uses a
        /// fixed 0 to 65535 range.
        /// </summary>
        public static int MinPort = 0;
        public static int MaxPort = 65535;

        public static bool SetPortForwardingRule(string fromProtocolToProtocol, int listenPort, int connectPort,string connectAddress, string listenAddress = "")
        {
            // IntegerValidator with exclusive set to false accepts values inside the inclusive
            // range. Both validators throw ArgumentException on bad input, and the catch blocks
            // rethrow it unchanged.
            var intValidator = new IntegerValidator(MinPort, MaxPort, false);
            // Accepts one of three forms. The first is a name that starts with a letter and
            // continues with word characters, hyphens and dotted parts. The second is a dotted
            // four-part IPv4 address with parts up to 255. The third is three to eight
            // colon-separated groups of up to four hex digits.
            var regex = new RegexStringValidator(@"^(?:[A-Z,a-z][\w-]*(?:\.[\w-]+)*)$|^(?:(([01]?\d\d?|2[0-4]\d|25[0-5])\.){3}([01]?\d\d?|25[0-5]|2[0-4]\d))$|^(?:[0-9A-Fa-f]{0,4}(?::[0-9A-Fa-f]{0,4}){2,7})$");
            try
            {
                intValidator.Validate(listenPort);
            }
            catch (ArgumentException)
            {
                throw;
            }

            try
            {
                intValidator.Validate(connectPort);
            }
            catch (ArgumentException)
            {
                throw;
            }
            try
            {
                regex.Validate(connectAddress);
            }
            catch (ArgumentException)
            {
                throw;
            }
            // An empty listen address is allowed and is simply left out of the arguments.
            if (!String.IsNullOrEmpty(listenAddress))
            {
                try
                {
                    regex.Validate(listenAddress);
                }
                catch (ArgumentException)
                {
                    throw;
                }
            }
            // Example: ports 8080 and 80 to connectAddress host1, with no listen address, give
            // "listenport=8080 connectport=80 connectaddress=host1 protocol=tcp".
            var argsBuilder = new StringBuilder();
            argsBuilder.Append("listenport=").Append(listenPort.ToString());  
            argsBuilder.Append(" connectport=").Append(connectPort.ToString());
            argsBuilder.Append(" connectaddress=").Append(connectAddress);
            if (!String.IsNullOrEmpty(listenAddress)) 
            {
                argsBuilder.Append(" listenaddress=").Append(listenAddress);
            }
            argsBuilder.Append(" protocol=tcp");
            // For v4tov4 this runs netsh with " interface portproxy set v4tov4 " followed by those
            // arguments.
            return PortForwardingRule("set", fromProtocolToProtocol, argsBuilder.ToString());
        }

        /// <summary>
        /// Same validation and argument layout as SetPortForwardingRule; only the netsh verb
        /// differs.
        /// </summary>
        public static bool AddPortForwardingRule(string fromProtocolToProtocol, int listenPort, int connectPort,string connectAddress, string listenAddress = "")
        {
            var intValidator = new IntegerValidator(MinPort, MaxPort, false);
            var regex = new RegexStringValidator(@"^(?:[A-Z,a-z][\w-]*(?:\.[\w-]+)*)$|^(?:(([01]?\d\d?|2[0-4]\d|25[0-5])\.){3}([01]?\d\d?|25[0-5]|2[0-4]\d))$|^(?:[0-9A-Fa-f]{0,4}(?::[0-9A-Fa-f]{0,4}){2,7})$");
            try
            {
                intValidator.Validate(listenPort);
            }
            catch (ArgumentException)
            {
                throw;
            }

            try
            {
                intValidator.Validate(connectPort);
            }
            catch (ArgumentException)
            {
                throw;
            }
            try
            {
                regex.Validate(connectAddress);
            }
            catch (ArgumentException)
            {
                throw;
            }
            if (!String.IsNullOrEmpty(listenAddress))
            {
                try
                {
                    regex.Validate(listenAddress);
                }
                catch (ArgumentException)
                {
                    throw;
                }
            }
            var argsBuilder = new StringBuilder();
            argsBuilder.Append("listenport=").Append(listenPort.ToString());
            argsBuilder.Append(" connectport=").Append(connectPort.ToString());
            argsBuilder.Append(" connectaddress=").Append(connectAddress);
            if (!String.IsNullOrEmpty(listenAddress))
            {
                argsBuilder.Append(" listenaddress=").Append(listenAddress);
            }
            argsBuilder.Append(" protocol=tcp");
            return PortForwardingRule("add", fromProtocolToProtocol, argsBuilder.ToString());
        }

        /// <summary>
        /// A rule is addressed by its listen port and optional listen address, so only those are
        /// validated and sent.
        /// </summary>
        public static bool DeletePortForwardingRule(string fromProtocolToProtocol, int listenPort, string listenAddress = "")
        {
            var intValidator = new IntegerValidator(0, 65535, false);
            var regex = new RegexStringValidator(@"^(?:[A-Z,a-z][\w-]*(?:\.[\w-]+)*)$|^(?:(([01]?\d\d?|2[0-4]\d|25[0-5])\.){3}([01]?\d\d?|25[0-5]|2[0-4]\d))$|^(?:[0-9A-Fa-f]{0,4}(?::[0-9A-Fa-f]{0,4}){2,7})$");
            try
            {
                intValidator.Validate(listenPort);
            }
            catch (ArgumentException)
            {
                throw;
            }
            if (!String.IsNullOrEmpty(listenAddress))
            {
                try
                {
                    regex.Validate(listenAddress);
                }
                catch (ArgumentException)
                {
                    throw;
                }
            }
            var argsBuilder = new StringBuilder();
            argsBuilder.Append("listenport=").Append(listenPort.ToString());
            if (!String.IsNullOrEmpty(listenAddress))
            {
                argsBuilder.Append(" listenaddress=").Append(listenAddress);
            }
            argsBuilder.Append(" protocol=tcp");
            return PortForwardingRule("delete", fromProtocolToProtocol, argsBuilder.ToString());
        }

        public static bool ResetPortForwarding()
        {
            // Reset requires an empty schema and empty arguments; otherwise PortForwardingRule
            // throws.
            return PortForwardingRule("reset", String.Empty, String.Empty);
        }

        /// <summary>
        /// Checks run in order: the command, then the schema unless resetting, then that reset gets
        /// no extras. Comparisons ignore case, and the schema is lower-cased on the command line.
        /// </summary>
        private static bool PortForwardingRule(string command, string fromProtocolToProtocol, string arguments)
        {
            switch (command.ToLower())
            {
                case "add":
                case "set":
                case "reset":
                case "delete":
                    break;
                default:
                    throw new ArgumentException(string.Format("Command \"{0}\" not supported", command), "command");
            }

            if (command.ToLower().CompareTo("reset") != 0)
            {
                switch (fromProtocolToProtocol.ToLower())
                {
                    case "v4tov4":
                    case "v4tov6":
                    case "v6tov4":
                    case "v6tov6":
                        break;
                    default:
                        throw new ArgumentException(string.Format("Protocol conversion schema \"{0}\" not supported", fromProtocolToProtocol), "fromProtocolToProtocol");
                }
            }

            if (command.ToLower().CompareTo("reset") == 0)
            {
                if (!String.IsNullOrEmpty(fromProtocolToProtocol) || !String.IsNullOrEmpty(arguments))
                {
                    throw new InvalidOperationException(
                        "Command \"reset\" resets the IPv6 configuration state. " +
                        "No protocol conversion schema nor arguments are needed");
                }
            }

            var cmdBuilder = new StringBuilder();
            cmdBuilder.Append(" interface portproxy ").Append(command);
            if (!String.IsNullOrEmpty(fromProtocolToProtocol))
            {
                cmdBuilder.Append(" ").Append(fromProtocolToProtocol.ToLower());
            }


            if (!String.IsNullOrEmpty(arguments))
            {
                cmdBuilder.Append(" ").Append(arguments);
            }

            // Started through the shell with the runas verb so netsh runs elevated. Output
            // redirection is off, so procOutStr stays empty.
            var proc = new Process();
            ProcessStartInfo procStartInfo = null;

            proc.StartInfo.FileName = "netsh.exe";
            proc.StartInfo.Arguments = cmdBuilder.ToString();
            //UAC
            proc.StartInfo.CreateNoWindow = true;
            proc.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            proc.StartInfo.Verb = "runas";
            proc.StartInfo.UseShellExecute = true;
            proc.StartInfo.RedirectStandardOutput = false;

            String procOutStr = "";
            //"Standard output not configured to be	readed when invoking the underlying process"
            try
            {
                if (procStartInfo == null)
                {
                    proc.Start();
                }
                else
                {
                    // To be able to run the proccess as administrator
                    proc = Process.Start(procStartInfo);
                }

                // After 30000 ms the wait returns even if netsh is still running. HasExited is
                // then false, and the method returns false without stopping the process.
                proc.WaitForExit(30000);
                if (proc.StartInfo.RedirectStandardOutput)
                {
                    procOutStr = proc.StandardOutput.ReadToEnd();
                }

                return proc.HasExited && proc.ExitCode == 0;
            }
            catch (ArgumentException)
            {
                throw;
            }
            catch (Exception e)
            {
                // Other failures, such as a failed start, are wrapped with the full command line;
                // validation errors pass through unchanged.
                throw new InvalidOperationException(string.Concat(String.Format("Failed executing port forwarding command \"{0} {1}\". Result message:\r\n{2}", proc.StartInfo.FileName, cmdBuilder.ToString(), procOutStr)), e);
            }
            finally
            {
                // Releases the Process handle on every path; it does not end netsh.
                proc.Dispose();
            }
        }


    }

}
