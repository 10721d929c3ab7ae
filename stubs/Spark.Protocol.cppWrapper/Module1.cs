// Stand-in for the native Spark protocol stack: the global native functions and packet wire ids 009 uses, under the names it uses for them; the ids are the stand-in's own.
using System;
using boost.uuids;
using Spark.Protocol.cppWrapper;

public static unsafe partial class Module1
{
    // packet wire ids (the stand-in's own values)
    public static readonly boost.uuids.uuid IpcOperationResultId = NativePacket.WireId(1);
    public static readonly boost.uuids.uuid GenericFailureAnswerId = NativePacket.WireId(2);
    public static readonly boost.uuids.uuid RevokeTokensId = NativePacket.WireId(3);
    public static readonly boost.uuids.uuid DownloadSdkAnswerId = NativePacket.WireId(4);
    public static readonly boost.uuids.uuid DownloadSdkId = NativePacket.WireId(5);
    public static readonly boost.uuids.uuid UploadFileAnswerId = NativePacket.WireId(6);
    public static readonly boost.uuids.uuid UploadFileId = NativePacket.WireId(7);
    public static readonly boost.uuids.uuid DownloadFileAnswerId = NativePacket.WireId(8);
    public static readonly boost.uuids.uuid DownloadFileId = NativePacket.WireId(9);
    public static readonly boost.uuids.uuid LogGetLevelAnswerId = NativePacket.WireId(10);
    public static readonly boost.uuids.uuid LogGetLevelId = NativePacket.WireId(11);
    public static readonly boost.uuids.uuid LogSetLevelAnswerId = NativePacket.WireId(12);
    public static readonly boost.uuids.uuid LogSetLevelId = NativePacket.WireId(13);
    public static readonly boost.uuids.uuid LogDownloadFileAnswerId = NativePacket.WireId(14);
    public static readonly boost.uuids.uuid LogDownloadFileId = NativePacket.WireId(15);
    public static readonly boost.uuids.uuid LogDownloadCompleteId = NativePacket.WireId(16);
    public static readonly boost.uuids.uuid LogDownloadStepId = NativePacket.WireId(17);
    public static readonly boost.uuids.uuid LogDownloadAnswerId = NativePacket.WireId(18);
    public static readonly boost.uuids.uuid LogDownloadId = NativePacket.WireId(19);
    public static readonly boost.uuids.uuid LogEnumFilesAnswerId = NativePacket.WireId(20);
    public static readonly boost.uuids.uuid LogEnumFilesId = NativePacket.WireId(21);
    public static readonly boost.uuids.uuid UpdateId = NativePacket.WireId(22);
    public static readonly boost.uuids.uuid NetUploadAnswerId = NativePacket.WireId(23);
    public static readonly boost.uuids.uuid NetUploadId = NativePacket.WireId(24);
    public static readonly boost.uuids.uuid NetDownloadAnswerId = NativePacket.WireId(25);
    public static readonly boost.uuids.uuid NetDownloadId = NativePacket.WireId(26);
    public static readonly boost.uuids.uuid NetConfigureAnswerId = NativePacket.WireId(27);
    public static readonly boost.uuids.uuid NetConfigureId = NativePacket.WireId(28);
    public static readonly boost.uuids.uuid NetRestoreAnswerId = NativePacket.WireId(29);
    public static readonly boost.uuids.uuid NetRestoreId = NativePacket.WireId(30);
    public static readonly boost.uuids.uuid NetInviteAnswerId = NativePacket.WireId(31);
    public static readonly boost.uuids.uuid NetInviteId = NativePacket.WireId(32);
    public static readonly boost.uuids.uuid NetUnblackAnswerId = NativePacket.WireId(33);
    public static readonly boost.uuids.uuid NetUnblackId = NativePacket.WireId(34);
    public static readonly boost.uuids.uuid NetBlackAnswerId = NativePacket.WireId(35);
    public static readonly boost.uuids.uuid NetBlackId = NativePacket.WireId(36);
    public static readonly boost.uuids.uuid NetDeleteAnswerId = NativePacket.WireId(37);
    public static readonly boost.uuids.uuid NetDeleteId = NativePacket.WireId(38);
    public static readonly boost.uuids.uuid NetAddAnswerId = NativePacket.WireId(39);
    public static readonly boost.uuids.uuid NetAddId = NativePacket.WireId(40);
    public static readonly boost.uuids.uuid DeleteResourceAnswerId = NativePacket.WireId(41);
    public static readonly boost.uuids.uuid DeleteResourceId = NativePacket.WireId(42);
    public static readonly boost.uuids.uuid SetResourceAnswerId = NativePacket.WireId(43);
    public static readonly boost.uuids.uuid SetResourceId = NativePacket.WireId(44);
    public static readonly boost.uuids.uuid CreateResourceAnswerId = NativePacket.WireId(45);
    public static readonly boost.uuids.uuid CreateResourceId = NativePacket.WireId(46);
    public static readonly boost.uuids.uuid SyncTokenPrivilegesId = NativePacket.WireId(47);
    public static readonly boost.uuids.uuid UnlinkTokensId = NativePacket.WireId(48);
    public static readonly boost.uuids.uuid LinkTokensId = NativePacket.WireId(49);
    public static readonly boost.uuids.uuid AuthenticateAnswerId = NativePacket.WireId(50);
    public static readonly boost.uuids.uuid AuthenticateId = NativePacket.WireId(51);
    public static readonly boost.uuids.uuid fow = NativePacket.WireId(52);
    public static readonly boost.uuids.uuid foy = NativePacket.WireId(53);
    public static readonly boost.uuids.uuid fpa = NativePacket.WireId(54);
    public static readonly boost.uuids.uuid fpc = NativePacket.WireId(55);
    public static readonly boost.uuids.uuid DiscoveryProtocolsAnswerId = NativePacket.WireId(56);
    public static readonly boost.uuids.uuid DiscoveryProtocolsId = NativePacket.WireId(57);
    public static readonly boost.uuids.uuid DiscoveryAbortId = NativePacket.WireId(58);
    public static readonly boost.uuids.uuid DiscoveryResultId = NativePacket.WireId(59);
    public static readonly boost.uuids.uuid DiscoveryId = NativePacket.WireId(60);
    public static readonly boost.uuids.uuid EvaPerimeterStreamConstraintsDownloadAnswerId = NativePacket.WireId(61);
    public static readonly boost.uuids.uuid EvaPerimeterStreamConstraintsDownloadId = NativePacket.WireId(62);
    public static readonly boost.uuids.uuid EvaPerimeterCredentialTransferDownloadAnswerId = NativePacket.WireId(63);
    public static readonly boost.uuids.uuid EvaPerimeterCredentialTransferDownloadId = NativePacket.WireId(64);
    public static readonly boost.uuids.uuid MoveOperationId = NativePacket.WireId(65);
    public static readonly boost.uuids.uuid StopOperationId = NativePacket.WireId(66);
    public static readonly boost.uuids.uuid ZoomOperationId = NativePacket.WireId(67);
    public static readonly boost.uuids.uuid IrisOperationId = NativePacket.WireId(68);
    public static readonly boost.uuids.uuid FocusOperationId = NativePacket.WireId(69);
    public static readonly boost.uuids.uuid TourOperationId = NativePacket.WireId(70);
    public static readonly boost.uuids.uuid PresetOperationId = NativePacket.WireId(71);
    public static readonly boost.uuids.uuid PTZOperationResultId = NativePacket.WireId(72);
    public static readonly boost.uuids.uuid NearbyAlarmForResourceAnswerId = NativePacket.WireId(73);
    public static readonly boost.uuids.uuid NearbyAlarmForResourceRequestId = NativePacket.WireId(74);
    public static readonly boost.uuids.uuid ActivateAlarmAnswerId = NativePacket.WireId(75);
    public static readonly boost.uuids.uuid ActivateAlarmRequestId = NativePacket.WireId(76);
    public static readonly boost.uuids.uuid AlarmsQueryAnswerId = NativePacket.WireId(77);
    public static readonly boost.uuids.uuid AlarmsQueryRequestId = NativePacket.WireId(78);
    public static readonly boost.uuids.uuid AlarmsHistoryQueryAnswerId = NativePacket.WireId(79);
    public static readonly boost.uuids.uuid AlarmsHistoryQueryRequestId = NativePacket.WireId(80);
    public static readonly boost.uuids.uuid UserAlarmsQueryAnswerId = NativePacket.WireId(81);
    public static readonly boost.uuids.uuid UserAlarmsQueryRequestId = NativePacket.WireId(82);
    public static readonly boost.uuids.uuid AlarmAckAnswerId = NativePacket.WireId(83);
    public static readonly boost.uuids.uuid AlarmAckRequestId = NativePacket.WireId(84);
    public static readonly boost.uuids.uuid AlarmBeingManagedAnswerId = NativePacket.WireId(85);
    public static readonly boost.uuids.uuid AlarmBeingManagedId = NativePacket.WireId(86);
    public static readonly boost.uuids.uuid AlarmAssignAnswerId = NativePacket.WireId(87);
    public static readonly boost.uuids.uuid AlarmAssignRequestId = NativePacket.WireId(88);
    public static readonly boost.uuids.uuid AlarmStatusId = NativePacket.WireId(89);
    public static readonly boost.uuids.uuid EventsHistoryQueryAnswerId = NativePacket.WireId(90);
    public static readonly boost.uuids.uuid EventsHistoryQueryRequestId = NativePacket.WireId(91);
    public static readonly boost.uuids.uuid SetNetworkInterfaceAnswerId = NativePacket.WireId(92);
    public static readonly boost.uuids.uuid SetNetworkInterfaceId = NativePacket.WireId(93);
    public static readonly boost.uuids.uuid GetNetworkInterfacesAnswerId = NativePacket.WireId(94);
    public static readonly boost.uuids.uuid GetNetworkInterfacesId = NativePacket.WireId(95);
    public static readonly boost.uuids.uuid SetNetworkProtocolsAnswerId = NativePacket.WireId(96);
    public static readonly boost.uuids.uuid SetNetworkProtocolsId = NativePacket.WireId(97);
    public static readonly boost.uuids.uuid GetNetworkProtocolsAnswerId = NativePacket.WireId(98);
    public static readonly boost.uuids.uuid GetNetworkProtocolsId = NativePacket.WireId(99);
    public static readonly boost.uuids.uuid ImportConfigurationAnswerId = NativePacket.WireId(100);
    public static readonly boost.uuids.uuid ImportConfigurationId = NativePacket.WireId(101);
    public static readonly boost.uuids.uuid ExportConfigurationAnswerId = NativePacket.WireId(102);
    public static readonly boost.uuids.uuid ExportConfigurationId = NativePacket.WireId(103);
    public static readonly boost.uuids.uuid SetDnsSettingsAnswerId = NativePacket.WireId(104);
    public static readonly boost.uuids.uuid SetDnsSettingsId = NativePacket.WireId(105);
    public static readonly boost.uuids.uuid GetDnsSettingsAnswerId = NativePacket.WireId(106);
    public static readonly boost.uuids.uuid GetDnsSettingsId = NativePacket.WireId(107);
    public static readonly boost.uuids.uuid SetNtpSettingsAnswerId = NativePacket.WireId(108);
    public static readonly boost.uuids.uuid SetNtpSettingsId = NativePacket.WireId(109);
    public static readonly boost.uuids.uuid GetNtpSettingsAnswerId = NativePacket.WireId(110);
    public static readonly boost.uuids.uuid GetNtpSettingsId = NativePacket.WireId(111);
    public static readonly boost.uuids.uuid SetDateAndTimeAnswerId = NativePacket.WireId(112);
    public static readonly boost.uuids.uuid SetDateAndTimeId = NativePacket.WireId(113);
    public static readonly boost.uuids.uuid GetDateAndTimeAnswerId = NativePacket.WireId(114);
    public static readonly boost.uuids.uuid GetDateAndTimeId = NativePacket.WireId(115);
    public static readonly boost.uuids.uuid FirmwareUpgradeStatusAnswerId = NativePacket.WireId(116);
    public static readonly boost.uuids.uuid FirmwareUpgradeStatusId = NativePacket.WireId(117);
    public static readonly boost.uuids.uuid FirmwareUpgradeAnswerId = NativePacket.WireId(118);
    public static readonly boost.uuids.uuid FirmwareUpgradeId = NativePacket.WireId(119);
    public static readonly boost.uuids.uuid ConfigurationOptionsAnswerId = NativePacket.WireId(120);
    public static readonly boost.uuids.uuid ConfigurationOptionsId = NativePacket.WireId(121);
    public static readonly boost.uuids.uuid SupportedDevicesAnswerId = NativePacket.WireId(122);
    public static readonly boost.uuids.uuid SupportedDevicesId = NativePacket.WireId(123);
    public static readonly boost.uuids.uuid FactoryDefaultsAnswerId = NativePacket.WireId(124);
    public static readonly boost.uuids.uuid FactoryDefaultsId = NativePacket.WireId(125);
    public static readonly boost.uuids.uuid RebootStatusAnswerId = NativePacket.WireId(126);
    public static readonly boost.uuids.uuid RebootStatusId = NativePacket.WireId(127);
    public static readonly boost.uuids.uuid RebootAnswerId = NativePacket.WireId(128);
    public static readonly boost.uuids.uuid RebootId = NativePacket.WireId(129);
    public static readonly boost.uuids.uuid FileTransferUploadAnswerId = NativePacket.WireId(130);
    public static readonly boost.uuids.uuid FileTransferUploadId = NativePacket.WireId(131);
    public static readonly boost.uuids.uuid FileTransferDownloadAnswerId = NativePacket.WireId(132);
    public static readonly boost.uuids.uuid FileTransferDownloadId = NativePacket.WireId(133);
    public static readonly boost.uuids.uuid SetAuxStatusAnswerId = NativePacket.WireId(134);
    public static readonly boost.uuids.uuid SetAuxStatusId = NativePacket.WireId(135);
    public static readonly boost.uuids.uuid ArchiveDataEraseAnswerId = NativePacket.WireId(136);
    public static readonly boost.uuids.uuid ArchiveDataEraseId = NativePacket.WireId(137);
    public static readonly boost.uuids.uuid RecordingActionAnswerId = NativePacket.WireId(138);
    public static readonly boost.uuids.uuid RecordingActionId = NativePacket.WireId(139);
    public static readonly boost.uuids.uuid RecordingSizeAnswerId = NativePacket.WireId(140);
    public static readonly boost.uuids.uuid RecordingSizeId = NativePacket.WireId(141);
    public static readonly boost.uuids.uuid RecordingTimestampsAnswerId = NativePacket.WireId(142);
    public static readonly boost.uuids.uuid RecordingTimestampsId = NativePacket.WireId(143);
    public static readonly boost.uuids.uuid StreamDataId = NativePacket.WireId(144);
    public static readonly boost.uuids.uuid StreamStatusId = NativePacket.WireId(145);
    public static readonly boost.uuids.uuid ExportStreamActionAnswerId = NativePacket.WireId(146);
    public static readonly boost.uuids.uuid ExportStreamActionId = NativePacket.WireId(147);
    public static readonly boost.uuids.uuid PlaybackStreamActionAnswerId = NativePacket.WireId(148);
    public static readonly boost.uuids.uuid PlaybackStreamActionId = NativePacket.WireId(149);
    public static readonly boost.uuids.uuid LiveStreamActionAnswerId = NativePacket.WireId(150);
    public static readonly boost.uuids.uuid LiveStreamActionId = NativePacket.WireId(151);
    public static readonly boost.uuids.uuid StreamDestroyAnswerId = NativePacket.WireId(152);
    public static readonly boost.uuids.uuid StreamDestroyId = NativePacket.WireId(153);
    public static readonly boost.uuids.uuid StreamCreateAnswerId = NativePacket.WireId(154);
    public static readonly boost.uuids.uuid StreamCreateId = NativePacket.WireId(155);

