namespace Spark.Cameras.Export
{
    /// <summary>
    /// Method handle type for <see cref="IExportProcessManager.ExportStatisticsUpdatedEvent"/> event.
    /// </summary>
    /// <param name="sender">The instance that raises the event.</param>
    /// <param name="args">Argument of the event.</param>
    public delegate void ExportStatisticsUpdatedDelegateHandle(object sender, ExportStatisticsEventArgs args);
}
