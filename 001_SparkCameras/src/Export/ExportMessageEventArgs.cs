/*
 * Wraps one ExportMessage in standard EventArgs so export events can pass it to handlers.
 */
using System;

namespace Spark.Cameras.Export
{
  /// <summary>
  /// Event args carrying an <see cref="ExportMessage"/>
  /// </summary>
  public class ExportMessageEventArgs : EventArgs
  {
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="message">the export message</param>
    public ExportMessageEventArgs(ExportMessage message)
    {
      // Stored as given, null included; only this constructor sets it.
      Message = message;
    }

    /// <summary>
    /// gets the value for message
    /// </summary>
    public ExportMessage Message { get; private set; }
  }
}
