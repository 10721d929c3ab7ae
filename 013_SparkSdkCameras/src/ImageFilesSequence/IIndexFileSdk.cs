/*
 * Extends IAtomicSdk with read-only folder paths for high-resolution, low-resolution and thumbnail
 * images, an index filename, and maps from stream id to resolution path and to video encoder.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Spark.Sdk.Cameras.ImageFilesSequence
{
    public interface IIndexFileSdk : IAtomicSdk
    {
        string HighResolutionPath { get; }
        string LowResolutionPath { get; }
        string ThumbnailsPath { get; }
        string IndexFilename { get; }
        Dictionary<string, string> StreamIdResolutionPathMap { get; }
        Dictionary<string, Streams.VideoEncoder> VideoCodecsMap { get; }
    }
}
