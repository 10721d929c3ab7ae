/*
 * Exposes an EvaPerimeter module as a set of resources plus one server status held by the Module
 * base. Module settings and server settings are each read as the first resource of their type, or
 * null when there is none. Analytics stream perimeters are read as a full collection and created
 * through CreateResource with the source video stream already set. The server status is read and
 * written through the base status store, and FireOnStatusChanged raises the typed event before
 * passing each change to the base. The license, connection-parameter and stream-constraint calls
 * throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Export.Factories;
using Spark.Client.Sdk.Extensions;
using System.IO;
using System.Linq;

namespace Spark.Client.Sdk.Export
{
    [ModuleType("Spark.Module.EvaPerimeter")]
    internal class EvaPerimeterModule : Module, IEvaPerimeterModule
    {

        #region Constructors

        public EvaPerimeterModule(ResourcesFactory resourcesFactory)
            : base(resourcesFactory)
        {
        }

        #endregion

        public IEvaPerimeterModuleSettings ModuleSettings
        {
            get { return GetResources<EvaPerimeterModuleSettings>().FirstOrDefault(); }
        }

        public IEvaPerimeterServerSettings ServerSettings
        {
            get { return GetResources<EvaPerimeterServerSettings>().FirstOrDefault(); }
        }

        public IEnumerable<IAnalyticsStreamPerimeter> AnalyticsStreamsPerimeter
        {
            get { return GetResources<AnalyticsStreamPerimeter>(); }
        }

        public IAnalyticsStreamPerimeter CreateAnalyticsStreamPerimeter(Guid sourceVideoStreamUid)
        {
            // The initializer lambda sets SourceVideoStreamUid on the new resource before it is
            // returned, so callers get a stream perimeter that is already tied to that video
            // stream.
            return CreateResource<AnalyticsStreamPerimeter>(analyticsStream => analyticsStream.SourceVideoStreamUid = sourceVideoStreamUid);
        }

        #region Server status
        public EvaPerimeterServerStatus ServerStatus
        {
            // When no value is stored, the getter yields Unreachable, the fallback passed here.
            get { return GetEnumStatusValue<EvaPerimeterServerStatus>(() => ServerStatus, EvaPerimeterServerStatus.Unreachable); }
            set { SetEnumStatusValue(() => ServerStatus, value); }
        }
        public event EnumStatusEventHandler<EvaPerimeterServerStatus> OnServerStatusChanged;
        #endregion

        internal override void FireOnStatusChanged(StatusEventArgs e)
        {
            // Only a status whose name matches the ServerStatus property raises
            // OnServerStatusChanged, and base.FireOnStatusChanged still runs for every status.
            if (e.Status.IsNamed(() => ServerStatus))
            {
                if (OnServerStatusChanged != null)
                {
                    // The generic status args are converted to typed enum args, so handlers
                    // receive an EvaPerimeterServerStatus value.
                    OnServerStatusChanged(this, e.ToEnumStatusEventArgs<EvaPerimeterServerStatus>());
                }
            }
            base.FireOnStatusChanged(e);
        }

        internal override void SetInitialStatusesValues()
        {
            // The base sets its own statuses first, so the Available value set next is not
            // overwritten by the base call.
            base.SetInitialStatusesValues();
            ServerStatus = EvaPerimeterServerStatus.Available;
        }

        public Task<DownloadLicenseResult> DownloadLicenseFile()
        {
            throw new NotSupportedException();
        }

        public Task<UploadLicenseResult> UploadLicenseFile(string srcFilename)
        {
            throw new NotSupportedException();
        }

        public Task<UploadLicenseResult> UploadLicenseFile(System.IO.Stream srcFileContent)
        {
            throw new NotSupportedException();
        }

        public Task<UploadLicenseResult> UploadLicenseFile(byte[] srcFileContent)
        {
            throw new NotSupportedException();
        }

        public Task<EvaPerimeterServerConnectionParametersResult> GetServerConnectionParameters()
        {
            throw new NotSupportedException();
        }

        public Task<EvaPerimeterStreamConstraintsResult> GetAnalyticsStreamConstraints()
        {
            throw new NotSupportedException();
        }
    }
}
