/*
 * The modules and network sections of a network configuration, the network entities, blacklist
 * rules and authorities they list, and the settings of a network invitation. Each keeps its values
 * in the native block it wraps (a section in its configuration's block), as the identity and
 * authentication sections do.
 */
using System;
using System.Collections.Generic;

namespace Spark.Protocol.Interop.Common
{
    public partial class NetworkConfiguration
    {
        /// <summary>Where the modules and network sections sit in the configuration's block.</summary>
        private const int ModulesOffset = 128;
        private const int NetworkOffset = 192;

        public partial class ModulesCnfg
        {
            public unsafe ModulesCnfg() : this((network_configuration_t.modules_t*)Module1.@new(PartSize)) { }

            public unsafe List<Spark.Protocol.Interop.Client.ConfiguredModule> Configured
            {
                get { return Get(m_modules, "configured", new List<Spark.Protocol.Interop.Client.ConfiguredModule>()); }
                set { Set(m_modules, "configured", value); }
            }

            public unsafe List<Spark.Protocol.Interop.Client.AvailableModule> Available
            {
                get { return Get(m_modules, "available", new List<Spark.Protocol.Interop.Client.AvailableModule>()); }
                set { Set(m_modules, "available", value); }
            }
        }

        public partial class NetworkCnfg
        {
            public unsafe NetworkCnfg() : this((network_configuration_t.network_t*)Module1.@new(PartSize)) { }

            public unsafe List<Spark.Protocol.Interop.Client.NetworkAuthority> Authorities
            {
                get { return Get(m_network, "authorities", new List<Spark.Protocol.Interop.Client.NetworkAuthority>()); }
                set { Set(m_network, "authorities", value); }
            }

            public unsafe List<Spark.Protocol.Interop.Client.BlacklistRule> Blacklist
            {
                get { return Get(m_network, "blacklist", new List<Spark.Protocol.Interop.Client.BlacklistRule>()); }
                set { Set(m_network, "blacklist", value); }
            }

            public unsafe List<Spark.Protocol.Interop.Client.NetworkEntity> Entities
            {
                get { return Get(m_network, "entities", new List<Spark.Protocol.Interop.Client.NetworkEntity>()); }
                set { Set(m_network, "entities", value); }
            }
        }

        public unsafe ModulesCnfg Modules
        {
            get { return new ModulesCnfg((network_configuration_t.modules_t*)((byte*)m_configuration + ModulesOffset)); }
            set { Spark.Protocol.cppWrapper.NativeMethods.Spark_Protocol_Common_Configuration_Copy((byte*)m_configuration + ModulesOffset, value.m_modules, PartSize); }
        }

        public unsafe NetworkCnfg Network
        {
            get { return new NetworkCnfg((network_configuration_t.network_t*)((byte*)m_configuration + NetworkOffset)); }
            set { Spark.Protocol.cppWrapper.NativeMethods.Spark_Protocol_Common_Configuration_Copy((byte*)m_configuration + NetworkOffset, value.m_network, PartSize); }
        }

        internal static unsafe T Field<T>(void* part, string field, T otherwise) { return Get(part, field, otherwise); }

        internal static unsafe void Field(void* part, string field, object value) { Set(part, field, value); }
    }

    public partial class NetworkInvitationConfiguration
    {
        public unsafe AuthenticationPolicy Authentication { get { return NetworkConfiguration.Field(m_configuration, "authentication", AuthenticationPolicy.Strict); } set { NetworkConfiguration.Field(m_configuration, "authentication", value); } }
        public unsafe JoinabilityPolicy Joinability { get { return NetworkConfiguration.Field(m_configuration, "joinability", JoinabilityPolicy.Closed); } set { NetworkConfiguration.Field(m_configuration, "joinability", value); } }
        public unsafe MutualAuthentication Mutual { get { return NetworkConfiguration.Field(m_configuration, "mutual", MutualAuthentication.Off); } set { NetworkConfiguration.Field(m_configuration, "mutual", value); } }
        public unsafe string Name { get { return NetworkConfiguration.Field<string>(m_configuration, "name", null); } set { NetworkConfiguration.Field(m_configuration, "name", value); } }
        public unsafe string Username { get { return NetworkConfiguration.Field<string>(m_configuration, "username", null); } set { NetworkConfiguration.Field(m_configuration, "username", value); } }
        public unsafe string Password { get { return NetworkConfiguration.Field<string>(m_configuration, "password", null); } set { NetworkConfiguration.Field(m_configuration, "password", value); } }
        public unsafe ushort Port { get { return NetworkConfiguration.Field<ushort>(m_configuration, "port", 0); } set { NetworkConfiguration.Field(m_configuration, "port", value); } }
        public unsafe ushort StreamingPort { get { return NetworkConfiguration.Field<ushort>(m_configuration, "streamingport", 0); } set { NetworkConfiguration.Field(m_configuration, "streamingport", value); } }
        public unsafe List<Spark.Protocol.Interop.Client.NetworkAuthority> Authorities { get { return NetworkConfiguration.Field(m_configuration, "authorities", new List<Spark.Protocol.Interop.Client.NetworkAuthority>()); } set { NetworkConfiguration.Field(m_configuration, "authorities", value); } }
        public unsafe List<Spark.Protocol.Interop.Client.BlacklistRule> Blacklist { get { return NetworkConfiguration.Field(m_configuration, "blacklist", new List<Spark.Protocol.Interop.Client.BlacklistRule>()); } set { NetworkConfiguration.Field(m_configuration, "blacklist", value); } }
        public unsafe List<Spark.Protocol.Interop.Client.NetworkEntity> Entities { get { return NetworkConfiguration.Field(m_configuration, "entities", new List<Spark.Protocol.Interop.Client.NetworkEntity>()); } set { NetworkConfiguration.Field(m_configuration, "entities", value); } }
    }
}

