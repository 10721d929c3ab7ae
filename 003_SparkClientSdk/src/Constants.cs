/*
 * Element and resource-type names of the Spark protocol model, shared by the Export entities
 * (the same names the Protocol entities write as literals in their [ElementName]/[ResourceType]).
 */
namespace Spark.Client.Sdk
{
    internal static class Constants
    {
        internal static class Elements
        {
            public const string Address = "address";
            public const string Authentication = "authentication";
            public const string ConfigClientAccess = Privileges.ConfigClientAccess;
            public const string Connected = "connected";
            public const string Description = "description";
            public const string FileSystem = "filesystem";
            public const string Freesize = "freesize";
            public const string Id = "id";
            public const string Ip = "ip";
            public const string License = "licensed";
            public const string MapsAccess = Privileges.MapsAccess;
            public const string Model = "model";
            public const string ModelName = "modelname";
            public const string Password = "password";
            public const string Path = "path";
            public const string Port = "port";
            public const string ProductCode = "productcode";
            public const string Readonly = "readonly";
            public const string RemotePath = "remotepath";
            public const string Removable = "removable";
            public const string Serial = "serial";
            public const string SerialNumber = "serialnumber";
            public const string Size = "size";
            public const string Type = "type";
            public const string Username = "username";
            public const string Vendor = "vendor";
            public const string Version = "version";
        }

        internal static class Resources
        {
            public const string Device = "device";
            public const string DeviceBridgeModule = "Spark.Module.DeviceBridge";
            public const string DirectoryServiceModule = "Spark.Module.DirectoryService";
            public const string Disk = "disk";
        }
    }
}
