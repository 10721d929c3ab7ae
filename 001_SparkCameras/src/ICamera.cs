/*
 * Defines the base camera contract that the archive, live and virtual PTZ camera interfaces
 * extend. It covers capability flags, initialization, device information queries, time and network
 * reads, network changes, firmware upgrade and reboot. SetNetwork, DoFirmwareUpgrade and DoReboot
 * return process objects (INetworkParametersChangeProcess, IFirmwareUpgradeProcess,
 * IRebootProcess) rather than void.
 */
namespace Spark.Cameras
{
    using System;
    using System.Net.NetworkInformation;
    using Spark.Cameras.MediaSources;
    using Spark.Cameras.Services.FirmwareUpgrade;
    using Spark.Cameras.Services.NetworkParametersChangeMonitor;
    using Spark.Cameras.Services.Reboot;
    using Spark.Client.Sdk;
    using Spark.Sdk.Cameras.Sys.Info;
    using Spark.Sdk.Cameras.Sys.Maintenance;

    /// <summary>
    /// Also extends IMediaSource, which each derived camera interface lists again alongside
    /// ICamera.
    /// </summary>
    public interface ICamera : IMediaSource, IDisposable
    {
        /// <summary>The camera device's name.</summary>
        string Name
        {
            get;
        }

        IStream PreviousEncoder
        {
            get;
        }

        bool IsVirtualPtzSupported
        {
            get;
        }

        /// <summary>
        /// Gets whether the camera have storage support
        /// </summary>
        bool HasArchive
        {
            get;
        }

        bool IsManualRecordingSupported
        {
            get;
        }

        /// <summary>
        /// There are three Initialize overloads: one with no argument, one for a specific encoder
        /// Guid, and one for a VideoStreamTags value.
        /// </summary>
        void Initialize();

        void Initialize(Guid encoderUid);
        void Initialize(VideoStreamTags tag);

        void SetSdkTimeout(int timeout);

        #region Retrieve Information
        Info GetInfo();

        Sdk.Cameras.Sys.Info.Version GetVersionInfo();

        Sensor GetSensorInfo();

        Optics GetOpticsInfo();

        Ethernet GetEthernetInfo();

        Storage GetStorageInfo();

        Sdk.Cameras.Sys.Info.Stream[] GetStreamsInfo();
        #endregion Retrieve Information

        #region Get camera time
        Sdk.Cameras.Sys.Time.Time GetTime();
        #endregion Get camera time

        #region Retrieve and Set Network Parameters
        Sdk.Cameras.Sys.Network.Network GetNetwork();

        /// <summary>
        /// Most settings come as a primary and second pair, such as ip and ip2; the nullable types
        /// let a caller pass null for any value. sparkProtocolTcpPort and its range have no second
        /// counterpart.
        /// </summary>
        INetworkParametersChangeProcess SetNetwork(
            string hostname,
            string hostname2,
            bool? dhcp,
            bool? dhcp2,
            string ip,
            string ip2,
            string mask,
            string mask2,
            string dns,
            string dns2,
            string gateway,
            string gateway2,
            int? httpPort,
            int? httpPort2,
            int? rtspPort,
            int? rtspPort2,
            int? maxKbps,
            int? maxKbps2,
            ushort? sparkProtocolTcpPort,
            ushort? sparkProtocolTcpPortRange);
        #endregion Retrieve and Set Network Parameters

        #region Firmware Upgrade
        bool IsFirmwareUpgradeSupported
        {
            get;
        }

        IFirmwareUpgradeFileParser CreateFirmwareUpgradeFileParser();

        /// <summary>
        /// Generic over the settings type, constrained to FirmwareUpgradeSettings, so a derived
        /// settings class can be passed with its concrete type.
        /// </summary>
        IFirmwareUpgradeProcess DoFirmwareUpgrade<T>(
            PhysicalAddress deviceMacAddress,
            string filename,
            T settings) where T : FirmwareUpgradeSettings;
        #endregion Firmware Upgrade

        #region Reboot
        bool IsRebootSupported { get; }

        /// <summary>
        /// Takes the device MAC address, as DoFirmwareUpgrade does, and returns an IRebootProcess.
        /// </summary>
        IRebootProcess DoReboot(PhysicalAddress deviceMacAddress);
        #endregion Reboot
    }
}
