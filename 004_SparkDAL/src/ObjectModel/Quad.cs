/*
 * Describes a camera layout grid of Rows by Columns cells, with a Format choice and a Devices map
 * from an integer key to a device Guid. A new Quad starts as a 1x1 grid with a fresh Id and an
 * empty map. Clone gives a new Quad with the same Id and a new map built from Devices, while
 * Update takes the grid values from another Quad.
 */
using Spark.Utils.Collections;
using System;

namespace Spark.DAL.ObjectModel
{
    public enum QuadFormat
    {
        Format4_3,
        Format16_9,
        Custom
    }

    public class Quad: HierarchicalItem
    {
        public Quad() 
        {
            Devices = new SerializableDictionary<int, Guid>();
            Columns = 1;
            Rows = 1;
            Id = Guid.NewGuid();
        }

        public int Rows { get; set; }
        public int Columns { get; set; }
        public QuadFormat Format { get; set; }
        public SerializableDictionary<int, Guid/*Device ID*/> Devices { get; set; }

        public override object Clone()
        {
            return new Quad()
                {
                    Id = Id,
                    Name = Name,
                    Rows = Rows,
                    Columns = Columns,
                    Format = Format,
                    Devices = new SerializableDictionary<int, Guid>(Devices)
                };
        }

        public override void Update(HierarchicalItem source)
        {
            base.Update(source);

            var quad = source as Quad;

            if (quad != null)
            {
                Columns = quad.Columns;
                Rows = quad.Rows;
                Format = quad.Format;
                Devices = quad.Devices;

                return;
            }

            // Reached when source cannot be cast to Quad.
            throw new ArgumentException("Failed to update current Quad. Update parameter must be of type " + typeof(Quad));
        }
    }
}
