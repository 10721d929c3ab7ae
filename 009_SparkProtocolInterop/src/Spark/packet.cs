/*
 * Builds and serves a lazily filled registry that maps each managed packet type to a wire Guid and
 * a factory delegate, and defines the shared base behaviour of every packet. The registry lives in
 * one static dictionary. The Defines getter takes a lock on that dictionary and fills it on first
 * use, and every later call returns the same live instance. Each packet instance wraps a native
 * packet pointer given to its constructor and keeps a multicast answer handler, an answer timeout
 * with an on/off flag, and a managed flag. RaiseAnswer uses the managed flag to report whether the
 * caller or a handler now owns a received answer packet. Dispose releases the native packet on
 * both paths, explicit disposal first running its own managed cleanup.
 */
using System;
using System.Threading;
using System.Collections.Generic;

using Spark.Protocol;
using Spark.Protocol.cppWrapper;
using Spark.Protocol.cppWrapper.Streams;
using Spark.Protocol.Interop.Packets.Device;
using Spark.Protocol.Interop.Packets.Device.Discovery;
using Spark.Protocol.Interop.Packets.License;
using Spark.Protocol.Interop.Packets.Alarms;
using Spark.Protocol.Interop.Packets.Events;
using Spark.Protocol.Interop.Packets.PTZ;
using Spark.Protocol.Interop.Packets.Streaming;
using Spark.Protocol.Interop.Packets.Streaming.Export;
using Spark.Protocol.Interop.Packets.Streaming.Live;
using Spark.Protocol.Interop.Packets.Streaming.Playback;
using Spark.Protocol.Interop.Packets.Recording;
using Spark.Protocol.Interop.Packets.Auxes;
using Spark.Protocol.Interop.Packets.FileTransfer;
using Spark.Protocol.Interop.Packets.EvaPerimeterCredentialTransfer;
using Spark.Protocol.Interop.Packets.EvaPerimeterStreamConstraints;

namespace Spark
{
    namespace Protocol
    {
		namespace Interop
		{
			namespace Packet
			{
				namespace Ipc
				{
					public partial class Packet : IDisposable
					{
					
					
						
						
						/**
						Generic pointer to the c++ packet.
						*/
						
						internal unsafe cppWrapper.Packet.Ipc.Packet* m_packet;
						
						/**onanswer event manager. Function of type AnswerHandler*/
						protected AnswerHandler m_onanswer_event;
						
						/**indicates wether or not the on answer timeouts*/
						protected bool m_answer_timeouts;
						
						/**answer timeout*/
						protected TimeSpan m_answer_timeout;
						
						/**true if the message has been sent from the managed side*/
						protected bool m_managed;
						
						/**
						Define function, this is used internally for packet serialization.
						<DL>
						DX:API_CALL_ACCESS_PUBLIC
						</DL>
						*/
						public unsafe delegate Packet CREATE_FUNC(global::Record093* nativePacket);
						
