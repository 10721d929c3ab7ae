/*
 * Base class for camera SDK clients. It holds the connection settings (host, port, timeout, proxy
 * and credentials) and declares the abstract device operations that concrete SDKs implement.
 * Static HTTP helpers take those settings as arguments. A request is built by CreateRequestUri and
 * sent either as a plain request or as a multipart POST. EnsureResponseIsValid then turns a
 * non-200 status into an exception, or otherwise runs a content-type check delegate. After that, a
 * caller-supplied handler reads the body, either deserializing XML into a BaseResponse subtype or
 * copying it into a MemoryStream, and the HTTP response is closed in a finally block whatever the
 * outcome.
 */
using Spark.Sdk.Cameras.Streams.Archive;
using Spark.Sdk.Cameras.Streams.ArchiveState;
using Spark.Sdk.Cameras.Streams.RecordingControl;
using Spark.Sdk.Cameras.Streams.RecordingSnapshot;
using Spark.Sdk.Cameras.Sys.Info;
using Spark.Sdk.Cameras.Sys.Maintenance;
using Spark.Sdk.Cameras.Sys.Network;
using Spark.Sdk.Cameras.Sys.Time;
using Spark.Sdk.Cameras.VirtualPtz;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Xml.Serialization;

namespace Spark.Sdk.Cameras {
    /// <summary>
    /// The device operations are abstract here. The connection settings are validated in the
    /// property setters, which every constructor except the parameterless one goes through.
    /// </summary>
    public abstract class AbstractSdk : IAtomicSdk {
        public const string DEFAULT_HOST = null;
        public const int DEFAULT_HTTP_PORT = 80;
        public const int DEFAULT_HTTP_TIMEOUT = 100000;  // In milliseconds, default is: 100 000ms = 100s ~ 1min = Stream (VBR) may be: 30s long, Re-Find Request may be: 45s long, Firmware Update may be: 60s long.
        /// <summary>
        /// Reference-typed constants can only hold null. Because they are constants, they can serve
        /// as defaults for the helpers' optional parameters.
        /// </summary>
        public const ICredentials DEFAULT_CREDENTIALS = null;
        public const IWebProxy DEFAULT_WEB_PROXY = null;

        private string host;
        private int port;
        private int timeout;
        
        public AbstractSdk() {
            // Assigned to the field rather than through Host, because that setter throws on null.
            // The instance has no host until Host is set, and CreateRequestUri rejects a null
            // host.
            host = DEFAULT_HOST;
            Port = DEFAULT_HTTP_PORT;
            Timeout = DEFAULT_HTTP_TIMEOUT;
            Proxy = DEFAULT_WEB_PROXY;
            Credentials = DEFAULT_CREDENTIALS;
        }

        /// <summary>
        /// Each overload routes its arguments through the validating setters and fills the rest
        /// from the DEFAULT_ constants, so a blank host or an out-of-range port throws during
        /// construction.
        /// </summary>
        public AbstractSdk(string host) {
            Host = host;
            Port = DEFAULT_HTTP_PORT;
            Timeout = DEFAULT_HTTP_TIMEOUT;
            Proxy = DEFAULT_WEB_PROXY;
            Credentials = DEFAULT_CREDENTIALS;
        }

        public AbstractSdk(string host, int port) {
            Host = host;
            Port = port;
            Timeout = DEFAULT_HTTP_TIMEOUT;
            Proxy = DEFAULT_WEB_PROXY;
            Credentials = DEFAULT_CREDENTIALS;
        }

        public AbstractSdk(string host, ICredentials credentials) {
            Host = host;
            Port = DEFAULT_HTTP_PORT;
            Timeout = DEFAULT_HTTP_TIMEOUT;
            Proxy = DEFAULT_WEB_PROXY;
            Credentials = credentials;
        }

        public AbstractSdk(string host, int port, ICredentials credentials) {
            Host = host;
            Port = port;
            Timeout = DEFAULT_HTTP_TIMEOUT;
            Proxy = DEFAULT_WEB_PROXY;
            Credentials = credentials;
        }

        public AbstractSdk(string host, IWebProxy proxy) {
            Host = host;
            Port = DEFAULT_HTTP_PORT;
            Timeout = DEFAULT_HTTP_TIMEOUT;
            Proxy = proxy;
            Credentials = DEFAULT_CREDENTIALS;
        }

