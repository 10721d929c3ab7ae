/*
 * Describes a resource entity in a tree, with links to its parent, its module and its node, and
 * child resources found by type or Guid. Its configuration is read and written as named string
 * elements. Its local-edit flags mark whether it was created, changed or removed on the client
 * side. Statuses and privileges can be listed and looked up by name. Events report children
 * appearing, changing and expiring, as well as status and privilege changes.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Spark.Client.Sdk
{
    public interface IResource : IEntity
    {
        //----------------------------------------------------------------------
        // elements
        //----------------------------------------------------------------------

        bool Enabled { get; set; }

        //----------------------------------------------------------------------
        // statuses
        //----------------------------------------------------------------------

        bool IsLocallyCreated { get; }

        bool IsLocallyChanged { get; }

        bool IsLocallyRemoved { get; }

        //----------------------------------------------------------------------

        IEnumerable<string> ElementNames { get; }

        bool HasElement(string name);

        /// <summary>
        /// The caller-supplied defaultValue is what is returned when the element cannot be read, so
        /// callers choose their own fallback.
        /// </summary>
        string GetElementValue(string name, string defaultValue);

        /// <summary>
        /// The bool result tells whether the value was set.
        /// </summary>
        bool SetElementValue(string name, string value);

        IResource Parent { get; }

        IModule Module { get; }
        Guid ModuleUid { get; }

        /// <summary>
        /// Each link has a Guid form as well as an object form, for both the module and the node.
        /// </summary>
        INode Node { get; }
        Guid NodeUid { get; }

        IEnumerable<IResource> GetResources(string type);
        IEnumerable<IResource> Resources { get; }
        IResource GetResource(Guid uid);

        IEnumerable<IStatus> Statuses { get; }
        IStatus GetStatus(string name);

        IEnumerable<IPrivilege> Privileges { get; }
        IPrivilege GetPrivilege(string name);
        bool IsPrivilegeAcquired(string name);

        /// <summary>
        /// Removal reports success as a bool; it does not throw on failure.
        /// </summary>
        bool Remove();
        IResource CreateResource(string type);

        string GenerateDefaultName(string defaultNamePrefix);

        Task<AlarmsResult> GetAlarms();
        Task<AlarmsResult> GetActiveAlarms();
        Task<AlarmsResult> GetActiveAlarmsByGuid(Guid uid);

        event ResourceEventHandler OnResourceAppear;
        event ResourceEventHandler OnResourceChanging;
        event ResourceEventHandler OnResourceChanged;
        event ResourceEventHandler OnResourceExpire;
        event PrivilegeChangedEventHandler OnPrivilegeChanged;
        event StatusEventHandler OnStatusChanged;
    }
}