						/**
						Public access to the defines dictionary, each class MUST register tis guid. When a packet is received the spserver will allocate the right structure and parse it.
						<DL>
						DX:API_CALL_ACCESS_PUBLIC
						</DL>
						<DL>
						PARAMETERS:
						</DL>
						*/
						internal static Dictionary<Type, Tuple<Guid, CREATE_FUNC>> s_dictionary = new Dictionary<Type, Tuple<Guid, CREATE_FUNC> >();
						

						
						/**
						Returns a map of defines 
						*/
						public static unsafe Dictionary<Type, Tuple<Guid, CREATE_FUNC>> Defines
						{
							// Locks the dictionary object itself, fills it only while it is empty,
							// then unlocks and returns the shared instance, not a copy. For
							// example, two threads that call this at the same time are serialized.
							// The first finds Count == 0 and adds every entry. The second then
							// finds Count greater than zero and returns at once, so the fill never
							// runs twice. If anything was put into s_dictionary before the first
							// call, Count is already nonzero and none of the entries below are
							// added.
							get
							{
								//mutex accces to the dictionary
								Monitor.Enter(s_dictionary);
								
								//init the dictionary, if this is the first time it is used
								if(s_dictionary.Count == 0)
								{
									//init the mapping
									//Authenticate
									{
										//Authenticate
										Guid Authenticateid = Convert.ToGuid(Module1.AuthenticateId);
										// Every block follows the same pattern. A Module1 value
										// goes through Convert.ToGuid to give the wire identifier,
										// which is paired with a CREATE_FUNC bound to the type's
										// static Create, taking a Record093 pointer and returning
										// a Packet. The packet Type is the key. Dictionary.Add
										// throws on a key already present, so each type may appear
										// only once in this list.
										s_dictionary.Add(typeof(Authenticate), new Tuple<Guid, CREATE_FUNC>(Authenticateid, new CREATE_FUNC(Authenticate.Create)));
									}
									
									//AuthenticateAnswer
									{
										//AuthenticateAnswer
										Guid AuthenticateAnsweridid = Convert.ToGuid(Module1.AuthenticateAnswerId);
										// Answer packets get an entry and an identifier of their
										// own, apart from their request. A received answer
										// therefore maps to the answer type's factory, not to the
										// request's. The braces around each block keep the local
										// Guid in its own scope.
										s_dictionary.Add(typeof(AuthenticateAnswer), new Tuple<Guid, CREATE_FUNC>(AuthenticateAnsweridid, new CREATE_FUNC(AuthenticateAnswer.Create)));
									}
									
									//LinkTokens
									{
										//LinkTokens
										Guid LinkTokensid = Convert.ToGuid(Module1.LinkTokensId);
										// LinkTokens, UnlinkTokens and SyncTokenPrivileges are
										// registered without a paired answer type in this list.
										// Only the types added here can be looked up through
										// Defines.
										s_dictionary.Add(typeof(LinkTokens), new Tuple<Guid, CREATE_FUNC>(LinkTokensid, new CREATE_FUNC(LinkTokens.Create)));
									}
									
									//UnlinkTokens
									{
										//UnlinkTokens
										Guid UnlinkTokensid = Convert.ToGuid(Module1.UnlinkTokensId);
										s_dictionary.Add(typeof(UnlinkTokens), new Tuple<Guid, CREATE_FUNC>(UnlinkTokensid, new CREATE_FUNC(UnlinkTokens.Create)));
									}
									
									//SyncTokenPrivileges
									{
										//SyncTokenPrivileges
										Guid SyncTokenPrivilegesid = Convert.ToGuid(Module1.SyncTokenPrivilegesId);
										s_dictionary.Add(typeof(SyncTokenPrivileges), new Tuple<Guid, CREATE_FUNC>(SyncTokenPrivilegesid, new CREATE_FUNC(SyncTokenPrivileges.Create)));
									}
									
									//CreateResource
									{
										//CreateResource
										Guid CreateResourceid = Convert.ToGuid(Module1.CreateResourceId);
										// Resource packets come in request and answer pairs:
										// create, set and delete. Each side has its own Module1
										// value and so its own Guid entry.
										s_dictionary.Add(typeof(CreateResource), new Tuple<Guid, CREATE_FUNC>(CreateResourceid, new CREATE_FUNC(CreateResource.Create)));
									}
									
									//CreateResourceAnswer
									{
										//CreateResourceAnswer
										Guid CreateResourceAnsweridid = Convert.ToGuid(Module1.CreateResourceAnswerId);
										s_dictionary.Add(typeof(CreateResourceAnswer), new Tuple<Guid, CREATE_FUNC>(CreateResourceAnsweridid, new CREATE_FUNC(CreateResourceAnswer.Create)));
									}
									
									//SetResource
									{
										//SetResource
										Guid SetResourceid = Convert.ToGuid(Module1.SetResourceId);
										s_dictionary.Add(typeof(SetResource), new Tuple<Guid, CREATE_FUNC>(SetResourceid, new CREATE_FUNC(SetResource.Create)));
									}
									
									//SetResourceAnswer
									{
										//SetResourceAnswer
										Guid SetResourceAnsweridid = Convert.ToGuid(Module1.SetResourceAnswerId);
										s_dictionary.Add(typeof(SetResourceAnswer), new Tuple<Guid, CREATE_FUNC>(SetResourceAnsweridid, new CREATE_FUNC(SetResourceAnswer.Create)));
									}
									
									//DeleteResource
									{
										//DeleteResource
										Guid DeleteResourceid = Convert.ToGuid(Module1.DeleteResourceId);
										s_dictionary.Add(typeof(DeleteResource), new Tuple<Guid, CREATE_FUNC>(DeleteResourceid, new CREATE_FUNC(DeleteResource.Create)));
									}
									
									//DeleteResourceAnswer
									{
										//DeleteResourceAnswer
										Guid DeleteResourceAnsweridid = Convert.ToGuid(Module1.DeleteResourceAnswerId);
										s_dictionary.Add(typeof(DeleteResourceAnswer), new Tuple<Guid, CREATE_FUNC>(DeleteResourceAnsweridid, new CREATE_FUNC(DeleteResourceAnswer.Create)));
									}
									
									//NetAdd
									{
										//NetAdd
										Guid NetAddid = Convert.ToGuid(Module1.NetAddId);
										// The Net packets from here to NetUploadAnswer also
										// alternate request and answer. Keeping each answer
										// directly after its request makes a missing pair easy to
										// spot when entries are added or removed.
										s_dictionary.Add(typeof(NetAdd), new Tuple<Guid, CREATE_FUNC>(NetAddid, new CREATE_FUNC(NetAdd.Create)));
									}
									
									//NetAddAnswer
									{
										//NetAddAnswer
										Guid NetAddAnsweridid = Convert.ToGuid(Module1.NetAddAnswerId);
										s_dictionary.Add(typeof(NetAddAnswer), new Tuple<Guid, CREATE_FUNC>(NetAddAnsweridid, new CREATE_FUNC(NetAddAnswer.Create)));
									}
									
									//NetDelete
									{
										//NetDelete
										Guid NetDeleteid = Convert.ToGuid(Module1.NetDeleteId);
										s_dictionary.Add(typeof(NetDelete), new Tuple<Guid, CREATE_FUNC>(NetDeleteid, new CREATE_FUNC(NetDelete.Create)));
									}
									
									//NetDeleteAnswer
									{
										//NetDeleteAnswer
										Guid NetDeleteAnsweridid = Convert.ToGuid(Module1.NetDeleteAnswerId);
										s_dictionary.Add(typeof(NetDeleteAnswer), new Tuple<Guid, CREATE_FUNC>(NetDeleteAnsweridid, new CREATE_FUNC(NetDeleteAnswer.Create)));
									}
									
									//NetBlack
									{
										//NetBlack
										Guid NetBlackid = Convert.ToGuid(Module1.NetBlackId);
										s_dictionary.Add(typeof(NetBlack), new Tuple<Guid, CREATE_FUNC>(NetBlackid, new CREATE_FUNC(NetBlack.Create)));
									}
									
									//NetBlackAnswer
									{
										//NetBlackAnswer
										Guid NetBlackAnsweridid = Convert.ToGuid(Module1.NetBlackAnswerId);
										s_dictionary.Add(typeof(NetBlackAnswer), new Tuple<Guid, CREATE_FUNC>(NetBlackAnsweridid, new CREATE_FUNC(NetBlackAnswer.Create)));
									}
									
									//NetUnblack
									{
										//NetUnblack
										Guid NetUnblackid = Convert.ToGuid(Module1.NetUnblackId);
										s_dictionary.Add(typeof(NetUnblack), new Tuple<Guid, CREATE_FUNC>(NetUnblackid, new CREATE_FUNC(NetUnblack.Create)));
									}
									
									//NetUnblackAnswer
									{
										//NetUnblackAnswer
										Guid NetUnblackAnsweridid = Convert.ToGuid(Module1.NetUnblackAnswerId);
										s_dictionary.Add(typeof(NetUnblackAnswer), new Tuple<Guid, CREATE_FUNC>(NetUnblackAnsweridid, new CREATE_FUNC(NetUnblackAnswer.Create)));
									}
									
									//NetInvite
									{
										//NetInvite
										Guid NetInviteid = Convert.ToGuid(Module1.NetInviteId);
										s_dictionary.Add(typeof(NetInvite), new Tuple<Guid, CREATE_FUNC>(NetInviteid, new CREATE_FUNC(NetInvite.Create)));
									}
									
									//NetInviteAnswer
									{
										//NetInviteAnswer
										Guid NetInviteAnsweridid = Convert.ToGuid(Module1.NetInviteAnswerId);
										s_dictionary.Add(typeof(NetInviteAnswer), new Tuple<Guid, CREATE_FUNC>(NetInviteAnsweridid, new CREATE_FUNC(NetInviteAnswer.Create)));
									}
									
									//NetRestore
									{
										//NetRestore
										Guid NetRestoreid = Convert.ToGuid(Module1.NetRestoreId);
										s_dictionary.Add(typeof(NetRestore), new Tuple<Guid, CREATE_FUNC>(NetRestoreid, new CREATE_FUNC(NetRestore.Create)));
									}
									
									//NetRestoreAnswer
									{
										//NetRestoreAnswer
										Guid NetRestoreAnsweridid = Convert.ToGuid(Module1.NetRestoreAnswerId);
										s_dictionary.Add(typeof(NetRestoreAnswer), new Tuple<Guid, CREATE_FUNC>(NetRestoreAnsweridid, new CREATE_FUNC(NetRestoreAnswer.Create)));
									}
									
									//NetConfigure
									{
										//NetConfigure
										Guid NetConfigureid = Convert.ToGuid(Module1.NetConfigureId);
										s_dictionary.Add(typeof(NetConfigure), new Tuple<Guid, CREATE_FUNC>(NetConfigureid, new CREATE_FUNC(NetConfigure.Create)));
									}
									
									//NetConfigureAnswer
									{
										//NetConfigureAnswer
										Guid NetConfigureAnsweridid = Convert.ToGuid(Module1.NetConfigureAnswerId);
										s_dictionary.Add(typeof(NetConfigureAnswer), new Tuple<Guid, CREATE_FUNC>(NetConfigureAnsweridid, new CREATE_FUNC(NetConfigureAnswer.Create)));
									}
									
									//NetDownload
									{
										//NetDownload
										Guid NetDownloadid = Convert.ToGuid(Module1.NetDownloadId);
										s_dictionary.Add(typeof(NetDownload), new Tuple<Guid, CREATE_FUNC>(NetDownloadid, new CREATE_FUNC(NetDownload.Create)));
									}
									
									//NetDownloadAnswer
									{
										//NetDownloadAnswer
										Guid NetDownloadAnsweridid = Convert.ToGuid(Module1.NetDownloadAnswerId);
										s_dictionary.Add(typeof(NetDownloadAnswer), new Tuple<Guid, CREATE_FUNC>(NetDownloadAnsweridid, new CREATE_FUNC(NetDownloadAnswer.Create)));
									}
									
									//NetUpload
									{
										//NetUpload
										Guid NetUploadid = Convert.ToGuid(Module1.NetUploadId);
										s_dictionary.Add(typeof(NetUpload), new Tuple<Guid, CREATE_FUNC>(NetUploadid, new CREATE_FUNC(NetUpload.Create)));
									}
									
									//NetUploadAnswer
									{
										//NetUploadAnswer
										Guid NetUploadAnsweridid = Convert.ToGuid(Module1.NetUploadAnswerId);
										s_dictionary.Add(typeof(NetUploadAnswer), new Tuple<Guid, CREATE_FUNC>(NetUploadAnsweridid, new CREATE_FUNC(NetUploadAnswer.Create)));
									}
									
									//Update
									{
										//Update
										Guid Updateid = Convert.ToGuid(Module1.UpdateId);
										// Update is registered on its own, with no answer type
										// after it in this list.
										s_dictionary.Add(typeof(Update), new Tuple<Guid, CREATE_FUNC>(Updateid, new CREATE_FUNC(Update.Create)));
									}
									
									//LogEnumFiles
									{
										//LogEnumFiles
										Guid LogEnumFilesid = Convert.ToGuid(Module1.LogEnumFilesId);
										// The Log packets follow. LogDownloadStep and
										// LogDownloadComplete below have no answer entry of their
										// own, while the other Log requests are each followed by
										// their answer.
										s_dictionary.Add(typeof(LogEnumFiles), new Tuple<Guid, CREATE_FUNC>(LogEnumFilesid, new CREATE_FUNC(LogEnumFiles.Create)));
									}
									
									//LogEnumFilesAnswer
									{
										//LogEnumFilesAnswer
										Guid LogEnumFilesAnsweridid = Convert.ToGuid(Module1.LogEnumFilesAnswerId);
										s_dictionary.Add(typeof(LogEnumFilesAnswer), new Tuple<Guid, CREATE_FUNC>(LogEnumFilesAnsweridid, new CREATE_FUNC(LogEnumFilesAnswer.Create)));
									}
									
									//LogDownload
									{
										//LogDownload
										Guid LogDownloadid = Convert.ToGuid(Module1.LogDownloadId);
										s_dictionary.Add(typeof(LogDownload), new Tuple<Guid, CREATE_FUNC>(LogDownloadid, new CREATE_FUNC(LogDownload.Create)));
									}
									
									//LogDownloadAnswer
									{
										//LogDownloadAnswer
										Guid LogDownloadAnsweridid = Convert.ToGuid(Module1.LogDownloadAnswerId);
										s_dictionary.Add(typeof(LogDownloadAnswer), new Tuple<Guid, CREATE_FUNC>(LogDownloadAnsweridid, new CREATE_FUNC(LogDownloadAnswer.Create)));
									}
									
									//LogDownloadStep
									{
										//LogDownloadStep
										Guid LogDownloadStepid = Convert.ToGuid(Module1.LogDownloadStepId);
										// LogDownloadStep is added without an answer partner. The
										// dictionary holds one factory per type, whatever the
										// packet's role.
										s_dictionary.Add(typeof(LogDownloadStep), new Tuple<Guid, CREATE_FUNC>(LogDownloadStepid, new CREATE_FUNC(LogDownloadStep.Create)));
									}
									
									//LogDownloadComplete
									{
										//LogDownloadComplete
										Guid LogDownloadCompleteid = Convert.ToGuid(Module1.LogDownloadCompleteId);
										s_dictionary.Add(typeof(LogDownloadComplete), new Tuple<Guid, CREATE_FUNC>(LogDownloadCompleteid, new CREATE_FUNC(LogDownloadComplete.Create)));
									}
									
									//LogDownloadFile
									{
										//LogDownloadFile
										Guid LogDownloadFileid = Convert.ToGuid(Module1.LogDownloadFileId);
										s_dictionary.Add(typeof(LogDownloadFile), new Tuple<Guid, CREATE_FUNC>(LogDownloadFileid, new CREATE_FUNC(LogDownloadFile.Create)));
									}
									
									//LogDownloadFileAnswer
									{
										//LogDownloadFileAnswer
										Guid LogDownloadFileAnsweridid = Convert.ToGuid(Module1.LogDownloadFileAnswerId);
										s_dictionary.Add(typeof(LogDownloadFileAnswer), new Tuple<Guid, CREATE_FUNC>(LogDownloadFileAnsweridid, new CREATE_FUNC(LogDownloadFileAnswer.Create)));
									}
									
									//LogSetLevel
									{
										//LogSetLevel
										Guid LogSetLevelid = Convert.ToGuid(Module1.LogSetLevelId);
										s_dictionary.Add(typeof(LogSetLevel), new Tuple<Guid, CREATE_FUNC>(LogSetLevelid, new CREATE_FUNC(LogSetLevel.Create)));
									}
									
									//LogSetLevelAnswer
									{
										//LogSetLevelAnswer
										Guid LogSetLevelAnsweridid = Convert.ToGuid(Module1.LogSetLevelAnswerId);
										s_dictionary.Add(typeof(LogSetLevelAnswer), new Tuple<Guid, CREATE_FUNC>(LogSetLevelAnsweridid, new CREATE_FUNC(LogSetLevelAnswer.Create)));
									}
									
									//LogGetLevel
									{
										//LogGetLevel
										Guid LogGetLevelid = Convert.ToGuid(Module1.LogGetLevelId);
										s_dictionary.Add(typeof(LogGetLevel), new Tuple<Guid, CREATE_FUNC>(LogGetLevelid, new CREATE_FUNC(LogGetLevel.Create)));
									}
									
									//LogGetLevelAnswer
									{
										//LogGetLevelAnswer
										Guid LogGetLevelAnsweridid = Convert.ToGuid(Module1.LogGetLevelAnswerId);
										s_dictionary.Add(typeof(LogGetLevelAnswer), new Tuple<Guid, CREATE_FUNC>(LogGetLevelAnsweridid, new CREATE_FUNC(LogGetLevelAnswer.Create)));
									}
									
									//DownloadFile
									{
										//DownloadFile
										Guid DownloadFileid = Convert.ToGuid(Module1.DownloadFileId);
										// The file and SDK transfer pairs use simple type names.
										// The file's using directives must resolve each of them to
										// exactly one type, or the code does not compile.
										s_dictionary.Add(typeof(DownloadFile), new Tuple<Guid, CREATE_FUNC>(DownloadFileid, new CREATE_FUNC(DownloadFile.Create)));
									}
									
									//DownloadFileAnswer
									{
										//DownloadFileAnswer
										Guid DownloadFileAnsweridid = Convert.ToGuid(Module1.DownloadFileAnswerId);
										s_dictionary.Add(typeof(DownloadFileAnswer), new Tuple<Guid, CREATE_FUNC>(DownloadFileAnsweridid, new CREATE_FUNC(DownloadFileAnswer.Create)));
									}
									
									//UploadFile
									{
										//UploadFile
										Guid UploadFileid = Convert.ToGuid(Module1.UploadFileId);
										s_dictionary.Add(typeof(UploadFile), new Tuple<Guid, CREATE_FUNC>(UploadFileid, new CREATE_FUNC(UploadFile.Create)));
									}
									
									//UploadFileAnswer
									{
										//UploadFileAnswer
										Guid UploadFileAnsweridid = Convert.ToGuid(Module1.UploadFileAnswerId);
										s_dictionary.Add(typeof(UploadFileAnswer), new Tuple<Guid, CREATE_FUNC>(UploadFileAnsweridid, new CREATE_FUNC(UploadFileAnswer.Create)));
									}
									
									//DownloadSdk
									{
										//DownloadSdk
										Guid DownloadSdkid = Convert.ToGuid(Module1.DownloadSdkId);
										s_dictionary.Add(typeof(DownloadSdk), new Tuple<Guid, CREATE_FUNC>(DownloadSdkid, new CREATE_FUNC(DownloadSdk.Create)));
									}
									
									//DownloadSdkAnswer
									{
										//DownloadSdkAnswer
										Guid DownloadSdkAnsweridid = Convert.ToGuid(Module1.DownloadSdkAnswerId);
										s_dictionary.Add(typeof(DownloadSdkAnswer), new Tuple<Guid, CREATE_FUNC>(DownloadSdkAnsweridid, new CREATE_FUNC(DownloadSdkAnswer.Create)));
									}
									
									//RevokeTokens
									{
										//RevokeTokens
										Guid RevokeTokensid = Convert.ToGuid(Module1.RevokeTokensId);
										// RevokeTokens is registered alone, with no paired answer
										// type in this list.
										s_dictionary.Add(typeof(RevokeTokens), new Tuple<Guid, CREATE_FUNC>(RevokeTokensid, new CREATE_FUNC(RevokeTokens.Create)));
									}
									
									//GenericFailureAnswer
									{
										//GenericFailureAnswer
										Guid GenericFailureAnsweridid = Convert.ToGuid(Module1.GenericFailureAnswerId);
										// GenericFailureAnswer has its own identifier and factory
										// and is not paired with any request here. Any code that
										// resolves received Guids through Defines can map it to
										// this type.
										s_dictionary.Add(typeof(GenericFailureAnswer), new Tuple<Guid, CREATE_FUNC>(GenericFailureAnsweridid, new CREATE_FUNC(GenericFailureAnswer.Create)));
									}
									
									//OperationResult
									{
										//OperationResult
										Guid OperationResultid = Convert.ToGuid(Module1.IpcOperationResultId);
										// This simple-named OperationResult is a separate key from
										// Spark.Protocol.Interop.Packets.PTZ.OperationResult,
										// registered near the end with full qualification and its
										// own Module1 value. Both share one dictionary, so they
										// must be different types for the later Add to succeed.
										s_dictionary.Add(typeof(OperationResult), new Tuple<Guid, CREATE_FUNC>(OperationResultid, new CREATE_FUNC(OperationResult.Create)));
									}
									
									//StreamCreate
									{
										//StreamCreate
										Guid StreamCreateid = Convert.ToGuid(Module1.StreamCreateId);
										// The streaming packets start here. StreamCreate and
										// StreamDestroy come with answers, and StreamStatus and
										// StreamData further down stand alone.
										s_dictionary.Add(typeof(StreamCreate), new Tuple<Guid, CREATE_FUNC>(StreamCreateid, new CREATE_FUNC(StreamCreate.Create)));
									}
									
									//StreamCreateAnswer
									{
										//StreamCreateAnswer
										Guid StreamCreateAnsweridid = Convert.ToGuid(Module1.StreamCreateAnswerId);
										s_dictionary.Add(typeof(StreamCreateAnswer), new Tuple<Guid, CREATE_FUNC>(StreamCreateAnsweridid, new CREATE_FUNC(StreamCreateAnswer.Create)));
									}
									
									//StreamDestroy
									{
										//StreamDestroy
										Guid StreamDestroyid = Convert.ToGuid(Module1.StreamDestroyId);
										s_dictionary.Add(typeof(StreamDestroy), new Tuple<Guid, CREATE_FUNC>(StreamDestroyid, new CREATE_FUNC(StreamDestroy.Create)));
									}
									
									//StreamDestroyAnswer
									{
										//StreamDestroyAnswer
										Guid StreamDestroyAnsweridid = Convert.ToGuid(Module1.StreamDestroyAnswerId);
										s_dictionary.Add(typeof(StreamDestroyAnswer), new Tuple<Guid, CREATE_FUNC>(StreamDestroyAnsweridid, new CREATE_FUNC(StreamDestroyAnswer.Create)));
									}
									
									//StreamAction
									{
										//StreamAction
										Guid StreamActionid = Convert.ToGuid(Module1.LiveStreamActionId);
										// StreamAction and StreamActionAnswer exist in the Live,
										// Playback and Export namespaces, which are all imported
										// by using directives. The simple name would be ambiguous,
										// so every registration of these types spells out the full
										// namespace. Each of the three gets its own Module1 value
										// and its own key.
										s_dictionary.Add(typeof(Spark.Protocol.Interop.Packets.Streaming.Live.StreamAction), new Tuple<Guid, CREATE_FUNC>(StreamActionid, new CREATE_FUNC(Spark.Protocol.Interop.Packets.Streaming.Live.StreamAction.Create)));
									}
									
									//StreamActionAnswer
									{
										//StreamActionAnswer
										Guid StreamActionAnsweridid = Convert.ToGuid(Module1.LiveStreamActionAnswerId);
										s_dictionary.Add(typeof(Spark.Protocol.Interop.Packets.Streaming.Live.StreamActionAnswer), new Tuple<Guid, CREATE_FUNC>(StreamActionAnsweridid, new CREATE_FUNC(Spark.Protocol.Interop.Packets.Streaming.Live.StreamActionAnswer.Create)));
									}
									
									//StreamAction
									{
										//StreamAction
										Guid StreamActionid = Convert.ToGuid(Module1.PlaybackStreamActionId);
										// The enclosing braces let StreamActionid be declared
										// again here. Without the separate block scopes, the
										// repeated local names in the Live, Playback and Export
										// entries would clash at compile time.
										s_dictionary.Add(typeof(Spark.Protocol.Interop.Packets.Streaming.Playback.StreamAction), new Tuple<Guid, CREATE_FUNC>(StreamActionid, new CREATE_FUNC(Spark.Protocol.Interop.Packets.Streaming.Playback.StreamAction.Create)));
									}
									
									//StreamActionAnswer
									{
										//StreamActionAnswer
										Guid StreamActionAnsweridid = Convert.ToGuid(Module1.PlaybackStreamActionAnswerId);
										s_dictionary.Add(typeof(Spark.Protocol.Interop.Packets.Streaming.Playback.StreamActionAnswer), new Tuple<Guid, CREATE_FUNC>(StreamActionAnsweridid, new CREATE_FUNC(Spark.Protocol.Interop.Packets.Streaming.Playback.StreamActionAnswer.Create)));
									}
									
									//StreamAction
									{
										//StreamAction
										Guid StreamActionid = Convert.ToGuid(Module1.ExportStreamActionId);
										// Export is the third StreamAction variant. Its Guid must
										// differ from the Live and Playback ones if a received
										// identifier is to choose among the three factories. The
										// dictionary itself enforces only distinct Types, not
										// distinct Guids.
										s_dictionary.Add(typeof(Spark.Protocol.Interop.Packets.Streaming.Export.StreamAction), new Tuple<Guid, CREATE_FUNC>(StreamActionid, new CREATE_FUNC(Spark.Protocol.Interop.Packets.Streaming.Export.StreamAction.Create)));
									}
									
									//StreamActionAnswer
									{
										//StreamActionAnswer
										Guid StreamActionAnsweridid = Convert.ToGuid(Module1.ExportStreamActionAnswerId);
										s_dictionary.Add(typeof(Spark.Protocol.Interop.Packets.Streaming.Export.StreamActionAnswer), new Tuple<Guid, CREATE_FUNC>(StreamActionAnsweridid, new CREATE_FUNC(Spark.Protocol.Interop.Packets.Streaming.Export.StreamActionAnswer.Create)));
									}
									
									//StreamStatus
									{
										//StreamStatus
										Guid StreamStatusid = Convert.ToGuid(Module1.StreamStatusId);
										// StreamStatus and StreamData are registered without
										// answer partners. Types keyed here are looked up by Type,
										// so finding the entry for a received Guid means scanning
										// the values.
										s_dictionary.Add(typeof(StreamStatus), new Tuple<Guid, CREATE_FUNC>(StreamStatusid, new CREATE_FUNC(StreamStatus.Create)));
									}
									
									//StreamData
									{
										//StreamData
										Guid StreamDataid = Convert.ToGuid(Module1.StreamDataId);
										s_dictionary.Add(typeof(StreamData), new Tuple<Guid, CREATE_FUNC>(StreamDataid, new CREATE_FUNC(StreamData.Create)));
									}
									
									//RecordingTimestamps
									{
										//RecordingTimestamps
										Guid RecordingTimestampsid = Convert.ToGuid(Module1.RecordingTimestampsId);
										// The recording pairs cover timestamps, size, actions and
										// archive erase. Each request is followed by its answer,
										// with separate identifiers.
										s_dictionary.Add(typeof(RecordingTimestamps), new Tuple<Guid, CREATE_FUNC>(RecordingTimestampsid, new CREATE_FUNC(RecordingTimestamps.Create)));
									}
									
									//RecordingTimestampsAnswer
									{
										//RecordingTimestampsAnswer
										Guid RecordingTimestampsAnsweridid = Convert.ToGuid(Module1.RecordingTimestampsAnswerId);
										s_dictionary.Add(typeof(RecordingTimestampsAnswer), new Tuple<Guid, CREATE_FUNC>(RecordingTimestampsAnsweridid, new CREATE_FUNC(RecordingTimestampsAnswer.Create)));
									}
									
									//RecordingSize
									{
										//RecordingSize
										Guid RecordingSizeid = Convert.ToGuid(Module1.RecordingSizeId);
										s_dictionary.Add(typeof(RecordingSize), new Tuple<Guid, CREATE_FUNC>(RecordingSizeid, new CREATE_FUNC(RecordingSize.Create)));
									}
									
									//RecordingSizeAnswer
									{
										//RecordingSizeAnswer
										Guid RecordingSizeAnsweridid = Convert.ToGuid(Module1.RecordingSizeAnswerId);
										s_dictionary.Add(typeof(RecordingSizeAnswer), new Tuple<Guid, CREATE_FUNC>(RecordingSizeAnsweridid, new CREATE_FUNC(RecordingSizeAnswer.Create)));
									}
									
									//RecordingAction
									{
										//RecordingAction
										Guid RecordingActionid = Convert.ToGuid(Module1.RecordingActionId);
										s_dictionary.Add(typeof(RecordingAction), new Tuple<Guid, CREATE_FUNC>(RecordingActionid, new CREATE_FUNC(RecordingAction.Create)));
									}
									
									//RecordingActionAnswer
									{
										//RecordingActionAnswer
										Guid RecordingActionAnsweridid = Convert.ToGuid(Module1.RecordingActionAnswerId);
										s_dictionary.Add(typeof(RecordingActionAnswer), new Tuple<Guid, CREATE_FUNC>(RecordingActionAnsweridid, new CREATE_FUNC(RecordingActionAnswer.Create)));
									}
									
									//ArchiveDataErase
									{
										//ArchiveDataErase
										Guid ArchiveDataEraseid = Convert.ToGuid(Module1.ArchiveDataEraseId);
										s_dictionary.Add(typeof(ArchiveDataErase), new Tuple<Guid, CREATE_FUNC>(ArchiveDataEraseid, new CREATE_FUNC(ArchiveDataErase.Create)));
									}
									
									//ArchiveDataEraseAnswer
									{
										//ArchiveDataEraseAnswer
										Guid ArchiveDataEraseAnsweridid = Convert.ToGuid(Module1.ArchiveDataEraseAnswerId);
										s_dictionary.Add(typeof(ArchiveDataEraseAnswer), new Tuple<Guid, CREATE_FUNC>(ArchiveDataEraseAnsweridid, new CREATE_FUNC(ArchiveDataEraseAnswer.Create)));
									}
									
									//SetAuxStatus
									{
										//SetAuxStatus
										Guid SetAuxStatusid = Convert.ToGuid(Module1.SetAuxStatusId);
										// SetAuxStatus and its answer form the only aux pair.
										// Adding another aux packet means adding a new block with
										// its own Module1 value and a type key not used elsewhere.
										s_dictionary.Add(typeof(SetAuxStatus), new Tuple<Guid, CREATE_FUNC>(SetAuxStatusid, new CREATE_FUNC(SetAuxStatus.Create)));
									}
									
									//SetAuxStatusAnswer
									{
										//SetAuxStatusAnswer
										Guid SetAuxStatusAnsweridid = Convert.ToGuid(Module1.SetAuxStatusAnswerId);
										s_dictionary.Add(typeof(SetAuxStatusAnswer), new Tuple<Guid, CREATE_FUNC>(SetAuxStatusAnsweridid, new CREATE_FUNC(SetAuxStatusAnswer.Create)));
									}
									
									//Download
									{
										//Download
										Guid Downloadid = Convert.ToGuid(Module1.FileTransferDownloadId);
										// Download and Upload also exist in the License and
										// EvaPerimeter namespaces, so the FileTransfer variants
										// are written with full namespaces. The local names
										// Downloadid and Uploadid are reused in later blocks,
										// which the braces allow.
										s_dictionary.Add(typeof(Spark.Protocol.Interop.Packets.FileTransfer.Download), new Tuple<Guid, CREATE_FUNC>(Downloadid, new CREATE_FUNC(Spark.Protocol.Interop.Packets.FileTransfer.Download.Create)));
									}
									
									//DownloadAnswer
									{
										//DownloadAnswer
										Guid DownloadAnsweridid = Convert.ToGuid(Module1.FileTransferDownloadAnswerId);
										s_dictionary.Add(typeof(Spark.Protocol.Interop.Packets.FileTransfer.DownloadAnswer), new Tuple<Guid, CREATE_FUNC>(DownloadAnsweridid, new CREATE_FUNC(Spark.Protocol.Interop.Packets.FileTransfer.DownloadAnswer.Create)));
									}
									
									//Upload
									{
										//Upload
										Guid Uploadid = Convert.ToGuid(Module1.FileTransferUploadId);
										s_dictionary.Add(typeof(Spark.Protocol.Interop.Packets.FileTransfer.Upload), new Tuple<Guid, CREATE_FUNC>(Uploadid, new CREATE_FUNC(Spark.Protocol.Interop.Packets.FileTransfer.Upload.Create)));
									}
									
									//UploadAnswer
									{
										//UploadAnswer
										Guid UploadAnsweridid = Convert.ToGuid(Module1.FileTransferUploadAnswerId);
										s_dictionary.Add(typeof(Spark.Protocol.Interop.Packets.FileTransfer.UploadAnswer), new Tuple<Guid, CREATE_FUNC>(UploadAnsweridid, new CREATE_FUNC(Spark.Protocol.Interop.Packets.FileTransfer.UploadAnswer.Create)));
									}
									
									//Download
									{
										//Download
										Guid Downloadid = Convert.ToGuid(Module1.EvaPerimeterCredentialTransferDownloadId);
										// This Download comes from EvaPerimeterCredentialTransfer.
										// It is a different Type from the FileTransfer Download
										// above, so Add accepts it as a new key with its own
										// Module1 value.
										s_dictionary.Add(typeof(Spark.Protocol.Interop.Packets.EvaPerimeterCredentialTransfer.Download), new Tuple<Guid, CREATE_FUNC>(Downloadid, new CREATE_FUNC(Spark.Protocol.Interop.Packets.EvaPerimeterCredentialTransfer.Download.Create)));
									}
									
									//DownloadAnswer
									{
										//DownloadAnswer
										Guid DownloadAnsweridid = Convert.ToGuid(Module1.EvaPerimeterCredentialTransferDownloadAnswerId);
										s_dictionary.Add(typeof(Spark.Protocol.Interop.Packets.EvaPerimeterCredentialTransfer.DownloadAnswer), new Tuple<Guid, CREATE_FUNC>(DownloadAnsweridid, new CREATE_FUNC(Spark.Protocol.Interop.Packets.EvaPerimeterCredentialTransfer.DownloadAnswer.Create)));
									}
									
									//Download
									{
										//Download
										Guid Downloadid = Convert.ToGuid(Module1.EvaPerimeterStreamConstraintsDownloadId);
										// The third Download variant, from
										// EvaPerimeterStreamConstraints, is qualified for the same
										// reason. Each Download type keeps its own Guid, so the
										// three never share a factory.
										s_dictionary.Add(typeof(Spark.Protocol.Interop.Packets.EvaPerimeterStreamConstraints.Download), new Tuple<Guid, CREATE_FUNC>(Downloadid, new CREATE_FUNC(Spark.Protocol.Interop.Packets.EvaPerimeterStreamConstraints.Download.Create)));
									}
									
									//DownloadAnswer
									{
										//DownloadAnswer
										Guid DownloadAnsweridid = Convert.ToGuid(Module1.EvaPerimeterStreamConstraintsDownloadAnswerId);
										s_dictionary.Add(typeof(Spark.Protocol.Interop.Packets.EvaPerimeterStreamConstraints.DownloadAnswer), new Tuple<Guid, CREATE_FUNC>(DownloadAnsweridid, new CREATE_FUNC(Spark.Protocol.Interop.Packets.EvaPerimeterStreamConstraints.DownloadAnswer.Create)));
									}
									
									//Reboot
									{
										//Reboot
										Guid Rebootid = Convert.ToGuid(Module1.RebootId);
										// The device management packets from here to
										// SetNetworkInterfaceAnswer are strict request and answer
										// pairs, covering reboot, defaults, capabilities,
										// firmware, time, NTP, DNS, configuration and network
										// settings.
										s_dictionary.Add(typeof(Reboot), new Tuple<Guid, CREATE_FUNC>(Rebootid, new CREATE_FUNC(Reboot.Create)));
									}
									
									//RebootAnswer
									{
										//RebootAnswer
										Guid RebootAnsweridid = Convert.ToGuid(Module1.RebootAnswerId);
										s_dictionary.Add(typeof(RebootAnswer), new Tuple<Guid, CREATE_FUNC>(RebootAnsweridid, new CREATE_FUNC(RebootAnswer.Create)));
									}
									
									//RebootStatus
									{
										//RebootStatus
										Guid RebootStatusid = Convert.ToGuid(Module1.RebootStatusId);
										// RebootStatus is a request with its own answer, separate
										// from Reboot and RebootAnswer. Status queries have their
										// own identifiers.
										s_dictionary.Add(typeof(RebootStatus), new Tuple<Guid, CREATE_FUNC>(RebootStatusid, new CREATE_FUNC(RebootStatus.Create)));
									}
									
									//RebootStatusAnswer
									{
										//RebootStatusAnswer
										Guid RebootStatusAnsweridid = Convert.ToGuid(Module1.RebootStatusAnswerId);
										s_dictionary.Add(typeof(RebootStatusAnswer), new Tuple<Guid, CREATE_FUNC>(RebootStatusAnsweridid, new CREATE_FUNC(RebootStatusAnswer.Create)));
									}
									
									//FactoryDefaults
									{
										//FactoryDefaults
										Guid FactoryDefaultsid = Convert.ToGuid(Module1.FactoryDefaultsId);
										s_dictionary.Add(typeof(FactoryDefaults), new Tuple<Guid, CREATE_FUNC>(FactoryDefaultsid, new CREATE_FUNC(FactoryDefaults.Create)));
									}
									
									//FactoryDefaultsAnswer
									{
										//FactoryDefaultsAnswer
										Guid FactoryDefaultsAnsweridid = Convert.ToGuid(Module1.FactoryDefaultsAnswerId);
										s_dictionary.Add(typeof(FactoryDefaultsAnswer), new Tuple<Guid, CREATE_FUNC>(FactoryDefaultsAnsweridid, new CREATE_FUNC(FactoryDefaultsAnswer.Create)));
									}
									
									//SupportedDevices
									{
										//SupportedDevices
										Guid SupportedDevicesid = Convert.ToGuid(Module1.SupportedDevicesId);
										s_dictionary.Add(typeof(SupportedDevices), new Tuple<Guid, CREATE_FUNC>(SupportedDevicesid, new CREATE_FUNC(SupportedDevices.Create)));
									}
									
									//SupportedDevicesAnswer
									{
										//SupportedDevicesAnswer
										Guid SupportedDevicesAnsweridid = Convert.ToGuid(Module1.SupportedDevicesAnswerId);
										s_dictionary.Add(typeof(SupportedDevicesAnswer), new Tuple<Guid, CREATE_FUNC>(SupportedDevicesAnsweridid, new CREATE_FUNC(SupportedDevicesAnswer.Create)));
									}
									
									//ConfigurationOptions
									{
										//ConfigurationOptions
										Guid ConfigurationOptionsid = Convert.ToGuid(Module1.ConfigurationOptionsId);
										s_dictionary.Add(typeof(ConfigurationOptions), new Tuple<Guid, CREATE_FUNC>(ConfigurationOptionsid, new CREATE_FUNC(ConfigurationOptions.Create)));
									}
									
									//ConfigurationOptionsAnswer
									{
										//ConfigurationOptionsAnswer
										Guid ConfigurationOptionsAnsweridid = Convert.ToGuid(Module1.ConfigurationOptionsAnswerId);
										s_dictionary.Add(typeof(ConfigurationOptionsAnswer), new Tuple<Guid, CREATE_FUNC>(ConfigurationOptionsAnsweridid, new CREATE_FUNC(ConfigurationOptionsAnswer.Create)));
									}
									
									//FirmwareUpgrade
									{
										//FirmwareUpgrade
										Guid FirmwareUpgradeid = Convert.ToGuid(Module1.FirmwareUpgradeId);
										s_dictionary.Add(typeof(FirmwareUpgrade), new Tuple<Guid, CREATE_FUNC>(FirmwareUpgradeid, new CREATE_FUNC(FirmwareUpgrade.Create)));
									}
									
									//FirmwareUpgradeAnswer
									{
										//FirmwareUpgradeAnswer
										Guid FirmwareUpgradeAnsweridid = Convert.ToGuid(Module1.FirmwareUpgradeAnswerId);
										s_dictionary.Add(typeof(FirmwareUpgradeAnswer), new Tuple<Guid, CREATE_FUNC>(FirmwareUpgradeAnsweridid, new CREATE_FUNC(FirmwareUpgradeAnswer.Create)));
									}
									
									//FirmwareUpgradeStatus
									{
										//FirmwareUpgradeStatus
										Guid FirmwareUpgradeStatusid = Convert.ToGuid(Module1.FirmwareUpgradeStatusId);
										// The firmware status query is registered apart from the
										// upgrade request, just as the reboot status query is.
										s_dictionary.Add(typeof(FirmwareUpgradeStatus), new Tuple<Guid, CREATE_FUNC>(FirmwareUpgradeStatusid, new CREATE_FUNC(FirmwareUpgradeStatus.Create)));
									}
									
									//FirmwareUpgradeStatusAnswer
									{
										//FirmwareUpgradeStatusAnswer
										Guid FirmwareUpgradeStatusAnsweridid = Convert.ToGuid(Module1.FirmwareUpgradeStatusAnswerId);
										s_dictionary.Add(typeof(FirmwareUpgradeStatusAnswer), new Tuple<Guid, CREATE_FUNC>(FirmwareUpgradeStatusAnsweridid, new CREATE_FUNC(FirmwareUpgradeStatusAnswer.Create)));
									}
									
									//GetDateAndTime
									{
										//GetDateAndTime
										Guid GetDateAndTimeid = Convert.ToGuid(Module1.GetDateAndTimeId);
										s_dictionary.Add(typeof(GetDateAndTime), new Tuple<Guid, CREATE_FUNC>(GetDateAndTimeid, new CREATE_FUNC(GetDateAndTime.Create)));
									}
									
									//GetDateAndTimeAnswer
									{
										//GetDateAndTimeAnswer
										Guid GetDateAndTimeAnsweridid = Convert.ToGuid(Module1.GetDateAndTimeAnswerId);
										s_dictionary.Add(typeof(GetDateAndTimeAnswer), new Tuple<Guid, CREATE_FUNC>(GetDateAndTimeAnsweridid, new CREATE_FUNC(GetDateAndTimeAnswer.Create)));
									}
									
									//SetDateAndTime
									{
										//SetDateAndTime
										Guid SetDateAndTimeid = Convert.ToGuid(Module1.SetDateAndTimeId);
										s_dictionary.Add(typeof(SetDateAndTime), new Tuple<Guid, CREATE_FUNC>(SetDateAndTimeid, new CREATE_FUNC(SetDateAndTime.Create)));
									}
									
									//SetDateAndTimeAnswer
									{
										//SetDateAndTimeAnswer
										Guid SetDateAndTimeAnsweridid = Convert.ToGuid(Module1.SetDateAndTimeAnswerId);
										s_dictionary.Add(typeof(SetDateAndTimeAnswer), new Tuple<Guid, CREATE_FUNC>(SetDateAndTimeAnsweridid, new CREATE_FUNC(SetDateAndTimeAnswer.Create)));
									}
									
									//GetNtpSettings
									{
										//GetNtpSettings
										Guid GetNtpSettingsid = Convert.ToGuid(Module1.GetNtpSettingsId);
										s_dictionary.Add(typeof(GetNtpSettings), new Tuple<Guid, CREATE_FUNC>(GetNtpSettingsid, new CREATE_FUNC(GetNtpSettings.Create)));
									}
									
									//GetNtpSettingsAnswer
									{
										//GetNtpSettingsAnswer
										Guid GetNtpSettingsAnsweridid = Convert.ToGuid(Module1.GetNtpSettingsAnswerId);
										s_dictionary.Add(typeof(GetNtpSettingsAnswer), new Tuple<Guid, CREATE_FUNC>(GetNtpSettingsAnsweridid, new CREATE_FUNC(GetNtpSettingsAnswer.Create)));
									}
									
									//SetNtpSettings
									{
										//SetNtpSettings
										Guid SetNtpSettingsid = Convert.ToGuid(Module1.SetNtpSettingsId);
										s_dictionary.Add(typeof(SetNtpSettings), new Tuple<Guid, CREATE_FUNC>(SetNtpSettingsid, new CREATE_FUNC(SetNtpSettings.Create)));
									}
									
									//SetNtpSettingsAnswer
									{
										//SetNtpSettingsAnswer
										Guid SetNtpSettingsAnsweridid = Convert.ToGuid(Module1.SetNtpSettingsAnswerId);
										s_dictionary.Add(typeof(SetNtpSettingsAnswer), new Tuple<Guid, CREATE_FUNC>(SetNtpSettingsAnsweridid, new CREATE_FUNC(SetNtpSettingsAnswer.Create)));
									}
									
									//GetDnsSettings
									{
										//GetDnsSettings
										Guid GetDnsSettingsid = Convert.ToGuid(Module1.GetDnsSettingsId);
										s_dictionary.Add(typeof(GetDnsSettings), new Tuple<Guid, CREATE_FUNC>(GetDnsSettingsid, new CREATE_FUNC(GetDnsSettings.Create)));
									}
									
									//GetDnsSettingsAnswer
									{
										//GetDnsSettingsAnswer
										Guid GetDnsSettingsAnsweridid = Convert.ToGuid(Module1.GetDnsSettingsAnswerId);
										s_dictionary.Add(typeof(GetDnsSettingsAnswer), new Tuple<Guid, CREATE_FUNC>(GetDnsSettingsAnsweridid, new CREATE_FUNC(GetDnsSettingsAnswer.Create)));
									}
									
									//SetDnsSettings
									{
										//SetDnsSettings
										Guid SetDnsSettingsid = Convert.ToGuid(Module1.SetDnsSettingsId);
										s_dictionary.Add(typeof(SetDnsSettings), new Tuple<Guid, CREATE_FUNC>(SetDnsSettingsid, new CREATE_FUNC(SetDnsSettings.Create)));
									}
									
									//SetDnsSettingsAnswer
									{
										//SetDnsSettingsAnswer
										Guid SetDnsSettingsAnsweridid = Convert.ToGuid(Module1.SetDnsSettingsAnswerId);
										s_dictionary.Add(typeof(SetDnsSettingsAnswer), new Tuple<Guid, CREATE_FUNC>(SetDnsSettingsAnsweridid, new CREATE_FUNC(SetDnsSettingsAnswer.Create)));
									}
									
									//ExportConfiguration
									{
										//ExportConfiguration
										Guid ExportConfigurationid = Convert.ToGuid(Module1.ExportConfigurationId);
										// Export and import of configuration each have a request
										// and an answer entry. The simple type names must resolve
										// to one type among the imported namespaces.
										s_dictionary.Add(typeof(ExportConfiguration), new Tuple<Guid, CREATE_FUNC>(ExportConfigurationid, new CREATE_FUNC(ExportConfiguration.Create)));
									}
									
									//ExportConfigurationAnswer
									{
										//ExportConfigurationAnswer
										Guid ExportConfigurationAnsweridid = Convert.ToGuid(Module1.ExportConfigurationAnswerId);
										s_dictionary.Add(typeof(ExportConfigurationAnswer), new Tuple<Guid, CREATE_FUNC>(ExportConfigurationAnsweridid, new CREATE_FUNC(ExportConfigurationAnswer.Create)));
									}
									
									//ImportConfiguration
									{
										//ImportConfiguration
										Guid ImportConfigurationid = Convert.ToGuid(Module1.ImportConfigurationId);
										s_dictionary.Add(typeof(ImportConfiguration), new Tuple<Guid, CREATE_FUNC>(ImportConfigurationid, new CREATE_FUNC(ImportConfiguration.Create)));
									}
									
									//ImportConfigurationAnswer
									{
										//ImportConfigurationAnswer
										Guid ImportConfigurationAnsweridid = Convert.ToGuid(Module1.ImportConfigurationAnswerId);
										s_dictionary.Add(typeof(ImportConfigurationAnswer), new Tuple<Guid, CREATE_FUNC>(ImportConfigurationAnsweridid, new CREATE_FUNC(ImportConfigurationAnswer.Create)));
									}
									
									//GetNetworkProtocols
									{
										//GetNetworkProtocols
										Guid GetNetworkProtocolsid = Convert.ToGuid(Module1.GetNetworkProtocolsId);
										s_dictionary.Add(typeof(GetNetworkProtocols), new Tuple<Guid, CREATE_FUNC>(GetNetworkProtocolsid, new CREATE_FUNC(GetNetworkProtocols.Create)));
									}
									
									//GetNetworkProtocolsAnswer
									{
										//GetNetworkProtocolsAnswer
										Guid GetNetworkProtocolsAnsweridid = Convert.ToGuid(Module1.GetNetworkProtocolsAnswerId);
										s_dictionary.Add(typeof(GetNetworkProtocolsAnswer), new Tuple<Guid, CREATE_FUNC>(GetNetworkProtocolsAnsweridid, new CREATE_FUNC(GetNetworkProtocolsAnswer.Create)));
									}
									
									//SetNetworkProtocols
									{
										//SetNetworkProtocols
										Guid SetNetworkProtocolsid = Convert.ToGuid(Module1.SetNetworkProtocolsId);
										s_dictionary.Add(typeof(SetNetworkProtocols), new Tuple<Guid, CREATE_FUNC>(SetNetworkProtocolsid, new CREATE_FUNC(SetNetworkProtocols.Create)));
									}
									
									//SetNetworkProtocolsAnswer
									{
										//SetNetworkProtocolsAnswer
										Guid SetNetworkProtocolsAnsweridid = Convert.ToGuid(Module1.SetNetworkProtocolsAnswerId);
										s_dictionary.Add(typeof(SetNetworkProtocolsAnswer), new Tuple<Guid, CREATE_FUNC>(SetNetworkProtocolsAnsweridid, new CREATE_FUNC(SetNetworkProtocolsAnswer.Create)));
									}
									
									//GetNetworkInterfaces
									{
										//GetNetworkInterfaces
										Guid GetNetworkInterfacesid = Convert.ToGuid(Module1.GetNetworkInterfacesId);
										s_dictionary.Add(typeof(GetNetworkInterfaces), new Tuple<Guid, CREATE_FUNC>(GetNetworkInterfacesid, new CREATE_FUNC(GetNetworkInterfaces.Create)));
									}
									
									//GetNetworkInterfacesAnswer
									{
										//GetNetworkInterfacesAnswer
										Guid GetNetworkInterfacesAnsweridid = Convert.ToGuid(Module1.GetNetworkInterfacesAnswerId);
										s_dictionary.Add(typeof(GetNetworkInterfacesAnswer), new Tuple<Guid, CREATE_FUNC>(GetNetworkInterfacesAnsweridid, new CREATE_FUNC(GetNetworkInterfacesAnswer.Create)));
									}
									
									//SetNetworkInterface
									{
										//SetNetworkInterface
										Guid SetNetworkInterfaceid = Convert.ToGuid(Module1.SetNetworkInterfaceId);
										s_dictionary.Add(typeof(SetNetworkInterface), new Tuple<Guid, CREATE_FUNC>(SetNetworkInterfaceid, new CREATE_FUNC(SetNetworkInterface.Create)));
									}
									
									//SetNetworkInterfaceAnswer
									{
										//SetNetworkInterfaceAnswer
										Guid SetNetworkInterfaceAnsweridid = Convert.ToGuid(Module1.SetNetworkInterfaceAnswerId);
										s_dictionary.Add(typeof(SetNetworkInterfaceAnswer), new Tuple<Guid, CREATE_FUNC>(SetNetworkInterfaceAnsweridid, new CREATE_FUNC(SetNetworkInterfaceAnswer.Create)));
									}
									
									//EventsHistoryQueryRequest
									{
										//EventsHistoryQueryRequest
										Guid EventsHistoryQueryRequestid = Convert.ToGuid(Module1.EventsHistoryQueryRequestId);
										// The events history query is a request and answer pair.
										// The Request suffix on the request type is part of its
										// name and plays no part in the lookup.
										s_dictionary.Add(typeof(EventsHistoryQueryRequest), new Tuple<Guid, CREATE_FUNC>(EventsHistoryQueryRequestid, new CREATE_FUNC(EventsHistoryQueryRequest.Create)));
									}
									
									//EventsHistoryQueryAnswer
									{
										//EventsHistoryQueryAnswer
										Guid EventsHistoryQueryAnsweridid = Convert.ToGuid(Module1.EventsHistoryQueryAnswerId);
										s_dictionary.Add(typeof(EventsHistoryQueryAnswer), new Tuple<Guid, CREATE_FUNC>(EventsHistoryQueryAnsweridid, new CREATE_FUNC(EventsHistoryQueryAnswer.Create)));
									}
									
									//AlarmStatus
									{
										//AlarmStatus
										Guid AlarmStatusid = Convert.ToGuid(Module1.AlarmStatusId);
										// AlarmStatus is registered alone, with no answer type.
										// The alarm requests that follow are each paired with an
										// answer.
										s_dictionary.Add(typeof(AlarmStatus), new Tuple<Guid, CREATE_FUNC>(AlarmStatusid, new CREATE_FUNC(AlarmStatus.Create)));
									}
									
									//AlarmAssignRequest
									{
										//AlarmAssignRequest
										Guid AlarmAssignRequestid = Convert.ToGuid(Module1.AlarmAssignRequestId);
										s_dictionary.Add(typeof(AlarmAssignRequest), new Tuple<Guid, CREATE_FUNC>(AlarmAssignRequestid, new CREATE_FUNC(AlarmAssignRequest.Create)));
									}
									
									//AlarmAssignAnswer
									{
										//AlarmAssignAnswer
										Guid AlarmAssignAnsweridid = Convert.ToGuid(Module1.AlarmAssignAnswerId);
										s_dictionary.Add(typeof(AlarmAssignAnswer), new Tuple<Guid, CREATE_FUNC>(AlarmAssignAnsweridid, new CREATE_FUNC(AlarmAssignAnswer.Create)));
									}
									
									//AlarmBeingManaged
									{
										//AlarmBeingManaged
										Guid AlarmBeingManagedid = Convert.ToGuid(Module1.AlarmBeingManagedId);
										s_dictionary.Add(typeof(AlarmBeingManaged), new Tuple<Guid, CREATE_FUNC>(AlarmBeingManagedid, new CREATE_FUNC(AlarmBeingManaged.Create)));
									}
									
									//AlarmBeingManagedAnswer
									{
										//AlarmBeingManagedAnswer
										Guid AlarmBeingManagedAnsweridid = Convert.ToGuid(Module1.AlarmBeingManagedAnswerId);
										s_dictionary.Add(typeof(AlarmBeingManagedAnswer), new Tuple<Guid, CREATE_FUNC>(AlarmBeingManagedAnsweridid, new CREATE_FUNC(AlarmBeingManagedAnswer.Create)));
									}
									
									//AlarmAckRequest
									{
										//AlarmAckRequest
										Guid AlarmAckRequestid = Convert.ToGuid(Module1.AlarmAckRequestId);
										s_dictionary.Add(typeof(AlarmAckRequest), new Tuple<Guid, CREATE_FUNC>(AlarmAckRequestid, new CREATE_FUNC(AlarmAckRequest.Create)));
									}
									
									//AlarmAckAnswer
									{
										//AlarmAckAnswer
										Guid AlarmAckAnsweridid = Convert.ToGuid(Module1.AlarmAckAnswerId);
										s_dictionary.Add(typeof(AlarmAckAnswer), new Tuple<Guid, CREATE_FUNC>(AlarmAckAnsweridid, new CREATE_FUNC(AlarmAckAnswer.Create)));
									}
									
									//UserAlarmsQueryRequest
									{
										//UserAlarmsQueryRequest
										Guid UserAlarmsQueryRequestid = Convert.ToGuid(Module1.UserAlarmsQueryRequestId);
										s_dictionary.Add(typeof(UserAlarmsQueryRequest), new Tuple<Guid, CREATE_FUNC>(UserAlarmsQueryRequestid, new CREATE_FUNC(UserAlarmsQueryRequest.Create)));
									}
									
									//UserAlarmsQueryAnswer
									{
										//UserAlarmsQueryAnswer
										Guid UserAlarmsQueryAnsweridid = Convert.ToGuid(Module1.UserAlarmsQueryAnswerId);
										s_dictionary.Add(typeof(UserAlarmsQueryAnswer), new Tuple<Guid, CREATE_FUNC>(UserAlarmsQueryAnsweridid, new CREATE_FUNC(UserAlarmsQueryAnswer.Create)));
									}
									
									//AlarmsHistoryQueryRequest
									{
										//AlarmsHistoryQueryRequest
										Guid AlarmsHistoryQueryRequestid = Convert.ToGuid(Module1.AlarmsHistoryQueryRequestId);
										s_dictionary.Add(typeof(AlarmsHistoryQueryRequest), new Tuple<Guid, CREATE_FUNC>(AlarmsHistoryQueryRequestid, new CREATE_FUNC(AlarmsHistoryQueryRequest.Create)));
									}
									
									//AlarmsHistoryQueryAnswer
									{
										//AlarmsHistoryQueryAnswer
										Guid AlarmsHistoryQueryAnsweridid = Convert.ToGuid(Module1.AlarmsHistoryQueryAnswerId);
										s_dictionary.Add(typeof(AlarmsHistoryQueryAnswer), new Tuple<Guid, CREATE_FUNC>(AlarmsHistoryQueryAnsweridid, new CREATE_FUNC(AlarmsHistoryQueryAnswer.Create)));
									}
									
									//AlarmsQueryRequest
									{
										//AlarmsQueryRequest
										Guid AlarmsQueryRequestid = Convert.ToGuid(Module1.AlarmsQueryRequestId);
										s_dictionary.Add(typeof(AlarmsQueryRequest), new Tuple<Guid, CREATE_FUNC>(AlarmsQueryRequestid, new CREATE_FUNC(AlarmsQueryRequest.Create)));
									}
									
									//AlarmsQueryAnswer
									{
										//AlarmsQueryAnswer
										Guid AlarmsQueryAnsweridid = Convert.ToGuid(Module1.AlarmsQueryAnswerId);
										s_dictionary.Add(typeof(AlarmsQueryAnswer), new Tuple<Guid, CREATE_FUNC>(AlarmsQueryAnsweridid, new CREATE_FUNC(AlarmsQueryAnswer.Create)));
									}
									
									//ActivateAlarmRequest
									{
										//ActivateAlarmRequest
										Guid ActivateAlarmRequestid = Convert.ToGuid(Module1.ActivateAlarmRequestId);
										s_dictionary.Add(typeof(ActivateAlarmRequest), new Tuple<Guid, CREATE_FUNC>(ActivateAlarmRequestid, new CREATE_FUNC(ActivateAlarmRequest.Create)));
									}
									
									//ActivateAlarmAnswer
									{
										//ActivateAlarmAnswer
										Guid ActivateAlarmAnsweridid = Convert.ToGuid(Module1.ActivateAlarmAnswerId);
										s_dictionary.Add(typeof(ActivateAlarmAnswer), new Tuple<Guid, CREATE_FUNC>(ActivateAlarmAnsweridid, new CREATE_FUNC(ActivateAlarmAnswer.Create)));
									}
									
									//NearbyAlarmForResourceRequest
									{
										//NearbyAlarmForResourceRequest
										Guid NearbyAlarmForResourceRequestid = Convert.ToGuid(Module1.NearbyAlarmForResourceRequestId);
										s_dictionary.Add(typeof(NearbyAlarmForResourceRequest), new Tuple<Guid, CREATE_FUNC>(NearbyAlarmForResourceRequestid, new CREATE_FUNC(NearbyAlarmForResourceRequest.Create)));
									}
									
									//NearbyAlarmForResourceAnswer
									{
										//NearbyAlarmForResourceAnswer
										Guid NearbyAlarmForResourceAnsweridid = Convert.ToGuid(Module1.NearbyAlarmForResourceAnswerId);
										s_dictionary.Add(typeof(NearbyAlarmForResourceAnswer), new Tuple<Guid, CREATE_FUNC>(NearbyAlarmForResourceAnsweridid, new CREATE_FUNC(NearbyAlarmForResourceAnswer.Create)));
									}
									
									//DiscoveryProtocols
									{
										//DiscoveryProtocols
										Guid DiscoveryProtocolsid = Convert.ToGuid(Module1.DiscoveryProtocolsId);
										// The discovery packets follow. DiscoveryProtocols has an
										// answer, while Discovery, DiscoveryResult and
										// DiscoveryAbort are registered without answer partners.
										s_dictionary.Add(typeof(DiscoveryProtocols), new Tuple<Guid, CREATE_FUNC>(DiscoveryProtocolsid, new CREATE_FUNC(DiscoveryProtocols.Create)));
									}
									
									//DiscoveryProtocolsAnswer
									{
										//DiscoveryProtocolsAnswer
										Guid DiscoveryProtocolsAnsweridid = Convert.ToGuid(Module1.DiscoveryProtocolsAnswerId);
										s_dictionary.Add(typeof(DiscoveryProtocolsAnswer), new Tuple<Guid, CREATE_FUNC>(DiscoveryProtocolsAnsweridid, new CREATE_FUNC(DiscoveryProtocolsAnswer.Create)));
									}
									
									//Discovery
									{
										//Discovery
										Guid Discoveryid = Convert.ToGuid(Module1.DiscoveryId);
										// Discovery, DiscoveryResult and DiscoveryAbort take
										// Module1 values in a different order from how they are
										// listed here. Order in this list has no effect, because
										// the lookup is by key.
										s_dictionary.Add(typeof(Discovery), new Tuple<Guid, CREATE_FUNC>(Discoveryid, new CREATE_FUNC(Discovery.Create)));
									}
									
									//DiscoveryResult
									{
										//DiscoveryResult
										Guid DiscoveryResultid = Convert.ToGuid(Module1.DiscoveryResultId);
										s_dictionary.Add(typeof(DiscoveryResult), new Tuple<Guid, CREATE_FUNC>(DiscoveryResultid, new CREATE_FUNC(DiscoveryResult.Create)));
									}
									
									//DiscoveryAbort
									{
										//DiscoveryAbort
										Guid DiscoveryAbortid = Convert.ToGuid(Module1.DiscoveryAbortId);
										s_dictionary.Add(typeof(DiscoveryAbort), new Tuple<Guid, CREATE_FUNC>(DiscoveryAbortid, new CREATE_FUNC(DiscoveryAbort.Create)));
									}
									
									//HostIdRequest
									{
										//HostIdRequest
										Guid HostIdRequestid = Convert.ToGuid(Module1.fpc);
										// The host id request and answer form a license-related
										// pair. The entries after it are fully qualified where
										// type names repeat across namespaces.
										s_dictionary.Add(typeof(HostIdRequest), new Tuple<Guid, CREATE_FUNC>(HostIdRequestid, new CREATE_FUNC(HostIdRequest.Create)));
									}
									
									//HostIdAnswer
									{
										//HostIdAnswer
										Guid HostIdAnsweridid = Convert.ToGuid(Module1.fpa);
										s_dictionary.Add(typeof(HostIdAnswer), new Tuple<Guid, CREATE_FUNC>(HostIdAnsweridid, new CREATE_FUNC(HostIdAnswer.Create)));
									}
									
									//Upload
									{
										//Upload
										Guid Uploadid = Convert.ToGuid(Module1.foy);
										// The License Upload is qualified because FileTransfer
										// also defines Upload and UploadAnswer, and both
										// namespaces are imported. The Uploadid local is reused
										// safely inside this new block.
										s_dictionary.Add(typeof(Spark.Protocol.Interop.Packets.License.Upload), new Tuple<Guid, CREATE_FUNC>(Uploadid, new CREATE_FUNC(Spark.Protocol.Interop.Packets.License.Upload.Create)));
									}
									
									//UploadAnswer
									{
										//UploadAnswer
										Guid UploadAnsweridid = Convert.ToGuid(Module1.fow);
										s_dictionary.Add(typeof(Spark.Protocol.Interop.Packets.License.UploadAnswer), new Tuple<Guid, CREATE_FUNC>(UploadAnsweridid, new CREATE_FUNC(Spark.Protocol.Interop.Packets.License.UploadAnswer.Create)));
									}
									
									//OperationResult
									{
										//OperationResult
										Guid OperationResultid = Convert.ToGuid(Module1.PTZOperationResultId);
										// This PTZ OperationResult is fully qualified to keep it
										// apart from the simple-named OperationResult registered
										// earlier. Each has its own key and its own Module1 value.
										s_dictionary.Add(typeof(Spark.Protocol.Interop.Packets.PTZ.OperationResult), new Tuple<Guid, CREATE_FUNC>(OperationResultid, new CREATE_FUNC(Spark.Protocol.Interop.Packets.PTZ.OperationResult.Create)));
									}
									
									//PresetOperation
									{
										//PresetOperation
										Guid PresetOperationid = Convert.ToGuid(Module1.PresetOperationId);
										// The PTZ operations from here to MoveOperation are
										// registered as single entries, without answer types of
										// their own.
										s_dictionary.Add(typeof(PresetOperation), new Tuple<Guid, CREATE_FUNC>(PresetOperationid, new CREATE_FUNC(PresetOperation.Create)));
									}
									
									//TourOperation
									{
										//TourOperation
										Guid TourOperationid = Convert.ToGuid(Module1.TourOperationId);
										s_dictionary.Add(typeof(TourOperation), new Tuple<Guid, CREATE_FUNC>(TourOperationid, new CREATE_FUNC(TourOperation.Create)));
									}
									
									//FocusOperation
									{
										//FocusOperation
										Guid FocusOperationid = Convert.ToGuid(Module1.FocusOperationId);
										s_dictionary.Add(typeof(FocusOperation), new Tuple<Guid, CREATE_FUNC>(FocusOperationid, new CREATE_FUNC(FocusOperation.Create)));
									}
									
									//IrisOperation
									{
										//IrisOperation
										Guid IrisOperationid = Convert.ToGuid(Module1.IrisOperationId);
										s_dictionary.Add(typeof(IrisOperation), new Tuple<Guid, CREATE_FUNC>(IrisOperationid, new CREATE_FUNC(IrisOperation.Create)));
									}
									
									//ZoomOperation
									{
										//ZoomOperation
										Guid ZoomOperationid = Convert.ToGuid(Module1.ZoomOperationId);
										s_dictionary.Add(typeof(ZoomOperation), new Tuple<Guid, CREATE_FUNC>(ZoomOperationid, new CREATE_FUNC(ZoomOperation.Create)));
									}
									
									//StopOperation
									{
										//StopOperation
										Guid StopOperationid = Convert.ToGuid(Module1.StopOperationId);
										s_dictionary.Add(typeof(StopOperation), new Tuple<Guid, CREATE_FUNC>(StopOperationid, new CREATE_FUNC(StopOperation.Create)));
									}
									
									//MoveOperation
									{
										//MoveOperation
										Guid MoveOperationid = Convert.ToGuid(Module1.MoveOperationId);
										// This is the last entry. A new packet type goes in a new
										// block before the closing brace of the Count == 0 branch,
										// with a Type key not used anywhere else. Entries are
										// added only while the dictionary is empty, so they must
										// be part of this first fill.
										s_dictionary.Add(typeof(MoveOperation), new Tuple<Guid, CREATE_FUNC>(MoveOperationid, new CREATE_FUNC(MoveOperation.Create)));
									}
								}
								
								//unlock
								Monitor.Exit(s_dictionary);
									
								//return back a reference of the object
								return s_dictionary;
							}
						}
					
					
						
						
						/**
						Constructor. 
						<DL>
						DX:API_CALL_ACCESS_PUBLIC
						</DL>
						<DL>
						PARAMETERS:
						</DL>
						*/
						internal unsafe Packet(cppWrapper.Packet.Ipc.Packet* packet)
						{
							// No answer handler is subscribed at first, so NeedsAnswer returns
							// false until OnAnswer gains a subscriber.
							m_onanswer_event = null;
							// Answer timeouts are on by default, which pairs with the five-second
							// default set on the next line.
							m_answer_timeouts = true;
							// The default timeout is five seconds. AnswerTimeout can replace it
							// with any TimeSpan, and that setter performs no checks.
							m_answer_timeout = TimeSpan.FromSeconds(5);
							// A new packet starts as not managed. RaiseAnswer sets this flag to
							// true on answers it receives.
							m_managed = false;
							// The native pointer is stored as given, with no null check. Every
							// instance keeps the pointer its creator passed in.
							m_packet = packet;
						}
						
