/*
 * Turns mouse movement over an Image into a command call. Setting the attached command hooks
 * MouseMove, and clearing it to null unhooks it. On each move, the handler reads the pointer
 * position relative to the image and relative to the image's visual parent. It packs both with the
 * left button state into ImagePanBehaviourArgs, marks the event handled and runs the command if
 * CanExecute allows.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls;

namespace Spark.Utils.MVVM.Behaviour
{
    public class ImagePanBehaviour
    {
        public static readonly DependencyProperty ImagePanProperty =
            DependencyProperty.RegisterAttached("ImagePan", typeof(ICommand), typeof(ImagePanBehaviour),
            new UIPropertyMetadata(ImagePanChanged));

        public static void SetImagePan(DependencyObject obj, ICommand value)
        {
            obj.SetValue(ImagePanProperty, value);
        }

        /// <summary>
        /// Only a change from null to a command subscribes, and only a change from a command to
        /// null unsubscribes. Any other UIElement type passes the check, and the handler reads the
        /// current command on every move.
        /// </summary>
        private static void ImagePanChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            UIElement targetElement = target as UIElement;

            if (targetElement == null)
                throw new System.InvalidOperationException("This behavior can be attached to UIElement item only that support 'MousePan' event.");

            if (e.NewValue != null && e.OldValue == null)
            {
                targetElement.MouseMove += new MouseEventHandler(element_MouseMove);
            }

            else if (e.NewValue == null && e.OldValue != null)
            {
                targetElement.MouseMove -= new MouseEventHandler(element_MouseMove);
            }

        }

        private static void element_MouseMove(object sender, MouseEventArgs e)
        {
            // The element may be any UIElement; the handler casts its sender to one.
            var senderElement = (UIElement)sender;
            var command = (ICommand)senderElement.GetValue(ImagePanProperty);
            var element = VisualTreeHelper.GetParent(senderElement);
            // Both points start at (-1, -1) and keep that value if reading a position throws
            // InvalidOperationException. (-1, -1) therefore marks a position that could not be
            // read.
            Point relativePosition = new Point(-1, -1);
            Point absolutePosition = new Point(-1, -1);

            try
            {
                absolutePosition = e.GetPosition((UIElement)element);
                relativePosition = e.MouseDevice.GetPosition(senderElement);
            }
            catch (System.InvalidOperationException)
            {
                
            }
            
            // Marking the move handled means ordinary MouseMove handlers on the image's ancestors
            // do not run for movement over the image.
            e.Handled = true;
            var args = new ImagePanBehaviourArgs
            {
                Sender = senderElement,
                MousePosition = relativePosition,
                MouseLeftButtonState = e.LeftButton, 
                AbsoluteMousePosition = absolutePosition
            };

            if (command.CanExecute(args))
            {
                command.Execute(args);
            }
        }
    }

    public class ImagePanBehaviourArgs
    {
        /// <summary>
        /// Get/Set the UIElement Sender
        /// </summary>
        public UIElement Sender { get; set; }

        /// <summary>
        /// Pointer position relative to the image itself.
        /// </summary>
        public Point MousePosition { get; set; }

        /// <summary>
        /// Pointer position relative to the image's direct visual parent.
        /// </summary>
        public Point AbsoluteMousePosition { get; set; }

        /// <summary>
        /// Get/Set the Left Mouse Button State
        /// </summary>
        public MouseButtonState MouseLeftButtonState { get; set; }
    }
}
