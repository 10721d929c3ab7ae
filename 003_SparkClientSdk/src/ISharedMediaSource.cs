/*
 * Delegate types for resource events and for resource alarm events.
 */
namespace Spark.Client.Sdk
{
    public delegate void ResourceEventHandler(object sender, ResourceEventArgs e);
    public delegate void ResourceAlarmEventHandler(object sender, ResourceAlarmEventArgs e);
}
