using System;

namespace Spark.Client.Sdk.Players
{
    /// <summary>
    /// Stores the data for events that provide information about whether an always working method can execute.
    /// </summary>
    public class CanExecutePlayerOperationsChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CanExecutePlayerOperationsChangedEventArgs"/> 
        /// class with the specified old and new values.
        /// </summary>
        /// <param name="oldValue">The change's old value.</param>
        /// <param name="newValue">The change's new value.</param>
        public CanExecutePlayerOperationsChangedEventArgs(bool oldValue, bool newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        /// <summary>
        /// Gets the change's old value.
        /// </summary>
        public bool OldValue { get; private set; }

        /// <summary>
        /// Gets the change's new value.
        /// </summary>
        public bool NewValue { get; private set; }
    }
}
