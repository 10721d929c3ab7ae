/*
 * Message asking to host a user control inside a metro window, with optional callbacks for the
 * window's enter and escape commands. The short constructor leaves the can-execute predicates
 * null; the long one adds them, so receivers must tolerate any callback being null.
 */
using System;
using System.Windows.Controls;

namespace Spark.UserControls.Messaging
{
    public class ShowFrameworkElementInsideMetroWindow
    {
        public ShowFrameworkElementInsideMetroWindow(UserControl content, Action enterCallback = null, Action escapeCallback = null)
        {
            Content = content;
            EnterCallback = enterCallback;
            EscapeCallback = escapeCallback;
        }

        /// <summary>
        /// Chains to the first constructor for the content and actions, then sets the two
        /// predicates, so all five members are filled in one place.
        /// </summary>
        public ShowFrameworkElementInsideMetroWindow(UserControl content, Func<bool> canEnterCallback, Action enterCallback, Func<bool> canEscapeCallback, Action escapeCallback)
            : this(content, enterCallback, escapeCallback)
        {
            CanEnterCallback = canEnterCallback;
            CanEscapeCallback = canEscapeCallback;
        }

        public UserControl Content { get; set; }
        
        /// <summary>
        /// Handles IWindow.EnterCommand
        /// </summary>
        public Func<bool> CanEnterCallback { get; set; }

        /// <summary>
        /// Handles IWindow.EnterCommand
        /// </summary>
        public Action EnterCallback { get; set; }

        /// <summary>
        /// Handles IWindow.EscapeCommand
        /// </summary>
        public Func<bool> CanEscapeCallback { get; set; }
        
        /// <summary>
        /// Handles IWindow.EscapeCommand
        /// </summary>
        public Action EscapeCallback { get; set; }
    }
}
