/*
 * Presents a string list as IList<string> by reading a List<string> from getObjects and writing
 * changes back through setObjects. Every mutator reads the list, changes it, then writes it back.
 * Count and the indexer also call getObjects on each access, so the enumerator always sees the
 * list as it currently is.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Spark.Protocol.Interop.Common
{
    public partial class StringListProxy : IList<string>
    {
        private partial class BasicEnumerableListEnumerator : IEnumerator<string>
        {
            internal int m_index;
            internal StringListProxy m_owner;

            /// <summary>
            /// Starting at -1 makes the first MoveNext move to index 0.
            /// </summary>
            internal BasicEnumerableListEnumerator(StringListProxy owner)
            {
                this.m_owner = owner;
                this.m_index = -1;
            }

            public virtual string Current
            {
                get
                {
                    // Reads through the owner's indexer, which returns null for an out-of-range
                    // index such as -1 before the first MoveNext.
                    return this.m_owner[this.m_index];
                }
            }

            object IEnumerator.Current
            {
                get
                {
                    return this.Current;
                }
            }

            public virtual bool MoveNext()
            {
                if (this.m_index + 1 >= 0)
                {
                    int next = this.m_index + 1;
                    // Count is read again on each step, so growth or shrinkage of the owner's list
                    // changes where enumeration stops.
                    if (next < this.m_owner.Count)
                    {
                        this.m_index = next;
                        return true;
                    }
                }
                return false;
            }

            public virtual void Reset()
            {
                this.m_index = -1;
                return;
            }

            protected virtual void Dispose(bool disposing)
            {
                if (disposing)
                {
                    // Drops the owner reference and sets the index to 0.
                    this.m_owner = null;
                    this.m_index = 0;
                }
            }

            public void Dispose()
            {
                this.Dispose(true);
                GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// Internal, so only code in this assembly can create instances.
        /// </summary>
        internal StringListProxy()
        {
        }

        /// <summary>
        /// The base returns null, and Count and the mutators dereference the result, so a usable
        /// instance needs an override that returns a list.
        /// </summary>
        internal virtual List<string> getObjects()
        {
            return null;
        }

        /// <summary>
        /// The base stores nothing and reports false; Remove passes this result on to its caller.
        /// </summary>
        internal virtual bool setObjects(List<string> objects)
        {
            return false;
        }

        public IEnumerator<string> GetEnumerator()
        {
            return new BasicEnumerableListEnumerator(this);
        }

        /// <summary>
        /// Non-generic enumeration goes through this virtual, so an override also changes what a
        /// plain IEnumerable loop yields.
        /// </summary>
        public virtual IEnumerator GetEnumeratorBase()
        {
            return this.GetEnumerator();
        }

        IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumeratorBase();
        }

        public virtual string this[int index]
        {
            get
            {
                List<string> objects;
                string item = null;
                objects = this.getObjects();
                // An out-of-range index yields null instead of throwing; for example, index 5 on
                // three items returns null.
                if ((index >= 0) && index < objects.Count)
                {
                    item = objects[index];
                }
                return item;
            }
            set
            {
                List<string> objects = this.getObjects();
                // Unlike the getter, List<T> throws ArgumentOutOfRangeException here when the
                // index is out of range.
                objects[index] = value;
                this.setObjects(objects);
            }
        }

        public virtual bool IsFixedSize
        {
            get
            {
                return true;
            }
        }

        public virtual bool IsReadOnly
        {
            get
            {
                return true;
            }
        }

        public virtual void Add(string value)
        {
            List<string> objects;
            objects = this.getObjects();
            objects.Add(value);
            this.setObjects(objects);
        }

        public virtual void Clear()
        {
            // Writes an empty list without reading the current one.
            this.setObjects(new List<string>());
        }

        public virtual bool Contains(string item)
        {
            // Reports false for any item without reading the list.
            return false;
        }

        public virtual int IndexOf(string item)
        {
            return -1;
        }

        public virtual bool Remove(string value)
        {
            List<string> objects;
            objects = this.getObjects();
            // List.Remove drops only the first match, so true is returned only when a match was
            // found and setObjects also succeeded.
            if (objects.Remove(value))
            {
                return this.setObjects(objects);
            }
            return false;
        }

        public virtual void Insert(int index, string value)
        {
            List<string> objects;
            objects = this.getObjects();
            // List.Insert accepts an index equal to Count, which appends the value.
            objects.Insert(index, value);
            this.setObjects(objects);
        }

        public virtual void RemoveAt(int index)
        {
            List<string> objects;
            objects = this.getObjects();
            objects.RemoveAt(index);
            this.setObjects(objects);
        }

        public virtual int Count
        {
            get
            {
                return this.getObjects().Count;
            }
        }

        public virtual void CopyTo(string[] myarray, int offset)
        {
            int index;
            string item;
            List<string>.Enumerator enumerator = this.getObjects().GetEnumerator();
            // An empty list writes nothing. Items are placed in list order from offset onward, so
            // with offset 2 and three items, slots 2, 3 and 4 are filled.
            if (enumerator.MoveNext())
            {
                index = offset;
                do
                {
                    item = enumerator.Current;
                    myarray[index] = item;
                    index++;
                } while (enumerator.MoveNext());
            }
        }
    }
}