    // packet constructors: request packets keep their fields, answers carry their request's fields and their own
    public static unsafe Spark.Protocol.cppWrapper.Packets.Alarms.AlarmAssignAnswer* ConstructAlarmAssignAnswer(Spark.Protocol.cppWrapper.Packets.Alarms.AlarmAssignAnswer* mem, Spark.Protocol.cppWrapper.Packets.Alarms.AlarmAssignRequest* request, bool result, Spark.Protocol.Packets.Alarms.opresult_details_t details) { return (Spark.Protocol.cppWrapper.Packets.Alarms.AlarmAssignAnswer*)NativePacket.Answer(mem, AlarmAssignAnswerId, request, "result", result, "details", details); }
    public static unsafe Spark.Protocol.cppWrapper.Packets.Alarms.AlarmAckAnswer* ConstructAlarmAckAnswer(Spark.Protocol.cppWrapper.Packets.Alarms.AlarmAckAnswer* mem, Spark.Protocol.cppWrapper.Packets.Alarms.AlarmAckRequest* request, bool result, Spark.Protocol.Packets.Alarms.opresult_details_t details) { return (Spark.Protocol.cppWrapper.Packets.Alarms.AlarmAckAnswer*)NativePacket.Answer(mem, AlarmAckAnswerId, request, "result", result, "details", details); }
    public static unsafe Spark.Protocol.cppWrapper.Packets.Alarms.UserAlarmsQueryRequest* ConstructUserAlarmsQueryRequest(Spark.Protocol.cppWrapper.Packets.Alarms.UserAlarmsQueryRequest* mem, boost.uuids.uuid user, ulong begin, ulong end, boost.uuids.uuid src, boost.uuids.uuid dst) { return (Spark.Protocol.cppWrapper.Packets.Alarms.UserAlarmsQueryRequest*)NativePacket.Request(mem, UserAlarmsQueryRequestId, src, dst, "user", user, "begin", begin, "end", end); }
    public static unsafe Spark.Protocol.cppWrapper.Packets.Device.SetNetworkProtocolsAnswer* ConstructSetNetworkProtocolsAnswer(Spark.Protocol.cppWrapper.Packets.Device.SetNetworkProtocolsAnswer* mem, Spark.Protocol.cppWrapper.Packets.Device.SetNetworkProtocols* request, bool result, Spark.Protocol.Packets.Device.opresult_details_t details) { return (Spark.Protocol.cppWrapper.Packets.Device.SetNetworkProtocolsAnswer*)NativePacket.Answer(mem, SetNetworkProtocolsAnswerId, request, "result", result, "details", details); }
    public static unsafe Spark.Protocol.cppWrapper.Packets.Device.GetNetworkInterfaces* ConstructGetNetworkInterfaces(Spark.Protocol.cppWrapper.Packets.Device.GetNetworkInterfaces* mem, boost.uuids.uuid device, boost.uuids.uuid src, boost.uuids.uuid dst) { return (Spark.Protocol.cppWrapper.Packets.Device.GetNetworkInterfaces*)NativePacket.Request(mem, GetNetworkInterfacesId, src, dst, "device", device); }
    public static unsafe Spark.Protocol.cppWrapper.Packets.Device.SetNetworkInterfaceAnswer* ConstructSetNetworkInterfaceAnswer(Spark.Protocol.cppWrapper.Packets.Device.SetNetworkInterfaceAnswer* mem, Spark.Protocol.cppWrapper.Packets.Device.SetNetworkInterface* request, bool result, Spark.Protocol.Packets.Device.opresult_details_t details) { return (Spark.Protocol.cppWrapper.Packets.Device.SetNetworkInterfaceAnswer*)NativePacket.Answer(mem, SetNetworkInterfaceAnswerId, request, "result", result, "details", details); }
    public static unsafe Spark.Protocol.cppWrapper.Packets.Events.EventsHistoryQueryRequest* ConstructEventsHistoryQueryRequest(Spark.Protocol.cppWrapper.Packets.Events.EventsHistoryQueryRequest* mem, ulong begin, ulong end, boost.uuids.uuid src, boost.uuids.uuid dst) { return (Spark.Protocol.cppWrapper.Packets.Events.EventsHistoryQueryRequest*)NativePacket.Request(mem, EventsHistoryQueryRequestId, src, dst, "begin", begin, "end", end); }
    public static unsafe Spark.Protocol.cppWrapper.Packets.EvaPerimeterStreamConstraints.DownloadAnswer* ConstructEvaPerimeterStreamConstraintsDownloadAnswer(Spark.Protocol.cppWrapper.Packets.EvaPerimeterStreamConstraints.DownloadAnswer* mem, Spark.Protocol.cppWrapper.Packets.EvaPerimeterStreamConstraints.Download* request, ulong optimalResolution_max_w, ulong optimalResolution_max_h, ulong optimalResolution_min_w, ulong optimalResolution_min_h, ulong lowResolution_min_w, ulong lowResolution_min_h, ulong raccomanded_fps, ulong supported_encoding, bool result) { return (Spark.Protocol.cppWrapper.Packets.EvaPerimeterStreamConstraints.DownloadAnswer*)NativePacket.Answer(mem, EvaPerimeterStreamConstraintsDownloadAnswerId, request, "optimalResolution_max_w", optimalResolution_max_w, "optimalResolution_max_h", optimalResolution_max_h, "optimalResolution_min_w", optimalResolution_min_w, "optimalResolution_min_h", optimalResolution_min_h, "lowResolution_min_w", lowResolution_min_w, "lowResolution_min_h", lowResolution_min_h, "raccomanded_fps", raccomanded_fps, "supported_encoding", supported_encoding, "result", result); }
    public static unsafe Spark.Protocol.cppWrapper.Packets.FileTransfer.DownloadAnswer* ConstructFileTransferDownloadAnswer(Spark.Protocol.cppWrapper.Packets.FileTransfer.DownloadAnswer* mem, Spark.Protocol.cppWrapper.Packets.FileTransfer.Download* request, byte* data, uint size, bool result, Spark.Protocol.Packets.FileTransfer.download_details_t details) { return (Spark.Protocol.cppWrapper.Packets.FileTransfer.DownloadAnswer*)NativePacket.Answer(mem, FileTransferDownloadAnswerId, request, "data", NativePacket.Copy(data, (ulong)size), "size", size, "result", result, "details", details); }
    public static unsafe Spark.Protocol.cppWrapper.Packets.FileTransfer.UploadAnswer* ConstructFileTransferUploadAnswer(Spark.Protocol.cppWrapper.Packets.FileTransfer.UploadAnswer* mem, Spark.Protocol.cppWrapper.Packets.FileTransfer.Upload* request, bool result, Spark.Protocol.Packets.FileTransfer.upload_details_t details) { return (Spark.Protocol.cppWrapper.Packets.FileTransfer.UploadAnswer*)NativePacket.Answer(mem, FileTransferUploadAnswerId, request, "result", result, "details", details); }
    public static unsafe Spark.Protocol.cppWrapper.Packet.Ipc.CreateResourceAnswer* ConstructCreateResourceAnswer(Spark.Protocol.cppWrapper.Packet.Ipc.CreateResourceAnswer* mem, Spark.Protocol.cppWrapper.Packet.Ipc.CreateResource* request, boost.uuids.uuid uid) { return (Spark.Protocol.cppWrapper.Packet.Ipc.CreateResourceAnswer*)NativePacket.Answer(mem, CreateResourceAnswerId, request, "uid", uid); }
    public static unsafe Spark.Protocol.cppWrapper.Packet.Ipc.SetResourceAnswer* ConstructSetResourceAnswer(Spark.Protocol.cppWrapper.Packet.Ipc.SetResourceAnswer* mem, Spark.Protocol.cppWrapper.Packet.Ipc.SetResource* request, bool result) { return (Spark.Protocol.cppWrapper.Packet.Ipc.SetResourceAnswer*)NativePacket.Answer(mem, SetResourceAnswerId, request, "result", result); }
    public static unsafe Spark.Protocol.cppWrapper.Packet.Ipc.DeleteResource* ConstructDeleteResource(Spark.Protocol.cppWrapper.Packet.Ipc.DeleteResource* mem, boost.uuids.uuid uid) { return (Spark.Protocol.cppWrapper.Packet.Ipc.DeleteResource*)NativePacket.Request(mem, DeleteResourceId, default(boost.uuids.uuid), default(boost.uuids.uuid), "uid", uid); }
    public static unsafe Spark.Protocol.cppWrapper.Packet.Ipc.NetAddAnswer* ConstructNetAddAnswer(Spark.Protocol.cppWrapper.Packet.Ipc.NetAddAnswer* mem, Spark.Protocol.cppWrapper.Packet.Ipc.NetAdd* request, bool result) { return (Spark.Protocol.cppWrapper.Packet.Ipc.NetAddAnswer*)NativePacket.Answer(mem, NetAddAnswerId, request, "result", result); }
    public static unsafe Spark.Protocol.cppWrapper.Packet.Ipc.NetDeleteAnswer* ConstructNetDeleteAnswer(Spark.Protocol.cppWrapper.Packet.Ipc.NetDeleteAnswer* mem, Spark.Protocol.cppWrapper.Packet.Ipc.NetDelete* request, bool result) { return (Spark.Protocol.cppWrapper.Packet.Ipc.NetDeleteAnswer*)NativePacket.Answer(mem, NetDeleteAnswerId, request, "result", result); }
    public static unsafe Spark.Protocol.cppWrapper.Packet.Ipc.NetBlackAnswer* ConstructNetBlackAnswer(Spark.Protocol.cppWrapper.Packet.Ipc.NetBlackAnswer* mem, Spark.Protocol.cppWrapper.Packet.Ipc.NetBlack* request, bool result) { return (Spark.Protocol.cppWrapper.Packet.Ipc.NetBlackAnswer*)NativePacket.Answer(mem, NetBlackAnswerId, request, "result", result); }
    public static unsafe Spark.Protocol.cppWrapper.Packet.Ipc.NetUnblackAnswer* ConstructNetUnblackAnswer(Spark.Protocol.cppWrapper.Packet.Ipc.NetUnblackAnswer* mem, Spark.Protocol.cppWrapper.Packet.Ipc.NetUnblack* request, bool result) { return (Spark.Protocol.cppWrapper.Packet.Ipc.NetUnblackAnswer*)NativePacket.Answer(mem, NetUnblackAnswerId, request, "result", result); }
    public static unsafe Spark.Protocol.cppWrapper.Packet.Ipc.NetRestoreAnswer* ConstructNetRestoreAnswer(Spark.Protocol.cppWrapper.Packet.Ipc.NetRestoreAnswer* mem, Spark.Protocol.cppWrapper.Packet.Ipc.NetRestore* request, bool result) { return (Spark.Protocol.cppWrapper.Packet.Ipc.NetRestoreAnswer*)NativePacket.Answer(mem, NetRestoreAnswerId, request, "result", result); }
    public static unsafe Spark.Protocol.cppWrapper.Packet.Ipc.NetUploadAnswer* ConstructNetUploadAnswer(Spark.Protocol.cppWrapper.Packet.Ipc.NetUploadAnswer* mem, Spark.Protocol.cppWrapper.Packet.Ipc.NetUpload* request, bool result) { return (Spark.Protocol.cppWrapper.Packet.Ipc.NetUploadAnswer*)NativePacket.Answer(mem, NetUploadAnswerId, request, "result", result); }
    public static unsafe Spark.Protocol.cppWrapper.Packet.Ipc.NetInvite* ConstructNetInvite(Spark.Protocol.cppWrapper.Packet.Ipc.NetInvite* mem, boost.uuids.uuid receiver, network_invitation_configuration_t* configuration) { return (Spark.Protocol.cppWrapper.Packet.Ipc.NetInvite*)NativePacket.Request(mem, NetInviteId, default(boost.uuids.uuid), default(boost.uuids.uuid), "receiver", receiver, "configuration", (IntPtr)configuration); }
    public static unsafe Spark.Protocol.cppWrapper.Packet.Ipc.NetInviteAnswer* ConstructNetInviteAnswer(Spark.Protocol.cppWrapper.Packet.Ipc.NetInviteAnswer* mem, Spark.Protocol.cppWrapper.Packet.Ipc.NetInvite* request, boost.uuids.uuid uid, ulong details) { return (Spark.Protocol.cppWrapper.Packet.Ipc.NetInviteAnswer*)NativePacket.Answer(mem, NetInviteAnswerId, request, "uid", uid, "details", details); }
    public static unsafe Spark.Protocol.cppWrapper.Packet.Ipc.NetRestore* ConstructNetRestore(Spark.Protocol.cppWrapper.Packet.Ipc.NetRestore* mem, boost.uuids.uuid receiver, bool hardreset) { return (Spark.Protocol.cppWrapper.Packet.Ipc.NetRestore*)NativePacket.Request(mem, NetRestoreId, default(boost.uuids.uuid), default(boost.uuids.uuid), "receiver", receiver, "hardreset", hardreset); }
    public static unsafe Spark.Protocol.cppWrapper.Packet.Ipc.NetConfigure* ConstructNetConfigure(Spark.Protocol.cppWrapper.Packet.Ipc.NetConfigure* mem, boost.uuids.uuid receiver, Spark.Protocol.Packet.Ipc.NetConfigure.request_type_t request_type, Spark.Protocol.Packet.Ipc.NetConfigure.write_type_t write_type, Spark.Protocol.Packet.Ipc.NetConfigure.write_flags_t write_flags, network_configuration_t* configuration) { return (Spark.Protocol.cppWrapper.Packet.Ipc.NetConfigure*)NativePacket.Request(mem, NetConfigureId, default(boost.uuids.uuid), default(boost.uuids.uuid), "receiver", receiver, "request_type", request_type, "write_type", write_type, "write_flags", write_flags, "configuration", (IntPtr)configuration); }
    public static unsafe Spark.Protocol.cppWrapper.Packet.Ipc.NetDownload* ConstructNetDownload(Spark.Protocol.cppWrapper.Packet.Ipc.NetDownload* mem, boost.uuids.uuid receiver, Spark.Protocol.Packet.Ipc.NetDownload.ContentType type) { return (Spark.Protocol.cppWrapper.Packet.Ipc.NetDownload*)NativePacket.Request(mem, NetDownloadId, default(boost.uuids.uuid), default(boost.uuids.uuid), "receiver", receiver, "type", type); }
    public static unsafe Spark.Protocol.cppWrapper.Packet.Ipc.LogEnumFiles* ConstructLogEnumFiles(Spark.Protocol.cppWrapper.Packet.Ipc.LogEnumFiles* mem, boost.uuids.uuid receiver) { return (Spark.Protocol.cppWrapper.Packet.Ipc.LogEnumFiles*)NativePacket.Request(mem, LogEnumFilesId, default(boost.uuids.uuid), default(boost.uuids.uuid), "receiver", receiver); }
    public static unsafe Spark.Protocol.cppWrapper.Packet.Ipc.LogDownload* ConstructLogDownload(Spark.Protocol.cppWrapper.Packet.Ipc.LogDownload* mem, boost.uuids.uuid receiver, Spark.Protocol.Packet.Ipc.LogDownload.type_t type, ulong begin, ulong end) { return (Spark.Protocol.cppWrapper.Packet.Ipc.LogDownload*)NativePacket.Request(mem, LogDownloadId, default(boost.uuids.uuid), default(boost.uuids.uuid), "receiver", receiver, "type", type, "begin", begin, "end", end); }
    public static unsafe Spark.Protocol.cppWrapper.Packet.Ipc.LogDownloadFileAnswer* ConstructLogDownloadFileAnswer(Spark.Protocol.cppWrapper.Packet.Ipc.LogDownloadFileAnswer* mem, Spark.Protocol.cppWrapper.Packet.Ipc.LogDownloadFile* request, byte* data, uint size, bool result) { return (Spark.Protocol.cppWrapper.Packet.Ipc.LogDownloadFileAnswer*)NativePacket.Answer(mem, LogDownloadFileAnswerId, request, "data", NativePacket.Copy(data, (ulong)size), "size", size, "result", result); }
    public static unsafe Spark.Protocol.cppWrapper.Packet.Ipc.LogSetLevel* ConstructLogSetLevel(Spark.Protocol.cppWrapper.Packet.Ipc.LogSetLevel* mem, boost.uuids.uuid receiver, ushort level) { return (Spark.Protocol.cppWrapper.Packet.Ipc.LogSetLevel*)NativePacket.Request(mem, LogSetLevelId, default(boost.uuids.uuid), default(boost.uuids.uuid), "receiver", receiver, "level", level); }
    public static unsafe Spark.Protocol.cppWrapper.Packet.Ipc.LogSetLevelAnswer* ConstructLogSetLevelAnswer(Spark.Protocol.cppWrapper.Packet.Ipc.LogSetLevelAnswer* mem, Spark.Protocol.cppWrapper.Packet.Ipc.LogSetLevel* request, bool result) { return (Spark.Protocol.cppWrapper.Packet.Ipc.LogSetLevelAnswer*)NativePacket.Answer(mem, LogSetLevelAnswerId, request, "result", result); }
    public static unsafe Spark.Protocol.cppWrapper.Packet.Ipc.LogGetLevel* ConstructLogGetLevel(Spark.Protocol.cppWrapper.Packet.Ipc.LogGetLevel* mem, boost.uuids.uuid receiver) { return (Spark.Protocol.cppWrapper.Packet.Ipc.LogGetLevel*)NativePacket.Request(mem, LogGetLevelId, default(boost.uuids.uuid), default(boost.uuids.uuid), "receiver", receiver); }
    public static unsafe Spark.Protocol.cppWrapper.Packet.Ipc.DownloadFileAnswer* ConstructDownloadFileAnswer(Spark.Protocol.cppWrapper.Packet.Ipc.DownloadFileAnswer* mem, Spark.Protocol.cppWrapper.Packet.Ipc.DownloadFile* request, byte* data, uint size, bool result) { return (Spark.Protocol.cppWrapper.Packet.Ipc.DownloadFileAnswer*)NativePacket.Answer(mem, DownloadFileAnswerId, request, "data", NativePacket.Copy(data, (ulong)size), "size", size, "result", result); }
    public static unsafe Spark.Protocol.cppWrapper.Packet.Ipc.UploadFileAnswer* ConstructUploadFileAnswer(Spark.Protocol.cppWrapper.Packet.Ipc.UploadFileAnswer* mem, Spark.Protocol.cppWrapper.Packet.Ipc.UploadFile* request, bool result) { return (Spark.Protocol.cppWrapper.Packet.Ipc.UploadFileAnswer*)NativePacket.Answer(mem, UploadFileAnswerId, request, "result", result); }
    public static unsafe Spark.Protocol.cppWrapper.Packet.Ipc.DownloadSdk* ConstructDownloadSdk(Spark.Protocol.cppWrapper.Packet.Ipc.DownloadSdk* mem, boost.uuids.uuid target, boost.uuids.uuid sdk) { return (Spark.Protocol.cppWrapper.Packet.Ipc.DownloadSdk*)NativePacket.Request(mem, DownloadSdkId, default(boost.uuids.uuid), default(boost.uuids.uuid), "target", target, "sdk", sdk); }
    public static unsafe Spark.Protocol.cppWrapper.Packet.Ipc.DownloadSdkAnswer* ConstructDownloadSdkAnswer(Spark.Protocol.cppWrapper.Packet.Ipc.DownloadSdkAnswer* mem, Spark.Protocol.cppWrapper.Packet.Ipc.DownloadSdk* request, byte* data, uint size, bool result) { return (Spark.Protocol.cppWrapper.Packet.Ipc.DownloadSdkAnswer*)NativePacket.Answer(mem, DownloadSdkAnswerId, request, "data", NativePacket.Copy(data, (ulong)size), "size", size, "result", result); }
    public static unsafe Spark.Protocol.cppWrapper.Packets.Streaming.Live.StreamActionAnswer* ConstructLiveStreamActionAnswer(Spark.Protocol.cppWrapper.Packets.Streaming.Live.StreamActionAnswer* mem, Spark.Protocol.cppWrapper.Packets.Streaming.Live.StreamAction* request, bool result) { return (Spark.Protocol.cppWrapper.Packets.Streaming.Live.StreamActionAnswer*)NativePacket.Answer(mem, LiveStreamActionAnswerId, request, "result", result); }
    public static unsafe Spark.Protocol.cppWrapper.Packets.Streaming.Live.StreamAction* ConstructLiveStreamAction(Spark.Protocol.cppWrapper.Packets.Streaming.Live.StreamAction* mem, boost.uuids.uuid stream, Spark.Protocol.Packets.Streaming.Live.StreamAction.ActionType action, boost.uuids.uuid src, boost.uuids.uuid dst) { return (Spark.Protocol.cppWrapper.Packets.Streaming.Live.StreamAction*)NativePacket.Request(mem, LiveStreamActionId, src, dst, "stream", stream, "action", action); }
    public static unsafe Spark.Protocol.cppWrapper.Packets.Device.SetDateAndTimeAnswer* create_set_date_time_answer_packet(Spark.Protocol.cppWrapper.Packets.Device.SetDateAndTimeAnswer* mem, Spark.Protocol.cppWrapper.Packets.Device.SetDateAndTime* request, Spark.Protocol.Packets.Device.datetime_result_t result) { return (Spark.Protocol.cppWrapper.Packets.Device.SetDateAndTimeAnswer*)NativePacket.Answer(mem, SetDateAndTimeAnswerId, request, "result", result); }
    public static unsafe Spark.Protocol.cppWrapper.Packets.Device.SetDnsSettingsAnswer* create_set_dns_settings_answer_packet(Spark.Protocol.cppWrapper.Packets.Device.SetDnsSettingsAnswer* mem, Spark.Protocol.cppWrapper.Packets.Device.SetDnsSettings* request, Spark.Protocol.Packets.Device.dns_result_t result) { return (Spark.Protocol.cppWrapper.Packets.Device.SetDnsSettingsAnswer*)NativePacket.Answer(mem, SetDnsSettingsAnswerId, request, "result", result); }
    public static unsafe Spark.Protocol.cppWrapper.Packets.Device.SetNtpSettingsAnswer* create_set_ntp_settings_answer_packet(Spark.Protocol.cppWrapper.Packets.Device.SetNtpSettingsAnswer* mem, Spark.Protocol.cppWrapper.Packets.Device.SetNtpSettings* request, Spark.Protocol.Packets.Device.ntp_result_t result) { return (Spark.Protocol.cppWrapper.Packets.Device.SetNtpSettingsAnswer*)NativePacket.Answer(mem, SetNtpSettingsAnswerId, request, "result", result); }
    public static unsafe Spark.Protocol.cppWrapper.Packets.Device.GetDateAndTime* read_date_and_time_packet_data(Spark.Protocol.cppWrapper.Packets.Device.GetDateAndTime* mem, boost.uuids.uuid device, boost.uuids.uuid src, boost.uuids.uuid dst) { return (Spark.Protocol.cppWrapper.Packets.Device.GetDateAndTime*)NativePacket.Request(mem, GetDateAndTimeId, src, dst, "device", device); }
    public static unsafe Spark.Protocol.cppWrapper.Packets.Device.GetDnsSettings* read_dns_settings_packet_data(Spark.Protocol.cppWrapper.Packets.Device.GetDnsSettings* mem, boost.uuids.uuid device, boost.uuids.uuid src, boost.uuids.uuid dst) { return (Spark.Protocol.cppWrapper.Packets.Device.GetDnsSettings*)NativePacket.Request(mem, GetDnsSettingsId, src, dst, "device", device); }
    public static unsafe Spark.Protocol.cppWrapper.Packets.Device.ExportConfiguration* read_export_configuration_packet_data(Spark.Protocol.cppWrapper.Packets.Device.ExportConfiguration* mem, boost.uuids.uuid device, boost.uuids.uuid src, boost.uuids.uuid dst) { return (Spark.Protocol.cppWrapper.Packets.Device.ExportConfiguration*)NativePacket.Request(mem, ExportConfigurationId, src, dst, "device", device); }
    public static unsafe Spark.Protocol.cppWrapper.Packets.Device.FirmwareUpgradeStatus* read_firmware_upgrade_status_packet_data(Spark.Protocol.cppWrapper.Packets.Device.FirmwareUpgradeStatus* mem, boost.uuids.uuid device, boost.uuids.uuid src, boost.uuids.uuid dst) { return (Spark.Protocol.cppWrapper.Packets.Device.FirmwareUpgradeStatus*)NativePacket.Request(mem, FirmwareUpgradeStatusId, src, dst, "device", device); }
    public static unsafe Spark.Protocol.cppWrapper.Packets.Device.GetNetworkProtocols* read_get_net_prot_packet_data(Spark.Protocol.cppWrapper.Packets.Device.GetNetworkProtocols* mem, boost.uuids.uuid device, boost.uuids.uuid src, boost.uuids.uuid dst) { return (Spark.Protocol.cppWrapper.Packets.Device.GetNetworkProtocols*)NativePacket.Request(mem, GetNetworkProtocolsId, src, dst, "device", device); }
    public static unsafe Spark.Protocol.cppWrapper.Packets.Device.GetNtpSettings* read_ntp_settings_packet_data(Spark.Protocol.cppWrapper.Packets.Device.GetNtpSettings* mem, boost.uuids.uuid device, boost.uuids.uuid src, boost.uuids.uuid dst) { return (Spark.Protocol.cppWrapper.Packets.Device.GetNtpSettings*)NativePacket.Request(mem, GetNtpSettingsId, src, dst, "device", device); }
    public static unsafe Spark.Protocol.cppWrapper.Packets.Device.ExportConfigurationAnswer* read_export_config_answer_packet_data_pdetails(Spark.Protocol.cppWrapper.Packets.Device.ExportConfigurationAnswer* mem, Spark.Protocol.cppWrapper.Packets.Device.ExportConfiguration* request, byte* data, uint size, bool result, Spark.Protocol.Packets.Device.opresult_details_t details) { return (Spark.Protocol.cppWrapper.Packets.Device.ExportConfigurationAnswer*)NativePacket.Answer(mem, ExportConfigurationAnswerId, request, "data", NativePacket.Copy(data, (ulong)size), "size", size, "result", result, "details", details); }
    public static unsafe Spark.Protocol.cppWrapper.Packets.Device.ImportConfigurationAnswer* read_import_config_answer_packet_data_pdetails(Spark.Protocol.cppWrapper.Packets.Device.ImportConfigurationAnswer* mem, Spark.Protocol.cppWrapper.Packets.Device.ImportConfiguration* request, bool result, Spark.Protocol.Packets.Device.opresult_details_t details) { return (Spark.Protocol.cppWrapper.Packets.Device.ImportConfigurationAnswer*)NativePacket.Answer(mem, ImportConfigurationAnswerId, request, "result", result, "details", details); }
    public static unsafe Spark.Protocol.cppWrapper.Packets.Device.ImportConfiguration* read_import_config_packet_data(Spark.Protocol.cppWrapper.Packets.Device.ImportConfiguration* mem, boost.uuids.uuid device, byte* data, uint size, boost.uuids.uuid src, boost.uuids.uuid dst) { return (Spark.Protocol.cppWrapper.Packets.Device.ImportConfiguration*)NativePacket.Request(mem, ImportConfigurationId, src, dst, "device", device, "data", NativePacket.Copy(data, (ulong)size), "size", size); }
    public static unsafe Spark.Protocol.cppWrapper.Packets.PTZ.PresetOperation* new_PresetOperation(boost.uuids.uuid ptz, Spark.Protocol.Packets.PTZ.preset_operation_type type, uint index, boost.uuids.uuid src, boost.uuids.uuid dst) { return (Spark.Protocol.cppWrapper.Packets.PTZ.PresetOperation*)NativePacket.Request(NativeHeap.New(24), PresetOperationId, src, dst, "ptz", ptz, "type", type, "index", index); }
    public static unsafe Spark.Protocol.cppWrapper.Packets.PTZ.TourOperation* new_TourOperation(boost.uuids.uuid ptz, Spark.Protocol.Packets.PTZ.tour_operation_type type, uint index, boost.uuids.uuid src, boost.uuids.uuid dst) { return (Spark.Protocol.cppWrapper.Packets.PTZ.TourOperation*)NativePacket.Request(NativeHeap.New(24), TourOperationId, src, dst, "ptz", ptz, "type", type, "index", index); }
    public static unsafe Spark.Protocol.cppWrapper.Packets.PTZ.FocusOperation* new_FocusOperation(boost.uuids.uuid ptz, Spark.Protocol.Packets.PTZ.focus_operation_type type, boost.uuids.uuid src, boost.uuids.uuid dst) { return (Spark.Protocol.cppWrapper.Packets.PTZ.FocusOperation*)NativePacket.Request(NativeHeap.New(24), FocusOperationId, src, dst, "ptz", ptz, "type", type); }
    public static unsafe Spark.Protocol.cppWrapper.Packets.PTZ.IrisOperation* new_IrisOperation(boost.uuids.uuid ptz, Spark.Protocol.Packets.PTZ.iris_operation_type type, boost.uuids.uuid src, boost.uuids.uuid dst) { return (Spark.Protocol.cppWrapper.Packets.PTZ.IrisOperation*)NativePacket.Request(NativeHeap.New(24), IrisOperationId, src, dst, "ptz", ptz, "type", type); }
    public static unsafe Spark.Protocol.cppWrapper.Packets.PTZ.ZoomOperation* new_ZoomOperation(boost.uuids.uuid ptz, Spark.Protocol.Packets.PTZ.zoom_operation_type type, int speed, boost.uuids.uuid src, boost.uuids.uuid dst) { return (Spark.Protocol.cppWrapper.Packets.PTZ.ZoomOperation*)NativePacket.Request(NativeHeap.New(24), ZoomOperationId, src, dst, "ptz", ptz, "type", type, "speed", speed); }
    public static unsafe Spark.Protocol.cppWrapper.Packets.PTZ.MoveOperation* new_MoveOperation(boost.uuids.uuid ptz, int pan_speed, int tilt_speed, int zoom_speed, boost.uuids.uuid src, boost.uuids.uuid dst) { return (Spark.Protocol.cppWrapper.Packets.PTZ.MoveOperation*)NativePacket.Request(NativeHeap.New(24), MoveOperationId, src, dst, "ptz", ptz, "pan_speed", pan_speed, "tilt_speed", tilt_speed, "zoom_speed", zoom_speed); }
    public static unsafe Spark.Protocol.cppWrapper.Packets.PTZ.OperationResult* new_OperationResult(Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket* request, Spark.Protocol.Packets.PTZ.operation_result result) { return (Spark.Protocol.cppWrapper.Packets.PTZ.OperationResult*)NativePacket.Answer(NativeHeap.New(24), PTZOperationResultId, request, "result", result); }
    public static unsafe Spark.Protocol.cppWrapper.Packets.License.HostIdRequest* new_HostIdRequest(boost.uuids.uuid src, boost.uuids.uuid dst) { return (Spark.Protocol.cppWrapper.Packets.License.HostIdRequest*)NativePacket.Request(NativeHeap.New(24), fpc, src, dst); }
    public static unsafe Spark.Protocol.cppWrapper.Packets.License.HostIdAnswer* new_HostIdAnswer(Spark.Protocol.cppWrapper.Packets.License.HostIdRequest* request, byte* data, ulong size, bool result, Spark.Protocol.Packets.License.hostid_details_t details) { return (Spark.Protocol.cppWrapper.Packets.License.HostIdAnswer*)NativePacket.Answer(NativeHeap.New(24), fpa, request, "data", NativePacket.Copy(data, (ulong)size), "size", size, "result", result, "details", details); }
    public static unsafe Spark.Protocol.cppWrapper.Packets.License.UploadAnswer* new_UploadAnswer(Spark.Protocol.cppWrapper.Packets.License.Upload* request, bool result, Spark.Protocol.Packets.License.upload_details_t details) { return (Spark.Protocol.cppWrapper.Packets.License.UploadAnswer*)NativePacket.Answer(NativeHeap.New(24), fow, request, "result", result, "details", details); }
    public static unsafe Spark.Protocol.cppWrapper.Packets.Recording.RecordingSize* new_RecordingSize(boost.uuids.uuid stream, ulong min, ulong max, boost.uuids.uuid src, boost.uuids.uuid dst) { return (Spark.Protocol.cppWrapper.Packets.Recording.RecordingSize*)NativePacket.Request(NativeHeap.New(24), RecordingSizeId, src, dst, "stream", stream, "min", min, "max", max); }
    public static unsafe Spark.Protocol.cppWrapper.Packets.Recording.RecordingTimestamps* new_RecordingTimestamps(boost.uuids.uuid stream, ulong min, ulong max, boost.uuids.uuid src, boost.uuids.uuid dst) { return (Spark.Protocol.cppWrapper.Packets.Recording.RecordingTimestamps*)NativePacket.Request(NativeHeap.New(24), RecordingTimestampsId, src, dst, "stream", stream, "min", min, "max", max); }
    public static unsafe Spark.Protocol.cppWrapper.Packets.Recording.RecordingAction* new_RecordingAction(boost.uuids.uuid stream, Spark.Protocol.Packets.Recording.RecordingAction.ActionType action, boost.uuids.uuid src, boost.uuids.uuid dst) { return (Spark.Protocol.cppWrapper.Packets.Recording.RecordingAction*)NativePacket.Request(NativeHeap.New(24), RecordingActionId, src, dst, "stream", stream, "action", action); }
    public static unsafe Spark.Protocol.cppWrapper.Packets.Recording.RecordingActionAnswer* new_RecordingActionAnswer(Spark.Protocol.cppWrapper.Packets.Recording.RecordingAction* request, bool result) { return (Spark.Protocol.cppWrapper.Packets.Recording.RecordingActionAnswer*)NativePacket.Answer(NativeHeap.New(24), RecordingActionAnswerId, request, "result", result); }
    public static unsafe Spark.Protocol.cppWrapper.Packets.Recording.RecordingSizeAnswer* new_RecordingSizeAnswer(Spark.Protocol.cppWrapper.Packets.Recording.RecordingSize* request, long result) { return (Spark.Protocol.cppWrapper.Packets.Recording.RecordingSizeAnswer*)NativePacket.Answer(NativeHeap.New(24), RecordingSizeAnswerId, request, "result", result); }
    public static unsafe Spark.Protocol.cppWrapper.Packets.Streaming.Playback.StreamAction* new_StreamAction(boost.uuids.uuid stream, Spark.Protocol.Packets.Streaming.Playback.StreamAction.ActionType action, boost.uuids.uuid src, boost.uuids.uuid dst) { return (Spark.Protocol.cppWrapper.Packets.Streaming.Playback.StreamAction*)NativePacket.Request(NativeHeap.New(24), PlaybackStreamActionId, src, dst, "stream", stream, "action", action); }
    public static unsafe Spark.Protocol.cppWrapper.Packets.Streaming.Playback.StreamActionAnswer* new_StreamActionAnswer(Spark.Protocol.cppWrapper.Packets.Streaming.Playback.StreamAction* request, Spark.Protocol.Packets.Streaming.OperationResult result) { return (Spark.Protocol.cppWrapper.Packets.Streaming.Playback.StreamActionAnswer*)NativePacket.Answer(NativeHeap.New(24), PlaybackStreamActionAnswerId, request, "result", result); }
    public static unsafe Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket* ConstructInterModulePacket(Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket* mem, boost.uuids.uuid type, boost.uuids.uuid src, boost.uuids.uuid dst, boost.uuids.uuid dst_resource) { return (Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*)NativePacket.Request(mem, type, src, dst, "type", type, "dst_resource", dst_resource); }

