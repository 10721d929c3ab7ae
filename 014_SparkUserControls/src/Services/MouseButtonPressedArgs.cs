/*
 * Event data for a mouse button press that pairs a DirectInput mouse state with the button that
 * was pressed.
 */
using System;
using System.Windows.Input;
using SharpDX.DirectInput;

namespace Spark.UserControls.Services
{
    public class MouseButtonPressedArgs : EventArgs
    {
        public MouseButtonPressedArgs(MouseState mouseState, MouseButton mouseButton)
        {
            State = mouseState;
            Button = mouseButton;
        }

        /// <summary>
        /// Full mouse state, so handlers can read other buttons or movement as well as Button.
        /// </summary>
        public MouseState State { get; private set; }

        public MouseButton Button { get; private set; }
    }
}