        public AbstractSdk(string host, int port, IWebProxy proxy) {
            Host = host;
            Port = port;
            Timeout = DEFAULT_HTTP_TIMEOUT;
            Proxy = proxy;
            Credentials = DEFAULT_CREDENTIALS;
        }

        public AbstractSdk(string host, ICredentials credentials, IWebProxy proxy) {
            Host = host;
            Port = DEFAULT_HTTP_PORT;
            Timeout = DEFAULT_HTTP_TIMEOUT;
            Proxy = proxy;
            Credentials = credentials;
        }

        public AbstractSdk(string host, int port, ICredentials credentials, IWebProxy proxy) {
            Host = host;
            Port = port;
            Timeout = DEFAULT_HTTP_TIMEOUT;
            Proxy = proxy;
            Credentials = credentials;
        }

        public string Host {
            get {
                return host;
            }
            set {
                // Whitespace-only values are rejected as well, and they raise
                // ArgumentNullException rather than ArgumentException.
                if (string.IsNullOrWhiteSpace(value)) throw new ArgumentNullException("Host");
                host = value;
            }
        }

        public int Port {
            get {
                return port;
            }
            set {
                // Accepts 0 through 65535 inclusive. For example, 8080 passes, while -1 and 65536
                // throw with the rejected value attached to the exception.
                if (value < 0 || value > 65535) throw new ArgumentOutOfRangeException("Port", value, string.Empty);
                port = value;
            }
        }

        public virtual int Timeout {
            get {
                return timeout;
            }
            set {
                // Accepts any positive number of milliseconds, or exactly -1, the value
                // HttpWebRequest treats as infinite. Zero and every other negative value throw.
                if (value <= 0 && value != -1) throw new ArgumentOutOfRangeException("Timeout", value, string.Empty);
                timeout = value;
            }
        }
        
        /// <summary>
        /// Proxy and Credentials are stored without any check, so null is accepted for both.
        /// </summary>
        public virtual IWebProxy Proxy { get; set; }
        public virtual ICredentials Credentials { get; set; }

        public abstract Info GetInfo();
        public abstract Spark.Sdk.Cameras.Sys.Info.Version GetVersionInfo();
        public abstract Sensor GetSensorInfo();
        public abstract Optics GetOpticsInfo();
        public abstract Ethernet GetEthernetInfo();
        public abstract Storage GetStorageInfo();
        public abstract Spark.Sdk.Cameras.Sys.Info.Stream[] GetStreamsInfo();
        public abstract Time GetTime();
        public abstract Network GetNetwork();
        public abstract void SetNetwork(string hostname, string hostname2, bool? dhcp, bool? dhcp2, string ip, string ip2, string mask, string mask2, string dns, string dns2, string gateway, string gateway2, int? httpPort, int? httpPort2, int? rtspPort, int? rtspPort2, int? maxKbps, int? maxKbps2, UInt16? sparkProtocolTcpPort, UInt16? sparkProtocolTcpPortRange);

        /// <summary>
        /// Each capability flag is paired with the operation that follows it, so callers can test
        /// IsFirmwareUpgradeSupported before DoFirmwareUpgrade and IsRebootSupported before
        /// DoReboot.
        /// </summary>
        public abstract bool IsFirmwareUpgradeSupported { get; }
        public abstract IFirmwareUpgradeFileParser CreateFirmwareUpgradeFileParser();
        /// <summary>
        /// T is constrained to FirmwareUpgradeSettings or a subtype of it; the call takes the
        /// upgrade file by name.
        /// </summary>
        public abstract FirmwareUpload DoFirmwareUpgrade<T>(string filename, T settings) where T : FirmwareUpgradeSettings;
        public abstract bool IsRebootSupported { get; }
        public abstract void DoReboot();

