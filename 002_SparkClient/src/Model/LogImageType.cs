/*
 * Image categories for log levels Debug through Warn, plus Custom, with fixed numeric values.
 */
namespace Spark.Client.Model
{
    public enum LogImageType
    {
        Debug = 0,
        Error = 1,
        Fatal = 2,
        Info = 3,
        Warn = 4,
        Custom = 5
    }
}
