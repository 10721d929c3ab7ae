/*
 * Models one device inside an exported package. Plain settings are read and written as named
 * elements through the base Resource helpers, and credentials and address are held in two complex
 * child elements. Child resources such as video inputs, nested devices, aux inputs and outputs and
 * PTZ controllers are listed through GetResources and sorted on each read. Connection and licence
 * states are status values that FireOnStatusChanged routes to typed events, while the unavailable
 * flag is a local field with its own event. Every operation that needs a live device throws
 * NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Export.Factories;
using Spark.Client.Sdk.Extensions;

namespace Spark.Client.Sdk.Export
{
    [ResourceType(Constants.Resources.Device)]
    internal class Device : Resource, IDevice
    {
        /// <summary>
        /// Kept in a plain field rather than in the element store, so only the IsDeviceUnavailable
        /// setter changes it and raises its event.
        /// </summary>
        private bool isDeviceUnavailable;

        public Device(ResourcesFactory resourcesFactory)
            : base(resourcesFactory)
        {
            isDeviceUnavailable = false;
        }

        /// <summary>
        /// Copies the writable settings from another IDevice after the base copy has run. Any
        /// entity that is not an IDevice, including null, raises ArgumentException. ModelName,
        /// ProductCode, SerialNumber and Version have no setter here, so this method leaves them
        /// untouched.
        /// </summary>
        internal override void CopyPropertiesFrom(IEntity originalEntity)
        {
            var originalDevice = originalEntity as IDevice;
            if (originalDevice == null)
                throw new ArgumentException("Cannot initialize device from entity if the entity is not an IDevice.");

            base.CopyPropertiesFrom(originalDevice);

            Id = originalDevice.Id;
            Description = originalDevice.Description;
            Vendor = originalDevice.Vendor;
            Model = originalDevice.Model;

            // Authentication and Ip have no setters, so their values are copied field by field
            // into this device's own complex elements rather than by swapping objects.
            Authentication.Username = originalDevice.Authentication.Username;
            Authentication.Password = originalDevice.Authentication.Password;
            
            Ip.IpAddress = originalDevice.Ip.IpAddress;
            Ip.Port = originalDevice.Ip.Port;
        }

        [ElementName(Constants.Elements.Id)]
        public string Id
        {
            // The setter is internal, so code outside the assembly can read Id but cannot change
            // it.
            get { return GetElementValue<string>(() => Id, string.Empty); }
            internal set { SetElementValue<string>(() => Id, value); }
        }

        [ElementName(Constants.Elements.Description)]
        public string Description
        {
            get { return GetElementValue<string>(() => Description, string.Empty); }
            set { SetElementValue<string>(() => Description, value); }
        }

        [ElementName(Constants.Elements.Vendor)]
        public string Vendor
        {
            get { return GetElementValue<string>(() => Vendor, string.Empty); }
            set { SetElementValue<string>(() => Vendor, value); }
        }

        [ElementName(Constants.Elements.Model)]
        public string Model
        {
            get { return GetElementValue<string>(() => Model, string.Empty); }
            set { SetElementValue<string>(() => Model, value); }
        }

        [ElementName(Constants.Elements.ModelName)]
        public string ModelName
        {
            // Read-only, like ProductCode, SerialNumber and Version below: the value comes only
            // from whatever filled the element store, and an absent element reads as string.Empty.
            get { return GetElementValue<string>(() => ModelName, string.Empty); }
        }

        [ElementName(Constants.Elements.ProductCode)]
        public string ProductCode
        {
            get { return GetElementValue<string>(() => ProductCode, string.Empty); }
        }

        [ElementName(Constants.Elements.SerialNumber)]
        public string SerialNumber
        {
            get { return GetElementValue<string>(() => SerialNumber, string.Empty); }
        }

        [ElementName(Constants.Elements.Version)]
        public string Version
        {
            get { return GetElementValue<string>(() => Version, string.Empty); }
        }
        
        [ElementName(Constants.Elements.Authentication)]
        public DeviceAuthentication Authentication
        {
            // Returns the concrete type so code in this assembly can use the Username and Password
            // setters, as CopyPropertiesFrom does.
            get { return GetComplexElement<DeviceAuthentication>(() => Authentication); }
        }

        /// <summary>
        /// Explicit interface implementation that hands the same object to interface callers as
        /// IDeviceAuthentication.
        /// </summary>
        IDeviceAuthentication IDevice.Authentication
        {
            get { return Authentication; }
        }

        [ElementName(Constants.Elements.Ip)]
        public DeviceIp Ip
        {
            get { return GetComplexElement<DeviceIp>(() => Ip); }
        }

        IDeviceIp IDevice.Ip
        {
            get { return Ip; }
        }

        public IEnumerable<IVideoInput> VideoInputs
        {
            // Sorted by the string Id with the default comparer, so Ids "10" and "2" come out as
            // "10" then "2"; the sort is redone on every enumeration.
            get { return GetResources<VideoInput>().OrderBy(r => r.Id); }
        }

        public IVideoInput CreateVideoInput()
        {
            return CreateResource<VideoInput>();
        }

        public IEnumerable<IDevice> Devices
        {
            // Nested devices are ordered by Name, not by Id like the other child lists.
            get { return GetResources<Device>().OrderBy(r => r.Name); }
        }

        public IDevice CreateDevice()
        {
            return CreateResource<Device>();
        }

        public IEnumerable<IAuxInput> AuxInputs
        {
            get { return GetResources<AuxInput>().OrderBy(r => r.Id); }
        }

        public IAuxInput CreateAuxInput()
        {
            return CreateResource<AuxInput>();
        }

        public IEnumerable<IAuxOutput> AuxOutputs
        {
            get { return GetResources<AuxOutput>().OrderBy(r => r.Id); }
        }

        public IAuxOutput CreateAuxOutput()
        {
            return CreateResource<AuxOutput>();
        }

        /// <summary>
        /// True when at least one PtzController child resource exists; this class offers no way to
        /// create one.
        /// </summary>
        public bool HasPtzControllers
        {
            get { return PtzControllers.Any(); }
        }

        public IEnumerable<IPtzController> PtzControllers
        {
            get { return GetResources<PtzController>().OrderBy(r => r.Id); }
        }
        
        [ElementName(Constants.Elements.Connected)]
        public bool IsDeviceConnected
        {
            // Backed by a status value rather than a config element, so changes reach listeners
            // through FireOnStatusChanged and OnDeviceConnectedStatusChanged.
            get { return GetBooleanStatusValue<bool>(() => IsDeviceConnected); }
            set { SetBooleanStatusValue<bool>(() => IsDeviceConnected, value); }
        }

        public bool IsDeviceUnavailable
        {
            get { return isDeviceUnavailable; }
            set
            {
                // The event is raised only on a real change: setting false twice raises it once at
                // most. The handler receives EventArgs.Empty and must read the new value from the
                // property.
                if (isDeviceUnavailable != value)
                {
                    isDeviceUnavailable = value;
                    if (OnDeviceUnavailableStatusChanged != null)
                        OnDeviceUnavailableStatusChanged(this, EventArgs.Empty);
                }
            }
        }

        [ElementName(Constants.Elements.License)]
        public bool IsLicensed
        {
            get { return GetBooleanStatusValue<bool>(() => IsLicensed); }
            set { SetBooleanStatusValue<bool>(() => IsLicensed, value); }
        }

        public event BooleanStatusEventHandler OnDeviceConnectedStatusChanged;
        public event EventHandler OnDeviceUnavailableStatusChanged;
        public event BooleanStatusEventHandler OnLicensedStatusChanged;

        /// <summary>
        /// Matches the status by property name, converts the arguments to the boolean form and
        /// raises the matching event. The base call runs whether or not a name matched, so
        /// base-level handlers still see every status change.
        /// </summary>
        internal override void FireOnStatusChanged(StatusEventArgs e)
        {
            if (e.Status.IsNamed<bool>(() => IsDeviceConnected))
            {
                if (OnDeviceConnectedStatusChanged != null)
                    OnDeviceConnectedStatusChanged(this, e.ToBooleanStatusEventArgs());
            }
            else if (e.Status.IsNamed<bool>(() => IsLicensed))
            {
                if (OnLicensedStatusChanged != null)
                    OnLicensedStatusChanged(this, e.ToBooleanStatusEventArgs());
            }

            base.FireOnStatusChanged(e);
        }

        /// <summary>
        /// Starting state for a new device: connected, available and licensed. IsDeviceUnavailable
        /// already starts false, so this line raises no event unless the flag was set earlier.
        /// </summary>
        internal override void SetInitialStatusesValues()
        {
            IsDeviceConnected = true;
            IsDeviceUnavailable = false;
            IsLicensed = true;
        }

        public IEnumerable<IRecorderNode> FindRelatedRecorders()
        {
            // Delegates to the client object held by the base class, passing this device as the
            // key.
            return client.FindDeviceRecorders(this);
        }

        public event OnFirmwareUpgradeProgressEventHandler OnFirmwareUpgradeProgress;
        public event EventHandler OnFirmwareUpgradeCompleted;

        #region Offline form: operations that need a server are not available in an exported package

        /// <summary>
        /// These methods are not async, so the exception is thrown at the call itself rather than
        /// stored in a returned Task.
        /// </summary>
        public System.Threading.Tasks.Task<DeviceConfigurationOptionsResult> GetConfigurationOptions(bool forceRequestToDevice = false)
        {
            throw new System.NotSupportedException();
        }

        public System.Threading.Tasks.Task<DeviceCommandResult> Reboot()
        {
            throw new System.NotSupportedException();
        }

        public System.Threading.Tasks.Task<DeviceFirmwareUpgradeStatusCommandResult> FirmwareUpgrade(string filename)
        {
            throw new System.NotSupportedException();
        }

        public System.Threading.Tasks.Task<DeviceCommandResult> FactoryDefault(DeviceFactoryDefaultsType factoryType)
        {
            throw new System.NotSupportedException();
        }

        public System.Threading.Tasks.Task<DeviceGetDateAndTimeResult> GetDateAndTime()
        {
            throw new System.NotSupportedException();
        }

        public System.Threading.Tasks.Task<DeviceSetDateAndTimeResult> SetDateAndTime(System.DateTime dateTime, SyncType syncType)
        {
            throw new System.NotSupportedException();
        }

        public System.Threading.Tasks.Task<DeviceGetNtpSettingsResult> GetNtpSettings()
        {
            throw new System.NotSupportedException();
        }

        public System.Threading.Tasks.Task<DeviceSetNtpSettingsResult> SetNtpSettings(System.Collections.Generic.List<string> ntpServers)
        {
            throw new System.NotSupportedException();
        }

        public System.Threading.Tasks.Task<DeviceGetNetworkSettingsResult> GetNetworkSettings()
        {
            throw new System.NotSupportedException();
        }

        public System.Threading.Tasks.Task<DeviceResult> SetNetworkSettings(string interfaceID, DeviceNetworkInterface deviceNetworkInterface)
        {
            throw new System.NotSupportedException();
        }

        public System.Threading.Tasks.Task<DeviceGetDnsSettingsResult> GetDnsSettings()
        {
            throw new System.NotSupportedException();
        }

        public System.Threading.Tasks.Task<DeviceSetDnsSettingsResult> SetDnsSettings(bool useDhcp, System.Collections.Generic.List<string> dnsServers)
        {
            throw new System.NotSupportedException();
        }

        public System.Threading.Tasks.Task<DeviceGetNetworkProtocolsSettingsResult> GetNetworkProtocolsSettings()
        {
            throw new System.NotSupportedException();
        }

        public System.Threading.Tasks.Task<DeviceCommandResult> SetNetworkProtocolsSettings(System.Collections.Generic.Dictionary<DeviceNetworkProtocolName, DeviceNetworkProtocolInfo> values)
        {
            throw new System.NotSupportedException();
        }

        public System.Threading.Tasks.Task<DeviceBackupConfigurationResult> BackupConfiguration()
        {
            throw new System.NotSupportedException();
        }

        public System.Threading.Tasks.Task<DeviceCommandResult> ImportConfiguration(string filename)
        {
            throw new System.NotSupportedException();
        }

        #endregion
    }
}
