using System;
using System.Collections.Generic;

namespace Spark.Client.Sdk
{
    /// <summary>
    /// Class representing the args for an event on an entity.
    /// </summary>
    public class EntityEventArgs : EventArgs
    {
        /// <summary>
        /// Initialize a new instance of the class.
        /// </summary>
        /// <param name="entity">The concerned entity.</param>
        public EntityEventArgs(IEntity entity)
        {
            this.Entity = entity;
        }

        /// <summary>
        /// Get the concerned entity.
        /// </summary>
        public IEntity Entity { get; private set; }
    }

    /// <summary>
    /// Class representing the args for an event on a privilege.
    /// </summary>
    public class PrivilegeEventArgs : EventArgs
    {
        /// <summary>
        /// Initialize a new instance of the class.
        /// </summary>
        /// <param name="privilege">The concerned privilege.</param>
        public PrivilegeEventArgs(IPrivilege privilege)
        {
            this.Privilege = privilege;
        }

        /// <summary>
        /// Get the concerned privilege.
        /// </summary>
        public IPrivilege Privilege { get; private set; }
    }
    
    /// <summary>
    /// Class representing the args for an event on a privilege.
    /// </summary>
    public class PrivilegeChangedEventArgs : PrivilegeEventArgs
    {
        /// <summary>
        /// Initialize a new instance of the class.
        /// </summary>
        /// <param name="privilege">The concerned privilege.</param>
        public PrivilegeChangedEventArgs(IPrivilege privilege, bool isAcquired)
            : base(privilege)
        {            
            this.IsAcquired = isAcquired;
        }

        /// <summary>
        /// Get the acquisition of the concerned privilege.
        /// </summary>
        public bool IsAcquired { get; private set; }
    }

    /// <summary>
    /// Class representing the args for an event on a status.
    /// </summary>
    public class StatusEventArgs : EventArgs
    {
        /// <summary>
        /// Initialize a new instance of the class.
        /// </summary>
        /// <param name="status">The concerned status.</param>
        public StatusEventArgs(IStatus status)
        {
            this.Status = status;
            this.OldValue = Status.GetStringOldValue("");
            this.NewValue = Status.GetStringValue("");
        }

        /// <summary>
        /// Get the concerned status.
        /// </summary>
        public IStatus Status { get; private set; }

        /// <summary>
        /// Get the old value of the status.
        /// </summary>
        public string OldValue { get; private set; }

        /// <summary>
        /// Get the new value of the status.
        /// </summary>
        public string NewValue { get; private set; }
    }

    /// <summary>
    /// Class representing the args for an event on a status of type boolean.
    /// </summary>
    public class BooleanStatusEventArgs : EventArgs
    {
        /// <summary>
        /// Initialize a new instance of the class.
        /// </summary>
        /// <param name="status">The concerned status.</param>
        public BooleanStatusEventArgs(IStatus status, bool defaultOldValue, bool defaultNewValue = false)
        {
            this.Status = status;
            this.OldValue = Status.GetBooleanOldValue(defaultOldValue);
            this.NewValue = Status.GetBooleanValue(defaultNewValue);
        }

        /// <summary>
        /// Get the concerned status.
        /// </summary>
        public IStatus Status { get; private set; }

        /// <summary>
        /// Get the old value of the status.
        /// </summary>
        public bool OldValue { get; private set; }

        /// <summary>
        /// Get the new value of the status.
        /// </summary>
        public bool NewValue { get; private set; }
    }

    /// <summary>
    /// Class representing the args for an event on a status of type signed.
    /// </summary>
    public class SignedStatusEventArgs : EventArgs
    {
        /// <summary>
        /// Initialize a new instance of the class.
        /// </summary>
        /// <param name="status">The concerned status.</param>
        public SignedStatusEventArgs(IStatus status, long defaultOldValue, long defaultNewValue)
        {
            this.Status = status;
            this.OldValue = Status.GetSignedOldValue(defaultOldValue);
            this.NewValue = Status.GetSignedValue(defaultNewValue);
        }

        /// <summary>
        /// Get the concerned status.
        /// </summary>
        public IStatus Status { get; private set; }

        /// <summary>
        /// Get the old value of the status.
        /// </summary>
        public long OldValue { get; private set; }

        /// <summary>
        /// Get the new value of the status.
        /// </summary>
        public long NewValue { get; private set; }
    }

    /// <summary>
    /// Class representing the args for an event on a status of type unsigned.
    /// </summary>
    public class UnsignedStatusEventArgs : EventArgs
    {
        /// <summary>
        /// Initialize a new instance of the class.
        /// </summary>
        /// <param name="status">The concerned status.</param>
        public UnsignedStatusEventArgs(IStatus status, ulong defaultOldValue, ulong defaultNewValue)
        {
            this.Status = status;
            this.OldValue = Status.GetUnsignedOldValue(defaultOldValue);
            this.NewValue = Status.GetUnsignedValue(defaultNewValue);
        }

