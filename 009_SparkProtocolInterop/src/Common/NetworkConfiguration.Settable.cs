/*
 * Settable parts of a network configuration: an identity or authentication made on its own keeps
 * its values in a native block of its own until it is assigned to a configuration, which copies
 * them into the configuration's own part.
 */
using System;

namespace Spark.Protocol.Interop.Common
{
    public enum JoinabilityPolicy
    {
        Closed,
        Free
    }

    public enum MutualAuthentication
    {
        Off,
        Base,
        Full,
        Selected
    }

    public partial class NetworkConfiguration
    {
        internal const ulong PartSize = 64;

        private static unsafe T Get<T>(void* part, string field, T otherwise)
        {
            var value = Spark.Protocol.cppWrapper.NativeMethods.Spark_Protocol_Common_Configuration_GetField(part, field);
            return value is T ? (T)value : otherwise;
        }

        private static unsafe void Set(void* part, string field, object value)
        {
            Spark.Protocol.cppWrapper.NativeMethods.Spark_Protocol_Common_Configuration_SetField(part, field, value);
        }

        public partial class IdentityCnfg
        {
            public unsafe IdentityCnfg() : this((network_configuration_t.identity_t*)Module1.@new(PartSize)) { }

            public unsafe string Type { get { return Get<string>(m_identity, "type", null); } set { Set(m_identity, "type", value); } }
            public unsafe string Name { get { return Get<string>(m_identity, "name", null); } set { Set(m_identity, "name", value); } }
            public unsafe ushort Port { get { return Get<ushort>(m_identity, "port", 0); } set { Set(m_identity, "port", value); } }
            public unsafe ushort StreamingPort { get { return Get<ushort>(m_identity, "streamingport", 0); } set { Set(m_identity, "streamingport", value); } }
        }

        public partial class AuthenticationCnfg
        {
            public unsafe AuthenticationCnfg() : this((network_configuration_t.authentication_t*)Module1.@new(PartSize)) { }

            public unsafe JoinabilityPolicy Joinability { get { return Get(m_authentication, "joinability", JoinabilityPolicy.Closed); } set { Set(m_authentication, "joinability", value); } }
            public unsafe MutualAuthentication Mutual { get { return Get(m_authentication, "mutual", MutualAuthentication.Off); } set { Set(m_authentication, "mutual", value); } }
            public unsafe string Username { get { return Get<string>(m_authentication, "username", null); } set { Set(m_authentication, "username", value); } }
            public unsafe string Password { get { return Get<string>(m_authentication, "password", null); } set { Set(m_authentication, "password", value); } }
            public unsafe string PasswordEncryption { get { return Get<string>(m_authentication, "passwordencryption", null); } set { Set(m_authentication, "passwordencryption", value); } }
        }

        public unsafe AuthenticationCnfg Authentication
        {
            get { return new AuthenticationCnfg(Spark.Protocol.cppWrapper.NativeMethods.Spark_Protocol_Common_NetworkConfiguration_Authentication(m_configuration)); }
            set { Spark.Protocol.cppWrapper.NativeMethods.Spark_Protocol_Common_Configuration_Copy(Spark.Protocol.cppWrapper.NativeMethods.Spark_Protocol_Common_NetworkConfiguration_Authentication(m_configuration), value.m_authentication, PartSize); }
        }
    }
}
