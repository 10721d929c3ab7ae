/*
 * Base of the items of a layout tree (Folder, Quad): an Id and a Name. Clone is left to each item,
 * and Update copies the Name from another item; subclasses add their own values.
 */
using System;

namespace Spark.DAL.ObjectModel
{
    public abstract class HierarchicalItem : ICloneable
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public abstract object Clone();

        public virtual void Update(HierarchicalItem source)
        {
            Name = source.Name;
        }
    }
}