namespace Spark.Protocol.Interop.Client
{
    using Spark.Protocol.Interop.Common;

    /// <summary>What an authority of the network is trusted for.</summary>
    public enum NetworkAuthorityPurpose
    {
        None,
        Authentication,
        Licensing
    }

    public partial class NetworkEntity
    {
        public unsafe Guid Uid { get { return NetworkConfiguration.Field(m_entity, "uid", Guid.Empty); } set { NetworkConfiguration.Field(m_entity, "uid", value); } }
        public unsafe string Address { get { return NetworkConfiguration.Field<string>(m_entity, "address", null); } set { NetworkConfiguration.Field(m_entity, "address", value); } }
        public unsafe ushort Port { get { return NetworkConfiguration.Field<ushort>(m_entity, "port", 0); } set { NetworkConfiguration.Field(m_entity, "port", value); } }
        public unsafe Guid Router { get { return NetworkConfiguration.Field(m_entity, "router", Guid.Empty); } set { NetworkConfiguration.Field(m_entity, "router", value); } }
        public unsafe bool Deleted { get { return NetworkConfiguration.Field(m_entity, "deleted", false); } set { NetworkConfiguration.Field(m_entity, "deleted", value); } }
        public unsafe bool VolatileConnection { get { return NetworkConfiguration.Field(m_entity, "volatileconnection", false); } set { NetworkConfiguration.Field(m_entity, "volatileconnection", value); } }
        public unsafe bool ReadOnly { get { return NetworkConfiguration.Field(m_entity, "readonly", false); } set { NetworkConfiguration.Field(m_entity, "readonly", value); } }
        public unsafe string Type { get { return NetworkConfiguration.Field<string>(m_entity, "type", null); } }
        public unsafe Guid Presenter { get { return NetworkConfiguration.Field(m_entity, "presenter", Guid.Empty); } }
        public unsafe bool Volatile { get { return NetworkConfiguration.Field(m_entity, "volatile", false); } }
        public unsafe bool Alive { get { return NetworkConfiguration.Field(m_entity, "alive", false); } }
        public unsafe DateTime AliveTimestamp { get { return NetworkConfiguration.Field(m_entity, "alivetimestamp", DateTime.MinValue); } }
        public unsafe bool Connected { get { return NetworkConfiguration.Field(m_entity, "connected", false); } }
        public unsafe DateTime ConnectedTimestamp { get { return NetworkConfiguration.Field(m_entity, "connectedtimestamp", DateTime.MinValue); } }
        public unsafe DateTime ChangeTimestamp { get { return NetworkConfiguration.Field(m_entity, "changetimestamp", DateTime.MinValue); } }
    }

    public partial class BlacklistRule
    {
        public unsafe Guid Uid { get { return NetworkConfiguration.Field(m_rule, "uid", Guid.Empty); } set { NetworkConfiguration.Field(m_rule, "uid", value); } }
        public unsafe string Address { get { return NetworkConfiguration.Field<string>(m_rule, "address", null); } set { NetworkConfiguration.Field(m_rule, "address", value); } }
        public unsafe ushort Port { get { return NetworkConfiguration.Field<ushort>(m_rule, "port", 0); } set { NetworkConfiguration.Field(m_rule, "port", value); } }
    }

    public partial class NetworkAuthority
    {
        public unsafe Guid Uid { get { return NetworkConfiguration.Field(m_authority, "uid", Guid.Empty); } set { NetworkConfiguration.Field(m_authority, "uid", value); } }
        public unsafe NetworkAuthorityPurpose Purpose { get { return NetworkConfiguration.Field(m_authority, "purpose", NetworkAuthorityPurpose.None); } set { NetworkConfiguration.Field(m_authority, "purpose", value); } }
    }
}
