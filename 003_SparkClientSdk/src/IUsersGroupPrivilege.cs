/*
 * Describes one privilege grant by name, scoped by owner, module and node Guids, all of which are
 * settable.
 */
using System;

namespace Spark.Client.Sdk
{
    public interface IUsersGroupPrivilege
    {
        string Name { get; set; }
        
        Guid OwnerUid { get; set; }
        
        Guid ModuleUid { get; set; }
        
        Guid NodeUid { get; set; }
    }
}