        /// <summary>
        /// Archive overloads without an id return an array of streams, and those with an id return
        /// a single stream. Other overloads add nullable start and stop times, and the First and
        /// Last variants add a uint argument (fn or ln).
        /// </summary>
        public abstract Spark.Sdk.Cameras.Streams.Archive.Stream[] GetArchive();
        public abstract Spark.Sdk.Cameras.Streams.Archive.Stream GetArchive(string id);
        public abstract Spark.Sdk.Cameras.Streams.Archive.Stream[] GetArchive(DateTime? startTime, DateTime? stopTime);
        public abstract Spark.Sdk.Cameras.Streams.Archive.Stream GetArchive(string id, DateTime? startTime, DateTime? stopTime);
        public abstract Spark.Sdk.Cameras.Streams.Archive.Stream[] GetArchiveFirst(uint fn);
        public abstract Spark.Sdk.Cameras.Streams.Archive.Stream GetArchiveFirst(string id, uint fn);
        public abstract Spark.Sdk.Cameras.Streams.Archive.Stream[] GetArchiveFirst(DateTime? startTime, DateTime? stopTime, uint fn);
        public abstract Spark.Sdk.Cameras.Streams.Archive.Stream GetArchiveFirst(string id, DateTime? startTime, DateTime? stopTime, uint fn);
        public abstract Spark.Sdk.Cameras.Streams.Archive.Stream[] GetArchiveLast(uint ln);
        public abstract Spark.Sdk.Cameras.Streams.Archive.Stream GetArchiveLast(string id, uint ln);
        public abstract Spark.Sdk.Cameras.Streams.Archive.Stream[] GetArchiveLast(DateTime? startTime, DateTime? stopTime, uint ln);
        public abstract Spark.Sdk.Cameras.Streams.Archive.Stream GetArchiveLast(string id, DateTime? startTime, DateTime? stopTime, uint ln);

        /// <summary>
        /// Same split as the archive overloads: no id yields an array, an id yields one stream.
        /// </summary>
        public abstract Spark.Sdk.Cameras.Streams.ArchiveState.Stream[] GetArchiveState();
        public abstract Spark.Sdk.Cameras.Streams.ArchiveState.Stream GetArchiveState(string id);

        /// <summary>
        /// Snapshots come back as System.IO.Stream. The recording variant also takes a recording id
        /// and a point in time, and a separate call returns RecordingSnapshotData for the same
        /// three arguments.
        /// </summary>
        public abstract System.IO.Stream GetLiveSnapshot(string id);
        public abstract System.IO.Stream GetRecordingSnapshot(string id, string recId, DateTime time);
        public abstract RecordingSnapshotData GetRecordingSnapshotData(string id, string recId, DateTime time);

        public abstract Spark.Sdk.Cameras.Streams.RecordingControl.Stream[] GetRecordingControl();
        public abstract Spark.Sdk.Cameras.Streams.RecordingControl.Stream GetRecordingControl(string id);
        public abstract void DoRecordingControl(string id, RecordingCommand recordingCommand, RecordingContext recordingContext, TimeSpan delay);

        public abstract MoveTo GetMoveTo(string id);
        public abstract void DoMoveTo(string id, int? w, int? h, int? x, int? y, Reference? reference);
        public abstract void DoMoveTo(string id, int? w, int? h, int? x, int? y, Reference? reference, MoveToMethod? m, int? t);
        public abstract void DoMove(string id);
        public abstract void DoMove(string id, int z, MoveMethod? m);
        public abstract void DoMove(string id, int? x, int? y, MoveMethod? m);
        public abstract void DoMove(string id, int? z, int? x, int? y, MoveMethod? m);

        /// <summary>
        /// Sends a request with HttpWebRequest's default GET method and returns the raw response,
        /// which the caller must close. requestUri is passed out so that EnsureResponseIsValid can
        /// quote it in error messages.
        /// </summary>
        protected static HttpWebResponse SendRequestAndWaitForResponse(out Uri requestUri, string host, string cgiUri, ICredentials credentials = AbstractSdk.DEFAULT_CREDENTIALS, int port = DEFAULT_HTTP_PORT, IWebProxy proxy = DEFAULT_WEB_PROXY, int timeout = DEFAULT_HTTP_TIMEOUT) {
            requestUri = CreateRequestUri(host, port, cgiUri);
            HttpWebRequest httpWebRequest = WebRequest.Create(requestUri) as HttpWebRequest;

            httpWebRequest.KeepAlive = false;         // Close the connection ate the end of the request, is better for: 1. Cleaning the sessions in the MediaServer, 2. Returning the results in the sent order (ex: GetRefind Respond First (it takes time), and then GeStream Respond after, good for GetStream, while a GetRefind is busy with refinding, when the refind is done, it wont report anymore and GetStream are left waiting for his respond).
            // The Host header is set to the bare host, so it carries no port even when port is not
            // 80.
            httpWebRequest.Host = host;
            // Timeout bounds the wait in GetResponse, while ReadWriteTimeout bounds each read or
            // write on the streams.
            httpWebRequest.Timeout = timeout;
            httpWebRequest.ReadWriteTimeout = 200000;    // In milliseconds: 200 000ms = 200s ~ 3min

            httpWebRequest.Credentials = credentials;
            // With PreAuthenticate, once a request to a URI has authenticated, later requests to
            // it send credentials up front instead of waiting for a 401 challenge.
            httpWebRequest.PreAuthenticate = true;

            httpWebRequest.UserAgent = "Spark.Sdk";

            // A null proxy leaves the request on its default proxy setting instead of clearing it.
            if (proxy != null) httpWebRequest.Proxy = proxy;

            try {
                return httpWebRequest.GetResponse() as HttpWebResponse;
            } catch (WebException webException) {
                if (webException.Response != null) return webException.Response as HttpWebResponse;
                else throw;
            }
        }

