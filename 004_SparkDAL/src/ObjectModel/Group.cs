/*
 * A users group of the User model, known by its GroupId; a new group gets a fresh id.
 */
using System;

namespace Spark.DAL.ObjectModel
{
    public class Group
    {
        public Group()
        {
            GroupId = Guid.NewGuid();
        }

        public Guid GroupId { get; set; }
    }
}
