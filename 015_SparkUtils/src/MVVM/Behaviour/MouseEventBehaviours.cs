/*
 * Plain data holders for mouse event details, one class per kind of event, with public getters and
 * setters and no logic of their own. Each carries the same core of MousePosition, SenderElement
 * and OriginalSource. A class adds only what its event needs beyond that, such as which button was
 * involved, the state of the left or right button, a wheel delta or the raw event arguments.
 * Because every property is settable, whoever builds an instance decides what each one holds, and
 * a receiver can read or change them freely.
 */
using System.Windows;
using System.Windows.Input;

namespace Spark.Utils.MVVM.Behaviour
{
    /// <summary>
    /// Holds only the shared core of position, sender and original source, with no button state.
    /// MouseLeftButtonUpBehaviourArgs, PreviewMouseLeftButtonUpBehaviourArgs,
    /// MouseLeaveBehaviourArgs and MouseEnterBehaviourArgs have exactly the same shape.
    /// </summary>
    public class MouseLeftButtonDownBehaviourArgs
    {
        /// <summary>
        /// Get/Set Mouse position
        /// </summary>
        public Point MousePosition { get; set; }

        /// <summary>
        /// Get/Set Sender UIElement
        /// </summary>
        public UIElement SenderElement { get; set; }

        /// <summary>
        /// Get/Set Original source
        /// </summary>
        public object OriginalSource { get; set; }
    }

    /// <summary>
    /// Unlike the other left-button classes, it also keeps the full MouseButtonEventArgs. A
    /// receiver can therefore reach anything the three copied values leave out, or set Handled on
    /// the original event to stop it travelling further through the element tree.
    /// </summary>
    public class PreviewMouseLeftButtonDownBehaviourArgs
    {
        /// <summary>
        /// Get/Set Mouse position
        /// </summary>
        public Point MousePosition { get; set; }

        /// <summary>
        /// Get/Set Sender UIElement
        /// </summary>
        public UIElement SenderElement { get; set; }

        /// <summary>
        /// Get/Set Original source
        /// </summary>
        public object OriginalSource { get; set; }

        /// <summary>
        /// Get/Set the arguments passed from the original event that the behavior is binded to.
        /// </summary>
        public MouseButtonEventArgs MouseButtonEventArgs { get; set; }
    }

    /// <summary>
    /// Has the same shape as MouseLeftButtonDownBehaviourArgs. It keeps no reference to the
    /// original event arguments, so a receiver cannot mark that event handled through it.
    /// </summary>
    public class PreviewMouseLeftButtonUpBehaviourArgs
    {
        /// <summary>
        /// Get/Set Mouse position
        /// </summary>
        public Point MousePosition { get; set; }

        /// <summary>
        /// Get/Set Sender UIElement
        /// </summary>
        public UIElement SenderElement { get; set; }

        /// <summary>
        /// Get/Set Original source
        /// </summary>
        public object OriginalSource { get; set; }
    }

    /// <summary>
    /// Carries only position, sender and original source, so a receiver learns where the release
    /// happened but not the state of any other button.
    /// </summary>
    public class MouseLeftButtonUpBehaviourArgs
    {
        /// <summary>
        /// Get/Set Mouse position
        /// </summary>
        public Point MousePosition { get; set; }

        /// <summary>
        /// Get/Set Sender UIElement
        /// </summary>
        public UIElement SenderElement { get; set; }

        /// <summary>
        /// Get/Set Original source
        /// </summary>
        public object OriginalSource { get; set; }
    }

    /// <summary>
    /// Holds no button state, so a receiver learns only the stored point, the element and the
    /// original source.
    /// </summary>
    public class MouseRightButtonDownBehaviourArgs
    {
        /// <summary>
        /// Get/Set Mouse position
        /// </summary>
        public Point MousePosition { get; set; }

        /// <summary>
        /// Get/Set Sender UIElement
        /// </summary>
        public UIElement SenderElement { get; set; }

        /// <summary>
        /// Get/Set Original source
        /// </summary>
        public object OriginalSource { get; set; }
    }

    /// <summary>
    /// Besides the shared core, it reports MouseLeftButton as a MouseButtonState. This lets a
    /// receiver tell whether the left button was Pressed or Released at the moment the instance was
    /// filled.
    /// </summary>
    public class MouseRightButtonUpBehaviourArgs
    {
        /// <summary>
        /// Get/Set Mouse position
        /// </summary>
        public Point MousePosition { get; set; }

        /// <summary>
        /// Get/Set Sender UIElement
        /// </summary>
        public UIElement SenderElement { get; set; }

        /// <summary>
        /// Get/Set Original source
        /// </summary>
        public object OriginalSource { get; set; }
        /// <summary>
        /// Get/Set the mouse left button
        /// </summary>
        public MouseButtonState MouseLeftButton { get; set; }
    }

    /// <summary>
    /// Reports both MouseLeftButton and MouseRightButton, which lets a receiver tell a plain hover,
    /// with both Released, from a drag with either button Pressed.
    /// </summary>
    public class MouseMoveBehaviourArgs
    {
        /// <summary>
        /// Get/Set Mouse position
        /// </summary>
        public Point MousePosition { get; set; }