						/**
						An external object (e.g. spsportdev) registers here for answer events. THis class WILL NOT delete the event memory! it is the responsibility of the caller to chek for and deallocate the reply packet
						<DL>
						DX:API_CALL_ACCESS_PUBLIC
						</DL>
						<DL>
						PARAMETERS:
						</DL>
						*/
						public event AnswerHandler OnAnswer
						{
							// Subscriptions are combined into the single multicast field.
							// Delegate.Combine with a null field simply returns the new handler.
							add
							{
								// Adding the same handler twice puts it in the invocation list
								// twice, and it is then called twice per answer.
								m_onanswer_event = (AnswerHandler)Delegate.Combine(m_onanswer_event, value);
							}
							// Removing a handler takes out its last occurrence in the invocation
							// list. Removing one that is not subscribed leaves the field
							// unchanged.
							remove
							{
								// When the last handler is removed, Delegate.Remove returns null,
								// and NeedsAnswer goes back to false.
								m_onanswer_event = (AnswerHandler)Delegate.Remove(m_onanswer_event, value);
							}
						}
						
						/**
						Raise an event, call all the registered (if any) event handlers for the OnAnswer event registered to this packet.
						<DL>
						DX:API_CALL_ACCESS_PUBLIC
						</DL>
						<DL>
						PARAMETERS:
						</DL>
						*/
						public void raise_OnAnswer(object sender, Packet answer)
						{
							// The null check is needed because invoking a null delegate throws.
							// Unlike RaiseAnswer, this method passes the caller's sender through
							// and does not touch the answer's managed flag, so it reports nothing
							// about ownership.
							if (m_onanswer_event != null)
								m_onanswer_event(sender, answer);
						}
						
						
						/**
						Raise an event that an answer was received for this packet. If the event is not defined or the OnAnswer event is not registered to, returns true and the caller MUST deallocate the answer packet. If the event is defined returns false and the event handleris responsible ot de0allocate the answer packet
						<DL>
						DX:API_CALL_ACCESS_PUBLIC
						</DL>
						<DL>
						PARAMETERS:
						</DL>
						*/
						public virtual bool RaiseAnswer(Packet answer)
						{
							// The answer is marked managed before the handlers run. A handler that
							// takes ownership of the answer sets answer.Managed to false, and that
							// value is what this method returns.
							if (answer != null)
								answer.m_managed = true;
						
							// Handlers run synchronously in subscription order, with this packet
							// as sender. An exception from a handler leaves this method before the
							// flag is read back.
							if (m_onanswer_event != null)
								m_onanswer_event(this, answer);
						
							// Tracing the cases: with no subscribers the flag stays true and the
							// method returns true. If a handler sets answer.Managed = false, it
							// returns false. If several handlers run, the last write to the flag
							// wins.
							if(answer != null)
								return answer.m_managed;
						
							// A null answer skips both flag steps, though subscribed handlers
							// still receive null, and the result is true.
							return true;
						}
					
