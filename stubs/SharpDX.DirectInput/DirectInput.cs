// Stand-in for SharpDX.DirectInput: the DirectInput entry point, enumerating the devices attached here (the system keyboard and mouse; no game controllers).
using System;
using System.Collections.Generic;

namespace SharpDX.DirectInput
{
    public enum DeviceClass
    {
        All = 0,
        Device = 1,
        Pointer = 2,
        Keyboard = 3,
        GameControl = 4,
    }

    [Flags]
    public enum DeviceEnumerationFlags
    {
        AllDevices = 0,
        AttachedOnly = 1,
        ForceFeeback = 256,
        IncludeAliases = 65536,
        IncludePhantoms = 131072,
        IncludeHidden = 262144,
    }

    public class DeviceInstance
    {
        public Guid InstanceGuid { get; set; }
        public Guid ProductGuid { get; set; }
        public string InstanceName { get; set; }
        public string ProductName { get; set; }

        internal DeviceClass Class { get; set; }
    }

    public class DirectInput : IDisposable
    {
        // DirectInput always has the system keyboard and mouse; no game controller is attached on these machines
        private readonly List<DeviceInstance> devices = new List<DeviceInstance>
        {
            new DeviceInstance { InstanceGuid = SystemGuid.Keyboard, ProductGuid = SystemGuid.Keyboard, InstanceName = "Keyboard", ProductName = "Keyboard", Class = DeviceClass.Keyboard },
            new DeviceInstance { InstanceGuid = SystemGuid.Mouse, ProductGuid = SystemGuid.Mouse, InstanceName = "Mouse", ProductName = "Mouse", Class = DeviceClass.Pointer },
        };

        public IList<DeviceInstance> GetDevices(DeviceClass deviceClass, DeviceEnumerationFlags flags)
        {
            return devices.FindAll(d => deviceClass == DeviceClass.All || d.Class == deviceClass).AsReadOnly();
        }

        internal DeviceInstance Find(Guid instanceGuid)
        {
            return devices.Find(d => d.InstanceGuid == instanceGuid);
        }

        public void Dispose()
        {
        }
    }
}
