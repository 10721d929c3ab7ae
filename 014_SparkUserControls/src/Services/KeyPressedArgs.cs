/*
 * Event data for a key press that pairs a DirectInput keyboard state with the key involved.
 */
using System;
using SharpDX.DirectInput;

namespace Spark.UserControls.Services
{
    public class KeyPressedArgs : EventArgs
    {
        public KeyPressedArgs(KeyboardState state, Key key)
        {
            State = state;
            Key = key;
        }

        /// <summary>
        /// Full keyboard state, so handlers can check other keys as well as Key.
        /// </summary>
        public KeyboardState State { get; private set; }

        public Key Key { get; private set; }
    }
}
