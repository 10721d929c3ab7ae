/*
 * A network camera reached through the Spark protocol: the catalogue's record type for the Spark-protocol models.
 */
namespace Spark.DAL.ObjectModel
{
    public class SparkProtocolCamera : Camera
    {
    }
}
