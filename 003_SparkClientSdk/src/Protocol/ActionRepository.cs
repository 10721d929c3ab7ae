#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Extensions;
using Spark.Client.Sdk.Protocol.Factories;

#endregion

namespace Spark.Client.Sdk.Protocol
{
    /// <summary>
    /// Class to create and enumerate action resources. 
    /// <seealso cref="Action"/>
    /// </summary>
    [ResourceType("actions_repository")]
	internal class ActionRepository : Resource, IActionRepository
    {
        #region Constructor

        /// <summary>
        /// Constructor to create this resource.
        /// </summary>
        /// <param name="resourcesFactory">factory that creates resource objects</param>
        public ActionRepository(ResourcesFactory resourcesFactory) : base(resourcesFactory) {}

        #endregion

        #region Find Related Actions

        /// <summary>
        /// Find actions that reference a specific related resource.
        /// </summary>
        /// <param name="resourceUid">the resource to match</param>
        /// <returns>actions that match the filter</returns>
        public IEnumerable<IAction> FindActionsWithRelatedResource(Guid resourceUid)
        {
            if (resourceUid == Guid.Empty)
                return new Action[0];

            List<Guid> resourceUids = new List<Guid>();
            resourceUids.Add(resourceUid);
            resourceUids.AddRange(client.GetInnerFlatResources(resourceUid).Select(r => r.Uid));

            return client.GetInnerActionsWithRelatedResources(resourceUids);
        }

        #endregion

        #region Aux Actions

        /// <summary>
        /// Aux actions in this repository.
        /// </summary>
        public IEnumerable<IAuxAction> AuxActions
        {
            get { return GetResources<AuxAction>(); }
        }

        /// <summary>
        /// Creates a new, enabled aux action.
        /// </summary>
        /// <param name="name">name of the action</param>
        /// <param name="auxUid">UID of the target aux resource</param>
        /// <param name="status">status to set on the aux</param>
        /// <returns>new aux action</returns>
        public IAuxAction CreateAuxAction(string name, Guid auxUid, bool status)
        {
            return CreateResource<AuxAction>(action =>
            {
                action.Name = name;
                action.TargetResource = auxUid;
                action.Status = status;
                action.Enabled = true;
            });
        }

        #endregion

        #region PTZ Actions

        /// <summary>
        /// PTZ actions in this repository.
        /// </summary>
        public IEnumerable<IPtzAction> PtzActions
        {
            get { return GetResources<PtzAction>(); }
        }

        /// <summary>
        /// Creates a new PTZ action.
        /// </summary>
        /// <param name="name">name of the action</param>
        /// <param name="targetPtzResource">UID of the target PTZ resource</param>
        /// <param name="presetOrTourIndex">index of the preset or tour</param>
        /// <param name="ptzActionType">type of the PTZ action</param>
        /// <returns>new PTZ action</returns>
        public IPtzAction CreatePtzAction(string name, Guid targetPtzResource, long presetOrTourIndex, PtzActionType ptzActionType)
        {
            return CreateResource<PtzAction>(action =>
            {
                action.Name = name;
                action.TargetResource = targetPtzResource;
                action.Index = presetOrTourIndex;
                action.PtzActionType = ptzActionType;
            });
        }

        #endregion

        #region Recording Actions

        /// <summary>
        /// Recording actions in this repository.
        /// </summary>
        public IEnumerable<IRecordingAction> RecordingActions
        {
            get { return GetResources<RecordingAction>(); }
        }

        /// <summary>
        /// Creates a new, enabled recording action.
        /// </summary>
        /// <param name="name">name of the action</param>
        /// <param name="recordedStreamUids">UIDs of the streams to record</param>
        /// <returns>new recording action</returns>
        public IRecordingAction CreateRecordingAction(string name, IEnumerable<Guid> recordedStreamUids)
        {
            return CreateResource<RecordingAction>(action =>
            {
                action.Name = name;
                recordedStreamUids.ForEach(uid => action.AddTargetResource(uid));
                action.Enabled = true;
            });
        }

        #endregion

        #region Send Email Actions

        /// <summary>
        /// Send e-mail actions in this repository.
        /// </summary>
        public IEnumerable<ISendEmailAction> SendEmailActions
        {
            get { return GetResources<SendEmailAction>(); }
        }

        /// <summary>
        /// Creates a new send e-mail action.
        /// </summary>
        /// <returns>new send e-mail action</returns>
        public ISendEmailAction CreateSendEmailAction()
        {
            return CreateResource<SendEmailAction>((Action<SendEmailAction>)null);
        }

        #endregion
    }
}
