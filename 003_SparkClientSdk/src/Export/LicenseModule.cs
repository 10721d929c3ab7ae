/*
 * License module that exposes the license resources it holds and a single provider-settings
 * resource, and tracks whether the license service is available. The availability flag is a
 * boolean status with its own change event. It starts out true when the initial statuses are set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.IO;

using Spark.Client.Sdk;
using Spark.Client.Sdk.Extensions;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Export.Factories;

namespace Spark.Client.Sdk.Export
{
    [ModuleType("Spark.Module.License")]
    internal class LicenseModule : Module, ILicenseModule
    {
        #region Public Constructors

        public LicenseModule(ResourcesFactory resourcesFactory)
            : base(resourcesFactory)
        {
        }

        #endregion

        #region ILicenseModule Members

        public IEnumerable<ILicense> Licenses
        {
            get { return GetResources<License>(); }
        }

        public ILicenseProviderSettings LicenseProviderSettings
        {
            // Only the first settings resource is used, and with none present the result is null.
            get { return GetResources<LicenseProviderSettings>().FirstOrDefault(); }
        }

        #endregion

        #region Statuses values changes handling

        /// <summary>
        /// The status is named "licensesservice", and FireOnStatusChanged matches it through this
        /// property's expression.
        /// </summary>
        [ElementName("licensesservice")]
        public Boolean IsLicenseServiceAvailable
        {
            get { return GetBooleanStatusValue(() => IsLicenseServiceAvailable, false); }
            set { SetBooleanStatusValue(() => IsLicenseServiceAvailable, value); }
        }

        public event BooleanStatusEventHandler OnLicenseServiceAvailableChanged;

        /// <summary>
        /// Raises the availability event only for that status, then always forwards to the base.
        /// </summary>
        internal override void FireOnStatusChanged(StatusEventArgs e)
        {
            if (e.Status.IsNamed(() => IsLicenseServiceAvailable))
            {
                OnLicenseServiceAvailableChanged.SafeInvoke(this, e.ToBooleanStatusEventArgs());
            }

            base.FireOnStatusChanged(e);
        }

        /// <summary>
        /// Base defaults are applied first, so the true set here is not overwritten by them. The
        /// service counts as available until the status is changed.
        /// </summary>
        internal override void SetInitialStatusesValues()
        {
            base.SetInitialStatusesValues();

            this.IsLicenseServiceAvailable = true;
        }

        #endregion

        #region Uploading and Downloading of files

        public Task<DownloadLicenseResult> DownloadLicenseFile()
        {
            throw new NotSupportedException();
        }

        public Task<UploadLicenseResult> UploadLicenseFile(String srcFilename, String dstFilename, Boolean overwriteExisting = false)
        {
            throw new NotSupportedException();
        }

        public Task<UploadLicenseResult> UploadLicenseFile(System.IO.Stream srcfileContent, String dstFilename, Boolean overwriteExisting = false)
        {
            throw new NotSupportedException();
        }

        public Task<UploadLicenseResult> UploadLicenseFile(byte[] srcfileContent, String dstFilename, Boolean overwriteExisting = false)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
