/*
 * A grant of the User model, known by its GrantId; a new grant gets a fresh id.
 */
using System;

namespace Spark.DAL.ObjectModel
{
    public class Grant
    {
        public Grant()
        {
            GrantId = Guid.NewGuid();
        }

        public Guid GrantId { get; set; }
    }
}
