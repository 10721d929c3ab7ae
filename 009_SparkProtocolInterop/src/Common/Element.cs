/*
 * Wraps native Element, Resource and Module objects in disposable managed classes, each holding a
 * raw pointer to its native counterpart. The public constructors reserve a 24-byte native block
 * and construct the object in place, handing the block back if construction throws. The internal
 * constructors adopt a pointer that already exists. Element exposes its values through a growable,
 * writable ValuesList proxy and names value kinds with ElementType. Module turns native
 * notifications carrying two uuids, or a uuid and a NativeString pointer, into Guid- and string-based event
 * arguments and passes them to twelve .NET events. The add and remove accessors of those events
 * are synchronized.
 */
using System;
using boost.uuids;
using std;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Spark.Protocol.Interop.Common
{
    public partial class Element : IDisposable
    {
        /// <summary>
        /// Native object behind this wrapper. It is null when the native allocation returned null,
        /// and Values tests for that before building a list.
        /// </summary>
        internal unsafe Spark.Protocol.cppWrapper.Common.Element*
            m_element;

        public unsafe Element()
        {
            // Only raw memory at this point; no Element has been built in it yet.
            Spark.Protocol.cppWrapper.Common.Element* block =
                (Spark.Protocol.cppWrapper.Common.Element*) Spark.Protocol.cppWrapper.NativeMethods.@new(24UL);
            // Stays false until the in-place construction has returned, so the finally block can
            // tell a thrown construction from a completed one.
            bool constructed = false;
            Spark.Protocol.cppWrapper.Common.Element* element;
            try
            {
                // A null block is not an error here: construction is skipped, the flag is still
                // set, and the wrapper ends up holding null instead of throwing.
                if (block != null) {
                    element = Spark.Protocol.cppWrapper.NativeMethods.ConstructElement(block); } else {
                    element = null; }
                constructed = true;
            }
            finally
            {
                // Reached with the flag false only when ConstructElement threw. The block is
                // returned with the same 24-byte size it was requested with.
                if (!constructed)
                {
                    Spark.Protocol.cppWrapper.NativeMethods.delete((void*) block, 24UL);
                }
            }

            // Assigned only after construction succeeded, so the field never points at a
            // half-built object.
            this.m_element = element;
        }

        /// <summary>
        /// Adopts a native pointer exactly as given, with no allocation and no null check.
        /// </summary>
        internal unsafe Element(Spark.Protocol.cppWrapper.Common.Element* element)
        {
            this.m_element = element;
        }

        /// <summary>
        /// Called from Dispose when disposing is true. Its body is empty.
        /// </summary>
        private void DestroyManaged()
        {
        }

        /// <summary>
        /// Builds a new ValuesList over this element on every read, so two reads give two distinct
        /// proxy objects. Returns null, rather than throwing, when the native pointer is null.
        /// </summary>
        public unsafe virtual ValuesList Values
        {
            get {
                if (this.m_element != null)
                {
                    return new Element.ValuesList(this); }
                return null; }
        }

        /// <summary>
        /// Chooses the cleanup step by flag: true calls DestroyManaged and then DestroyNative,
        /// false calls DestroyNative only.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(
          [MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                DestroyManaged();
                DestroyNative();
            }
            else
            {
                DestroyNative();
            }
        }

        /// <summary>
        /// Takes the disposing branch, then tells the runtime not to run a finalizer for this
        /// object.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        public partial class ValuesList : StringListProxy
        {
            /// <summary>
            /// Reference to the owning Element. While a list holds it, that element stays
            /// reachable.
            /// </summary>
            internal Element m_owner;

            /// <summary>
            /// Reports a list whose size can change, so IList callers may add and remove items.
            /// </summary>
            public override bool IsFixedSize
            {
                [return: MarshalAs(UnmanagedType.U1)]
                get {
                    return false; }
            }

            /// <summary>
            /// Reports a writable list, so IList callers may set and change items.
            /// </summary>
            public override bool IsReadOnly
            {
                [return: MarshalAs(UnmanagedType.U1)]
                get {
                    return false; }
            }

        }

        /// <summary>
        /// Each member is fixed by its explicit number, not by where it is declared. Resource,
        /// Element and List hold 1 to 3 although they come last, and 4 to 15 run from Uid to
        /// Password. Renumbering or reordering the values changes what each number means.
        /// </summary>
        public enum ElementType
        {
            None= 0,
            Uid= 4,
            Integer= 5,
            Boolean= 6,
            String= 7,
            Switch= 8,
            Set= 9,
            DateTime= 10,
            Date= 11,
            Time= 12,
            Ip= 13,
            Percentage= 14,
            Password= 15,
            // names 003 gives the password kind (an encrypted value)
            PASSWORD= Password,
            Encrypted= Password,
            List= 3,
            Element= 2,
            Resource= 1,
        }

    }

    public partial class Resource : IDisposable
    {
        /// <summary>
        /// Native object behind this wrapper. It is null when the native allocation returned null.
        /// </summary>
        internal unsafe Spark.Protocol.cppWrapper.Common.Resource*
            m_resource;

        /// <summary>
        /// Uses the same two-step allocate-then-construct pattern as Element. If ConstructResource
        /// throws, the 24-byte block is deleted and the exception leaves the constructor.
        /// </summary>
        public unsafe Resource()
        {
            Spark.Protocol.cppWrapper.Common.Resource* block =
                (Spark.Protocol.cppWrapper.Common.Resource*) Spark.Protocol.cppWrapper.NativeMethods.@new(24UL);
            bool constructed = false;
            Spark.Protocol.cppWrapper.Common.Resource* resource;
            try
            {
                if (block != null) {
                    resource = Spark.Protocol.cppWrapper.NativeMethods.ConstructResource(block); } else {
                    resource = null; }
                constructed = true;
            }
            finally
            {
                // True only when construction threw; the raw block is then returned with its
                // original size.
                if (!constructed)
                {
                    Spark.Protocol.cppWrapper.NativeMethods.delete((void*) block, 24UL);
                }
            }

            // Set only after construction has finished; a null block from @new leaves this null.
            this.m_resource = resource;
        }

        /// <summary>
        /// Adopts an existing native pointer as given, without allocating.
        /// </summary>
        internal unsafe Resource(Spark.Protocol.cppWrapper.Common.Resource* resource)
        {
            this.m_resource = resource;
        }

        private void DestroyManaged()
        {
        }

        /// <summary>
        /// A true flag leads to DestroyManaged and then DestroyNative, and a false flag only to
        /// DestroyNative.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(
          [MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                DestroyManaged();
                DestroyNative();
            }
            else
            {
                DestroyNative();
            }
        }

        /// <summary>
        /// Takes the disposing path and suppresses finalization for this instance.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    public partial class Module : IDisposable
    {
        /// <summary>
        /// Native module this wrapper speaks for.
        /// </summary>
        internal unsafe Spark.Protocol.cppWrapper.Common.Module*
            m_module;

        /// <summary>
        /// One delegate field for each native notification kind, paired by name with a GCHandle
        /// field below. ResourceChanging and ResourceChange share the OnResourceChangeCallback
        /// type, so only their names keep the two apart.
        /// </summary>
        private OnModuleAppearCallback m_onmoduleappear_callback;

        private OnModuleExpireCallback m_onmoduleexpire_callback;

        private OnResourceAppearCallback m_onresourceappear_callback;

        private OnResourceChangeCallback m_onresourcechanging_callback;

        /// <summary>
        /// Same delegate type as the changing field above; mixing up these two routes one
        /// notification to the other's event.
        /// </summary>
        private OnResourceChangeCallback m_onresourcechange_callback;

        private OnResourceExpireCallback m_onresourceexpire_callback;

        private OnPrivilegeAppearCallback m_onprivilegeappear_callback;

        private OnPrivilegeChangeCallback m_onprivilegechange_callback;

        private OnPrivilegeExpireCallback m_onprivilegeexpire_callback;

        private OnStatusAppearCallback m_onstatusappear_callback;

        private OnStatusChangeCallback m_onstatuschange_callback;

        private OnStatusExpireCallback m_onstatusexpire_callback;

        /// <summary>
        /// A default GCHandle is unallocated (IsAllocated is false). Each of these fields
        /// corresponds by name to one callback delegate field.
        /// </summary>
        private GCHandle m_onmoduleappear_callback_handle;

        private GCHandle m_onmoduleexpire_callback_handle;

        private GCHandle m_onresourceappear_callback_handle;

        private GCHandle m_onresourcechanging_callback_handle;

        private GCHandle m_onresourcechange_callback_handle;

        private GCHandle m_onresourceexpire_callback_handle;

        private GCHandle m_onprivilegeappear_callback_handle;

        private GCHandle m_onprivilegechange_callback_handle;

        private GCHandle m_onprivilegeexpire_callback_handle;

        private GCHandle m_onstatusappear_callback_handle;

        private GCHandle m_onstatuschange_callback_handle;

        private GCHandle m_onstatusexpire_callback_handle;

        /// <summary>
        /// Backing lists for the public events. Null means no subscribers. They are replaced, never
        /// changed in place, whenever a handler is added or removed.
        /// </summary>
        private ModuleChangeEventHandler m_moduleappear_handler;

        private ModuleChangeEventHandler m_moduleexpire_handler;

        private ResourceChangeEventHandler m_resourceappear_handler;

        /// <summary>
        /// ResourceChanging and ResourceChange keep separate lists, so subscribers of one are never
        /// called for the other.
        /// </summary>
        private ResourceChangeEventHandler m_resourcechanging_handler;

        private ResourceChangeEventHandler m_resourcechange_handler;

        private ResourceChangeEventHandler m_resourceexpire_handler;

        private PrivilegeChangeEventHandler m_privilegeappear_handler;

        private PrivilegeChangeEventHandler m_privilegechange_handler;

        private PrivilegeChangeEventHandler m_privilegeexpire_handler;

        private StatusChangeEventHandler m_statusappear_handler;

        private StatusChangeEventHandler m_statuschange_handler;

        private StatusChangeEventHandler m_statusexpire_handler;

        /// <summary>
        /// Converts both native uuids to Guids and wraps them in ModuleChangeEventArgs, with the
        /// first uuid as the first argument. It then calls ModuleAppear subscribers with this
        /// module as sender. The arguments are built even when nobody is subscribed, and an
        /// exception from a handler is not caught here.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        private bool InternalOnModuleAppearCallback(uuid owner, uuid module)
        {
            ModuleChangeEventHandler handler;
            ModuleChangeEventArgs args;
            // Both conversions run before any handler is called.
            args = new ModuleChangeEventArgs(Convert.ToGuid(owner), Convert.ToGuid(module));
            // Copies the field to a local first, so a remove on another thread between the null
            // test and the call cannot leave a null delegate to invoke.
            handler = this.m_moduleappear_handler;
            if ((! (handler == null))) {
                handler((this)
                    , args); }
            // Always false, whatever the handlers do; handlers have no way to change this result.
            return false;
        }

        /// <summary>
        /// Same path as the appear callback, but it feeds the ModuleExpire list.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        private bool InternalOnModuleExpireCallback(uuid owner, uuid module)
        {
            ModuleChangeEventHandler handler;
            ModuleChangeEventArgs args;
            args = new ModuleChangeEventArgs(Convert.ToGuid(owner), Convert.ToGuid(module));
            handler = this.m_moduleexpire_handler;
            if ((! (handler == null))) {
                handler((this)
                    , args); }
            return false;
        }

        /// <summary>
        /// Converts the uuid pair into ResourceChangeEventArgs and passes it to ResourceAppear
        /// subscribers. It always returns false.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        private bool InternalOnResourceAppearCallback(uuid owner, uuid resource)
        {
            ResourceChangeEventHandler handler;
            ResourceChangeEventArgs args;
            args = new ResourceChangeEventArgs(Convert.ToGuid(owner), Convert.ToGuid(resource));
            handler = this.m_resourceappear_handler;
            if ((! (handler == null))) {
                handler((this)
                    , args); }
            return false;
        }

        /// <summary>
        /// Reads m_resourcechanging_handler, not the change list, so only ResourceChanging
        /// subscribers see this notification.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        private bool InternalOnResourceChangingCallback(uuid owner, uuid resource)
        {
            ResourceChangeEventHandler handler;
            ResourceChangeEventArgs args;
            args = new ResourceChangeEventArgs(Convert.ToGuid(owner), Convert.ToGuid(resource));
            handler = this.m_resourcechanging_handler;
            if ((! (handler == null))) {
                handler((this)
                    , args); }
            return false;
        }

        /// <summary>
        /// Passes the uuid pair to ResourceChange subscribers; it is separate from the changing
        /// callback above.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        private bool InternalOnResourceChangeCallback(uuid owner, uuid resource)
        {
            ResourceChangeEventHandler handler;
            ResourceChangeEventArgs args;
            args = new ResourceChangeEventArgs(Convert.ToGuid(owner), Convert.ToGuid(resource));
            handler = this.m_resourcechange_handler;
            if ((! (handler == null))) {
                handler((this)
                    , args); }
            return false;
        }

        /// <summary>
        /// Passes the uuid pair to ResourceExpire subscribers and returns false whether or not any
        /// exist.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        private bool InternalOnResourceExpireCallback(uuid owner, uuid resource)
        {
            ResourceChangeEventHandler handler;
            ResourceChangeEventArgs args;
            args = new ResourceChangeEventArgs(Convert.ToGuid(owner), Convert.ToGuid(resource));
            handler = this.m_resourceexpire_handler;
            if ((! (handler == null))) {
                handler((this)
                    , args); }
            return false;
        }

        /// <summary>
        /// Privilege notifications carry one uuid and a NativeString pointer. Convert.ToString turns the
        /// pointer into a managed string, which becomes the second field of
        /// PrivilegeChangeEventArgs. The string is made before any handler runs, so handlers
        /// receive a managed value.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        private unsafe bool InternalOnPrivilegeAppearCallback(uuid owner, NativeString* privilege)
        {
            PrivilegeChangeEventHandler handler;
            PrivilegeChangeEventArgs args;
            args = new PrivilegeChangeEventArgs(Convert.ToGuid(owner), Convert.ToString(privilege));
            handler = this.m_privilegeappear_handler;
            if ((! (handler == null))) {
                handler((this)
                    , args); }
            return false;
        }

        /// <summary>
        /// Same conversion as the privilege appear callback, delivered to PrivilegeChange
        /// subscribers.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        private unsafe bool InternalOnPrivilegeChangeCallback(uuid owner, NativeString* privilege)
        {
            PrivilegeChangeEventHandler handler;
            PrivilegeChangeEventArgs args;
            args = new PrivilegeChangeEventArgs(Convert.ToGuid(owner), Convert.ToString(privilege));
            handler = this.m_privilegechange_handler;
            if ((! (handler == null))) {
                handler((this)
                    , args); }
            return false;
        }

        /// <summary>
        /// Same conversion, delivered to PrivilegeExpire subscribers; the result is always false.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        private unsafe bool InternalOnPrivilegeExpireCallback(uuid owner, NativeString* privilege)
        {
            PrivilegeChangeEventHandler handler;
            PrivilegeChangeEventArgs args;
            args = new PrivilegeChangeEventArgs(Convert.ToGuid(owner), Convert.ToString(privilege));
            handler = this.m_privilegeexpire_handler;
            if ((! (handler == null))) {
                handler((this)
                    , args); }
            return false;
        }

        /// <summary>
        /// Status notifications follow the privilege pattern: the uuid becomes a Guid and the NativeString
        /// pointer becomes a string, both in StatusChangeEventArgs, given to StatusAppear
        /// subscribers.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        private unsafe bool InternalOnStatusAppearCallback(uuid owner, NativeString* status)
        {
            StatusChangeEventHandler handler;
            StatusChangeEventArgs args;
            args = new StatusChangeEventArgs(Convert.ToGuid(owner), Convert.ToString(status));
            handler = this.m_statusappear_handler;
            if ((! (handler == null))) {
                handler((this)
                    , args); }
            return false;
        }

        /// <summary>
        /// Delivers the converted uuid and string to StatusChange subscribers.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        private unsafe bool InternalOnStatusChangeCallback(uuid owner, NativeString* status)
        {
            StatusChangeEventHandler handler;
            StatusChangeEventArgs args;
            args = new StatusChangeEventArgs(Convert.ToGuid(owner), Convert.ToString(status));
            handler = this.m_statuschange_handler;
            if ((! (handler == null))) {
                handler((this)
                    , args); }
            return false;
        }

        /// <summary>
        /// Delivers the converted uuid and string to StatusExpire subscribers and returns false.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        private unsafe bool InternalOnStatusExpireCallback(uuid owner, NativeString* status)
        {
            StatusChangeEventHandler handler;
            StatusChangeEventArgs args;
            args = new StatusChangeEventArgs(Convert.ToGuid(owner), Convert.ToString(status));
            handler = this.m_statusexpire_handler;
            if ((! (handler == null))) {
                handler((this)
                    , args); }
            return false;
        }

        /// <summary>
        /// Run when disposing is true; its body is empty.
        /// </summary>
        private void DestroyManaged()
        {
        }

        /// <summary>
        /// The accessors are marked Synchronized, so each add or remove holds this instance's lock,
        /// and concurrent subscriptions cannot lose one another's handlers. Combine with a null
        /// list gives the new handler alone. Adding the same handler twice makes it run twice.
        /// </summary>
        public event ModuleChangeEventHandler ModuleAppear
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                m_moduleappear_handler = (ModuleChangeEventHandler)System.Delegate.Combine(m_moduleappear_handler, value);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                // Delegate.Remove takes out the last matching entry. Removing a handler that was
                // never added leaves the list as it was, and removing the only handler leaves
                // null.
                m_moduleappear_handler = (ModuleChangeEventHandler)System.Delegate.Remove(m_moduleappear_handler, value);
            }
        }


        /// <summary>
        /// Lets derived classes fire ModuleAppear with any sender, using the same copy-then-test
        /// pattern as the native callbacks. It does not take the accessor lock.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        protected void raise_ModuleAppear(object sender, ModuleChangeEventArgs args)
        {
            ModuleChangeEventHandler handler = m_moduleappear_handler;
            if (handler != null) {
                handler(sender, args);
            }
        }

        /// <summary>
        /// Locked add and remove, like ModuleAppear, over its own list.
        /// </summary>
        public event ModuleChangeEventHandler ModuleExpire
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                m_moduleexpire_handler = (ModuleChangeEventHandler)System.Delegate.Combine(m_moduleexpire_handler, value);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                m_moduleexpire_handler = (ModuleChangeEventHandler)System.Delegate.Remove(m_moduleexpire_handler, value);
            }
        }


        /// <summary>
        /// Fires ModuleExpire for derived classes; nothing happens when there are no subscribers.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        protected void raise_ModuleExpire(object sender, ModuleChangeEventArgs args)
        {
            ModuleChangeEventHandler handler = m_moduleexpire_handler;
            if (handler != null) {
                handler(sender, args);
            }
        }

        /// <summary>
        /// Subscribing here never hears ResourceChanging or ResourceChange notifications; each
        /// event has its own list.
        /// </summary>
        public event ResourceChangeEventHandler ResourceAppear
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                m_resourceappear_handler = (ResourceChangeEventHandler)System.Delegate.Combine(m_resourceappear_handler, value);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                m_resourceappear_handler = (ResourceChangeEventHandler)System.Delegate.Remove(m_resourceappear_handler, value);
            }
        }


        /// <summary>
        /// Raises ResourceAppear from a copied snapshot of the list.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        protected void raise_ResourceAppear(object sender, ResourceChangeEventArgs args)
        {
            ResourceChangeEventHandler handler = m_resourceappear_handler;
            if (handler != null) {
                handler(sender, args);
            }
        }

        /// <summary>
        /// Backed by m_resourcechanging_handler, which InternalOnResourceChangingCallback reads.
        /// </summary>
        public event ResourceChangeEventHandler ResourceChanging
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                m_resourcechanging_handler = (ResourceChangeEventHandler)System.Delegate.Combine(m_resourcechanging_handler, value);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                m_resourcechanging_handler = (ResourceChangeEventHandler)System.Delegate.Remove(m_resourcechanging_handler, value);
            }
        }


        /// <summary>
        /// Raises ResourceChanging for derived classes; a handler removed during the call still
        /// runs this time, because the snapshot was already taken.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        protected void raise_ResourceChanging(object sender, ResourceChangeEventArgs args)
        {
            ResourceChangeEventHandler handler = m_resourcechanging_handler;
            if (handler != null) {
                handler(sender, args);
            }
        }

        /// <summary>
        /// Backed by m_resourcechange_handler, which is kept apart from the changing list even
        /// though both events share a handler type.
        /// </summary>
        public event ResourceChangeEventHandler ResourceChange
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                m_resourcechange_handler = (ResourceChangeEventHandler)System.Delegate.Combine(m_resourcechange_handler, value);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                m_resourcechange_handler = (ResourceChangeEventHandler)System.Delegate.Remove(m_resourcechange_handler, value);
            }
        }


        /// <summary>
        /// Raises ResourceChange for derived classes from a copied snapshot.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        protected void raise_ResourceChange(object sender, ResourceChangeEventArgs args)
        {
            ResourceChangeEventHandler handler = m_resourcechange_handler;
            if (handler != null) {
                handler(sender, args);
            }
        }

        /// <summary>
        /// Locked add and remove over the expire list.
        /// </summary>
        public event ResourceChangeEventHandler ResourceExpire
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                m_resourceexpire_handler = (ResourceChangeEventHandler)System.Delegate.Combine(m_resourceexpire_handler, value);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                m_resourceexpire_handler = (ResourceChangeEventHandler)System.Delegate.Remove(m_resourceexpire_handler, value);
            }
        }


        /// <summary>
        /// Raises ResourceExpire for derived classes; an exception from a handler leaves the
        /// method.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        protected void raise_ResourceExpire(object sender, ResourceChangeEventArgs args)
        {
            ResourceChangeEventHandler handler = m_resourceexpire_handler;
            if (handler != null) {
                handler(sender, args);
            }
        }

        /// <summary>
        /// Subscribers receive a Guid plus a string taken from the NativeString value.
        /// </summary>
        public event PrivilegeChangeEventHandler PrivilegeAppear
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                m_privilegeappear_handler = (PrivilegeChangeEventHandler)System.Delegate.Combine(m_privilegeappear_handler, value);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                m_privilegeappear_handler = (PrivilegeChangeEventHandler)System.Delegate.Remove(m_privilegeappear_handler, value);
            }
        }


        /// <summary>
        /// Raises PrivilegeAppear for derived classes with arguments they supply themselves.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        protected void raise_PrivilegeAppear(object sender, PrivilegeChangeEventArgs args)
        {
            PrivilegeChangeEventHandler handler = m_privilegeappear_handler;
            if (handler != null) {
                handler(sender, args);
            }
        }

        /// <summary>
        /// Locked add and remove over the privilege change list.
        /// </summary>
        public event PrivilegeChangeEventHandler PrivilegeChange
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                m_privilegechange_handler = (PrivilegeChangeEventHandler)System.Delegate.Combine(m_privilegechange_handler, value);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                m_privilegechange_handler = (PrivilegeChangeEventHandler)System.Delegate.Remove(m_privilegechange_handler, value);
            }
        }


        /// <summary>
        /// Raises PrivilegeChange from a snapshot; does nothing when the list is null.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        protected void raise_PrivilegeChange(object sender, PrivilegeChangeEventArgs args)
        {
            PrivilegeChangeEventHandler handler = m_privilegechange_handler;
            if (handler != null) {
                handler(sender, args);
            }
        }

        /// <summary>
        /// Locked add and remove over the privilege expire list.
        /// </summary>
        public event PrivilegeChangeEventHandler PrivilegeExpire
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                m_privilegeexpire_handler = (PrivilegeChangeEventHandler)System.Delegate.Combine(m_privilegeexpire_handler, value);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                m_privilegeexpire_handler = (PrivilegeChangeEventHandler)System.Delegate.Remove(m_privilegeexpire_handler, value);
            }
        }


        /// <summary>
        /// Raises PrivilegeExpire for derived classes.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        protected void raise_PrivilegeExpire(object sender, PrivilegeChangeEventArgs args)
        {
            PrivilegeChangeEventHandler handler = m_privilegeexpire_handler;
            if (handler != null) {
                handler(sender, args);
            }
        }

        /// <summary>
        /// Status events use the same Guid-plus-string argument shape as privilege events.
        /// </summary>
        public event StatusChangeEventHandler StatusAppear
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                m_statusappear_handler = (StatusChangeEventHandler)System.Delegate.Combine(m_statusappear_handler, value);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                m_statusappear_handler = (StatusChangeEventHandler)System.Delegate.Remove(m_statusappear_handler, value);
            }
        }


        /// <summary>
        /// Raises StatusAppear from a copied snapshot.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        protected void raise_StatusAppear(object sender, StatusChangeEventArgs args)
        {
            StatusChangeEventHandler handler = m_statusappear_handler;
            if (handler != null) {
                handler(sender, args);
            }
        }

        /// <summary>
        /// Locked add and remove over the status change list.
        /// </summary>
        public event StatusChangeEventHandler StatusChange
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                m_statuschange_handler = (StatusChangeEventHandler)System.Delegate.Combine(m_statuschange_handler, value);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                m_statuschange_handler = (StatusChangeEventHandler)System.Delegate.Remove(m_statuschange_handler, value);
            }
        }


        /// <summary>
        /// Raises StatusChange for derived classes; does nothing when nobody is subscribed.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        protected void raise_StatusChange(object sender, StatusChangeEventArgs args)
        {
            StatusChangeEventHandler handler = m_statuschange_handler;
            if (handler != null) {
                handler(sender, args);
            }
        }

        /// <summary>
        /// Locked add and remove over the status expire list.
        /// </summary>
        public event StatusChangeEventHandler StatusExpire
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                m_statusexpire_handler = (StatusChangeEventHandler)System.Delegate.Combine(m_statusexpire_handler, value);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                m_statusexpire_handler = (StatusChangeEventHandler)System.Delegate.Remove(m_statusexpire_handler, value);
            }
        }


        /// <summary>
        /// Raises StatusExpire from a snapshot, so a concurrent remove cannot cause a null call.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        protected void raise_StatusExpire(object sender, StatusChangeEventArgs args)
        {
            StatusChangeEventHandler handler = m_statusexpire_handler;
            if (handler != null) {
                handler(sender, args);
            }
        }

        /// <summary>
        /// Takes exactly one branch: DestroyManaged when disposing is true, DestroyNative when it
        /// is false.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(
          [MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                DestroyManaged();
            }
            else
            {
                DestroyNative();
            }
        }

        /// <summary>
        /// Calls the disposing branch, then suppresses finalization, so a finalizer for this object
        /// will not run later.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
