using System;

namespace Spark.UserControls.Messaging
{
    /// <summary>
    /// Class is containing an Uid of selected Control Keyboard
    /// This class is used to inform that a new Control Keyboard
    /// was selected
    /// </summary>
    public class SelectedControlKeyboardChanged
    {
        #region Constructor
        public SelectedControlKeyboardChanged(Guid controlKeyboardUid)
        {
            ControlKeyboardUid = controlKeyboardUid;
        }

        #endregion Constructor

        public Guid ControlKeyboardUid { get; private set; }
    }
}
