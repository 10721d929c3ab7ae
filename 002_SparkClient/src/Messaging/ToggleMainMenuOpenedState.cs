/*
 * Internal class with no state and an empty constructor. Every instance is identical, so only the
 * type distinguishes it from other classes in this namespace.
 */
using log4net;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Messaging;
using Spark.UserControls.Messaging;
using Spark.UserControls.Presentation;
using Spark.Utils.MVVM;
using Spark.Client.Presentation;
using Spark.Client.Messaging.Handlers;
using Spark.Client.Service;


namespace Spark.Client.Messaging
{
    internal class ToggleMainMenuOpenedState
    {
        public ToggleMainMenuOpenedState()
        {
         
        }
    }
}
