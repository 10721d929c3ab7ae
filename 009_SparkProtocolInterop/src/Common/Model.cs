/*
 * The data a node announces, read from the native objects: an element's name, kind and value and
 * its child elements; a resource's identity, elements, statuses and privileges; a module's
 * resources and the local changes made to them until they are committed or discarded; a status's
 * and a privilege's identity and value. Setting an element's value marks its resource changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Model = Spark.Protocol.cppWrapper.NativeModel;

namespace Spark.Protocol.Interop.Common
{
    public partial class Element
    {
        public unsafe string Name { get { return Model.Get(m_element, "name") as string ?? string.Empty; } }

        public unsafe ElementType Type { get { var type = Model.Get(m_element, "type"); return type != null ? (ElementType)(int)type : ElementType.None; } }

        public unsafe bool ReadOnly { get { return Model.Get(m_element, "readonly") as bool? ?? false; } }

        public unsafe string Value
        {
            get { return Model.Get(m_element, "value") as string ?? string.Empty; }
            set { Model.SetElementValue(m_element, value); }
        }

        /// <summary>How the value is encrypted; empty for a value set in clear.</summary>
        public unsafe string Encryption
        {
            get { return Model.Get(m_element, "encryption") as string ?? string.Empty; }
            set { Model.Set(m_element, "encryption", value); }
        }

        public unsafe List<Element> Elements
        {
            get { return Model.Children(m_element, "elements").Select(e => new Element((Spark.Protocol.cppWrapper.Common.Element*)e)).ToList(); }
        }

        public Element GetElement(string name)
        {
            return Elements.FirstOrDefault(e => e.Name == name);
        }

        /// <summary>Adds a child element shaped as the others of the list.</summary>
        public unsafe Element Create()
        {
            return new Element((Spark.Protocol.cppWrapper.Common.Element*)Model.CreateChildElement(m_element));
        }

        public unsafe bool Remove(Element element)
        {
            return element != null && Model.RemoveChildElement(m_element, element.m_element);
        }
    }

    public partial class Resource
    {
        public unsafe Guid Uid { get { return Model.Get(m_resource, "uid") as Guid? ?? Guid.Empty; } }

        public unsafe string Name
        {
            get { return Model.Get(m_resource, "name") as string ?? string.Empty; }
            set { Model.SetName(m_resource, value); }
        }

        public unsafe string Type { get { return Model.Get(m_resource, "type") as string ?? string.Empty; } }

        public unsafe Guid Parent { get { return Model.Get(m_resource, "parent") as Guid? ?? Guid.Empty; } }

        public unsafe Guid Module { get { return Model.Get(m_resource, "module") as Guid? ?? Guid.Empty; } }

        public unsafe bool Enabled
        {
            get { return Model.Get(m_resource, "enabled") as bool? ?? false; }
            set { Model.Set(m_resource, "enabled", value); }
        }

        public unsafe List<Element> Elements
        {
            get { return Model.Children(m_resource, "elements").Select(e => new Element((Spark.Protocol.cppWrapper.Common.Element*)e)).ToList(); }
        }

        public Element GetElement(string name)
        {
            return Elements.FirstOrDefault(e => e.Name == name);
        }

        public unsafe List<Status> Statuses
        {
            get { return Model.Children(m_resource, "statuses").Select(e => new Status((Spark.Protocol.cppWrapper.Common.Status*)e)).ToList(); }
        }

        public unsafe List<Privilege> Privileges
        {
            get { return Model.Children(m_resource, "privileges").Select(e => new Privilege((Spark.Protocol.cppWrapper.Common.Privilege*)e)).ToList(); }
        }

        public Status GetStatus(string name) { return Statuses.FirstOrDefault(s => s.Name == name); }

        public Privilege GetPrivilege(string name) { return Privileges.FirstOrDefault(p => p.Name == name); }

        /// <summary>A new resource of the type under this one, created locally until the module commits.</summary>
        public unsafe Resource CreateResource(string type)
        {
            var module = Model.Get(m_resource, "module_block");
            if (!(module is IntPtr)) return null;
            return new Resource((Spark.Protocol.cppWrapper.Common.Resource*)Model.CreateResource((void*)(IntPtr)module, m_resource, type));
        }

        /// <summary>Marks the resource deleted until the module commits.</summary>
        public unsafe bool Delete() { return Model.DeleteResource(m_resource); }

        public unsafe string Serialize() { return Model.Serialize(m_resource); }

        public unsafe bool Deserialize(string serialized) { return Model.Deserialize(m_resource, serialized); }
    }

    public partial class Module
    {
        public unsafe string Name { get { return Model.Get(m_module, "name") as string ?? string.Empty; } }

        public unsafe string Description { get { return Model.Get(m_module, "description") as string ?? string.Empty; } }

        private unsafe List<Resource> Wrap(IEnumerable<IntPtr> blocks)
        {
            return blocks.Select(r => new Resource((Spark.Protocol.cppWrapper.Common.Resource*)r)).ToList();
        }

        public unsafe List<Resource> Resources { get { return Wrap(Model.Children(m_module, "resources")); } }

        public unsafe List<Status> Statuses
        {
            get { return Model.Children(m_module, "statuses").Select(e => new Status((Spark.Protocol.cppWrapper.Common.Status*)e)).ToList(); }
        }

        public unsafe List<Privilege> Privileges
        {
            get { return Model.Children(m_module, "privileges").Select(e => new Privilege((Spark.Protocol.cppWrapper.Common.Privilege*)e)).ToList(); }
        }

        public Status GetStatus(string name) { return Statuses.FirstOrDefault(s => s.Name == name); }

        public Privilege GetPrivilege(string name) { return Privileges.FirstOrDefault(p => p.Name == name); }

        public unsafe List<Resource> CreatedResources { get { return Wrap(Model.Marked(m_module, "created")); } }

        public unsafe List<Resource> ChangedResources { get { return Wrap(Model.Marked(m_module, "changed")); } }

        public unsafe List<Resource> DeletedResources { get { return Wrap(Model.Marked(m_module, "deleted")); } }

        public unsafe bool IsResourceCreated(Guid uid) { return Model.IsMarked(m_module, "created", uid); }

        public unsafe bool IsResourceChanged(Guid uid) { return Model.IsMarked(m_module, "changed", uid); }

        public unsafe bool IsResourceDeleted(Guid uid) { return Model.IsMarked(m_module, "deleted", uid); }

        public unsafe bool HasChanges { get { return Model.HasChanges(m_module); } }

        /// <summary>Changes sent and not yet confirmed: the stack applies a commit at once, so none wait.</summary>
        public bool HasPendingChanges { get { return false; } }

        /// <summary>A new top-level resource of the type, created locally until the module commits.</summary>
        public unsafe Resource CreateResource(string type)
        {
            return new Resource((Spark.Protocol.cppWrapper.Common.Resource*)Model.CreateResource(m_module, null, type));
        }

        public unsafe bool CommitChanges() { return Model.Commit(m_module); }

        public unsafe bool DiscardChanges() { return Model.Discard(m_module); }
    }

    public partial class Status
    {
        public unsafe string Name { get { return Model.Get(m_status, "name") as string ?? string.Empty; } }

        public unsafe string Path { get { return Model.Get(m_status, "path") as string ?? string.Empty; } }

        public unsafe string Description { get { return Model.Get(m_status, "description") as string ?? string.Empty; } }

        public unsafe StatusLevel Level { get { var level = Model.Get(m_status, "level"); return level != null ? (StatusLevel)(int)level : StatusLevel.Basic; } }

        public unsafe StatusType Type { get { var type = Model.Get(m_status, "type"); return type != null ? (StatusType)(int)type : StatusType.Undefined; } }

        public unsafe Guid ModuleUid { get { return Model.Get(m_status, "module") as Guid? ?? Guid.Empty; } }

        public unsafe Guid OwnerUid { get { return Model.Get(m_status, "owner") as Guid? ?? Guid.Empty; } }

        public unsafe Guid UniqueTypeUid { get { return Model.Get(m_status, "unique_type") as Guid? ?? Guid.Empty; } }

        public unsafe DateTime Timestamp { get { return Model.Get(m_status, "timestamp") as DateTime? ?? DateTime.UtcNow; } }

        public unsafe string Value { get { return Model.Get(m_status, "value") as string ?? string.Empty; } }
    }

    public partial class Privilege
    {
        public unsafe string Name { get { return Model.Get(m_privilege, "name") as string ?? string.Empty; } }

        public unsafe string Path { get { return Model.Get(m_privilege, "path") as string ?? string.Empty; } }

        public unsafe string Description { get { return Model.Get(m_privilege, "description") as string ?? string.Empty; } }

        public unsafe Guid ModuleUid { get { return Model.Get(m_privilege, "module") as Guid? ?? Guid.Empty; } }

        public unsafe Guid OwnerUid { get { return Model.Get(m_privilege, "owner") as Guid? ?? Guid.Empty; } }
    }
}
