/*
 * A resource that holds actions in AUX, PTZ, recording and email groups, and each group offers a
 * read-only collection and a factory method. It also finds the actions tied to a given resource
 * uid.
 */
using System.Collections.Generic;

namespace Spark.Client.Sdk
{
	public interface IActionRepository : IResource
	{
		#region Get

		IEnumerable<IAction> FindActionsWithRelatedResource(System.Guid resourceUid);

		#endregion

		#region AUX

		IEnumerable<IAuxAction> AuxActions { get; }

		IAuxAction CreateAuxAction(string name,System.Guid auxUid,bool status);

		#endregion

		#region PTZ

		IEnumerable<IPtzAction> PtzActions { get; }

		IPtzAction CreatePtzAction(string name, System.Guid targetPtzResource, long presetOrTourIndex,
		                           PtzActionType ptzActionType);

		#endregion

		#region Recording

		IEnumerable<IRecordingAction> RecordingActions { get; }


		IRecordingAction CreateRecordingAction(string name,IEnumerable<System.Guid> recordedStreamUids);

		#endregion

		#region Email

		IEnumerable<ISendEmailAction> SendEmailActions { get; }
		
		/// <summary>
		/// Unlike the other factory methods in this repository, this one takes no arguments.
		/// </summary>
		ISendEmailAction CreateSendEmailAction();

		#endregion
	}
}
