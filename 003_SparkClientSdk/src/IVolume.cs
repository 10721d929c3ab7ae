/*
 * Describes a storage volume by its path, size and credentials, together with its mount state,
 * mounting percentage and mount error. Each of these statuses has a change event typed to match.
 */
using System;


namespace Spark.Client.Sdk
{
    public interface IVolume : IResource
    {
        // elements

        String   Path { get; set; }
        UInt64   Size { get; set; }
        String   Username { get; set; }
        String   Password { get; set; }

        // statuses

        bool     IsMounted { get; }
        UInt64   MountingPercentage { get; }
        bool     MountError { get; }

        // status events

        event BooleanStatusEventHandler OnMountedStatusChanged;
        event UnsignedStatusEventHandler OnMountingPercentageStatusChanged;
        event BooleanStatusEventHandler OnMountErrorStatusChanged;
    }
}