        /// <summary>
        /// Runs the full cycle: check both delegates, send, validate, hand the response to the
        /// handler, then close. Both delegates are checked before any network traffic. The handler
        /// must take everything it needs from the response inside the callback, because the finally
        /// block closes the response as soon as the handler returns or throws.
        /// </summary>
        protected static void SendRequestWaitForResponseAndParseData(Func<HttpWebResponse, Uri, Exception> httpWebResponseValidationHandler, Action<HttpWebResponse> httpWebResponseHandler, string host, string cgiUri, ICredentials credentials = AbstractSdk.DEFAULT_CREDENTIALS, int port = DEFAULT_HTTP_PORT, IWebProxy proxy = DEFAULT_WEB_PROXY, int timeout = DEFAULT_HTTP_TIMEOUT) {
            if (httpWebResponseValidationHandler == null) throw new ArgumentNullException("httpWebResponseValidationHandler");
            if (httpWebResponseHandler == null) throw new ArgumentNullException("httpWebResponseHandler");

            Uri requestUri = null;
            HttpWebResponse httpWebResponse = SendRequestAndWaitForResponse(out requestUri, host, cgiUri, credentials, port, proxy, timeout);
            try {
                EnsureResponseIsValid(httpWebResponseValidationHandler, httpWebResponse, requestUri);
                httpWebResponseHandler.Invoke(httpWebResponse);
            } finally {
                httpWebResponse.Close();
            }
        }

        /// <summary>
        /// The result is captured through the lambda's closure because the helper returns nothing.
        /// It stays null if the deserialized object is not a T. The text/xml check runs first, so a
        /// 200 response with any other content type throws WebException before deserialization is
        /// attempted.
        /// </summary>
        protected static T SendRequestAndWaitForResponse<T>(string host, string cgiUri, ICredentials credentials = AbstractSdk.DEFAULT_CREDENTIALS, int port = DEFAULT_HTTP_PORT, IWebProxy proxy = DEFAULT_WEB_PROXY, int timeout = DEFAULT_HTTP_TIMEOUT) where T : BaseResponse {
            T response = default(T);
            SendRequestWaitForResponseAndParseData(HttpWebResponseTextXmlContentTypeValidationFunc, httpWebResponse => {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
                using (System.IO.Stream stream = httpWebResponse.GetResponseStream()) {
                    response = xmlSerializer.Deserialize(stream) as T;
                }
            }, host, cgiUri, credentials, port, proxy, timeout);
            return response;
        }

