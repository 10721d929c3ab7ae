/*
 * Exposes the bit flags of a native network invitation configuration as a read/write uint. The
 * object either adopts an existing native pointer or builds its own 168-byte block through
 * Module1.ConstructNetworkInvitationConfiguration. In both cases Dispose passes the pointer to Module1.DestructNetworkInvitationConfiguration, frees it as 168 bytes
 * and then nulls it, so a second Dispose does nothing.
 */
using System;

namespace Spark.Protocol.Interop.Common
{
    public partial class NetworkInvitationConfiguration : System.IDisposable
    {
        /// <summary>
        /// Each constant is a single distinct bit. Leading zeros do not make octal literals in C#,
        /// so 008 is 8. The constants combine with the or operator: Name, Port and Joinability
        /// together give 19.
        /// </summary>
        public class Flag
        {
            public const uint Name = 001;
            public const uint Port = 002;
            public const uint StreamingPort = 004;
            public const uint Authentication = 008;
            public const uint Joinability = 016;
            public const uint Mutual = 032;
            public const uint Credentials = 064;
            public const uint Entities = 128;
            public const uint Blacklist = 256;
            public const uint Authorities = 512;
            public const uint DisableLocalAuthentication = 1024;
            public const uint DisableLocalDirectoryService = 2048;
            public const uint DisableLocalLicensing = 4096;
            public const uint DisableLocalEvents = 8192;
        }

        /// <summary>
        /// Reads and writes the first 4-byte int of the native block directly, with no null check,
        /// so use it only before Dispose.
        /// </summary>
        public uint Flags
        {
            get
            {
                unsafe
                {
                    return (uint)(*(int*)m_configuration);
                }
            }
            set
            {
                unsafe
                {
                    *(int*)m_configuration = (int)value;
                }
            }
        }

        internal unsafe network_invitation_configuration_t* m_configuration;

        /// <summary>
        /// Adopts the pointer rather than copying it; Dispose will release it, so the caller must
        /// not free it as well.
        /// </summary>
        internal unsafe NetworkInvitationConfiguration(network_invitation_configuration_t* configuration)
        {
            this.m_configuration = configuration;
        }

        public unsafe NetworkInvitationConfiguration()
        {
            unsafe
            {
                network_invitation_configuration_t* allocated = (network_invitation_configuration_t*)Module1.@new(168);
                try
                {
                    // A null allocation leaves m_configuration null; if Module1.ConstructNetworkInvitationConfiguration throws, the
                    // block is freed and the exception rethrown.
                    m_configuration = (allocated != null ? Module1.ConstructNetworkInvitationConfiguration(allocated) : null);
                }
                catch
                {
                    Module1.@delete(allocated, 168);
                    throw;
                }
            }
        }

        private unsafe void DestroyNative()
        {
            network_invitation_configuration_t* configuration = m_configuration;
            if (configuration != null)
            {
                Module1.DestructNetworkInvitationConfiguration(configuration);
                Module1.@delete(configuration, 168);
            }
            m_configuration = null;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                DestroyNative();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }
}
