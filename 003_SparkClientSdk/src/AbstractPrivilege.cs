/*
 * Base for privilege objects. Subclasses supply the identity and text properties, while this class
 * keeps the acquired flag and defines value equality, hashing and a readable dump over all six
 * values. Two privileges are equal only when module, owner, name, path, description and
 * acquisition state all match, so the same privilege compares unequal before and after it is
 * acquired.
 */
using System;
using Spark.Utils;

namespace Spark.Client.Sdk
{
    /// <summary>
    /// Partial abstract implementation of a privilege.
    /// </summary>
    internal abstract class AbstractPrivilege : IPrivilege, IEquatable<IPrivilege>
    {
        protected AbstractPrivilege()
        {
            // A new privilege starts unacquired, and only code in this assembly can change the
            // flag through the internal setter.
            IsAcquired = false;
        }

        /// <see cref="Interop.ISharedPrivilege.ModuleUid"/>
        public abstract Guid ModuleUid { get; }

        /// <see cref="Interop.ISharedPrivilege.OwnerUid"/>
        public abstract Guid OwnerUid { get; }

        /// <see cref="Interop.ISharedPrivilege.IsAcquired"/>
        public bool IsAcquired { get; internal set; }

        /// <see cref="Interop.ISharedPrivilege.Name"/>
        public abstract string Name { get; }

        /// <see cref="Interop.ISharedPrivilege.Path"/>
        public abstract string Path { get; }

        /// <see cref="Interop.ISharedPrivilege.Description"/>
        public abstract string Description { get; }

        /// <summary>
        /// Accepts any IPrivilege implementation, not just subclasses, because it compares through
        /// the interface properties. A null argument is never equal.
        /// </summary>
        public virtual bool Equals(IPrivilege other)
        {
            if (other == null)
            {
                return false;
            }

            if (object.ReferenceEquals(this, other))
            {
                return true;
            }

            return this.ModuleUid == other.ModuleUid &&
                   this.OwnerUid == other.OwnerUid &&
                   this.Name == other.Name &&
                   this.Path == other.Path &&
                   this.Description == other.Description &&
                   this.IsAcquired == other.IsAcquired;
        }

        public override bool Equals(object obj)
        {
            // The as cast turns any object that is not an IPrivilege into null, which the typed
            // overload reports as unequal.
            return this.Equals(obj as IPrivilege);
        }

        public override int GetHashCode()
        {
            // Combines the same six values that Equals compares.
            return HashCodeHelper.GetHashCode(this.ModuleUid, this.OwnerUid, this.Name, this.Path, this.Description, this.IsAcquired);
        }

        public override string ToString()
        {
            return string.Format("Name: {0} - IsAcquired: {1} - Path: {2} - ModuleUid: {3} - OwnerUid: {4} - Description: {5}",
                                 this.Name,
                                 this.IsAcquired,
                                 this.Path,
                                 this.ModuleUid,
                                 this.OwnerUid,
                                 this.Description);
        }
    }
}