						/**
						Returns true if this packet expects an answer, such as a get or set and false such as create,log,update
						<DL>
						DX:API_CALL_ACCESS_PUBLIC
						</DL>
						<DL>
						PARAMETERS:
						</DL>
						*/
						public virtual bool NeedsAnswer()
						{
							// Needing an answer is judged only by whether at least one OnAnswer
							// handler is subscribed. Derived packets can override this virtual
							// method to decide differently.
							return m_onanswer_event != null;
						}
						
						/**
						Public property containing the answer timeout
						<DL>
						DX:API_CALL_ACCESS_PUBLIC
						</DL>
						<DL>
						PARAMETERS:
						</DL>
						*/
						public virtual TimeSpan AnswerTimeout
						{
							// Returns the stored timeout, which is five seconds unless it has been
							// set. Derived packets can override this virtual property.
							get
							{
								return m_answer_timeout;
							}
							set
							{
								// The value is stored unchecked, so zero or negative spans are
								// kept as given.
								m_answer_timeout = value;
							}
						}
						
						/**
						Public flag indicating whether tis packet will wait on timeout for an answer indefinetly, or will simply return after the timeout has passed. The use of the the latter must be set ONLY in the case where a client timeout is important, for example when the spserver is too busy to answer packets it will wait indefinitely on this packet to be anwered while the client timeout has already passed, in this case it is acceptable to not wiat on the answer and free up resources for the serevr.
						<DL>
						DX:API_CALL_ACCESS_PUBLIC
						</DL>
						<DL>
						PARAMETERS:
						</DL>
						*/
						public virtual bool AnswerTimeouts
						{
							// Reports whether the timeout applies. It is true from construction
							// until it is set otherwise.
							get
							{
								return m_answer_timeouts;
							}
							set
							{
								// Stored as given. This flag and AnswerTimeout are separate
								// fields, and changing one leaves the other as it was.
								m_answer_timeouts = value;
							}
						}
						