        /// <summary>
        /// Get the concerned status.
        /// </summary>
        public IStatus Status { get; private set; }

        /// <summary>
        /// Get the old value of the status.
        /// </summary>
        public ulong OldValue { get; private set; }

        /// <summary>
        /// Get the new value of the status.
        /// </summary>
        public ulong NewValue { get; private set; }
    }

    /// <summary>
    /// Class representing the args for an event on a status of type string.
    /// </summary>
    public class StringStatusEventArgs : StatusEventArgs
    {
        /// <summary>
        /// Initialize a new instance of the class.
        /// </summary>
        /// <param name="status">The concerned status.</param>
        public StringStatusEventArgs(IStatus status)
            : base(status)
        {
        }
    }

    /// <summary>
    /// Class representing the args for an event on a status of type enumerated class.
    /// </summary>
    public class EnumStatusEventArgs<TEnum> : EventArgs
        where TEnum : struct
    {
        /// <summary>
        /// Initialize a new instance of the class.
        /// </summary>
        /// <param name="status">The concerned status.</param>
        public EnumStatusEventArgs(IStatus status, TEnum defaultOldValue, TEnum defaultNewValue)
        {
            this.Status = status;
            this.OldValue = Status.GetEnumOldValue(defaultOldValue);
            this.NewValue = Status.GetEnumValue(defaultNewValue);
        }

        /// <summary>
        /// Get the concerned status.
        /// </summary>
        public IStatus Status { get; private set; }

        /// <summary>
        /// Get the old value of the status.
        /// </summary>
        public TEnum OldValue { get; private set; }

        /// <summary>
        /// Get the new value of the status.
        /// </summary>
        public TEnum NewValue { get; private set; }
    }

    /// <summary>
    /// Class representing the args for an event on a status of type guid.
    /// </summary>
    public class GuidStatusEventArgs : EventArgs
    {
        /// <summary>
        /// Initialize a new instance of the class.
        /// </summary>
        /// <param name="status">The concerned status.</param>
        public GuidStatusEventArgs(IStatus status, Guid defaultOldValue, Guid defaultNewValue)
        {
            this.Status = status;
            this.OldValue = Status.GetGuidOldValue(defaultOldValue);
            this.NewValue = Status.GetGuidValue(defaultNewValue);
        }

        /// <summary>
        /// Get the concerned status.
        /// </summary>
        public IStatus Status { get; private set; }

        /// <summary>
        /// Get the old value of the status.
        /// </summary>
        public Guid OldValue { get; private set; }

        /// <summary>
        /// Get the new value of the status.
        /// </summary>
        public Guid NewValue { get; private set; }
    }

    /// <summary>
    /// Class representing the args for an event on a resource.
    /// </summary>
    public class ResourceEventArgs : EventArgs
    {
        /// <summary>
        /// Initialize a new instance of the class.
        /// </summary>
        /// <param name="resource">The concerned resource.</param>
        public ResourceEventArgs(IResource resource, bool isOneOfMyChanges)
        {
            this.Resource = resource;
            this.IsOneOfMyChanges = isOneOfMyChanges;
        }

        /// <summary>
        /// Get the concerned resource.
        /// </summary>
        public IResource Resource { get; private set; }

        /// <summary>
        /// Get a value that indicates whether the origin of the change on the resource was me or not.
        /// </summary>
        public bool IsOneOfMyChanges { get; private set; }
    }
    
    /// <summary>
    /// Class representing the args for an event on a module.
    /// </summary>
    public class ModuleEventArgs : EventArgs
    {
        /// <summary>
        /// Initialize a new instance of the class.
        /// </summary>
        /// <param name="module">The concerned module.</param>
        public ModuleEventArgs(IModule module)
        {
            this.Module = module;
        }

        /// <summary>
        /// Get the concerned module.
        /// </summary>
        public IModule Module { get; private set; }
    }

    /// <summary>
    /// Class representing the args for an event on a governed object.
    /// </summary>
    public class NodeEventArgs : EventArgs
    {
        /// <summary>
        /// Initialize a new instance of the class.
        /// </summary>
        /// <param name="node">The concerned governed object.</param>
        public NodeEventArgs(INode node)
        {
            this.Node = node;
        }

        /// <summary>
        /// Get the concerned governed object.
        /// </summary>
        public INode Node { get; private set; }
    }

    /// <summary>
    /// Class representing the args for an event on a changes status.
    /// </summary>
    public class ChangesEventArgs : EventArgs
    {
        /// <summary>
        /// Initialize a new instance of the class.
        /// </summary>
        /// <param name="oldValue">The old value of the changes status.</param>
        /// <param name="newValue">The new value of the changes status.</param>
        public ChangesEventArgs(bool oldValue, bool newValue)
        {
            this.OldValue = oldValue;
            this.NewValue = newValue;
        }

