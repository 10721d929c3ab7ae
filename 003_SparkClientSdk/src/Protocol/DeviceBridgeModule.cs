/*
 * Lists and creates Device resources for a device bridge module, and turns discovery requests into
 * packets sent through the module's client. Most calls go through PacketsManager.SendPacket with
 * two lambdas: one builds the command from ClientUid and Uid, the other maps the typed answer to
 * an SDK result. When no answer is present, that second lambda returns NoAnswer with the sent
 * command. AbortDiscovery instead sends its packet itself inside a started task.
 */
namespace Spark.Client.Sdk.Protocol
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Spark.Client.Sdk.Attributes;
    using Spark.Client.Sdk.Extensions;
    using Spark.Client.Sdk.Protocol.Factories;

    using Spark.Protocol.Interop.Packet.Ipc;
    using Spark.Protocol.Interop.Packets.Device;
    using Spark.Protocol.Interop.Packets.Device.Discovery;

    [ModuleType("Spark.Module.DeviceBridge")]
    internal class DeviceBridgeModule : Module, IDeviceBridgeModule
    {
        public DeviceBridgeModule(ResourcesFactory resourcesFactory)
            : base(resourcesFactory)
        {
        }

        public IEnumerable<IDevice> Devices
        {
            get { return this.GetResources<Device>(); }
        }

        /// <summary>
        /// The new Device is filled inside the initializer passed to CreateResource, so vendor,
        /// model, credentials and address are set on the resource it creates; port stays 0 when the
        /// caller omits it.
        /// </summary>
        public IDevice CreateDevice(string vendor, string model, string username, string password, string ip, ushort port = 0)
        {
            return this.CreateResource<Device>(
                device =>
                    {
                        device.Vendor = vendor;
                        device.Model = model;

                        device.Authentication.Username = username;
                        device.Authentication.Password = password;

                        device.Ip.IpAddress = ip;
                        device.Ip.Port = port;
                    });
        }

        public Task<ProtocolsResult> GetDiscoveryProtocols()
        {
            return PacketsManager.SendPacket(
                this.client,
                () => new DiscoveryProtocols(ClientUid, Uid),
                (SendPacketResult<DiscoveryProtocolsAnswer> result) =>
                    {
                        if (result.PacketAnswer != null)
                        {
                            // The answer carries the protocols as one bit mask, which is expanded
                            // here into the individual enum members it contains.
                            var protocolsFlags = (DiscoveryProtocol)result.PacketAnswer.Protocols;

                            var protocols =
                                typeof(DiscoveryProtocol).GetEnumValues()
                                    .Cast<DiscoveryProtocol>()
                                    .Where(value =>
                                    {
                                        // A member is kept when all of its bits are set in the
                                        // mask and it is not zero. For a mask of 5, members valued
                                        // 1 and 4 match, 2 does not (5 & 2 = 0), and a zero member
                                        // is always excluded.
                                        var result2 = protocolsFlags & value;
                                        return result2 == value && (uint)result2 != 0;
                                    });

                            // Each interop value is cast to the SDK enum by its numeric value, so
                            // the two enums map member to member only where their numbers agree.
                            return ProtocolsResult.FromAnswer(protocols.Select(it => (Spark.Client.Sdk.DiscoveryProtocol)it).ToArray());
                        }

                        return ProtocolsResult.NoAnswer(result.CommandSent);
                    });
        }

        public Task<Spark.Client.Sdk.DiscoveryResult> Discovery(IEnumerable<Spark.Client.Sdk.DiscoveryProtocol> protocols, Spark.Client.Sdk.DiscoveryIterationType iterationType, uint maxItemNumber, uint timeoutSecs)
        {
            return PacketsManager.SendPacket(
                this.client,
                () =>
                    {
                        // The chosen protocols are OR-ed into one mask, for example 1 and 4 give
                        // 5. Aggregate has no seed, so an empty protocols sequence makes it throw
                        // InvalidOperationException when the command is built.
                        var protocolsFlags = protocols.Select(it => (uint)it).Aggregate((total, next) => total | next);
                        var iterationTypeCode = (Spark.Protocol.Interop.Packets.Device.Discovery.DiscoveryIterationType)iterationType;

                        var command = new Discovery(protocolsFlags, iterationTypeCode, maxItemNumber, timeoutSecs, ClientUid, Uid)
                                          {
                                              AnswerTimeouts = false
                                          };
                        return command;
                    },
                (SendPacketResult<Spark.Protocol.Interop.Packets.Device.Discovery.DiscoveryResult> result) =>
                    {
                        if (result.PacketAnswer != null)
                        {
                            var isManaged = result.PacketAnswer.ResultType == DiscoveryResultType.ManagedDevice || result.PacketAnswer.ResultType == DiscoveryResultType.NonManagedDevice;
                            result.PacketAnswer.Managed = isManaged;

                            var devices = result.PacketAnswer.Entries.Select(it => new Spark.Client.Sdk.DiscoveryEntry(it));
                            return Spark.Client.Sdk.DiscoveryResult.FromAnswer(devices);
                        }

                        return Spark.Client.Sdk.DiscoveryResult.NoAnswer(result.CommandSent);
                    });
        }

        public Task<CommandResult> AbortDiscovery()
        {
            // The packet is sent synchronously on a task from Task.Factory.StartNew rather than
            // through PacketsManager, and the command result is built from whatever packet
            // SendPacket returns.
            return Task.Factory.StartNew(
                () =>
                    {
                        if (this.client != null)
                        {
                            var command = new DiscoveryAbort(ClientUid, Uid);
                            var packet = this.client.SendPacket(command);                            
                            return CommandResult.FromAnswer(packet);
                        }

                        // With no client nothing is sent, and the result is NoAnswer(false).
                        return CommandResult.NoAnswer(false);
                    });
        }

        public Task<SupportedDevicesResult> GetSupportedDevices()
        {
            return PacketsManager.SendPacket(
                this.client,
                () => new SupportedDevices(ClientUid, Uid),
                (SendPacketResult<SupportedDevices> result) =>
                    {
                        // The answer is cast with as, so an answer of any other type is treated
                        // like a missing one and falls through to NoAnswer.
                        var answer = result.PacketAnswer as SupportedDevicesAnswer;
                        if (answer != null)
                        {
                            var supportedDevicesEntries = new List<SupportedDevicesEntry>();

                            // Key/value pairs are grouped by key, giving one SupportedDevicesEntry
                            // per distinct key with all of that key's values as its models.
                            var groups = answer.Result.GroupBy(it => it.Key, it => it.Value);
                            groups.ForEach(group =>
                            {
                                // Null or empty values are dropped, so a key whose values are all
                                // empty still yields an entry, with an empty model list.
                                var models = group.Where(it => !string.IsNullOrEmpty(it)).ToList();
                                supportedDevicesEntries.Add(new SupportedDevicesEntry(group.Key, models));
                            });

                            return SupportedDevicesResult.FromAnswer(supportedDevicesEntries);
                        }

                        return SupportedDevicesResult.NoAnswer(result.CommandSent);
                    });
        }
    }
}