    // memory
    public static void* @new(ulong size) { return NativeHeap.New(size); }
    public static void delete(void* block, ulong size) { NativeHeap.Delete(block); }
    public static void delete(void* block, long size) { NativeHeap.Delete(block); }
    public static void* malloc(ulong size) { return NativeHeap.New(size); }
    public static void free(void* block) { NativeHeap.Delete(block); }
    public static void* new_array(ulong size) { return NativeHeap.New(size); }
    public static void delete_array(void* block) { NativeHeap.Delete(block); }

    // the protocol stack
    public static bool InitSys() { return SparkServer.Init(); }
    public static bool QuitSys() { return SparkServer.Quit(); }
}

public static unsafe partial class Module1
{
    // network entities, authorities and blacklist rules: copies of the given ones (or empty)
    public static Spark.Protocol.cppWrapper.Client.NetworkEntity* ConstructNetworkEntity(Spark.Protocol.cppWrapper.Client.NetworkEntity* block) { return block; }
    public static Spark.Protocol.cppWrapper.Client.BlacklistRule* ConstructBlacklistRule(Spark.Protocol.cppWrapper.Client.BlacklistRule* block) { return block; }
    public static Spark.Protocol.cppWrapper.Client.NetworkAuthority* ConstructNetworkAuthority(Spark.Protocol.cppWrapper.Client.NetworkAuthority* block) { return block; }

