/*
 * Defines the recording action resource, registered under the type string "recordingaction" and
 * built on the shared Action base with the given resource factory.
 */
using System;
using System.Collections.Generic;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Export.Factories;

namespace Spark.Client.Sdk.Export
{
    [ResourceType("recordingaction")]
    class RecordingAction : Action, IRecordingAction
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RecordingAction"/> class.
        /// </summary>
        /// <param name="resourcesFactory">resource factory to use</param>
        public RecordingAction(ResourcesFactory resourcesFactory) :
			base(resourcesFactory)
        {
            // No implementation needed
        }

        #region IRecordingAction Implementation
        /// <inheritdoc/>
        public IEnumerable<IRecordingActionTargetsResource> TargetResources
        {
            // Each read allocates a new empty array, so enumerating targets never yields an item
            // and callers never share an instance.
            get { return new IRecordingActionTargetsResource[0]; }
        }

        /// <inheritdoc/>
        public IRecordingActionTargetsResource AddTargetResource(Guid uid)
        {
            throw new NotImplementedException();
        }

        /// <inheritdoc/>
        public bool RemoveTargetResource(IRecordingActionTargetsResource targetResource)
        {
            throw new NotImplementedException();
        }

        /// <inheritdoc/>
        public void ClearTargetResources()
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
