using System;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Extensions;

namespace Spark.Client.Sdk.Export
{
    /// <summary>
    /// Defines the Eva Perimeter server's license complex element.
    /// </summary>
    internal class EvaPerimeterServerLicense : ComplexElement, IEvaPerimeterServerLicense
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="EvaPerimeterServerLicense"/> class.
        /// </summary>
        public EvaPerimeterServerLicense()
        {
        }

        #endregion // Constructor

        #region Properties

        /// <summary>
        /// Is it a trial license?
        /// </summary>
        /// <value>true if is it a trial license.</value>
        [ElementName("isTrial")]
        public bool IsTrial
        {
            get { return GetElementValue(() => IsTrial, false.ToSdkString()).ToSdkBool(); }
            set { SetElementValue(() => IsTrial, value.ToSdkString()); }
        }

        /// <summary>
        /// Expiration date.
        /// </summary>
        /// <value>The expiration date.</value>
        [ElementName("expirationdate")]
        public DateTime ExpirationDate
        {
            get { return GetElementValue(() => ExpirationDate, DateTime.MinValue.ToSdkDateOnlyString()).ToSdkDateOnly(); }
            set { SetElementValue(() => ExpirationDate, value.ToSdkDateOnlyString()); }
        }

        /// <summary>
        /// Gets or sets the license expiration warning threshold.
        /// </summary>
        /// <value>The number of days threshold before license expiration.</value>
        [ElementName("expirationwarning")]
        public ushort ExpirationWarningDaysThreashold
        {
            get { return GetElementValue(() => ExpirationWarningDaysThreashold, "5").ToSdkUInt16(); }
            set { SetElementValue(() => ExpirationWarningDaysThreashold, value.ToSdkString()); }
        }

        /// <summary>
        /// Total channels.
        /// </summary>
        /// <value>The Total number of camera in this license.</value>
        [ElementName("total")]
        public int TotalChannels
        {
            get { return GetElementValue(() => TotalChannels, "-1").ToSdkInt32(); }
            set { SetElementValue(() => TotalChannels, value.ToSdkString()); }
        }

        /// <summary>
        /// Used channels.
        /// </summary>
        /// <value>The number of configured cameras from this license.</value>
        [ElementName("used")]
        public int UsedChannels
        {
            get { return GetElementValue(() => UsedChannels, "0").ToSdkInt32(); }
            set { SetElementValue(() => UsedChannels, value.ToSdkString()); }
        }

        /// <summary>
        /// Serial.
        /// </summary>
        /// <value>The serial id of this license.</value>
        [ElementName("serial")]
        public string Serial
        {
            get { return GetElementValue(() => Serial, string.Empty); }
            set { SetElementValue(() => Serial, value); }
        }

        /// <summary>
        /// Customer.
        /// </summary>
        /// <value>
        /// The customer name of this license.
        /// </value>
        [ElementName("customer")]
        public string Customer
        {
            get { return GetElementValue(() => Customer, string.Empty); }
            set { SetElementValue(() => Customer, value); }
        }

        /// <summary>
        /// Issuer.
        /// </summary>
        /// <value>The issuer of this license.</value>
        [ElementName("issuer")]
        public string Issuer
        {
            get { return GetElementValue(() => Issuer, string.Empty); }
            set { SetElementValue(() => Issuer, value); }
        }

        #endregion // Properties
    }
}