        /// <summary>
        /// Get/Set Sender UIElement
        /// </summary>
        public UIElement SenderElement { get; set; }

        /// <summary>
        /// Get/Set Original source
        /// </summary>
        public object OriginalSource { get; set; }
        /// <summary>
        /// Get/Set the mouse left button
        /// </summary>
        public MouseButtonState MouseLeftButton { get; set; }
        /// <summary>
        /// Get/Set the mouse right button
        /// </summary>
        public MouseButtonState MouseRightButton { get; set; }
    }

    /// <summary>
    /// Has the same shape as MouseEnterBehaviourArgs and carries no button or wheel state.
    /// </summary>
    public class MouseLeaveBehaviourArgs
    {
        /// <summary>
        /// Get/Set Mouse position
        /// </summary>
        public Point MousePosition { get; set; }

        /// <summary>
        /// Get/Set Sender UIElement
        /// </summary>
        public UIElement SenderElement { get; set; }

        /// <summary>
        /// Get/Set Original source
        /// </summary>
        public object OriginalSource { get; set; }
    }

    public class MouseEnterBehaviourArgs
    {
        /// <summary>
        /// Get/Set Mouse position
        /// </summary>
        public Point MousePosition { get; set; }

        /// <summary>
        /// Get/Set Sender UIElement
        /// </summary>
        public UIElement SenderElement { get; set; }

        /// <summary>
        /// Get/Set Original source
        /// </summary>
        public object OriginalSource { get; set; }
    }

    /// <summary>
    /// Adds MouseDelta as a signed int, so a receiver can read the direction from its sign. By the
    /// usual WPF convention, a positive delta means the wheel turned away from the user.
    /// </summary>
    public class MouseWheelBehaviourArgs
    {
        /// <summary>
        /// Get/Set Mouse delta
        /// </summary>
        public int MouseDelta { get; set; }

        /// <summary>
        /// Get/Set Mouse position
        /// </summary>
        public Point MousePosition { get; set; }

        /// <summary>
        /// Get/Set Sender UIElement
        /// </summary>
        public UIElement SenderElement { get; set; }

        /// <summary>
        /// Get/Set Original source
        /// </summary>
        public object OriginalSource { get; set; }
    }

    /// <summary>
    /// Adds Timestamp and MouseDevice next to MouseDelta. These three values are exactly what the
    /// WPF MouseWheelEventArgs constructor takes, so a receiver can build a fresh wheel event from
    /// them and raise it on another element.
    /// </summary>
    public class PreviewMouseWheelBehaviourArgs
    {
        /// <summary>
        /// Get/Set the event timestamp
        /// </summary>
        public int Timestamp { get; set; }

        /// <summary>
        /// Get/Set the mouse device
        /// </summary>
        public MouseDevice MouseDevice { get; set; }

        /// <summary>
        /// Get/Set Mouse delta
        /// </summary>
        public int MouseDelta { get; set; }

        /// <summary>
        /// Get/Set Mouse position
        /// </summary>
        public Point MousePosition { get; set; }

        /// <summary>
        /// Get/Set Sender UIElement
        /// </summary>
        public UIElement SenderElement { get; set; }

        /// <summary>
        /// Get/Set Original source
        /// </summary>
        public object OriginalSource { get; set; }
    }

    public class MouseDownBehaviourArgs
    {
        /// <summary>
        /// Names the button as a MouseButton value, so this one class serves left, middle, right
        /// and extra buttons alike.
        /// </summary>
        public MouseButton Button { get; set; }

        /// <summary>
        /// Get/Set Mouse position
        /// </summary>
        public Point MousePosition { get; set; }

        /// <summary>
        /// Get/Set Sender UIElement
        /// </summary>
        public UIElement SenderElement { get; set; }

        /// <summary>
        /// Get/Set Original source
        /// </summary>
        public object OriginalSource { get; set; }
    }

    public class MouseDoubleClickBehaviourArgs
    {
        /// <summary>
        /// Names the button that was double-clicked as a MouseButton value, so one class covers
        /// every button.
        /// </summary>
        public MouseButton Button { get; set; }

        /// <summary>
        /// Get/Set Mouse position
        /// </summary>
        public Point MousePosition { get; set; }

        /// <summary>
        /// Get/Set Sender UIElement
        /// </summary>
        public UIElement SenderElement { get; set; }

        /// <summary>
        /// Get/Set Original source
        /// </summary>
        public object OriginalSource { get; set; }
    }

    public class MouseUpBehaviourArgs
    {
        /// <summary>
        /// Names the released button as a MouseButton value, so one class covers every button.
        /// </summary>
        public MouseButton Button { get; set; }

        /// <summary>
        /// Get/Set Mouse position
        /// </summary>
        public Point MousePosition { get; set; }

        /// <summary>
        /// Get/Set Sender UIElement
        /// </summary>
        public UIElement SenderElement { get; set; }

        /// <summary>
        /// Get/Set Original source
        /// </summary>
        public object OriginalSource { get; set; }
    }
}
