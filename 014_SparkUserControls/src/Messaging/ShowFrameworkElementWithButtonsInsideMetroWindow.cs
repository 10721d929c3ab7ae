/*
 * Message asking to show an element in a metro window with given buttons.
 */
using System.Windows;

namespace Spark.UserControls.Messaging
{
    public class ShowFrameworkElementWithButtonsInsideMetroWindow
    {
        /// <param name="messageBoxButton">What kind of Buttons should be in error dialog</param>
        public ShowFrameworkElementWithButtonsInsideMetroWindow(FrameworkElement content, MessageBoxButton messageBoxButton)
        {
            Content = content;
            Buttons = messageBoxButton;
        }

        public FrameworkElement Content { get; set; }

        public MessageBoxButton Buttons { get; set; }

        /// <summary>
        /// Left out of the constructor, so it reads MessageBoxResult.None until a handler stores
        /// the pressed button.
        /// </summary>
        public MessageBoxResult Result { get; set; }
    }
}
