/*
 * Tells OnChanged handlers whether a notification came from this object's own save or from an
 * outside change to the file.
 */
using System;

namespace Spark.DAL
{
    public class CommonSettingsChangedEventArgs : EventArgs
    {
        public CommonSettingsChangedEventArgs(bool isOneOfMyChanges)
        {
            this.IsOneOfMyChanges = isOneOfMyChanges;
        }
        
        public bool IsOneOfMyChanges
        {
            get;
            private set;
        }
    }
}
