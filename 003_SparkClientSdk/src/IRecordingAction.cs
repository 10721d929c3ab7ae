/*
 * Describes a recording action resource that holds a list of target resources, each given by a
 * Guid.
 */
using System;
using System.Collections.Generic;

namespace Spark.Client.Sdk
{
    public interface IRecordingAction : IAction, IResource
    {
        IEnumerable<IRecordingActionTargetsResource> TargetResources { get; }
        /// <summary>
        /// A target is added by Guid and removed by passing the entry returned here.
        /// ClearTargetResources drops them all.
        /// </summary>
        IRecordingActionTargetsResource AddTargetResource(Guid uid);
        bool RemoveTargetResource(IRecordingActionTargetsResource targetResource);
        void ClearTargetResources();
    }
}
