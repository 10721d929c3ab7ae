// Stand-in for the native Spark protocol stack: the data model a node announces (modules, resources with their elements, statuses and privileges, node details) and the local changes a client makes to a module until it commits or discards them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using boost.uuids;

namespace Spark.Protocol.cppWrapper
{
    /// <summary>Named values of a native object; lists of child objects are kept as lists of their blocks.</summary>
    public class NativeObject
    {
        public readonly Dictionary<string, object> Fields = new Dictionary<string, object>();

        public object this[string field]
        {
            get { object value; lock (Fields) return Fields.TryGetValue(field, out value) ? value : null; }
            set { lock (Fields) Fields[field] = value; }
        }

        public List<IntPtr> Children(string field)
        {
            lock (Fields)
            {
                object value;
                if (!Fields.TryGetValue(field, out value) || !(value is List<IntPtr>)) Fields[field] = value = new List<IntPtr>();
                return (List<IntPtr>)value;
            }
        }
    }

    public static unsafe class NativeModel
    {
        public static NativeObject Of(void* block) { return NativeHeap.Get<NativeObject>(block); }

        public static object Get(void* block, string field) { var o = Of(block); return o != null ? o[field] : null; }

        public static void Set(void* block, string field, object value) { var o = Of(block); if (o != null) o[field] = value; }

        public static IntPtr[] Children(void* block, string field) { var o = Of(block); return o != null ? o.Children(field).ToArray() : new IntPtr[0]; }

        /// <summary>A new element, resource, status or privilege block, its uid in the first bytes.</summary>
        public static void* New(Guid uid, params object[] fields)
        {
            var block = NativeHeap.New(24);
            *(uuid*)block = new uuid { g = uid };
            var state = new NativeElement();
            for (int i = 0; i + 1 < fields.Length; i += 2) state[(string)fields[i]] = fields[i + 1];
            state["uid"] = uid;
            NativeHeap.Set(block, state);
            return block;
        }

        public static void* NewElement(string name, int type, string value, bool readOnly = false)
        {
            return New(Guid.NewGuid(), "name", name, "type", type, "value", value, "readonly", readOnly);
        }

        public static void Add(void* parent, string field, void* child) { var o = Of(parent); if (o != null) lock (o.Fields) o.Children(field).Add((IntPtr)child); }

        public static bool Remove(void* parent, string field, void* child) { var o = Of(parent); if (o == null) return false; lock (o.Fields) return o.Children(field).Remove((IntPtr)child); }

        // the resource an element belongs to, and the module a resource belongs to
        private static void* Owner(void* block, string field) { var owner = Get(block, field); return owner is IntPtr ? (void*)(IntPtr)owner : null; }

        private static HashSet<Guid> Marks(void* module, string field)
        {
            var o = Of(module);
            if (o == null) return new HashSet<Guid>();
            lock (o.Fields)
            {
                var marks = o[field] as HashSet<Guid>;
                if (marks == null) o[field] = marks = new HashSet<Guid>();
                return marks;
            }
        }

        /// <summary>Links an element tree to its resource so that a change marks the resource changed.</summary>
        public static void Adopt(void* resource, void* module)
        {
            Set(resource, "module_block", (IntPtr)module);
            foreach (var element in Children(resource, "elements")) AdoptElement((void*)element, resource);
        }

        private static void AdoptElement(void* element, void* resource)
        {
            Set(element, "resource_block", (IntPtr)resource);
            foreach (var child in Children(element, "elements")) AdoptElement((void*)child, resource);
        }

        public static void SetElementValue(void* element, string value)
        {
            if (Equals(Get(element, "value") as string ?? "", value ?? "")) return;
            if (Get(element, "original") == null) Set(element, "original", Get(element, "value") as string ?? "");
            Set(element, "value", value);
            MarkChanged(Owner(element, "resource_block"));
        }

        /// <summary>Renames a resource; a change of its module until committed.</summary>
        public static void SetName(void* resource, string name)
        {
            if (Equals(Get(resource, "name") as string ?? "", name ?? "")) return;
            Set(resource, "name", name);
            MarkChanged(resource);
        }

