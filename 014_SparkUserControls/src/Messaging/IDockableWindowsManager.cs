/*
 * Declares an internal class, not an interface, that has no members and no behavior.
 */
using System.Windows;
using Topics.Radical.Linq;
using Topics.Radical.ComponentModel.Messaging;

using Topics.Radical.Windows.Presentation.Modularity;
using Topics.Radical.Windows.Interactivity.Behaviors;


namespace Spark.UserControls.Messaging
{
    class IDockableWindowsManager
    {
        
    }
}
