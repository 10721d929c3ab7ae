/*
 * Exports a device bridge module whose only working operations list its Device resources and
 * create a new one preset with vendor, model, credentials and address. Discovery and
 * supported-device queries need a server and throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Export.Factories;
using Spark.Client.Sdk.Extensions;
using System.Threading.Tasks;

namespace Spark.Client.Sdk.Export
{
    [ModuleType(Constants.Resources.DeviceBridgeModule)]
    class DeviceBridgeModule : Module, IDeviceBridgeModule
    {
        public DeviceBridgeModule(ResourcesFactory resourcesFactory)
            : base(resourcesFactory)
        {
        }

        public IEnumerable<IDevice> Devices
        {
            // Returned in store order, unlike Device.Devices, which sorts by Name.
            get { return GetResources<Device>(); }
        }

        /// <summary>
        /// The initializer sets each field on the new device. A port of 0 is stored as "0" through
        /// DeviceIp. Nothing checks for an existing device with the same address.
        /// </summary>
        public IDevice CreateDevice(string vendor, string model, string username, string password, string ip, ushort port = 0)
        {
            return CreateResource<Device>(
                (device) =>
                {
                    device.Vendor = vendor;
                    device.Model = model;
                    device.Authentication.Username = username;
                    device.Authentication.Password = password;
                    device.Ip.IpAddress = ip;
                    device.Ip.Port = port;
                });
        }

        public Task<ProtocolsResult> GetDiscoveryProtocols()
        {
            throw new NotSupportedException();
        }

        public Task<DiscoveryResult> Discovery(IEnumerable<DiscoveryProtocol> protocols, DiscoveryIterationType iterationType, uint maxItemNumber, uint timeoutSecs)
        {
            throw new NotSupportedException();
        }

        public Task<CommandResult> AbortDiscovery()
        {
            throw new NotSupportedException();
        }

        public Task<SupportedDevicesResult> GetSupportedDevices()
        {
            throw new NotSupportedException();
        }
    }            
}
