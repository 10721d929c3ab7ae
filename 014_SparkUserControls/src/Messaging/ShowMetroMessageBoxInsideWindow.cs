/*
 * Message describing a message box to show: text, title, buttons, icon and an optional close
 * timeout. Result and TimeoutElapsed stay settable after construction. Five constructor overloads
 * fill in the values the caller leaves out.
 */
using System.Windows;

namespace Spark.UserControls.Messaging
{
    public class ShowMetroMessageBoxInsideWindow
    {
        public ShowMetroMessageBoxInsideWindow(string message, uint closeTimeoutInSeconds = 0)
        {
            // Shared defaults: an empty title, an OK button, no icon, and Result preset to OK; the
            // timeout is 0 when none is given.
            Message = message;
            Title = string.Empty;
            Buttons = MessageBoxButton.OK;
            Image = MessageBoxImage.None;
            Result = MessageBoxResult.OK;
            CloseTimeoutInSeconds = closeTimeoutInSeconds;
        }

        public ShowMetroMessageBoxInsideWindow(string message, string title, uint closeTimeoutInSeconds = 0)
        {
            Message = message;
            Title = title;
            Buttons = MessageBoxButton.OK;
            Image = MessageBoxImage.None;
            Result = MessageBoxResult.OK;
            CloseTimeoutInSeconds = closeTimeoutInSeconds;
        }

        public ShowMetroMessageBoxInsideWindow(string message, string caption, MessageBoxButton buttons, uint closeTimeoutInSeconds = 0)
        {
            Message = message;
            Title = caption;
            Buttons = buttons;
            Image = MessageBoxImage.None;
            Result = MessageBoxResult.OK;
            CloseTimeoutInSeconds = closeTimeoutInSeconds;
        }

        public ShowMetroMessageBoxInsideWindow(string message, string title, MessageBoxButton buttons, MessageBoxImage image, uint closeTimeoutInSeconds = 0)
        {
            Message = message;
            Title = title;
            Buttons = buttons;
            Image = image;
            Result = MessageBoxResult.OK;
            CloseTimeoutInSeconds = closeTimeoutInSeconds;
        }

        /// <summary>
        /// Unlike the other overloads, this one leaves Title null rather than empty, and Image at
        /// its default of None.
        /// </summary>
        public ShowMetroMessageBoxInsideWindow(string message, MessageBoxButton buttons, uint closeTimeoutInSeconds = 0)
        {
            Message = message;
            Buttons = buttons;
            Result = MessageBoxResult.OK;
            CloseTimeoutInSeconds = closeTimeoutInSeconds;
        }

        /// <summary>
        /// Unsigned, so a negative timeout cannot be stored.
        /// </summary>
        public uint CloseTimeoutInSeconds { get; set; }
        public string Message { get; set; }
        public string Title { get; set; }
        public MessageBoxButton Buttons { get; set; }
        public MessageBoxImage Image { get; set; }
        /// <summary>
        /// Result starts as OK in every constructor and TimeoutElapsed starts as false; both have
        /// public setters, so either can change after the message is created.
        /// </summary>
        public MessageBoxResult Result { get; set; }

        public bool TimeoutElapsed { get; set; }
    }
}
