/*
 * Folder item in a hierarchy that holds child items. Clone copies the tree deeply, while Update
 * replaces the child list with references shared with the source.
 */
using System.Collections.Generic;
using System;

namespace Spark.DAL.ObjectModel
{

	public class Folder : HierarchicalItem
	{
        public Folder()
        {
            // Each new folder gets a fresh random Id, which Clone then overwrites.
            Id = Guid.NewGuid();
            Children = new List<HierarchicalItem>();
        }

        public List<HierarchicalItem> Children { get; set; }

        public override object Clone()
        {
            return new Folder
            {
                Id = Id,
                Name = Name,
                Children = Children.ConvertAll<HierarchicalItem>(item => (HierarchicalItem)item.Clone())
            };
        }

        public override void Update(HierarchicalItem source)
        {
            base.Update(source);
            Folder sourceFolder = source as Folder;
            if (sourceFolder != null)
            {
                Children.Clear();
                // Items are copied by reference and not cloned, so both folders then hold the same
                // child objects.
                Children = sourceFolder.Children.ConvertAll<HierarchicalItem>(item => item);
            }
            else throw new System.ArgumentException("Failed to update current Quad. Update parameter must be of type " + typeof(Folder));
        }
	}
}
