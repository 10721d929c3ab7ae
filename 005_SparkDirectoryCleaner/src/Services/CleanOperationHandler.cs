using System;

namespace Spark.Directory.Cleaner.Services
{
    /// <summary>
    /// Represents a shared handler used for all CleanOperation events.
    /// </summary>
    public delegate void CleanOperationHandler( Object sender, CleanOperationArgs e );
}
