/*
 * Lists license resources and the first provider-settings resource, reports whether the license
 * service is up, and sends license download and upload requests over the client's packet channel.
 * Each request builds a packet that carries this module's ClientUid and Uid. It then maps the
 * reply, or the lack of one, to a result object. The three upload overloads form a chain. A file
 * path is opened and handed to the stream overload, which reads everything into a byte array. The
 * array overload is the only one that sends the packet.
 */
namespace Spark.Client.Sdk.Protocol
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using Sdk.Attributes;
    using Sdk.Extensions;
    using Factories;
    using Spark.Protocol.Interop.Packet.Ipc;
    using Spark.Protocol.Interop.Packets;

    [ModuleType("Spark.Module.License")]
    internal class LicenseModule : Module, ILicenseModule
    {
        private const string LICENSE_FILENAME = "license.lic";

        public LicenseModule(ResourcesFactory resourcesFactory) : base(resourcesFactory)
        {
        }

        public IEnumerable<ILicense> Licenses
        {
            get
            {
                return this.GetResources<License>();
            }
        }

        public ILicenseProviderSettings LicenseProviderSettings
        {
            get
            {
                // FirstOrDefault gives null when no settings resource exists, and only the first
                // one is used when there are several.
                return this.GetResources<LicenseProviderSettings>().FirstOrDefault();
            }
        }

       [ElementName("licensesservice")]
        public bool IsLicenseServiceAvailable
        {
            get
            {
                // Passes false as the fallback value for the status lookup of the
                // "licensesservice" element.
                return this.GetBooleanStatusValue(() => this.IsLicenseServiceAvailable, false);
            }
        }

        public event BooleanStatusEventHandler OnLicenseServiceAvailableChanged;

        /// <summary>
        /// Raises the typed availability event only for the status whose name matches this
        /// property, then always calls the base so generic handling runs for every status.
        /// </summary>
        internal override void FireOnStatusChanged(StatusEventArgs e)
        {
            if (e.Status.IsNamed(() => this.IsLicenseServiceAvailable))
            {
                this.OnLicenseServiceAvailableChanged?.Invoke(this, e.ToBooleanStatusEventArgs());
            }

            base.FireOnStatusChanged(e);
        }

        public Task<DownloadLicenseResult> DownloadLicenseFile()
        {
            // The first lambda builds the host-id request; the second turns the send result into a
            // DownloadLicenseResult.
            return this.client.SendPacket<DownloadLicenseResult, Spark.Protocol.Interop.Packets.License.HostIdAnswer>(
                   () => new Spark.Protocol.Interop.Packets.License.HostIdRequest(ClientUid, Uid),
                   result =>
                   {
                       // A null answer means no reply came back, so the result records only the
                       // command that was sent.
                       if (result.PacketAnswer != null)
                       {
                           // The buffer stays empty when the answer reports failure or carries no
                           // data, so callers get a non-null array either way.
                           byte[] buffer = new byte[0];
                           if (result.PacketAnswer.Result)
                           {
                               // GetData is called twice: first with null to learn the length,
                               // then with a buffer of that size to copy the bytes. For example, a
                               // reported length of 512 allocates 512 bytes for the second call.
                               uint bufferLen = result.PacketAnswer.GetData(null);
                               if (bufferLen > 0)
                               {
                                   buffer = new byte[bufferLen];
                                   result.PacketAnswer.GetData(buffer);
                               }
                           }
                           return DownloadLicenseResult.FromAnswer(result.PacketAnswer.Result, buffer, (DownloadLicenseDetails)result.PacketAnswer.Details);
                       }
                       else
                       {
                           return DownloadLicenseResult.NoAnswer(result.CommandSent);
                       }
                   });
        }

        public Task<UploadLicenseResult> UploadLicenseFile(string srcFilename, string dstFilename, bool overwriteExisting = false)
        {
            // Both names must be non-blank and the source must exist before the file is opened. A
            // blank but non-null name still throws ArgumentNullException.
            if (string.IsNullOrWhiteSpace(srcFilename))
            {
                throw new ArgumentNullException(nameof(srcFilename), "Source filename cannot be null or empty.");
            }

            if (string.IsNullOrWhiteSpace(dstFilename))
            {
                throw new ArgumentNullException(nameof(dstFilename), "Destination filename cannot be null or empty.");
            }

            if (!File.Exists(srcFilename))
            {
                throw new ArgumentException($"Source file {srcFilename} does not exist.", nameof(srcFilename));
            }

            // When the destination includes a directory, only its file-name part is sent; for
            // example, "dir\x.lic" is sent as "x.lic". A bare name passes through unchanged.
            string filename = dstFilename;
            if (!String.IsNullOrWhiteSpace(Path.GetDirectoryName(dstFilename)))
            {
                filename = Path.GetFileName(dstFilename);
            }

            // The file is opened read-only with shared reading. Closing it at the end of the using
            // block does not affect the upload, because the stream overload reads all bytes before
            // it returns its task.
            using (var srcStream = File.Open(srcFilename, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                return UploadLicenseFile(srcStream, filename, overwriteExisting);
            }
        }

        public Task<UploadLicenseResult> UploadLicenseFile(System.IO.Stream srcfileContent, string dstFilename, bool overwriteExisting = false)
        {
            if (srcfileContent == null)
            {
                throw new ArgumentNullException(nameof(srcfileContent), "Source file content stream cannot be null.");
            }

            if (srcfileContent.CanRead == false)
            {
                throw new NotSupportedException("Source file content stream cannot be read (CanRead == false).");
            }

            // Content longer than UInt32.MaxValue bytes is refused because the packet carries the
            // length as a uint.
            if (srcfileContent.Length > UInt32.MaxValue)
            {
                throw new IOException($"Content cannot be grater than {UInt32.MaxValue} bytes.");
            }

            if (string.IsNullOrWhiteSpace(dstFilename))
            {
                throw new ArgumentNullException(nameof(dstFilename), "Destination filename cannot be null or empty.");
            }

            // A non-zero position is rewound when the stream can seek, so the whole content is
            // read regardless of earlier reads.
            if (srcfileContent.Position != 0)
            {
                if (srcfileContent.CanSeek)
                {
                    srcfileContent.Seek(0, SeekOrigin.Begin);
                }
            }
            byte[] buffer = null;
            // A stream whose length fits in an int is read straight into one array sized to
            // Length.
            if (srcfileContent.Length <= Int32.MaxValue)
            {
                int offset = 0;
                int ctrRead = (int)srcfileContent.Length;
                buffer = new byte[ctrRead];
                // Read may return fewer bytes than requested, so the loop advances offset and
                // shrinks the remaining count. A zero read before then means the stream ended
                // early; for example, a Length of 100 with only 60 bytes available throws.
                while (ctrRead > 0)
                {
                    int bytesRead = srcfileContent.Read(buffer, offset, ctrRead);
                    if (bytesRead == 0)
                    {
                        throw new IOException("End of stream reached prematurely.");
                    }
                    offset += bytesRead;
                    ctrRead -= bytesRead;
                }
            }
            else
            {
                // Larger content is read in chunks into a temporary buffer and copied at a long
                // offset into the result, until Read returns zero.
                buffer = new byte[srcfileContent.Length];
                byte[] tmpBuff = new byte[Int32.MaxValue];
                int tmpBytesRead = 0;
                long offset = 0;
                do
                {
                    tmpBytesRead = srcfileContent.Read(tmpBuff, 0, tmpBuff.Length);
                    if (tmpBytesRead > 0)
                    {
                        Array.Copy(tmpBuff, 0, buffer, offset, tmpBytesRead);
                    }
                    offset += tmpBytesRead;
                } while (tmpBytesRead > 0);
            }
            return UploadLicenseFile(buffer, dstFilename, overwriteExisting);
        }

        /// <summary>
        /// The only overload that sends. The array must be non-null and non-empty, and an empty
        /// array also raises ArgumentNullException.
        /// </summary>
        public Task<UploadLicenseResult> UploadLicenseFile(byte[] srcfileContent, string dstFilename, bool overwriteExisting = false)
        {
            if (srcfileContent == null)
            {
                throw new ArgumentNullException(nameof(srcfileContent), "Source file content cannot be null.");
            }

            if (srcfileContent.Length == 0)
            {
                throw new ArgumentNullException(nameof(srcfileContent), "Source file content cannot be empty.");
            }

            if (srcfileContent.Length > UInt32.MaxValue)
            {
                throw new IOException($"Content cannot be grater than {UInt32.MaxValue} bytes.");
            }

            if (string.IsNullOrWhiteSpace(dstFilename))
            {
                throw new ArgumentNullException(nameof(dstFilename), "Destination filename cannot be null or empty.");
            }

            // The packet carries the destination name, the bytes, the length as a uint, the
            // overwrite flag and the module ids. The reply maps to UploadLicenseResult, or to
            // NoAnswer with the sent command when no answer came back.
            return this.client.SendPacket<UploadLicenseResult, Spark.Protocol.Interop.Packets.License.UploadAnswer>(
                   () => new Spark.Protocol.Interop.Packets.License.Upload(dstFilename, srcfileContent, (uint)(long)srcfileContent.Length,
                       overwriteExisting, ClientUid, Uid),
                   result =>
                   {
                       if (result.PacketAnswer == null)
                       {
                           return UploadLicenseResult.NoAnswer(result.CommandSent);
                       }
                       else
                       {
                           return UploadLicenseResult.FromAnswer(result.PacketAnswer.Result, (UploadLicenseDetails)result.PacketAnswer.Details);                           
                       }
                   });
        }
    }
}
