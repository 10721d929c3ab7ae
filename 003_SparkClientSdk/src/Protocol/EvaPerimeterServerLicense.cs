/*
 * Exposes the license block of the perimeter server settings as typed read-only values plus three
 * writable strings. Each getter passes the base lookup an expression naming the property, which
 * pairs with its ElementName attribute, along with a fallback string. It then converts the
 * returned string with an SDK parsing extension. The setters write back through SetElementValue
 * under the same name.
 */
using Spark.Protocol.Interop.Common;
using Spark.Client.Sdk.Extensions;
using System.Linq.Expressions;
using Spark.Client.Sdk.Protocol.Factories;
using Spark.Client.Sdk.Attributes;
using System;

namespace Spark.Client.Sdk.Protocol
{
    class EvaPerimeterServerLicense : ComplexElement, IEvaPerimeterServerLicense
    {
        public EvaPerimeterServerLicense()
        {

        }

        #region Element Values

        [ElementName("istrial")]
        public bool IsTrial { get { return GetElementValue<Boolean>(() => IsTrial, false.ToSdkString()).ToSdkBool(); } }

        [ElementName("expirationdate")]
        public DateTime ExpirationDate { get { return GetElementValue<DateTime>(() => ExpirationDate, DateTime.MinValue.ToSdkDateOnlyString()).ToSdkDateOnly(); } }

        /// <summary>
        /// The fallback is the string 5, parsed to ushort. The settings class reads an element with
        /// this same name as a boolean status instead.
        /// </summary>
        [ElementName("expirationwarning")]
        public ushort ExpirationWarningDaysThreashold { get { return GetElementValue<ushort>(() => ExpirationWarningDaysThreashold, "5").ToSdkUInt16(); } }

        /// <summary>
        /// The fallback string here is -1, unlike UsedChannels, which falls back to 0.
        /// </summary>
        [ElementName("total")]
        public int TotalChannels { get { return GetElementValue<Int32>(() => TotalChannels, "-1").ToSdkInt32(); } }

        [ElementName("used")]
        public int UsedChannels { get { return GetElementValue<Int32>(() => UsedChannels, "0").ToSdkInt32(); } }

        [ElementName("serial")]
        public string Serial { get { return GetElementValue<String>(() => Serial, string.Empty); }
            set { SetElementValue<string>(() => Serial, value); }
        }

        [ElementName("customer")]
        public string Customer { get { return GetElementValue<String>(() => Customer, string.Empty); }
            set { SetElementValue<string>(() => Customer, value); }
        }

        [ElementName("issuer")]
        public string Issuer { get { return GetElementValue<String>(() => Issuer, string.Empty); }
            set { SetElementValue<string>(() => Issuer, value); }
        }
        #endregion //Element Values
    }
}
