/*
 * Describes a single recording-action target, which holds only the Guid of the target resource.
 */
using System;

namespace Spark.Client.Sdk
{
    public interface IRecordingActionTargetsResource
    {
        Guid Uid { get; set; }
    }
}
