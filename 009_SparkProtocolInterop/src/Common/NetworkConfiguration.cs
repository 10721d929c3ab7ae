/*
 * Wraps a native network configuration and gives typed views into parts of it. The object owns a
 * 280-byte native block: either one made through Module1.ConstructNetworkConfiguration, fresh or from another
 * configuration, or one it adopts from a pointer. Dispose passes the block to Module1.DestructNetworkConfiguration, frees
 * it and nulls it. The nested Cnfg classes only hold pointers into memory owned elsewhere and free
 * nothing, so they must not outlive the configuration they came from.
 */
using System;
using System.Runtime.InteropServices;

namespace Spark.Protocol.Interop.Common
{
    public partial class NetworkConfiguration : System.IDisposable
    {
        public partial class IdentityCnfg
        {
            internal unsafe network_configuration_t.identity_t* m_identity;

            internal unsafe IdentityCnfg(network_configuration_t.identity_t* identity)
            {
                this.m_identity = identity;
            }

            /// <summary>
            /// Reinterprets the bytes at the pointer as a 16-byte boost uuid and turns them into a
            /// Guid through Convert.ToGuid.
            /// </summary>
            public System.Guid Uid
            {
                get
                {
                    unsafe
                    {
                        return Convert.ToGuid(*(boost.uuids.uuid*)m_identity);
                    }
                }
                set
                {
                    unsafe
                    {
                        *(boost.uuids.uuid*)m_identity = Convert.ToUid(value);
                    }
                }
            }
        }

        public partial class AuthenticationCnfg
        {
            internal unsafe network_configuration_t.authentication_t* m_authentication;

            internal unsafe AuthenticationCnfg(network_configuration_t.authentication_t* authentication)
            {
                this.m_authentication = authentication;
            }

            /// <summary>
            /// Treats the first 4-byte int at the pointer as the policy code. Setting it writes
            /// straight into native memory, so the change lands in the configuration that owns this
            /// memory.
            /// </summary>
            public AuthenticationPolicy Authentication
            {
                get
                {
                    unsafe
                    {
                        return (AuthenticationPolicy)(*(int*)m_authentication);
                    }
                }
                set
                {
                    unsafe
                    {
                        *(int*)m_authentication = (int)value;
                    }
                }
            }
        }

        public partial class ModulesCnfg
        {
            internal unsafe network_configuration_t.modules_t* m_modules;

            internal unsafe ModulesCnfg(network_configuration_t.modules_t* modules)
            {
                this.m_modules = modules;
            }
        }

        public partial class NetworkCnfg
        {
            internal unsafe network_configuration_t.network_t* m_network;

            internal unsafe NetworkCnfg(network_configuration_t.network_t* network)
            {
                this.m_network = network;
            }
        }

        internal unsafe network_configuration_t* m_configuration;

        /// <summary>
        /// Takes ownership of the pointer: Dispose will call Module1.DestructNetworkConfiguration on it and free it as 280
        /// bytes.
        /// </summary>
        internal unsafe NetworkConfiguration(network_configuration_t* configuration)
        {
            this.m_configuration = configuration;
        }

        public unsafe NetworkConfiguration(NetworkConfiguration tocopy)
        {
            unsafe
            {
                network_configuration_t* allocated = (network_configuration_t*)Module1.@new(280);
                try
                {
                    // A null tocopy throws NullReferenceException here, inside the try, so the new
                    // block is freed before the exception leaves. A disposed tocopy passes a null
                    // pointer on.
                    m_configuration = (allocated != null ? Module1.ConstructNetworkConfiguration(allocated, tocopy.m_configuration) : null);
                }
                catch
                {
                    Module1.@delete(allocated, 280);
                    throw;
                }
            }
        }
        
        public unsafe NetworkConfiguration()
        {
            unsafe
            {
                network_configuration_t* allocated = (network_configuration_t*)Module1.@new(280);
                try
                {
                    m_configuration = (allocated != null ? Module1.ConstructNetworkConfiguration(allocated) : null);
                }
                catch
                {
                    Module1.@delete(allocated, 280);
                    throw;
                }
            }
        }

        /// <summary>
        /// The identity data sits at the start of the native configuration, so the whole pointer is
        /// cast. Each read builds a new wrapper that keeps the raw pointer even after this object
        /// is disposed, so use it only while this object is alive.
        /// </summary>
        public IdentityCnfg Identity
        {
            get
            {
                unsafe
                {
                    return new IdentityCnfg((network_configuration_t.identity_t*)m_configuration);
                }
            }
            set
            {
                unsafe
                {
                    Spark.Protocol.cppWrapper.NativeMethods.Spark_Protocol_Common_Configuration_Copy(m_configuration, value.m_identity, PartSize);
                }
            }
        }

        private unsafe void DestroyNative()
        {
            network_configuration_t* configuration = m_configuration;
            if (configuration != null)
            {
                Module1.DestructNetworkConfiguration(configuration);
                Module1.@delete(configuration, 280);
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
