/*
 * Holds what discovery learned about one network camera and derives the values the program needs
 * from it. These include the primary and link-local addresses, a product code and name looked up
 * in SupportedCameras, an HTTP port kept as text in AdditionalInfo, and finally a stored camera
 * record through DeviceDto. Status changes raise OnStatusChanged only when the value actually
 * differs. Equality and hashing use the discovered identity fields, so two reports of the same
 * camera with the same details count as equal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using Spark.DAL.ObjectModel;
using Spark.Localization;
using Spark.Sdk.Cameras.Sys.Network;
using Spark.Utils;
using Spark.Utils.Extensions;
using Topics.Radical.Linq;

namespace Spark.Cameras.Services.CameraDiscoveryService
{
    public class DiscoveredDevice
    {
        private DiscoveredDeviceStatus status;

        /// <summary>
        /// Strings start empty and collections start empty instead of null, so the derived
        /// properties and ToString can read them without null checks. Only Credentials starts as
        /// null. Status goes through its setter, which raises OnStatusChanged only if Unvailable
        /// differs from the field's default value.
        /// </summary>
        public DiscoveredDevice()
        {
            this.VendorName = string.Empty;
            this.ModelName = string.Empty;
            this.ModelNumber = string.Empty;
            this.FriendlyName = string.Empty;
            this.PresentationUrl = string.Empty;
            this.SerialNumber = string.Empty;
            this.IpAddresses = new IPAddress[0];
            this.MacAddress = PhysicalAddress.None;
            this.FwVersion = Localization.Strings.NotAvailable;
            this.FwDate = DateTime.MinValue;
            this.Status = DiscoveredDeviceStatus.Unvailable;
            this.AdditionalInfo = new Dictionary<string, string>();
            this.Credentials = null;
            this.NetworkParameters = new Network(); 
        }

        public string Protocol { get; set; }

        /// <summary>
        /// Gets or sets the name of the vendor.
        /// </summary>
        /// <value>
        /// The name of the vendor.
        /// </value>
        public string VendorName { get; set; }

        /// <summary>
        /// Gets or sets the name of the model.
        /// </summary>
        /// <value>
        /// The name of the model.
        /// </value>
        public string ModelName { get; set; }

        /// <summary>
        /// Gets or sets the model number.
        /// </summary>
        /// <value>
        /// The model number.
        /// </value>
        public string ModelNumber { get; set; }

        /// <summary>
        /// Gets or sets the name of the friendly.
        /// </summary>
        /// <value>
        /// The name of the friendly.
        /// </value>
        public string FriendlyName { get; set; }

        /// <summary>
        /// Gets or sets the presentation URL.
        /// </summary>
        /// <value>
        /// The presentation URL.
        /// </value>
        public string PresentationUrl { get; set; }

        /// <summary>
        /// Gets or sets the serial number.
        /// </summary>
        /// <value>
        /// The serial number.
        /// </value>
        public string SerialNumber { get; set; }

        /// <summary>
        /// Gets or sets the ip addresses.
        /// </summary>
        /// <value>
        /// The ip addresses.
        /// </value>
        public IPAddress[] IpAddresses { get; set; }

        /// <summary>
        /// Gets the primary ip address.
        /// </summary>
        /// <value>
        /// The primary ip address.
        /// </value>
        public IPAddress PrimaryIpAddress
        {
            get
            {
                // Takes the first address, in array order, that is not IPv4 link-local. IPv6
                // link-local addresses are not excluded here. With no such address it returns
                // IPAddress.None instead of null, so callers always get a non-null value.
                IPAddress primaryIpAddress = this.IpAddresses.FirstOrDefault(a => !a.IsIpv4LinkLocal());

                if (primaryIpAddress == null)
                {
                    return IPAddress.None;
                }

                return primaryIpAddress;
            }
        }

        public IPAddress[] LinkLocalAddresses
        {
            get 
            {
                // Unlike PrimaryIpAddress, this includes both IPv4 and IPv6 link-local addresses,
                // in the order of IpAddresses. A new array is built on every read.
                return this.IpAddresses.Where(a => a.IsIpv4LinkLocal() || a.IsIPv6LinkLocal).ToArray();
            }
        }

        public bool HasLinkLocalAddress
        {
            get
            {
                return this.LinkLocalAddresses.Any();
            }
        }

        /// <summary>
        /// Gets or sets the mac address.
        /// </summary>
        /// <value>
        /// The mac address.
        /// </value>
        public PhysicalAddress MacAddress { get; set; }

        public string ProductCode
        {
            get
            {
                // Prefers ModelNumber. For example, ModelNumber "  " with ModelName "X" gives "X",
                // because a whitespace-only value counts as missing.
                return string.IsNullOrWhiteSpace(this.ModelNumber) ? this.ModelName : this.ModelNumber;
            }
        }

        public string ProductName
        {
            get
            {
                // Any exception from the lookup is swallowed and, like a null result, falls back
                // to ModelName.
                try
                {
                    var model = SupportedCameras.GetCameraModelByProductCode(this.ProductCode);
                    if (model != null)
                    {
                        return model.ProductName;
                    }
                }
                catch
                {
                }

                return this.ModelName;
            }
        }

        /// <summary>
        /// Gets or sets the firmware version.
        /// </summary>
        /// <value>
        /// The firmware version.
        /// </value>
        public string FwVersion { get; set; }

        /// <summary>
        /// Gets or sets the firmware date.
        /// </summary>
        /// <value>
        /// The firmware date.
        /// </value>
        public DateTime FwDate { get; set; }

        /// <summary>
        /// Occurs when [on status changed].
        /// </summary>
        public event DiscoveredDeviceStatusChangedHandler OnStatusChanged;

        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        /// <value>
        /// The status.
        /// </value>
        public DiscoveredDeviceStatus Status
        {
            get
            {
                return this.status;
            }

            set
            {
                // Assigning the current value again raises no event.
                if (status != value)
                {
                    DiscoveredDeviceStatus oldStatus = status;
                    this.status = value;
                    this.FireOnStatusChanged(oldStatus, this.status);
                }
            }
        }

        /// <summary>
        /// Gets the additional info.
        /// </summary>
        /// <value>
        /// The additional info.
        /// </value>
        public IDictionary<string, string> AdditionalInfo { get; set; }

        public ushort HttpPort
        {
            get
            {
                // The port is stored as text under the key "http_port". A missing key, or text
                // that ushort.Parse rejects such as "abc" or "70000", gives the default 80.
                if (this.AdditionalInfo.ContainsKey("http_port"))
                {
                    try
                    {
                        return ushort.Parse(this.AdditionalInfo["http_port"]);
                    }
                    catch (Exception)
                    {
                    }
                }

                return 80;
            }

            set
            {
                // Writes the value as decimal text, replacing an existing entry or adding a new
                // one. Any exception from the dictionary is swallowed.
                if (this.AdditionalInfo.ContainsKey("http_port"))
                {
                    try
                    {
                        this.AdditionalInfo["http_port"] = value.ToString();
                    }
                    catch (Exception)
                    {
                    }
                }
                else
                {
                    try
                    {
                        this.AdditionalInfo.Add("http_port", value.ToString());
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Converts to camera.
        /// </summary>
        /// <returns>A new Camera instance coming from current instance of DiscoveredDevice.</returns>
        public virtual BaseCamera DeviceDto
        {
            get
            {
                // Any exception while building the record leaves the result null instead of
                // propagating. Examples are a failed lookup, a DTO type that cannot be created, or
                // a failing encoder clone.
                try
                {
                    var model = SupportedCameras.GetCameraModelByProductCode(this.ProductCode);
                    if (model != null)
                    {
                        // The DTO class comes from the model entry, so each supported product maps
                        // to its own Camera subclass. A type that is not a Camera gives null, and
                        // the property returns null.
                        var cameraDto = Activator.CreateInstance(model.CameraDtoType) as Camera;
                        if (cameraDto != null)
                        {
                            cameraDto.CameraModelId = model.CameraModelId;
                            cameraDto.Description = this.ProductCode;
                            cameraDto.HttpPort = this.HttpPort;
                            // If NetworkParameters.Primary is null, this throws and the catch
                            // makes the whole property return null.
                            cameraDto.RtspPort = (int)this.NetworkParameters.Primary.RtspPort;

                            // Each default encoder is cloned, so the new record does not share
                            // encoder objects with the model entry.
                            model.DefaultEncoders.ForEach(
                                enc => 
                                {
                                    cameraDto.Encoders.Add(enc.Clone() as MediaSourceEncoder);
                                });
                            
                            IPAddress cameraAddress = LinkLocalAddresses.FirstOrDefault();
                            if (cameraAddress == null)
                            {
                                cameraAddress = this.PrimaryIpAddress;
                            }

                            cameraDto.Ip = cameraAddress.ToString();

                            var sparkDevice = cameraDto as SparkCamera;
                            if (sparkDevice != null)
                            {
                                // Ip4k is chosen in this order. First comes the second link-local
                                // address when there are at least two. Next comes
                                // NetworkParameters.Secondary.Ip when it parses as an address.
                                // Last comes the second non-link-local address when there are at
                                // least two.
                                if (NetworkParameters.Secondary != null)
                                {
                                    sparkDevice.RtspPort4k = (int)NetworkParameters.Secondary.RtspPort;

                                    IPAddress ip4k = IPAddress.None;
                                    if (LinkLocalAddresses.Length > 1)
                                    {
                                        ip4k = LinkLocalAddresses[1];
                                    }
                                    else if (!IPAddress.TryParse(NetworkParameters.Secondary.Ip, out ip4k))
                                    {
                                        ip4k = IPAddress.None;
                                        var ipAddresses = IpAddresses.Where(a => !a.IsIpv4LinkLocal() && !a.IsIPv6LinkLocal).ToArray();
                                        if (ipAddresses.Length > 1)
                                        {
                                            ip4k = ipAddresses[1];
                                        }
                                    }

                                    sparkDevice.Ip4k = ip4k.ToString();
                                }
                            }

                            // Only a NetworkCredential is copied. Any other ICredentials leaves
                            // AuthenticationRequired, Username and Password unset.
                            if (this.Credentials != null)
                            {
                                var credential = this.Credentials as NetworkCredential;
                                if (credential != null)
                                {
                                    cameraDto.AuthenticationRequired = true;
                                    cameraDto.Username = credential.UserName;
                                    cameraDto.Password = credential.Password;
                                }
                            }

                            return cameraDto;
                        }
                    }
                }
                catch (Exception)
                {
                }

                return null;
            }
        }

        /// <summary>
        /// Gets or sets credentials.
        /// </summary>
        public ICredentials Credentials { get; set; }

        public Network NetworkParameters {get; set; }

        /// <summary>
        /// Fires the OnStatusChanged event.
        /// </summary>
        /// <param name="oldStatus">The old status.</param>
        /// <param name="newStatus">The new status.</param>
        private void FireOnStatusChanged(DiscoveredDeviceStatus oldStatus, DiscoveredDeviceStatus newStatus)
        {
            if (this.OnStatusChanged != null)
            {
                this.OnStatusChanged(this, new DiscoveredDeviceStatusChangedArgs(oldStatus, newStatus));
            }
        }

        /// <summary>
        /// The same reference, or two nulls, compares equal, and a single null does not. Otherwise
        /// every address of a must appear in b and every address of b must appear in a under
        /// IPAddressComparer, and the MAC, firmware and
        /// name fields must match. Protocol, Status, Credentials, AdditionalInfo and
        /// NetworkParameters are not compared.
        /// </summary>
        public static bool operator ==(DiscoveredDevice a, DiscoveredDevice b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }

            if (((object)a == null) || ((object)b == null))
            {
                return false;
            }

            return a.IpAddresses.Except(b.IpAddresses, new IPAddressComparer()).None() &&
                   b.IpAddresses.Except(a.IpAddresses, new IPAddressComparer()).None() &&
                   a.MacAddress.Equals(b.MacAddress) &&
                   a.FwVersion == b.FwVersion &&
                   a.FwDate == b.FwDate &&
                   a.VendorName == b.VendorName &&
                   a.ModelName == b.ModelName &&
                   a.ModelNumber == b.ModelNumber &&
                   a.FriendlyName == b.FriendlyName &&
                   a.PresentationUrl == b.PresentationUrl &&
                   a.ProductCode == b.ProductCode &&
                   a.SerialNumber == b.SerialNumber;
        }

        public static bool operator !=(DiscoveredDevice a, DiscoveredDevice b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            // Requires the exact same runtime type, so a subclass instance never equals a plain
            // DiscoveredDevice even where == would return true.
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }

            var dd = (DiscoveredDevice)obj;
            return this == dd;
        }

        public override int GetHashCode()
        {
            // Built from the same fields that == compares, leaving out Protocol, Status,
            // Credentials, AdditionalInfo and NetworkParameters as it does.
            return HashCodeHelper.GetHashCode(
                this.IpAddresses,
                this.MacAddress,
                this.FwVersion,
                this.FwDate,
                this.VendorName,
                this.ModelName,
                this.ModelNumber,
                this.FriendlyName,
                this.PresentationUrl,
                this.SerialNumber,
                this.ProductCode);
        }

        public override string ToString()
        {
            var str = string.Format(
                    "Protocol: {0} - VendorName: {1} - ProductCode: {2} - ModelName: {3} - ModelNumber: {4} - FriendlyName: {5} - PresentationUrl: {6} SerialNumber: {7} - MacAddress {8} - HttpPort: {9} - FwVersion: {10} - FwDate: {11}", 
                    this.Protocol, 
                    this.VendorName, 
                    this.ProductCode, 
                    this.ModelName, 
                    this.ModelNumber, 
                    this.FriendlyName, 
                    this.PresentationUrl, 
                    this.SerialNumber,
                    this.MacAddress.ToString('-'), 
                    this.HttpPort, 
                    this.FwVersion, 
                    this.FwDate);

            // Each address is appended as " - Ip: x" in array order. With no addresses, nothing is
            // appended.
            foreach (var ip in this.IpAddresses)
            {
                str = string.Format("{0} - Ip: {1}", str, ip);
            }

            return str;
        }
    }
}
