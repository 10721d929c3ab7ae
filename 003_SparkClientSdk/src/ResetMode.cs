/*
 * Reset choices, where a default ResetMode value is None (0).
 */
namespace Spark.Client.Sdk
{
    public enum ResetMode
    {
        None,
        Soft,
        Hard,
    }
}