						/**
						Public flag indicating whether this packet has been sent from the managed side.
						<DL>
						DX:API_CALL_ACCESS_PUBLIC
						</DL>
						<DL>
						PARAMETERS:
						</DL>
						*/
						public bool Managed
						{
							// False for a newly constructed packet. It is true for an answer after
							// RaiseAnswer marks it, unless a handler has cleared it.
							get
							{
								return m_managed;
							}
							set
							{
								// Handlers use this setter during RaiseAnswer to claim an answer
								// by writing false, which then becomes RaiseAnswer's return value.
								m_managed = value;
							}
						}
						
						/**
						Cleanup performed when the packet is disposed explicitly.
						*/
						private void DoDispose()
						{
						}
						
						/**
						Destructor method
						<DL>
						DX:API_CALL_ACCESS_PROTECTED
						</DL>
						<DL>
						PARAMETERS:
						</DL>
						*/

						/// <summary>
						/// Virtual destructor. Clients wishing to do specific cleanup in dispose method should override this destructor
						/// </summary>
						[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
					    protected virtual void Dispose(bool disposing)
						{
					        // True means the call came through the public Dispose. False takes the
					        // other branch.
					        if (disposing)
					        {
					            // In this class DoDispose has an empty body; explicit disposal then
					            // releases the native packet through DoDestroy.
					            DoDispose();
					            DoDestroy();
					        }
					        else
					        {
					            // The non-disposing path calls DoDestroy only.
					            DoDestroy();
					        }
						}
						
						/**
						Implements IDisposable.Dispose()
						This function maps to the call of DoDispose() and DoDestroy() since we want to be able to dispose the object programmatically
						<DL>
						DX:API_CALL_ACCESS_PUBLIC
						</DL>
						<DL>
						PARAMETERS:
						</DL>
						*/
						public void Dispose()
						{
							// Passing true routes to DoDispose and DoDestroy. Derived classes that override
							// Dispose(bool) receive this same call.
							Dispose(true);
							// This stops the runtime from calling a finalizer for this object
							// after explicit disposal, so cleanup is not started a second time
							// from the finalizer.
							GC.SuppressFinalize(this);
						}
					}
				}
			}
		}
	}
}