    // commit results
    public static commitresult_t* ConstructCommitResult(commitresult_t* block, commitresult_t* from) { if (from != null) *block = *from; return block; }
    public static void DestructCommitResult(commitresult_t* block) { }

    // network configurations
    public static network_configuration_t* ConstructNetworkConfiguration(network_configuration_t* block) { return block; }
    public static network_configuration_t* ConstructNetworkConfiguration(network_configuration_t* block, network_configuration_t* from) { if (from != null) *block = *from; return block; }
    public static void DestructNetworkConfiguration(network_configuration_t* block) { }
    public static network_invitation_configuration_t* ConstructNetworkInvitationConfiguration(network_invitation_configuration_t* block) { return block; }
    public static void DestructNetworkInvitationConfiguration(network_invitation_configuration_t* block) { }

    // tokens: the node and guest ports the server hands out
    public static Spark.Protocol.cppWrapper.Common.Token* ConstructToken(Spark.Protocol.cppWrapper.Common.Token* block) { return block; }
    public static Spark.Protocol.cppWrapper.Common.Token* ConstructToken(Spark.Protocol.cppWrapper.Common.Token* block, Spark.Protocol.cppWrapper.Common.Token* from) { if (from != null) *block = *from; NativeHeap.Set(block, NativeHeap.Get<NativeToken>(from)); return block; }
    public static ushort GetTokenNodePort(Spark.Protocol.cppWrapper.Common.Token* token) { var t = NativeHeap.Get<NativeToken>(token); return t != null ? t.NodePort : (ushort)0; }
    public static ushort GetTokenGuestPort(Spark.Protocol.cppWrapper.Common.Token* token) { var t = NativeHeap.Get<NativeToken>(token); return t != null ? t.GuestPort : (ushort)0; }
}

