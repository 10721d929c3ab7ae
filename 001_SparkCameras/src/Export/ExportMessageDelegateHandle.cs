namespace Spark.Cameras.Export
{
    /// <summary>
    /// Types of export message.
    /// </summary>
    public enum ExportMessageType
    {
        Warning,

        Error
    }

    /// <summary>
    /// Method handle type for <see cref="IExportProcessManager.ExportMessageEvent"/> event.
    /// </summary>
    /// <param name="sender">The instance that raises the event.</param>
    /// <param name="args">Argument of the event.</param>
    public delegate void ExportMessageDelegateHandle(object sender, ExportMessageEventArgs args);
}
