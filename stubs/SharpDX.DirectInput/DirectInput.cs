// Stand-in for SharpDX.DirectInput: the DirectInput entry point, enumerating the game controllers attached here (none on these machines).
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
    }

    public class DirectInput : IDisposable
    {
        // no DirectInput devices exist on these machines: the list of attached devices stays empty
        private readonly List<DeviceInstance> devices = new List<DeviceInstance>();

        public IList<DeviceInstance> GetDevices(DeviceClass deviceClass, DeviceEnumerationFlags flags)
        {
            return devices.AsReadOnly();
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
