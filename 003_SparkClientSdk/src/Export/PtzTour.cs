/*
 * Reads one PTZ tour's index and name from its XML element; neither value can be set.
 */
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Extensions;

namespace Spark.Client.Sdk.Export
{
    internal class PtzTour : ComplexElement, IPtzTour
    {
        #region Constructors

        public PtzTour()
            : base()
        {
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// A missing index element reads as "0" and converts to 0.
        /// </summary>
        [ElementName("index")]
        public uint Index
        {
            get
            {
                return GetElementValue(() => Index, "0").ToSdkUInt32();
            }
        }

        [ElementName("name")]
        public string Name
        {
            get
            {
                return GetElementValue(() => Name, "");
            }
        }

        #endregion
    }
}
