using System;
using System.Collections.Generic;
using Spark.Client.Sdk;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Extensions;

namespace Spark.Client.Sdk.Export
{
  /// <summary>
  /// Represents an ActionRepository resource.
  /// </summary>
  [ResourceType("actions_repository")]
  internal class ActionRepository: Resource, IActionRepository
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="ActionRepository"/> class.
    /// </summary>
    /// <param name="resourcesFactory">The <see cref="Spark.Export.Factories.ResourcesFactory"/> instance used by this resource.</param>
    public ActionRepository(Spark.Client.Sdk.Export.Factories.ResourcesFactory resourcesFactory)
      : base(resourcesFactory)
    {
    }

    #region IActionRepository implementation
    
    #region Finding

    public IEnumerable<IAction> FindActionsWithRelatedResource(Guid resourceUid)
    {
      throw new NotSupportedException();
    }

    #endregion

    #region Aux actions

    /// <summary>
    /// Gets a list of the AuxActions that are descendants of this resource, if any.
    /// </summary>
    /// <returns>An enumeration of <see cref="IAuxAction"/> instances.</returns>
    public IEnumerable<IAuxAction> AuxActions
    {
      get { return GetResources<AuxAction>(); }
    }

    /// <summary>
    /// Call to create an instance of <see cref="IAuxAction"/> and add it to this ActionRepository
    /// </summary>
    /// <param name="name">Name of the resource</param>
    /// <param name="auxUid">The 'Uid' the auxiliary resource to trigger, generally found on the IAux interface.</param>
    /// <param name="status">The state of the auk resource to set. True bit high, False bit low.</param>
    /// <returns>The resource created. If something failed null.</returns>
    public IAuxAction CreateAuxAction(string name, Guid auxUid, bool status)
    {
      return CreateResource((AuxAction a) => {
                              a.Name = name;
                              a.TargetResource = auxUid;
                              a.Status = status;
                            }
                            );
    }

    #endregion

    #region Ptz actions

    /// <summary>
    /// Gets the PtzActions that belong to this actionrepository
    /// </summary>
    public IEnumerable<IPtzAction> PtzActions
    {
      get { return GetResources<PtzAction>(); }
    }

    /// <summary>
    /// Call to create an instance of <see cref="IPtzAction"/> and add it to this ActionRepository
    /// </summary>
    /// <param name="name">Name of the resource</param>
    /// <param name="targetPtzResource">Uid of a resource that supports PTZ.</param>
    /// <param name="presetOrTourIndex">Index of the preset or tour index to goto. unimportant if moveDirection
    /// is not <see cref="Sdk.Types.PtzActionType.GoToPreset"/> or <see cref="Sdk.Types.PtzActionType.StartTour"/></param>
    /// <param name="ptzActionType">PTZ Action affecting target Ptz resource affecting existing / currently
    /// configured channels.</param>
    /// <returns>The resource created. If something failed null.</returns>
    public IPtzAction CreatePtzAction(string name, Guid targetPtzResource,
                                                long presetOrTourIndex, PtzActionType ptzActionType)
    {
      return CreateResource((PtzAction res) =>
                              {
                                res.Name = name;
                                res.Index = presetOrTourIndex;
                                res.TargetResource = targetPtzResource;
                                res.PtzActionType = ptzActionType;
                              }
                            );
    }

    #endregion

    #region Recording actions

    /// <summary>
    /// Gets the RecordingActions that belong to this ActionRepository
    /// </summary>
    public IEnumerable<IRecordingAction> RecordingActions
    {
      get { return GetResources<RecordingAction>(); }
    }

    /// <summary>
    /// Call to create an instance of <see cref="IRecordingAction"/> and add it to this ActionRepository
    /// </summary>
    /// <param name="name">Name of the resource</param>
    /// <param name="recordedStreamUids">Uid's of <see cref="IRecordingStream"/> this
    /// recording action should trigger.</param>
    /// <returns>The resource created. If something failed null.</returns>
    public IRecordingAction CreateRecordingAction(string name, IEnumerable<Guid> recordedStreamUids)
    {
      return CreateResource((RecordingAction a) => 
        {
          a.Name = name;
          recordedStreamUids.ForEach(uid => a.AddTargetResource(uid));
        }
        );
    }

    #endregion

    #region SendEmail actions

    /// <summary>
    /// Gets the SendEmailActions that belong to this action repository.
    /// </summary>
    public IEnumerable<ISendEmailAction> SendEmailActions
    {
      get { return GetResources<SendEmailAction>(); }
    }

    /// <summary>
    /// Call to create an instance of <see cref="ISendEmailAction"/> and add it to this ActionRepository
    /// </summary>
    /// <returns>The resource created. If something failed null.</returns>
    public ISendEmailAction CreateSendEmailAction()
    {
      return CreateResource<SendEmailAction>(null);
    }

    #endregion

    #endregion
  }
}
