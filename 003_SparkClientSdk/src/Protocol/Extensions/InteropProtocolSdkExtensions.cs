/*
 * Converts between the interop protocol types and the SDK's own types, and finds the SDK protocol
 * class for a protocol resource, module or node. The Is and Get...Type methods compare a protocol
 * object's type value or name with the value that the Type overloads of GetResourceType,
 * GetModuleType and GetNodeType give for a class. The device network converters work in both
 * directions and never return null: a null input becomes an object with empty fields. The
 * configuration converters mostly pass null through as null, and a whole network configuration is
 * built from the section converters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Extensions;
using Spark.Client.Sdk.Protocol;
using Spark.Client.Sdk.Protocol.Extensions;
using Spark.Protocol.Interop.Client;
using Spark.Protocol.Interop.Common;
using Spark.Protocol.Interop.Packets.Device;
using StatusType = Spark.Client.Sdk.StatusType;

namespace Spark.Client.Sdk.Protocol.Extensions {
    using Resource = Spark.Protocol.Interop.Common.Resource;
    using Module = Spark.Protocol.Interop.Client.Module;
    using Node = Spark.Protocol.Interop.Client.Node;
    using DeviceNetworkIPV4Address = Spark.Protocol.Interop.Packets.Device.DeviceNetworkIPV4Address;
    using DeviceNetworkInterfaceIPV4 = Spark.Protocol.Interop.Packets.Device.DeviceNetworkInterfaceIPV4;
    using DeviceNetworkInterfaceInfo = Spark.Protocol.Interop.Packets.Device.DeviceNetworkInterfaceInfo;
    using DeviceNetworkInterface = Spark.Protocol.Interop.Packets.Device.DeviceNetworkInterface;
    using NetworkCnfg = Spark.Protocol.Interop.Common.NetworkConfiguration.NetworkCnfg;
    using ModulesCnfg = Spark.Protocol.Interop.Common.NetworkConfiguration.ModulesCnfg;
    using AuthenticationCnfg = Spark.Protocol.Interop.Common.NetworkConfiguration.AuthenticationCnfg;
    using IdentityCnfg = Spark.Protocol.Interop.Common.NetworkConfiguration.IdentityCnfg;

    /// <summary>
    /// Internal, so these extensions are callable only from within this assembly.
    /// </summary>
    internal static class InteropProtocolSdkExtensions {
        /// <summary>
        /// Checks whether the resource's type is as specified.
        /// </summary>
        public static bool Is<TResource>(this Resource resource) where TResource : Sdk.Protocol.Resource {
            // A null resource counts as a mismatch instead of throwing.
            if (resource == null) return false;
            // The right side is the resource type that the Type overload of GetResourceType
            // reports for TResource.
            return resource.Type == typeof(TResource).GetResourceType();
        }

        /// <summary>
        /// Checks whether the module's type is as specified.
        /// </summary>
        public static bool Is<TModule>(this Module module) where TModule : Sdk.Protocol.Module {
            if (module == null) return false;
            // Modules are matched on Name, whereas resources and nodes are matched on their Type
            // field.
            return module.Name == typeof(TModule).GetModuleType();
        }

        /// <summary>
        /// Checks whether the Node's type is as specified.
        /// </summary>
        public static bool Is<TNode>(this Node node) where TNode : Sdk.Protocol.Node {
            if (node == null) return false;
            return node.Type == typeof(TNode).GetNodeType();
        }
        
        /// <summary>
        /// Returns the .Net type that matches to the current resource.
        /// </summary>
        /// <returns>Null if there is no class that matches the resource type.</returns>
        public static Type GetResourceType(this Resource resource) {
            // Assembly.GetCallingAssembly() is the assembly of the calling method, so which types
            // are searched depends on the caller. Among types with ResourceTypeAttribute, the
            // first one whose resource type equals resource.Type and whose namespace contains the
            // substring "Protocol" wins, so an equally attributed class in another namespace is
            // skipped. A null resource throws inside the lambda as soon as one candidate type is
            // tested.
            return Assembly.GetCallingAssembly().GetTypesWithCustomAttribute<ResourceTypeAttribute>(true).FirstOrDefault(t => t.GetResourceType() == resource.Type && t.Namespace != null && t.Namespace.Contains("Protocol"));
        }

        /// <summary>
        /// Returns the .Net type that matches to the current module.
        /// </summary>
        /// <returns>Null if there is no class that matches the resource type.</returns>
        public static Type GetModuleType(this Module module) {
            // Same search as for resources, but keyed on ModuleTypeAttribute and compared against
            // module.Name.
            return Assembly.GetCallingAssembly().GetTypesWithCustomAttribute<ModuleTypeAttribute>(true).FirstOrDefault(t => t.GetModuleType() == module.Name && t.Namespace != null && t.Namespace.Contains("Protocol"));
        }

        /// <summary>
        /// Returns the .Net type that matches to the current node.
        /// </summary>
        /// <returns>Null if there is no class that matches the resource type.</returns>
        public static Type GetNodeType(this Node node) {
            // Same search keyed on NodeTypeAttribute and node.Type.
            return Assembly.GetCallingAssembly().GetTypesWithCustomAttribute<NodeTypeAttribute>(true).FirstOrDefault(t => t.GetNodeType() == node.Type && t.Namespace != null && t.Namespace.Contains("Protocol"));
        }

        /// <summary>
        /// Hwaddress is passed as the first constructor argument. The reverse converter,
        /// ToProtocolDeviceNetworkInterfaceInfo, reads it back from MacAddress.
        /// </summary>
        public static Sdk.DeviceNetworkInterfaceInfo ToSdkDeviceNetworkInterfaceInfo(this DeviceNetworkInterfaceInfo deviceNetworkInterfaceInfo)
        {
            if (deviceNetworkInterfaceInfo != null)
            {
                return new Sdk.DeviceNetworkInterfaceInfo(deviceNetworkInterfaceInfo.Hwaddress,
                    deviceNetworkInterfaceInfo.Name);
            }
            // Null input yields an info whose two fields are null, never a null result.
            return new Sdk.DeviceNetworkInterfaceInfo(null, null);
        }

        public static Sdk.DeviceNetworkIPV4Address ToSdkDeviceNetworkIpv4Address(
            this DeviceNetworkIPV4Address deviceNetworkIpv4Address)
        {
            if (deviceNetworkIpv4Address != null)
            {
                return new Sdk.DeviceNetworkIPV4Address(deviceNetworkIpv4Address.Address,
                    deviceNetworkIpv4Address.NetMask);
            }
            // Null input yields an address object with null Address and NetMask.
            return new Sdk.DeviceNetworkIPV4Address(null, null);
        }

        public static Sdk.DeviceNetworkInterfaceIPV4 ToSdkDeviceNetworkInterfaceIpv4(
            this DeviceNetworkInterfaceIPV4 deviceNetworkInterfaceIpv4)
        {
            if (deviceNetworkInterfaceIpv4 != null)
            {
                // Manual is read without a null check, so a protocol interface with a null Manual
                // list throws here. Null entries inside the list become empty addresses, because
                // the extension method accepts null.
                var manual = new List<Sdk.DeviceNetworkIPV4Address>();
                deviceNetworkInterfaceIpv4.Manual.ForEach(element => manual.Add(element.ToSdkDeviceNetworkIpv4Address()));
                // LinkLocal and FromDHCP go through the address converter, so a null address there
                // becomes an address object with null fields rather than null.
                return new Sdk.DeviceNetworkInterfaceIPV4(deviceNetworkInterfaceIpv4.Enabled,
                    deviceNetworkInterfaceIpv4.DHCP, deviceNetworkInterfaceIpv4.Gateway, manual,
                    deviceNetworkInterfaceIpv4.LinkLocal.ToSdkDeviceNetworkIpv4Address(),
                    deviceNetworkInterfaceIpv4.FromDHCP.ToSdkDeviceNetworkIpv4Address());
            }
            // Null input gives disabled, no DHCP, an empty-string Gateway and null Manual,
            // LinkLocal and FromDHCP. The reverse converter instead uses a null Gateway and an
            // empty Manual list.
            return new Sdk.DeviceNetworkInterfaceIPV4(false, false, string.Empty, null, null, null);
        }

        public static Sdk.DeviceNetworkInterface ToSdkDeviceNetworkInterface(
            this DeviceNetworkInterface deviceNetworkInterface)
        {
            if (deviceNetworkInterface != null)
            {
                // Info and IPV4 are converted even when null, so they come out as empty objects.
                // Only a null interface leads to null Info and IPV4.
                return new Sdk.DeviceNetworkInterface(deviceNetworkInterface.Enabled,
                    deviceNetworkInterface.Info.ToSdkDeviceNetworkInterfaceInfo(),
                    deviceNetworkInterface.IPV4.ToSdkDeviceNetworkInterfaceIpv4());
            }
            // Null input yields a disabled interface with null Info and IPV4.
            return new Sdk.DeviceNetworkInterface(false, null, null);
        }

        public static DeviceNetworkIPV4Address ToProtocolDeviceNetworkIpv4Address(
            this Sdk.DeviceNetworkIPV4Address deviceNetworkIpv4Address)
        {
            if (deviceNetworkIpv4Address != null)
            {
                return new DeviceNetworkIPV4Address
                {
                    Address = deviceNetworkIpv4Address.Address,
                    NetMask = deviceNetworkIpv4Address.NetMask
                };
            }
            // Null input yields an address object with null fields, never null.
            return new DeviceNetworkIPV4Address { Address = null, NetMask = null };
        }

        public static DeviceNetworkInterfaceIPV4 ToProtocolDeviceNetworkInterfaceIpv4Info(
            this Sdk.DeviceNetworkInterfaceIPV4 deviceNetworkInterfaceIpv4Info)
        {
            // Created before the null check, so the fallback result also carries an empty,
            // non-null Manual list.
            var manual = new List<DeviceNetworkIPV4Address>();
            if (deviceNetworkInterfaceIpv4Info != null)
            {
                // A null Manual list becomes an empty list here, while the opposite direction
                // throws on it.
                if (deviceNetworkInterfaceIpv4Info.Manual != null)
                    deviceNetworkInterfaceIpv4Info.Manual.ForEach(
                        element => manual.Add(element.ToProtocolDeviceNetworkIpv4Address()));
                // Null LinkLocal or FromDHCP become address objects with null fields, because the
                // address converter never returns null.
                return new DeviceNetworkInterfaceIPV4
                {
                    Enabled = deviceNetworkInterfaceIpv4Info.Enabled,
                    DHCP = deviceNetworkInterfaceIpv4Info.DHCP,
                    Gateway = deviceNetworkInterfaceIpv4Info.Gateway,
                    Manual = manual,
                    LinkLocal = deviceNetworkInterfaceIpv4Info.LinkLocal.ToProtocolDeviceNetworkIpv4Address(),
                    FromDHCP = deviceNetworkInterfaceIpv4Info.FromDHCP.ToProtocolDeviceNetworkIpv4Address()
                };
            }
            // Null input gives a disabled interface with no DHCP, a null Gateway, an empty Manual
            // list and null addresses.
            return new DeviceNetworkInterfaceIPV4
            {
                Enabled = false,
                DHCP = false,
                Gateway = null,
                Manual = manual,
                LinkLocal = null,
                FromDHCP = null
            };
        }

        public static DeviceNetworkInterfaceInfo ToProtocolDeviceNetworkInterfaceInfo(
            this Sdk.DeviceNetworkInterfaceInfo deviceNetworkInterfaceInfo)
        {
            if (deviceNetworkInterfaceInfo != null)
            {
                // The SDK's MacAddress maps to the protocol's Hwaddress, mirroring
                // ToSdkDeviceNetworkInterfaceInfo.
                return new DeviceNetworkInterfaceInfo
                {
                    Hwaddress = deviceNetworkInterfaceInfo.MacAddress,
                    Name = deviceNetworkInterfaceInfo.Name
                };
            }
            return new DeviceNetworkInterfaceInfo { Hwaddress = null, Name = null };
        }

        public static DeviceNetworkInterface ToProtocolDeviceNetworkInterface(
            this Sdk.DeviceNetworkInterface deviceNetworkInterface)
        {
            if (deviceNetworkInterface != null)
            {
                // Info and IPV4 are always converted, so null SDK sub-objects become empty
                // protocol objects. Only a null interface produces null Info and IPV4.
                return new DeviceNetworkInterface
                {
                    Enabled = deviceNetworkInterface.Enabled,
                    Info = deviceNetworkInterface.Info.ToProtocolDeviceNetworkInterfaceInfo(),
                    IPV4 = deviceNetworkInterface.IPV4.ToProtocolDeviceNetworkInterfaceIpv4Info()
                };
            }
           return new DeviceNetworkInterface { Enabled = false, Info = null, IPV4 = null };
        }


        /// <summary>
        /// Each protocol status value maps to the SDK member of the same name.
        /// </summary>
        public static StatusType ToSdkStatusType(this Spark.Protocol.Interop.Common.Status.StatusType statusType)
        {
            switch (statusType)
            {
                case Spark.Protocol.Interop.Common.Status.StatusType.None:
                    return StatusType.None;
                case Spark.Protocol.Interop.Common.Status.StatusType.Deleted:
                    return StatusType.Deleted;
                case Spark.Protocol.Interop.Common.Status.StatusType.Undefined:
                    return StatusType.Undefined;
                case Spark.Protocol.Interop.Common.Status.StatusType.Boolean:
                    return StatusType.Boolean;
                case Spark.Protocol.Interop.Common.Status.StatusType.Signed:
                    return StatusType.Signed;
                case Spark.Protocol.Interop.Common.Status.StatusType.Unsigned:
                    return StatusType.Unsigned;
                case Spark.Protocol.Interop.Common.Status.StatusType.String:
                    return StatusType.String;
                case Spark.Protocol.Interop.Common.Status.StatusType.Uid:
                    return StatusType.Uid;
                // Any value not listed, such as an integer cast outside the enum's members, falls
                // back to None, so callers cannot tell it apart from a real None.
                default:
                    return StatusType.None;
            }
        }

        public static Spark.Protocol.Interop.Common.NetworkInvitationConfiguration ToProtocolNetworkInvitationConfiguration(this Spark.Client.Sdk.NetworkInvitationConfiguration configuration)
        {
            // Enum casts keep the numeric value, so each SDK member becomes the protocol member
            // with the same number. Flags is widened to uint. configuration and its Authorities,
            // Blacklist and Entities lists must be non-null, and so must every list entry, because
            // neither this method nor the element converters check for null.
            return new Spark.Protocol.Interop.Common.NetworkInvitationConfiguration
            {
                Authentication = (Spark.Protocol.Interop.Common.AuthenticationPolicy)configuration.Authentication,
                Flags = (uint)configuration.Flags,
                Joinability = (Spark.Protocol.Interop.Common.JoinabilityPolicy)configuration.Joinability,
                Mutual = (Spark.Protocol.Interop.Common.MutualAuthentication)configuration.Mutual,
                Name = configuration.Name,
                Username = configuration.Username,
                Password = configuration.Password,
                Port = configuration.Port,
                StreamingPort = configuration.StreamingPort,
                Authorities = configuration.Authorities.ConvertAll(na => na.ToProtocolNetworkAuthority()),
                Blacklist = configuration.Blacklist.ConvertAll(br => br.ToProtocolBlacklistRule()),
                Entities = configuration.Entities.ConvertAll(ne => ne.ToProtocolNetworkEntity())
            };
        }

        /// <summary>
        /// Returns null for null input, so a null entry in a converted list stays null instead of
        /// throwing.
        /// </summary>
        public static NetworkAuthority ToSdkNetworkAuthority(this Spark.Protocol.Interop.Client.NetworkAuthority networkAuthority)
        {
            if(networkAuthority != null)
            {
                return new NetworkAuthority
                {
                    Uid = networkAuthority.Uid,
                    Purpose = (NetworkAuthorityPurpose)networkAuthority.Purpose
                };
            }

            return null;
        }

        /// <summary>
        /// The argument is read without a null check, so null throws, unlike ToSdkNetworkAuthority.
        /// </summary>
        public static Spark.Protocol.Interop.Client.NetworkAuthority ToProtocolNetworkAuthority(this Spark.Client.Sdk.NetworkAuthority networkAuthority)
        {
            return new Spark.Protocol.Interop.Client.NetworkAuthority
            {
                Uid = networkAuthority.Uid,
                Purpose = (Spark.Protocol.Interop.Client.NetworkAuthorityPurpose)networkAuthority.Purpose
            };
        }

        /// <summary>
        /// Null input gives null, matching ToSdkNetworkAuthority.
        /// </summary>
        public static BlacklistRule ToSdkBlacklistRule(this Spark.Protocol.Interop.Client.BlacklistRule blacklistRule)
        {
            if(blacklistRule != null)
            {
                return new BlacklistRule
                {
                    Uid = blacklistRule.Uid,
                    Address = blacklistRule.Address,
                    Port = blacklistRule.Port
                };
            }

            return null;
        }

        /// <summary>
        /// No null check: a null rule throws here.
        /// </summary>
        public static Spark.Protocol.Interop.Client.BlacklistRule ToProtocolBlacklistRule(this Spark.Client.Sdk.BlacklistRule blacklistRule)
        {
            return new Spark.Protocol.Interop.Client.BlacklistRule
            {
                Uid = blacklistRule.Uid,
                Address = blacklistRule.Address,
                Port = blacklistRule.Port
            };
        }

        /// <summary>
        /// Copies all fifteen fields, including the liveness and connection state and their
        /// timestamps.
        /// </summary>
        public static NetworkEntity ToSdkNetworkEntity(this Spark.Protocol.Interop.Client.NetworkEntity networkEntity)
        {
            if(networkEntity != null)
            {
                return new NetworkEntity
                {
                    Uid = networkEntity.Uid,
                    Address = networkEntity.Address,
                    Port = networkEntity.Port,
                    Router = networkEntity.Router,
                    Deleted = networkEntity.Deleted,
                    VolatileConnection = networkEntity.VolatileConnection,
                    ReadOnly = networkEntity.ReadOnly,
                    Type = networkEntity.Type,
                    Presenter = networkEntity.Presenter,
                    Volatile = networkEntity.Volatile,
                    Alive = networkEntity.Alive,
                    AliveTimestamp = networkEntity.AliveTimestamp,
                    Connected = networkEntity.Connected,
                    ConnectedTimestamp = networkEntity.ConnectedTimestamp,
                    ChangeTimestamp = networkEntity.ChangeTimestamp                    
                };
            }

            return null;
        }

        /// <summary>
        /// Only seven fields are copied: Type, Presenter, Volatile, Alive, Connected and the three
        /// timestamps keep the protocol object's defaults, so an SDK-to-protocol round trip loses
        /// them. A null entity throws.
        /// </summary>
        public static Spark.Protocol.Interop.Client.NetworkEntity ToProtocolNetworkEntity(this Spark.Client.Sdk.NetworkEntity networkEntity)
        {
            return new Spark.Protocol.Interop.Client.NetworkEntity
            {
                Uid = networkEntity.Uid,
                Address = networkEntity.Address,
                Port = networkEntity.Port,
                Router = networkEntity.Router,
                Deleted = networkEntity.Deleted,
                VolatileConnection = networkEntity.VolatileConnection,
                ReadOnly = networkEntity.ReadOnly
            };
        }

        /// <summary>
        /// Null input gives null, so null list entries survive ToSdkModulesConfigurationSection.
        /// </summary>
        public static ConfiguredModule ToSdkConfiguredModule(this Spark.Protocol.Interop.Client.ConfiguredModule module)
        {
            if(module != null)
            {
                return new ConfiguredModule
                {
                    Uid = module.Uid,
                    Name = module.Name,
                    Description = module.Description,
                    Enabled = module.Enabled,
                    Stub = module.Stub
                };
            }
            return null;
        }

        /// <summary>
        /// Unlike the authority, rule and entity converters, both module converters pass null
        /// through as null in either direction.
        /// </summary>
        public static Spark.Protocol.Interop.Client.ConfiguredModule ToProtocolConfiguredModule(
            this ConfiguredModule module)
        {
            if(module != null)
            {
                return new Spark.Protocol.Interop.Client.ConfiguredModule
                {
                    Uid = module.Uid,
                    Name = module.Name,
                    Description = module.Description,
                    Enabled = module.Enabled,
                    Stub = module.Stub
                };
            }
            return null;
        }

        public static AvailableModule ToSdkAvailableModule(this Spark.Protocol.Interop.Client.AvailableModule module)
        {
            if(module != null)
            {
                return new AvailableModule
                {
                    Name = module.Name,
                    Filename = module.Filename,
                    Filepath = module.Filepath
                };
            }

            return null;
        }

        public static Spark.Protocol.Interop.Client.AvailableModule ToProtocolAvailableModule(this AvailableModule module)
        {
            if(module != null)
            {
                return new Spark.Protocol.Interop.Client.AvailableModule
                {
                    Name = module.Name,
                    Filename = module.Filename,
                    Filepath = module.Filepath
                };
            }

            return null;
        }

        /// <summary>
        /// cfg's three lists are read without null checks, so a null list throws. Null entries stay
        /// null, because the element converters return null for null.
        /// </summary>
        public static NetworkConfigurationSection ToSdkNetworkConfigurationSection(this NetworkCnfg cfg)
        {
            if(cfg != null)
            {
                return new NetworkConfigurationSection
                {
                    Authorities = cfg.Authorities.ConvertAll(a => a.ToSdkNetworkAuthority()),
                    Blacklist = cfg.Blacklist.ConvertAll(a => a.ToSdkBlacklistRule()),
                    Entities = cfg.Entities.ConvertAll(a => a.ToSdkNetworkEntity())
                };
            }
            return null;
        }

        /// <summary>
        /// Same behaviour as the network section: Configured and Available must be non-null lists,
        /// and null entries stay null.
        /// </summary>
        public static ModulesConfigurationSection ToSdkModulesConfigurationSection(this ModulesCnfg cfg)
        {
            if(cfg != null)
            {
                return new ModulesConfigurationSection
                {
                    Configured = cfg.Configured.ConvertAll(a => a.ToSdkConfiguredModule()),
                    Available = cfg.Available.ConvertAll(a => a.ToSdkAvailableModule())
                };
            }

            return null;
        }

        public static AuthenticationConfigurationSection ToSdkAuthenticationConfigurationSection(this AuthenticationCnfg cfg)
        {
            if(cfg != null)
            {
                // Enum casts keep numeric values. PasswordEncryption is copied unchanged, with no
                // encryption or decryption done here.
                return new AuthenticationConfigurationSection
                {
                    Joinability = (JoinabilityPolicy)cfg.Joinability,
                    Authentication = (AuthenticationPolicy)cfg.Authentication,
                    Mutual = (MutualAuthentication)cfg.Mutual,
                    Username = cfg.Username,
                    Password = cfg.Password,
                    PasswordEncryption = cfg.PasswordEncryption
                };
            }

            return null;
        }

        /// <summary>
        /// Null input gives null, and otherwise every identity field is copied one to one.
        /// </summary>
        public static IdentityConfigurationSection ToSdkIdentityConfigurationSection(this IdentityCnfg cfg)
        {
            if(cfg != null)
            {
                return new IdentityConfigurationSection
                {
                    Uid = cfg.Uid,
                    Type = cfg.Type,
                    Name = cfg.Name,
                    Port = cfg.Port,
                    StreamingPort = cfg.StreamingPort
                };
            }

            return null;
        }

        public static NetworkConfiguration ToSdkNetworkConfiguration(this Spark.Protocol.Interop.Common.NetworkConfiguration cfg)
        {
            if(cfg != null)
            {
                // Each section goes through its own converter, so a null section in cfg becomes a
                // null section in the result rather than an error.
                return new NetworkConfiguration
                {
                    Identity = cfg.Identity.ToSdkIdentityConfigurationSection(),
                    Authentication = cfg.Authentication.ToSdkAuthenticationConfigurationSection(),
                    Modules = cfg.Modules.ToSdkModulesConfigurationSection(),
                    Network = cfg.Network.ToSdkNetworkConfigurationSection()
                };
            }

            return null;
        }

        /// <summary>
        /// Unlike the SDK direction, the sections are built inline, and every section of cfg is
        /// dereferenced. A configuration with a null Identity, Authentication, Modules or Network
        /// therefore throws, as does any null inner list.
        /// </summary>
        public static Spark.Protocol.Interop.Common.NetworkConfiguration ToProtocolNetworkConfiguration(this NetworkConfiguration cfg)
        {
            if(cfg != null)
            {
                return new Spark.Protocol.Interop.Common.NetworkConfiguration
                {
                    Identity = new IdentityCnfg
                    {
                        Uid = cfg.Identity.Uid,
                        Type = cfg.Identity.Type,
                        Name = cfg.Identity.Name,
                        Port = cfg.Identity.Port,
                        StreamingPort = cfg.Identity.StreamingPort
                    },
                    Authentication = new AuthenticationCnfg
                    {
                        Joinability = (Spark.Protocol.Interop.Common.JoinabilityPolicy)cfg.Authentication.Joinability,
                        Authentication = (Spark.Protocol.Interop.Common.AuthenticationPolicy)cfg.Authentication.Authentication,
                        Mutual = (Spark.Protocol.Interop.Common.MutualAuthentication)cfg.Authentication.Mutual,
                        Username = cfg.Authentication.Username,
                        Password = cfg.Authentication.Password,
                        PasswordEncryption = cfg.Authentication.PasswordEncryption
                    },
                    Modules = new ModulesCnfg
                    {
                        Configured = cfg.Modules.Configured.ConvertAll(m => m.ToProtocolConfiguredModule()),
                        Available = cfg.Modules.Available.ConvertAll(m => m.ToProtocolAvailableModule())
                    },
                    Network = new NetworkCnfg
                    {
                        Authorities = cfg.Network.Authorities.ConvertAll(m => m.ToProtocolNetworkAuthority()),
                        Blacklist = cfg.Network.Blacklist.ConvertAll(m => m.ToProtocolBlacklistRule()),
                        Entities = cfg.Network.Entities.ConvertAll(m => m.ToProtocolNetworkEntity())
                    }
                };
            }

            return null;
        }
    }
}