        private static void MarkChanged(void* resource)
        {
            var module = Owner(resource, "module_block");
            if (resource == null || module == null) return;
            var uid = ((uuid*)resource)->g;
            lock (Of(module).Fields) if (!Marks(module, "created").Contains(uid)) Marks(module, "changed").Add(uid);
        }

        /// <summary>A new child element shaped as the element's entries (sub-elements, empty values).</summary>
        public static void* CreateChildElement(void* element)
        {
            var child = EntryShape(element);
            if (child == null) child = NewElement("", 2, "");
            Add(element, "elements", child);
            var resource = Owner(element, "resource_block");
            if (resource != null) { AdoptElement(child, resource); MarkChanged(resource); }
            return child;
        }

        public static bool RemoveChildElement(void* element, void* child)
        {
            var removed = Remove(element, "elements", child);
            if (removed) MarkChanged(Owner(element, "resource_block"));
            return removed;
        }

        // a list's copy starts empty and keeps the shape of its entries
        private static void* CopyShape(void* element)
        {
            var copy = NewElement(Get(element, "name") as string ?? "", (int)(Get(element, "type") ?? 0), "", (bool)(Get(element, "readonly") ?? false));
            if ((int)(Get(element, "type") ?? 0) == 3) { var entry = EntryShape(element); if (entry != null) Set(copy, "entry", (IntPtr)entry); }
            else foreach (var child in Children(element, "elements")) Add(copy, "elements", CopyShape((void*)child));
            return copy;
        }

        // the shape of the element's first entry, or of the entries of the list it was copied from
        private static void* EntryShape(void* element)
        {
            var entry = Children(element, "elements").FirstOrDefault();
            if (entry == IntPtr.Zero) entry = Get(element, "entry") as IntPtr? ?? IntPtr.Zero;
            return entry != IntPtr.Zero ? CopyShape((void*)entry) : null;
        }

        // local changes of a module: created, changed and deleted resources until commit or discard
        public static void* CreateResource(void* module, void* parent, string type)
        {
            var moduleUid = ((uuid*)module)->g;
            var resource = New(Guid.NewGuid(), "type", type, "name", "", "module", moduleUid, "parent", parent != null ? ((uuid*)parent)->g : moduleUid, "enabled", true);
            if (type == "quad")
            {
                // a quad's layout elements and its (empty) tiles list, as the node's quad type declares them
                Add(resource, "elements", NewElement("rows", 5, "1"));
                Add(resource, "elements", NewElement("columns", 5, "1"));
                Add(resource, "elements", NewElement("format", 7, ""));
                Add(resource, "elements", NewElement("tiles", 3, ""));
            }
            else
            {
                // the elements the node's resources of that type have (map layers, map cameras, ...), with empty values
                var shape = Children(module, "resources").FirstOrDefault(r => Equals(Get((void*)r, "type"), type));
                if (shape != IntPtr.Zero) foreach (var element in Children((void*)shape, "elements")) Add(resource, "elements", CopyShape((void*)element));
            }
            Add(module, "resources", resource);
            Adopt(resource, module);
            lock (Of(module).Fields) Marks(module, "created").Add(((uuid*)resource)->g);
            return resource;
        }

        public static bool DeleteResource(void* resource)
        {
            var module = Owner(resource, "module_block");
            if (module == null) return false;
            var uid = ((uuid*)resource)->g;
            lock (Of(module).Fields)
            {
                if (Marks(module, "created").Remove(uid)) { Remove(module, "resources", resource); return true; }
                Marks(module, "changed").Remove(uid);
                return Marks(module, "deleted").Add(uid);
            }
        }

        public static bool IsMarked(void* module, string field, Guid uid) { lock (Of(module).Fields) return Marks(module, field).Contains(uid); }

        public static IntPtr[] Marked(void* module, string field)
        {
            lock (Of(module).Fields)
            {
                var marks = Marks(module, field);
                return Children(module, "resources").Where(r => marks.Contains(((uuid*)r)->g)).ToArray();
            }
        }

        public static bool HasChanges(void* module) { lock (Of(module).Fields) return Marks(module, "created").Count + Marks(module, "changed").Count + Marks(module, "deleted").Count > 0; }

