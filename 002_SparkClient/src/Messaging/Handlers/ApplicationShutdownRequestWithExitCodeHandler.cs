using System.Windows;
using Spark.UserControls.Messaging;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Messaging;

namespace Spark.Client.Messaging.Handlers
{
    /// <summary>
    /// Ends the client with the exit code asked for (the export player when it cannot log in to its workspace).
    /// </summary>
    public class ApplicationShutdownRequestWithExitCodeHandler : AbstractMessageHandler<ApplicationShutdownRequestWithExitCode>, INeedSafeSubscription
    {
        public override void Handle(object sender, ApplicationShutdownRequestWithExitCode message)
        {
            Application.Current.Shutdown(message.ShutdownApplicationExitCode);
        }
    }
}
