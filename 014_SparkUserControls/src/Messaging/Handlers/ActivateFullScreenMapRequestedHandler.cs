/*
 * Internal class with no members, so it holds no state or behavior.
 */
using Spark.Client.Sdk;
using Topics.Radical.Messaging;
using Topics.Radical.Windows.Navigation;

namespace Spark.UserControls.Messaging.Handlers
{
    class ActivateFullScreenMapRequestedHandler
    {
    }
}
