/*
 * A local Spark archive described as a file-based camera: the catalogue's record type for the archive model.
 */
namespace Spark.DAL.ObjectModel
{
    public class SparkArchiveCamera : FileBaseCamera
    {
    }
}
