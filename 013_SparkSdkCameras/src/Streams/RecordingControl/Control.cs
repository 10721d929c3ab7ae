/*
 * Commands and contexts passed to DoRecordingControl; without XmlEnum attributes, XmlSerializer
 * writes the member names as they are.
 */
using System.Xml.Serialization;
namespace Spark.Sdk.Cameras.Streams.RecordingControl
{
    public enum RecordingCommand
    {
        start,
        stop,
    }

    public enum RecordingContext
    {
        now,
        boot,
        startRec,
        stopRec,
        startThumb,
        stopThumb,
        Recording,
    }
}
