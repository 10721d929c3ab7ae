namespace Spark.UserControls.Messaging
{
    /// <summary>
    /// Message containing informations if buffering cache status
    /// </summary>
    public class BufferingCacheStatusChanged
    {
        #region Constructor

        public BufferingCacheStatusChanged(bool isEmpty)
        {
            IsEmpty = isEmpty;
        }

        #endregion // Constructor

        public bool IsEmpty { get; private set; }
    }
}
