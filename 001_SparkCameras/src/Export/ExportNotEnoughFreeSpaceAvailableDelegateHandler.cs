namespace Spark.Cameras.Export
{
    /// <summary>
    /// Method handle type for <see cref="IExportProcessManager.ExportNotEnoughFreeSpaceAvailable"/> event.
    /// </summary>
    /// <param name="sender">The instance that raises the event.</param>
    /// <param name="e">Argument of the event.</param>
    public delegate void ExportNotEnoughFreeSpaceAvailableDelegateHandler(object sender, ExportNotEnoughFreeSpaceAvailableArgs e);
}