        /// <summary>Applies the module's local changes and announces them as the node would: appear, change, expire.</summary>
        public static bool Commit(void* module)
        {
            var state = NativeHeap.Get<NativeModule>(module);
            if (state == null) return false;
            IntPtr[] created, changed, deleted;
            lock (state.Fields)
            {
                created = Marked(module, "created");
                changed = Marked(module, "changed");
                deleted = Marked(module, "deleted");
                Marks(module, "created").Clear();
                Marks(module, "changed").Clear();
                Marks(module, "deleted").Clear();
                foreach (var r in deleted) Remove(module, "resources", (void*)r);
            }
            foreach (var r in changed.Concat(created)) ForgetOriginals((void*)r);
            var owner = new uuid { g = ((uuid*)module)->g };
            foreach (var r in created) Raise(state, "resourceappear", Parent((void*)r, owner), new uuid { g = ((uuid*)r)->g });
            foreach (var r in changed) Raise(state, "resourcechange", Parent((void*)r, owner), new uuid { g = ((uuid*)r)->g });
            foreach (var r in deleted) Raise(state, "resourceexpire", Parent((void*)r, owner), new uuid { g = ((uuid*)r)->g });
            return true;
        }

        /// <summary>Drops the module's local changes: created resources go, deleted ones stay, changed values come back.</summary>
        public static bool Discard(void* module)
        {
            var state = Of(module);
            if (state == null) return false;
            lock (state.Fields)
            {
                foreach (var r in Marked(module, "created")) Remove(module, "resources", (void*)r);
                foreach (var r in Marked(module, "changed")) RestoreOriginals((void*)r);
                Marks(module, "created").Clear();
                Marks(module, "changed").Clear();
                Marks(module, "deleted").Clear();
            }
            return true;
        }

        private static uuid Parent(void* resource, uuid module) { var parent = Get(resource, "parent"); return parent is Guid ? new uuid { g = (Guid)parent } : module; }

        private static void ForgetOriginals(void* element)
        {
            Set(element, "original", null);
            foreach (var child in Children(element, "elements")) ForgetOriginals((void*)child);
        }

        private static void RestoreOriginals(void* element)
        {
            var original = Get(element, "original") as string;
            if (original != null) { Set(element, "value", original); Set(element, "original", null); }
            foreach (var child in Children(element, "elements")) RestoreOriginals((void*)child);
        }

        private static void Raise(NativeModule module, string name, params object[] args)
        {
            Delegate callback;
            lock (module.Fields) if (!module.Callbacks.TryGetValue(name, out callback)) return;
            callback.DynamicInvoke(args);
        }

        /// <summary>The resource's element values, one "path=value" a line.</summary>
        public static string Serialize(void* resource)
        {
            var text = new StringBuilder();
            foreach (var element in Children(resource, "elements")) Serialize((void*)element, "", text);
            return text.ToString();
        }

        private static void Serialize(void* element, string prefix, StringBuilder text)
        {
            var path = prefix + (Get(element, "name") as string ?? "");
            text.Append(path).Append('=').Append((Get(element, "value") as string ?? "").Replace("\n", " ")).Append('\n');
            foreach (var child in Children(element, "elements")) Serialize((void*)child, path + "/", text);
        }

        public static bool Deserialize(void* resource, string serialized)
        {
            if (serialized == null) return false;
            var values = serialized.Split('\n').Where(l => l.Contains('=')).ToDictionary(l => l.Substring(0, l.IndexOf('=')), l => l.Substring(l.IndexOf('=') + 1));
            foreach (var element in Children(resource, "elements")) Deserialize((void*)element, "", values);
            return true;
        }

        private static void Deserialize(void* element, string prefix, Dictionary<string, string> values)
        {
            var path = prefix + (Get(element, "name") as string ?? "");
            string value;
            if (!(bool)(Get(element, "readonly") ?? false) && values.TryGetValue(path, out value)) SetElementValue(element, value);
            foreach (var child in Children(element, "elements")) Deserialize((void*)child, path + "/", values);
        }
    }
}