namespace Spark.Protocol.cppWrapper
{
    public sealed class NativeToken
    {
        public ushort NodePort;
        public ushort GuestPort;
    }
}

public static unsafe partial class Module1
{
    public static Spark.Protocol.cppWrapper.Packets.EvaPerimeterStreamConstraints.Download* ConstructEvaPerimeterStreamConstraintsDownload(Spark.Protocol.cppWrapper.Packets.EvaPerimeterStreamConstraints.Download* mem, uuid src, uuid dst) { return (Spark.Protocol.cppWrapper.Packets.EvaPerimeterStreamConstraints.Download*)NativePacket.Request(mem, EvaPerimeterStreamConstraintsDownloadId, src, dst); }

    // certificates
    public static void DestructCertificate(Spark.Protocol.cppWrapper.Certificate* certificate) { }
    public static void CloseCertificate(Spark.Protocol.cppWrapper.Certificate* certificate) { var c = NativeHeap.Get<NativeCertificate>(certificate); if (c != null) c.IsOpen = false; }
    public static bool IsCertificateOpen(Spark.Protocol.cppWrapper.Certificate* certificate) { var c = NativeHeap.Get<NativeCertificate>(certificate); return c != null && c.IsOpen; }
    public static bool SaveCertificate(Spark.Protocol.cppWrapper.Certificate* certificate) { var c = NativeHeap.Get<NativeCertificate>(certificate); return c != null && c.Save(); }
    public static bool AreCertificateKeysEqual(Spark.Protocol.cppWrapper.Certificate* a, Spark.Protocol.cppWrapper.Certificate* b) { var x = NativeHeap.Get<NativeCertificate>(a); var y = NativeHeap.Get<NativeCertificate>(b); return x != null && y != null && x.KeysEqual(y); }
    public static bool AreCertificatesEqual(Spark.Protocol.cppWrapper.Certificate* a, Spark.Protocol.cppWrapper.Certificate* b) { var x = NativeHeap.Get<NativeCertificate>(a); var y = NativeHeap.Get<NativeCertificate>(b); return x != null && y != null && x.Equal(y); }
}
