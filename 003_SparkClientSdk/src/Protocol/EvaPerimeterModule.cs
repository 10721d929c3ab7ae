/*
 * Exposes an EvaPerimeter module: read access to its settings resources and analytics stream
 * perimeters, a server status value with a change event, and asynchronous license,
 * connection-parameter and stream-constraint requests. Each request goes through
 * PacketsManager.SendPacket with the shared client, a factory that builds the outgoing packet from
 * ClientUid and Uid, and a mapper that turns the answer into a result object. When no answer
 * packet arrives, every mapper returns the result type's NoAnswer built from the command that was
 * sent. The three UploadLicenseFile overloads chain from filename to stream to byte array, and
 * only the byte-array overload sends a packet.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Extensions;
using Spark.Client.Sdk.Protocol.Factories;
using Spark.Protocol.Interop.Packets.License;
using Spark.Protocol.Interop.Packets.EvaPerimeterCredentialTransfer;
using System.IO.Compression;
using Spark.Protocol.Interop.Packets.EvaPerimeterStreamConstraints;

namespace Spark.Client.Sdk.Protocol
{
    [ModuleType("Spark.Module.EvaPerimeter")]
    internal class EvaPerimeterModule : Module, IEvaPerimeterModule
    {
        /// <summary>
        /// Fixed name sent in every Upload packet, whatever the name of the file the content came
        /// from.
        /// </summary>
        private const string LICENSE_FILENAME = "license.lic";
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="resourcesFactory"></param>
        public EvaPerimeterModule(ResourcesFactory resourcesFactory) :
            base(resourcesFactory)
        {
        }

        /// <summary>
        /// Gets the complex-element for settings of this resource.
        /// </summary>
        public IEvaPerimeterModuleSettings ModuleSettings
        {
            get
            {
                // Returns null when the module holds no EvaPerimeterModuleSettings resource; when
                // it holds several, only the first is exposed.
                return GetResources<EvaPerimeterModuleSettings>().FirstOrDefault();
            }
        }

        /// <summary>
        /// Gets the complex-element for settings of this resource.
        /// </summary>
        public IEvaPerimeterServerSettings ServerSettings
        {
            get
            {
                return GetResources<EvaPerimeterServerSettings>().FirstOrDefault();
            }
        }

        /// <summary>
        /// Gets all the configured <see cref="IAnalyticsStreamPerimeter"/>.
        /// </summary>
        public IEnumerable<IAnalyticsStreamPerimeter> AnalyticsStreamsPerimeter
        {
            get
            {
                return GetResources<AnalyticsStreamPerimeter>();
            }
        }

        /// <summary>
        /// Create a new <see cref="IAnalyticsStreamPerimeter"/>.
        /// </summary>
        /// <param name="sourceVideoStreamUid"></param>
        /// <returns></returns>
        public IAnalyticsStreamPerimeter CreateAnalyticsStreamPerimeter(Guid sourceVideoStreamUid)
        {
            // The initializer sets the source stream id on the new resource inside the
            // CreateResource call.
            return CreateResource<AnalyticsStreamPerimeter>(analyticsStream =>
            {
                analyticsStream.SourceVideoStreamUid = sourceVideoStreamUid;
            });
        }
        /// <summary>
        /// Gets the status of the EvaPerimeter server.
        /// </summary>
        [ElementName("serverstatus")]
        public EvaPerimeterServerStatus ServerStatus
        {
            get
            {
                // EvaPerimeterServerStatus.Unreachable is passed as the default value for this
                // status element.
                return GetEnumStatusValue(() => ServerStatus, EvaPerimeterServerStatus.Unreachable);
            }
        }

        /// <summary>
        /// Event generated when the <see cref="ServerStatus"/> is changed.
        /// </summary>
        public event EnumStatusEventHandler<EvaPerimeterServerStatus> OnServerStatusChanged;

        /// <summary>
        /// Invoke this method when this element is changed.
        /// </summary>
        /// <param name="e"></param>
        internal override void FireOnStatusChanged(StatusEventArgs e)
        {
            // Only changes that match ServerStatus raise OnServerStatusChanged, while
            // base.FireOnStatusChanged runs for every status change, matched or not.
            if (e.Status.IsNamed(() => ServerStatus))
            {
                // The handler is copied to a local first, so an unsubscribe between the null check
                // and the call cannot leave a null delegate to invoke.
                var handler = OnServerStatusChanged;
                if (handler != null)
                {
                    handler(this, e.ToEnumStatusEventArgs<EvaPerimeterServerStatus>());
                }
            }

            base.FireOnStatusChanged(e);
        }

        /// <summary>
        /// Download the current license lic.
        /// </summary>
        /// <returns></returns>
        public Task<DownloadLicenseResult> DownloadLicenseFile()
        {
            // HostIdRequest answers with a HostIdAnswer, which the mapper turns into a
            // DownloadLicenseResult carrying the result flag, the license bytes and the details.
            return PacketsManager.SendPacket<DownloadLicenseResult, HostIdAnswer>(
                client,
                () => { return new HostIdRequest(ClientUid, Uid); },
                result =>
                {
                    if (result.PacketAnswer != null)
                    {
                        // Starts as an empty array, so a failed answer or a zero-length answer
                        // still produces non-null data.
                        var data = new byte[] { };
                        if (result.PacketAnswer.Result)
                        {
                            // The first GetData call passes no buffer and its return value is used
                            // as the size; the second call fills an array of exactly that size.
                            var length = result.PacketAnswer.GetData(null);
                            if (length > 0)
                            {
                                data = new byte[length];
                                result.PacketAnswer.GetData(data);
                            }
                        }

                        return DownloadLicenseResult.FromAnswer(
                            result.PacketAnswer.Result,
                            data,
                            (DownloadLicenseDetails)result.PacketAnswer.Details);
                    }

                    return DownloadLicenseResult.NoAnswer(result.CommandSent);
                });
        }

        /// <summary>
        /// Upload a license file from the <paramref name="srcFilename"/>.
        /// </summary>
        /// <param name="srcFilename">The full source filename.</param>
        /// <returns></returns>
        public Task<UploadLicenseResult> UploadLicenseFile(string srcFilename)
        {
            // Whitespace-only names are rejected here along with null and empty ones.
            if (string.IsNullOrWhiteSpace(srcFilename))
            {
                throw new ArgumentNullException(
                    "srcFilename",
                    "Source filename cannot be null or empty.");
            }

            if (!File.Exists(srcFilename))
            {
                throw new ArgumentException(
                    string.Format("Source file {0} does not exist.", srcFilename),
                    "srcFilename");
            }

            using (var stream = File.Open(srcFilename, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                // The stream overload reads the whole content into a byte array before it returns,
                // so disposing the stream when this block ends does not affect the packet that is
                // sent.
                return UploadLicenseFile(stream);
            }
        }

        /// <summary>
        /// Upload a license file from the stream <paramref name="srcFileContent"/>.
        /// </summary>
        /// <param name="srcFileContent">The source stream content.</param>
        /// <returns></returns>
        public Task<UploadLicenseResult> UploadLicenseFile(System.IO.Stream srcFileContent)
        {
            if (srcFileContent == null)
            {
                throw new ArgumentNullException(
                    "srcFileContent",
                    "Source file content stream cannot be null.");
            }

            if (!srcFileContent.CanRead)
            {
                throw new NotSupportedException("Source file content stream cannot be read (CanRead == false).");
            }

            // The Upload packet carries the length as a uint, so a stream of, for example,
            // 5,000,000,000 bytes is rejected here.
            if (srcFileContent.Length > uint.MaxValue)
            {
                throw new IOException(
                    string.Format(
                        "Content cannot be grater than {0} bytes.",
                        uint.MaxValue));
            }

            // Seekable streams are rewound to the start. A non-seekable stream that has already
            // been advanced is read from its current position, so the loop below still expects
            // Length bytes.
            if (srcFileContent.Position != 0 && srcFileContent.CanSeek)
            {
                srcFileContent.Seek(0, SeekOrigin.Begin);
            }

            var content = (byte[])null;
            // Content up to int.MaxValue bytes fits the int offset and count that Stream.Read
            // accepts, so it is read straight into the target array.
            if (srcFileContent.Length <= int.MaxValue)
            {
                var offset = 0;
                var length = (int)srcFileContent.Length;
                content = new byte[length];
                while (length > 0)
                {
                    // Read may return fewer bytes than requested. For example, a 10-byte stream
                    // read as 6 and then 4 gives offset 6 and length 4, then offset 10 and length
                    // 0. A return of 0 before all bytes arrive means the stream ended early.
                    var num = srcFileContent.Read(content, offset, length);
                    if (num == 0)
                    {
                        throw new IOException("End of stream reached prematurely.");
                    }

                    offset += num;
                    length -= num;
                }
            }
            else
            {
                // Larger content is read in chunks into a separate buffer and copied at a long
                // offset until Read returns 0.
                content = new byte[srcFileContent.Length];
                var buff = new byte[int.MaxValue];
                var read = 0;
                long offset = 0;
                do
                {
                    read = srcFileContent.Read(buff, 0, buff.Length);
                    if (read > 0)
                    {
                        Array.Copy(buff, 0, content, offset, read);
                    }

                    offset += read;
                } while (read > 0);
            }

            return UploadLicenseFile(content);
        }

        /// <summary>
        /// Upload a license file from the given array of bytes.
        /// </summary>
        /// <param name="srcFileContent"></param>
        /// <returns></returns>
        public Task<UploadLicenseResult> UploadLicenseFile(byte[] srcFileContent)
        {
            if (srcFileContent == null)
            {
                throw new ArgumentNullException(
                    "srcFileContent",
                    "Source file content cannot be null.");
            }

            // An empty array is rejected with the same exception type as a null one.
            if (srcFileContent.Length == 0)
            {
                throw new ArgumentNullException(
                    "srcFileContent",
                    "Source file content cannot be empty.");
            }

            // Repeats the size check for callers that pass a byte array directly; it also makes
            // the uint cast in the packet below lossless.
            if (srcFileContent.LongLength > uint.MaxValue)
            {
                throw new IOException(
                    string.Format(
                        "Content cannot be grater than {0} bytes.",
                        uint.MaxValue));
            }

            return PacketsManager.SendPacket<UploadLicenseResult, UploadAnswer>(
                client,
                () =>
                {
                    // The whole content and its length go in a single Upload packet under
                    // LICENSE_FILENAME.
                    return new Upload(
                        LICENSE_FILENAME,
                        srcFileContent,
                        (uint)srcFileContent.LongLength,
                        true,
                        ClientUid,
                        Uid);
                },
                result =>
                {
                    if (result.PacketAnswer != null)
                    {
                        return UploadLicenseResult.FromAnswer(
                            result.PacketAnswer.Result,
                            (UploadLicenseDetails)result.PacketAnswer.Details);
                    }

                    return UploadLicenseResult.NoAnswer(result.CommandSent);
                });
        }

        /// <summary>
        /// Gets the EvaPerimeter server connection details.
        /// </summary>
        /// <returns></returns>
        public Task<EvaPerimeterServerConnectionParametersResult> GetServerConnectionParameters()
        {
            // The credential-transfer Download request is answered with a DownloadAnswer whose
            // fields are copied into the connection-parameters result.
            return PacketsManager.SendPacket<EvaPerimeterServerConnectionParametersResult, Spark.Protocol.Interop.Packets.EvaPerimeterCredentialTransfer.DownloadAnswer>(
                client,
                () =>
                {
                    return new Spark.Protocol.Interop.Packets.EvaPerimeterCredentialTransfer.Download(
                        ClientUid,
                        Uid);
                },
                result =>
                {
                    if (result.PacketAnswer != null)
                    {
                        if (result.PacketAnswer.Result)
                        {
                            // The node's own IpAddress is passed alongside the address, ports,
                            // user, password and Id_Spark taken from the answer, and both ports
                            // are narrowed to ushort.
                            return EvaPerimeterServerConnectionParametersResult.FromAnswer(
                                true,
                                Node.IpAddress,
                                (ushort)result.PacketAnswer.Port,
                                result.PacketAnswer.Ip,
                                (ushort)result.PacketAnswer.PublicPort,
                                result.PacketAnswer.User,
                                result.PacketAnswer.Password,
                                result.PacketAnswer.Id_Spark);
                        }
                        else
                        {
                            // A negative answer is reported as unsuccessful, with empty strings
                            // and zero ports in place of real parameters.
                            return EvaPerimeterServerConnectionParametersResult.FromAnswer(
                                false,
                                string.Empty,
                                0,
                                string.Empty,
                                0,
                                string.Empty,
                                string.Empty,
                                string.Empty);
                        }
                    }

                    return EvaPerimeterServerConnectionParametersResult.NoAnswer(result.CommandSent);
                });
        }

        /// <summary>
        /// Gets the EvaPerimeter AnalyticsStream constraints.
        /// </summary>
        /// <returns></returns>
        public Task<EvaPerimeterStreamConstraintsResult> GetAnalyticsStreamConstraints()
        {
            return PacketsManager.SendPacket<EvaPerimeterStreamConstraintsResult, Spark.Protocol.Interop.Packets.EvaPerimeterStreamConstraints.DownloadAnswer>(
                client,
                () =>
                {
                    // The stream-constraints request is built from the same ClientUid and Uid pair
                    // used by the other requests.
                    return new Spark.Protocol.Interop.Packets.EvaPerimeterStreamConstraints.Download(
                        ClientUid,
                        Uid);
                },
                result =>
                {
                    if (result.PacketAnswer != null)
                    {
                        if (result.PacketAnswer.Result)
                        {
                            // Item1 and Item2 of each answer pair go into an
                            // EvaPerimeterStreamResolution for the optimal minimum, optimal
                            // maximum and low minimum, and the encoding and frame-rate values are
                            // copied across.
                            return EvaPerimeterStreamConstraintsResult.FromAnswer(
                                true,
                                result.PacketAnswer.supported_encoding,
                                new EvaPerimeterStreamResolution(
                                    (uint)result.PacketAnswer.optimalResolution_min.Item1,
                                    (uint)result.PacketAnswer.optimalResolution_min.Item2),
                                new EvaPerimeterStreamResolution(
                                    (uint)result.PacketAnswer.optimalResolution_max.Item1,
                                    (uint)result.PacketAnswer.optimalResolution_max.Item2),
                                new EvaPerimeterStreamResolution(
                                    (uint)result.PacketAnswer.lowResolution_min.Item1,
                                    (uint)result.PacketAnswer.lowResolution_min.Item2),
                                (uint)result.PacketAnswer.raccomanded_fps);
                        }
                        else
                        {
                            // A negative answer gives zero encoding, zero resolutions and zero
                            // fps, so callers must check the success flag before using these
                            // values.
                            return EvaPerimeterStreamConstraintsResult.FromAnswer(
                                false,
                                0,
                                new EvaPerimeterStreamResolution(0, 0),
                                new EvaPerimeterStreamResolution(0, 0),
                                new EvaPerimeterStreamResolution(0, 0),
                                0);
                        }
                    }

                    return EvaPerimeterStreamConstraintsResult.NoAnswer(result.CommandSent);
                });
        }
    }
}
