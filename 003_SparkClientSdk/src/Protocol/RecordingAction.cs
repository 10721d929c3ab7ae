/*
 * Wraps the target_resources element of a recording action as a list of target-resource objects
 * and lets callers add, remove and clear them. Every operation looks up the backing element afresh
 * through GetElement and edits its child elements directly. A successful edit then calls
 * UpdateModuleHasChanges so the owning module is marked changed. A missing element makes reads
 * empty and edits no-ops.
 */
namespace Spark.Client.Sdk.Protocol
{
    using System;
    using System.Collections.Generic;

    using Spark.Client.Sdk.Attributes;
    using Spark.Client.Sdk.Protocol.Factories;

    using Spark.Protocol.Interop.Common;

    [ResourceType("recordingaction")]
    internal class RecordingAction : Action, IRecordingAction
    {
        #region Constructors

        public RecordingAction(
            ResourcesFactory resourcesFactory)
            : base(resourcesFactory)
        {
        }

        #endregion

        #region Properties

        [ElementName("target_resources")]
        public IEnumerable<IRecordingActionTargetsResource> TargetResources
        {
            get
            {
                // A new list is built on each read, wrapping every child element in order, so the
                // result is a snapshot and is empty when the element is absent.
                var result = new List<RecordingActionTargetsResource>();

                // Get the contained element
                Element element = GetElement(() => TargetResources);

                // Check that the element exists
                if (element != null)
                {
                    element.Elements.ForEach(
                        elem =>
                        {
                            result.Add(
                                new RecordingActionTargetsResource(this, elem));
                        });
                }

                return result;
            }
        }

        IEnumerable<IRecordingActionTargetsResource> IRecordingAction.TargetResources
        {
            get
            {
                return TargetResources;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns null, and leaves the module unflagged, when the target_resources element is
        /// missing or cannot create a child; otherwise the new child is wrapped, given the uid, and
        /// the module is flagged.
        /// </summary>
        public IRecordingActionTargetsResource AddTargetResource(Guid uid)
        {
            // Get the contained element
            Element element = GetElement(() => TargetResources);
            if (element != null)
            {
                // Create a new element
                Element newElement = element.Create();
                if (newElement != null)
                {
                    // Create a resource with the new element
                    var result =
                        new RecordingActionTargetsResource(this, newElement)
                            {
                                Uid = uid
                            };

                    // Mark module changed
                    UpdateModuleHasChanges();
                    return result;
                }
            }

            return null;
        }

        public bool RemoveTargetResource(
            IRecordingActionTargetsResource targetResource)
        {
            // Only the SDK's own wrapper carries a protocol element to remove, so any other
            // implementation of the interface, or null, returns false at once.
            var recordingActionTargetsResource = targetResource as RecordingActionTargetsResource;
            if (recordingActionTargetsResource != null)
            {
                // Get the contained element
                Element element = GetElement(() => TargetResources);
                if (element != null)
                {
                    if (element.Remove(
                        recordingActionTargetsResource.ProtocolElement))
                    {
                        // Mark module changed
                        UpdateModuleHasChanges();
                        return true;
                    }
                }
            }

            return false;
        }

        public void ClearTargetResources()
        {
            var changed = false;
            // The loop runs over the snapshot list built by TargetResources, so removing child
            // elements inside it does not disturb the enumeration.
            foreach (IRecordingActionTargetsResource targetResource in
                TargetResources)
            {
                var recordingActionTargetsResource = targetResource as RecordingActionTargetsResource;
                if (recordingActionTargetsResource != null)
                {
                    // Get the contained element
                    Element element = GetElement(() => TargetResources);

                    // Check that the element exists and remove the references 
                    if (element != null &&
                        element.Remove(
                            recordingActionTargetsResource.ProtocolElement))
                    {
                        changed = true;
                    }
                }
            }
            // Flagging once after the loop means that clearing three targets, for example,
            // triggers one UpdateModuleHasChanges call instead of three, and clearing an empty
            // action triggers none.
            if (changed)
            {
                // Mark module changed
                UpdateModuleHasChanges();
            }
        }

        #endregion
    }
}