        /// <summary>
        /// Get the old value of the changes status.
        /// </summary>
        public bool OldValue { get; private set; }

        /// <summary>
        /// Get the new value of the changes status.
        /// </summary>
        public bool NewValue { get; private set; }
    }

    /// <summary>
    /// Class representing the args for an event on the alarm state of a resource.
    /// </summary>
    public class ResourceAlarmEventArgs : EventArgs
    {
        /// <summary>
        /// Initialize a new instance of the class.
        /// </summary>
        /// <param name="resource">The concerned resource.</param>
        /// <param name="isAlarmed">Whether or not the resource is alarmed.</param>
        public ResourceAlarmEventArgs(IResource resource, bool isAlarmed)
        {
            this.Resource = resource;
            this.IsAlarmed = isAlarmed;
        }

        /// <summary>
        /// Get the concerned resource.
        /// </summary>
        public IResource Resource { get; private set; }

        /// <summary>
        /// Get whether or not the resource is alarmed.
        /// </summary>
        public bool IsAlarmed { get; private set; }
    }    

    /// <summary>
    /// Class representing the args for a connection change event.
    /// </summary>
    public class ConnectionStatusArgs : EventArgs
    {
        public ConnectionStatusArgs(ConnectionStatus oldConnectionStatus, ConnectionStatus newConnectionStatus)
        {
            this.OldConnectionStatus = oldConnectionStatus;
            this.NewConnectionStatus = newConnectionStatus;
        }
        
        public ConnectionStatus OldConnectionStatus { get; private set; }

        public ConnectionStatus NewConnectionStatus { get; private set; }
    }

    /// <summary>
    /// Class representing the args for a connection error event.
    /// </summary>
    public class ConnectionErrorArgs : EventArgs
    {
        public ConnectionErrorArgs(ConnectionError connectionError)
        {
            this.ConnectionError = connectionError;
        }

        public ConnectionError ConnectionError { get; protected set; }
    }
    
    /// <summary>
    /// Class representing the args for an event on a client request successful.
    /// </summary>
    public class RequestResultEventArgs : EventArgs
    {
        /// <summary>
        /// Initialize a new instance of the class.
        /// </summary>
        /// <param name="requestUid">The unique identifier of the request.</param>
        public RequestResultEventArgs(Guid requestUid)
        {            
            this.RequestUid = requestUid;
        }        

        /// <summary>
        /// Get the unique identifier of the request.
        /// </summary>
        public Guid RequestUid { get; private set; }
    }

    /// <summary>
    /// Class representing the success indicator and the args of a boolean client request.
    /// </summary>
    public class BooleanRequestResultEventArgs : RequestResultEventArgs
    {
        /// <summary>
        /// Initialize a new instance of the class.
        /// </summary>
        /// <param name="requestUid">The unique identifier of the request.</param>
        public BooleanRequestResultEventArgs(Guid requestUid, bool result)
            : base(requestUid)
        {
            this.Result = result;
        }

        /// <summary>
        /// Get the unique boolean result of the request.
        /// </summary>
        public bool Result { get; private set; }
    }

    /// <summary>
    /// Class representing the args received in the RecordingTimeStampResult event.
    /// </summary>
    public class RecordingTimeStampsResultEventArgs : RequestResultEventArgs
    {
        /// <summary>
        /// Initialize a new instance of the class.
        /// </summary>
        /// <param name="requestUid">The unique Guid of the request.</param>
        /// <param name="filter">The filter (nr of minutes since the last record).</param>
        /// <param name="begin">The start of the period used for this information.</param>
        /// <param name="end">The end of the period used for this information.</param>
        /// <param name="timestamps">List of tuple periods representing recordings that match the filter.</param>
        public RecordingTimeStampsResultEventArgs(Guid requestUid, TimeSpan filter, DateTime begin, DateTime end, IEnumerable<Tuple<DateTime, DateTime>> timestamps)
            : base(requestUid)
        {
            this.Filter = filter;
            this.Begin = begin;
            this.End = end;
            this.Timestamps = timestamps;
        }

        /// <summary>
        /// Get the filter (nr of minutes since the last record).
        /// </summary>
        public TimeSpan Filter { get; private set; }

        /// <summary>
        /// Get the start of the period used for this information.
        /// </summary>
        public DateTime Begin { get; private set; }

        /// <summary>
        /// Get the end of the period used for this information.
        /// </summary>
        public DateTime End { get; private set; }

        /// <summary>
        /// Get the list of tuple periods representing recordings that match the filter.
        /// </summary>
        public IEnumerable<Tuple<DateTime, DateTime>> Timestamps { get; private set; }
    }
}
