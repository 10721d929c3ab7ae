/*
 * Defines event handler signatures for status, resource and privilege changes, each passing the
 * sender and its matching event arguments.
 */
namespace Spark.Protocol.Interop.Common
{
    public delegate void StatusChangeEventHandler(object sender, StatusChangeEventArgs args);
    public delegate void ResourceChangeEventHandler(object sender, ResourceChangeEventArgs args);
    public delegate void PrivilegeChangeEventHandler(object sender, PrivilegeChangeEventArgs args);
}