        /// <summary>
        /// Sends a multipart/form-data POST, writing each entry of parameters as one part in
        /// dictionary enumeration order. It then returns the raw response under the same rule as
        /// the plain send: an error response is returned, and a failure with no response
        /// propagates.
        /// </summary>
        internal static HttpWebResponse UploadFileContentAndWaitForResponse(out Uri requestUri, string host, string cgiUri, Dictionary<string, object> parameters, ICredentials credentials = AbstractSdk.DEFAULT_CREDENTIALS, int port = DEFAULT_HTTP_PORT, IWebProxy proxy = DEFAULT_WEB_PROXY, int timeout = DEFAULT_HTTP_TIMEOUT) {
            requestUri = CreateRequestUri(host, port, cgiUri);
            HttpWebRequest httpWebRequest = WebRequest.Create(requestUri) as HttpWebRequest;

            // Unlike the plain send, this request keeps the connection open after the response.
            httpWebRequest.KeepAlive = true;
            httpWebRequest.Host = host;
            httpWebRequest.Timeout = timeout;
            httpWebRequest.ReadWriteTimeout = 200000; // In milliseconds: 200000 = 200s ~ 3min

            httpWebRequest.Credentials = credentials;
            httpWebRequest.PreAuthenticate = true;

            httpWebRequest.UserAgent = "Spark.Sdk";

            httpWebRequest.Method = "POST";
            if (proxy != null) httpWebRequest.Proxy = proxy;

            // Without Expect: 100-continue, the body is sent at once instead of after an interim
            // reply. The setting belongs to the ServicePoint, which other requests to the same
            // host and port share.
            httpWebRequest.ServicePoint.Expect100Continue = false;

            // The boundary is a run of dashes followed by DateTime.Now.Ticks in hexadecimal. The
            // per-part delimiter prefixes it with two more dashes and ends with CRLF.
            string boundaryString = string.Format("-----------------{0:x2}", DateTime.Now.Ticks);
            string boundary = string.Format("--{0}\r\n", boundaryString);
            byte[] boundaryBytes = System.Text.Encoding.ASCII.GetBytes(boundary);

            httpWebRequest.ContentType = string.Format("multipart/form-data; boundary={0}\r\n", boundaryString);

            // With null or empty parameters, no request stream is opened and the POST goes out
            // with no body.
            if (parameters != null && parameters.Count > 0) {
                using (System.IO.Stream requestStream = httpWebRequest.GetRequestStream()) {
                    bool isFirstPart = true;
                    foreach (KeyValuePair<string, object> keyValuePair in parameters) {
                        // Every part after the first gets a CRLF before its delimiter, which ends
                        // the previous part's content. For parameters a=1 and f=FormFile, the body
                        // is: --B CRLF, a's header, a blank line, 1, CRLF, --B CRLF, f's headers,
                        // a blank line, the file bytes, then the trailer CRLF --B-- CRLF.
                        if (!isFirstPart) requestStream.Write(new byte[] { 13, 10 }, 0, 2);
                        isFirstPart = false;
                        requestStream.Write(boundaryBytes, 0, boundaryBytes.Length);

                        // A FormFile becomes a file part with name, filename and Content-Type
                        // headers. Any other value is written as a plain field.
                        if (keyValuePair.Value is FormFile) {
                            FormFile formFile = keyValuePair.Value as FormFile;
                            string formDataString = string.Format("Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"\r\nContent-Type: {2}\r\n\r\n", keyValuePair.Key, formFile.Name, formFile.ContentType);
                            byte[] formDataBytes = System.Text.Encoding.UTF8.GetBytes(formDataString);
                            requestStream.Write(formDataBytes, 0, formDataBytes.Length);

                            // Content is copied in 4096-byte chunks until Read returns 0.
                            byte[] buffer = new byte[4096];
                            int bytesRead = 0;
                            // An attached Stream takes precedence over FilePath. It is read from
                            // its current position to its end and is not closed here, so its owner
                            // must dispose of it. Only a file opened from FilePath is closed by
                            // this method.
                            if (formFile.Stream != null) {
                                while ((bytesRead = formFile.Stream.Read(buffer, 0, buffer.Length)) > 0) {
                                    requestStream.Write(buffer, 0, bytesRead);
                                }
                            } else {
                                using (FileStream fileStream = File.OpenRead(formFile.FilePath)) {
                                    while ((bytesRead = fileStream.Read(buffer, 0, buffer.Length)) > 0) {
                                        requestStream.Write(buffer, 0, bytesRead);
                                    }
                                }
                            }
                        } else {
                            // string.Format renders the value with its ToString and writes an
                            // empty string for a null value.
                            string formItem = string.Format("Content-Disposition: form-data; name=\"{0}\"\r\n\r\n{1}", keyValuePair.Key, keyValuePair.Value);
                            byte[] formItemBytes = System.Text.Encoding.UTF8.GetBytes(formItem);
                            requestStream.Write(formItemBytes, 0, formItemBytes.Length);
                        }
                    }

                    // The closing delimiter adds two dashes after the boundary, which sets it
                    // apart from the per-part delimiter and marks the end of the body.
                    string trailerString = string.Format("\r\n--{0}--\r\n", boundaryString);
                    byte[] trailerBytes = System.Text.Encoding.ASCII.GetBytes(trailerString);
                    requestStream.Write(trailerBytes, 0, trailerBytes.Length);
                    requestStream.Close();
                }
            }

            try {
                return httpWebRequest.GetResponse() as HttpWebResponse;
            } catch (WebException webException) {
                if (webException.Response != null) return webException.Response as HttpWebResponse;
                else throw;
            }
        }

        /// <summary>
        /// Upload counterpart of SendRequestWaitForResponseAndParseData, with the same order:
        /// delegates checked, POST sent, status and content type validated, handler run, and
        /// response closed in finally.
        /// </summary>
        internal static void UploadFileContentWaitForResponseAndParseData(Func<HttpWebResponse, Uri, Exception> httpWebResponseValidationHandler, Action<HttpWebResponse> httpWebResponseHandler, string host, string cgiUri, Dictionary<string, object> parameters, ICredentials credentials = AbstractSdk.DEFAULT_CREDENTIALS, int port = DEFAULT_HTTP_PORT, IWebProxy proxy = DEFAULT_WEB_PROXY, int timeout = DEFAULT_HTTP_TIMEOUT) {
            if (httpWebResponseValidationHandler == null) throw new ArgumentNullException("httpWebResponseValidationHandler");
            if (httpWebResponseHandler == null) throw new ArgumentNullException("httpWebResponseHandler");

            Uri requestUri = null;
            HttpWebResponse httpWebResponse = UploadFileContentAndWaitForResponse(out requestUri, host, cgiUri, parameters, credentials, port, proxy, timeout);
            try {
                EnsureResponseIsValid(httpWebResponseValidationHandler, httpWebResponse, requestUri);
                httpWebResponseHandler.Invoke(httpWebResponse);
            } finally {
                httpWebResponse.Close();
            }
        }

        /// <summary>
        /// As with the plain version, the result is null unless the body passes the text/xml check
        /// and deserializes to a T.
        /// </summary>
        internal static T UploadFileContentAndWaitForResponse<T>(string host, string cgiUri, Dictionary<string, object> parameters, ICredentials credentials = AbstractSdk.DEFAULT_CREDENTIALS, int port = DEFAULT_HTTP_PORT, IWebProxy proxy = DEFAULT_WEB_PROXY, int timeout = DEFAULT_HTTP_TIMEOUT) where T : BaseResponse {
            T response = default(T);
            UploadFileContentWaitForResponseAndParseData(HttpWebResponseTextXmlContentTypeValidationFunc, httpWebResponse => {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
                using (System.IO.Stream stream = httpWebResponse.GetResponseStream()) {
                    response = xmlSerializer.Deserialize(stream) as T;
                }
            }, host, cgiUri, parameters, credentials, port, proxy, timeout);
            return response;
        }

        /// <summary>
        /// Returns the body as a MemoryStream because the HTTP response is closed once the handler
        /// finishes. The whole body is buffered in memory and belongs to the caller. The
        /// content-type check is supplied by the caller, for example the image/jpeg validator for
        /// snapshot bytes.
        /// </summary>
        protected static System.IO.Stream SendRequestAndWaitForResponseStream(Func<HttpWebResponse, Uri, Exception> httpWebResponseValidationHandler, string host, string cgiUri, ICredentials credentials = AbstractSdk.DEFAULT_CREDENTIALS, int port = DEFAULT_HTTP_PORT, IWebProxy proxy = DEFAULT_WEB_PROXY, int timeout = DEFAULT_HTTP_TIMEOUT) {
            MemoryStream response = null;
            SendRequestWaitForResponseAndParseData(httpWebResponseValidationHandler, httpWebResponse => {
                using (System.IO.Stream stream = httpWebResponse.GetResponseStream()) {
                    response = new MemoryStream();
                    stream.CopyTo(response);

                    // CopyTo leaves the position at the end, so without this rewind the caller's
                    // first read would return 0 bytes.
                    response.Seek(0, SeekOrigin.Begin);
                }
            }, host, cgiUri, credentials, port, proxy, timeout);
            
            return response;
        }

        /// <summary>
        /// Status is checked before content type. A non-200 status whose ContentType is exactly
        /// "text/xml" is read as a device Response and raised as SparkSdkException carrying its
        /// message and code. Any other non-200 status raises WebException with the response
        /// attached. Only a 200 reaches the validation handler, and a non-null exception it returns
        /// is thrown.
        /// </summary>
        protected static void EnsureResponseIsValid(Func<HttpWebResponse, Uri, Exception> httpWebResponseValidationHandler, HttpWebResponse httpWebResponse, Uri requestUri) {
            if (httpWebResponse.StatusCode != HttpStatusCode.OK) {
                string requestAbsoluteUri = requestUri.AbsoluteUri;
                // This is an exact string comparison, so a ContentType with parameters, such as a
                // charset suffix, takes the WebException branch.
                if (httpWebResponse.ContentType == "text/xml") {
                    XmlSerializer xmlSerializer = new XmlSerializer(typeof(Response));
                    System.IO.Stream stream = httpWebResponse.GetResponseStream();
                    try {
                        Response response = xmlSerializer.Deserialize(stream) as Response;
                        throw new SparkSdkException(string.Format("Request: '{0}'. Error: {1}", requestAbsoluteUri, response.Message), response.Code);
                    } finally {
                        // The stream is closed in finally because the throw above always leaves
                        // this block.
                        stream.Close();
                    }
                } else throw new WebException(string.Format("Request: '{0}'. http status Code: {1}. http status description: {2}. Expected ContentType is 'text/xml', ContentType received is '{3}'.", requestAbsoluteUri, httpWebResponse.StatusCode, httpWebResponse.StatusDescription, httpWebResponse.ContentType), null, WebExceptionStatus.UnknownError, httpWebResponse);
            }

            Exception exception = httpWebResponseValidationHandler.Invoke(httpWebResponse, requestUri);
            if (exception != null) throw exception;
        }

        internal static Uri CreateRequestUri(string host, int port, string cgiUri) {
            if (string.IsNullOrWhiteSpace(host)) throw new ArgumentNullException("Host");
            if (string.IsNullOrWhiteSpace(cgiUri)) throw new ArgumentNullException("cgiUri");

            if (cgiUri.StartsWith("/")) cgiUri = cgiUri.TrimStart('/');

            return new Uri(string.Format("http://{0}:{1}/{2}", host, port, cgiUri), UriKind.Absolute);
        }

        internal static void EnsureThatIdIsValid(string id) {
            // Whitespace-only ids fail the same way as null or empty ones.
            if (string.IsNullOrWhiteSpace(id)) throw new ArgumentNullException("id");
        }

        /// <summary>
        /// Shared check behind the content-type validators. It returns, rather than throws, a
        /// WebException when ContentType is not exactly the expected value, and null when it
        /// matches, which is the contract EnsureResponseIsValid expects.
        /// </summary>
        protected static Func<HttpWebResponse, string, Uri, Exception> HttpWebResponseContentTypeValidationFunc = (httpWebResponse, contentType, uri) => {
            if (httpWebResponse.ContentType != contentType) {
                return new WebException(string.Format("Request: '{0}'. HTTP status Code: {1}. HTTP status description: {2}. Expected ContentType is '{3}', ContentType received is '{4}'.", uri.AbsoluteUri, httpWebResponse.StatusCode, httpWebResponse.StatusDescription, contentType, httpWebResponse.ContentType), null, WebExceptionStatus.UnknownError, httpWebResponse);
            } else {
                return null;
            }
        };

        /// <summary>
        /// These validators bind a fixed content type so they can be passed as
        /// httpWebResponseValidationHandler. The shared function is looked up only when a validator
        /// is called.
        /// </summary>
        protected static Func<HttpWebResponse, Uri, Exception> HttpWebResponseTextXmlContentTypeValidationFunc = (httpWebResponse, uri) => {
            return HttpWebResponseContentTypeValidationFunc.Invoke(httpWebResponse, "text/xml", uri);
        };
        protected static Func<HttpWebResponse, Uri, Exception> HttpWebResponseTextPlainContentTypeValidationFunc = (httpWebResponse, uri) => {
            return HttpWebResponseContentTypeValidationFunc.Invoke(httpWebResponse, "text/plain", uri);
        };
        protected static Func<HttpWebResponse, Uri, Exception> HttpWebResponseTextHtmlContentTypeValidationFunc = (httpWebResponse, uri) => {
            return HttpWebResponseContentTypeValidationFunc.Invoke(httpWebResponse, "text/html", uri);
        };
        protected static Func<HttpWebResponse, Uri, Exception> HttpWebResponseImageJpegContentTypeValidationFunc = (httpWebResponse, uri) => {
            return HttpWebResponseContentTypeValidationFunc.Invoke(httpWebResponse, "image/jpeg", uri);
        };
    }
}
