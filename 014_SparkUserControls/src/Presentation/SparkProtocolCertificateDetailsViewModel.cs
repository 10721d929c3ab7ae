/*
 * Loads a certificate file and exposes its name and metadata as bindable properties. Initialize
 * takes a file path, opens the certificate, copies its metadata into a new dictionary and assigns
 * it. If the certificate does not open or anything throws, it falls back to an empty name and an
 * empty dictionary. Close asks the broker to close the view that shows this view model.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Spark.DAL;
using Spark.Localization;
using Spark.Protocol.Interop;
using Spark.UserControls.Services;
using Spark.Utils;
using Spark.Utils.Messaging;
using Spark.Utils.MVVM;
using Spark.Utils.Services;
using Topics.Radical.Windows.Input;
using Topics.Radical.Windows.Presentation.Messaging;
using System.Windows;

namespace Spark.UserControls.Presentation {
    public class SparkProtocolCertificateDetailsViewModel : AbstractViewModel {
        public SparkProtocolCertificateDetailsViewModel(
            global::Topics.Radical.ComponentModel.Messaging.IMessageBroker broker,
            ISmartDispatcher dispatcher,
            ISystemTouchSupported systemTouchSupported,
            ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory) {
            // Seeds the properties so bindings read empty values rather than null before
            // Initialize runs.
            SetInitialPropertyValue(() => CertificateFilename, string.Empty);
            SetInitialPropertyValue(() => CertificateName, string.Empty);
            SetInitialPropertyValue(() => CertificateMetdata, new Dictionary<string, string>());
        }

        public void Initialize(string certificateFilename) {
            // The filename is kept even when loading the certificate fails.
            CertificateFilename = certificateFilename;

            try {
                // The using block disposes the certificate on every path, including the early
                // return on success.
                using (var certificate = new Certificate(CertificateFilename)) {
                    if (certificate.IsOpen) {
                        CertificateName = certificate.Name;

                        // Metadata is gathered into a fresh dictionary and assigned once, so the
                        // property receives a new reference. Dictionary.Add throws on a duplicate
                        // key, and the catch below turns that into the empty fallback.
                        Dictionary<string, string> certificatedMetdata = new Dictionary<string, string>();

                        foreach (var metadata in certificate.Metadata) {
                            certificatedMetdata.Add(metadata.Key, metadata.Value);
                        }

                        CertificateMetdata = certificatedMetdata;
                        return;
                    }
                }
            }
            catch (Exception) {
            }

            // Reached when the certificate did not open or when a step above threw. This also
            // clears a name that may already be set, for example when a duplicate metadata key
            // throws after CertificateName was assigned.
            CertificateName = string.Empty;
            CertificateMetdata = new Dictionary<string, string>();
        }
        public string CertificateFilename {
            get { return GetPropertyValue<string>(() => CertificateFilename); }
            set { SetPropertyValue(() => CertificateFilename, value); }
        }

        public string CertificateName {
            get { return GetPropertyValue(() => CertificateName); }
            set { SetPropertyValue(() => CertificateName, value); }
        }

        public Dictionary<string, string> CertificateMetdata {
            get { return GetPropertyValue(() => CertificateMetdata); }
            set { SetPropertyValue(() => CertificateMetdata, value); }
        }

        /// <summary>
        /// Always true, so nothing in this view model blocks closing.
        /// </summary>
        public bool CanClose {
            get {
                return true;
            }
        }

        public void Close() {
            // Sends a CloseViewRequest carrying this instance through the broker, and whichever
            // handler receives that message closes the view.
            this.broker.Broadcast(new CloseViewRequest(this));
        }
    }
}
