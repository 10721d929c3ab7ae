using System;
using Spark.Sdk.Cameras.Sys.Maintenance;
using System.IO;

namespace Spark.Sdk.Cameras.Legacy
{
    /// <summary>
    /// Legacy V1 firmware upgrade file parser.
    /// </summary>
    public class LegacyV1FirmwareUpgradeFileParser : AbstractFirmwareUpgradeFileParser
    {
        #region Private members

        /// <summary>
        /// Value of the firmware upgrade file start code that should be at the start of each legacy v1
        /// firmware upgrade file.
        /// </summary>
        private static readonly int START_CODE_VALUE = 8;

        #endregion

        /// <summary>
        /// Initializes a new instance of the LegacyV1FirmwareUpgradeFileParser class.
        /// </summary>
        public LegacyV1FirmwareUpgradeFileParser()
        {

        }

        /// <summary>
        /// Parse the file and extract firmware information.
        /// </summary>
        /// <returns>A FirmwareInfo object.</returns>
        public override FirmwareInfo Parse()
        {
            EnsureStreamIsOpened();

            LegacyV1FirmareUpgradeFileHeader fileHeader;

            // Read File Header
            try
            {
                fileHeader = this.ReadFileHeader<LegacyV1FirmareUpgradeFileHeader>(0);
            }
            catch (IOException e)
            {
                throw new FirmwareUpgradeFileFormatException(String.Format
                    ("File {0} is not a valid LegacyV1 firmware upgrade file. We cannot read all the file header " +
                    "needed bytes.", stream.Name), stream.Name, e);
            }

            // Check start code
            if (fileHeader.StartCode != START_CODE_VALUE)
            {
                throw new FirmwareUpgradeFileFormatException
                    (String.Format("File {0} is not a valid LegacyV1 firmware upgrade file. Invalid start code " +
                                    "value. Expected start code value = {1} - Read start code value = {2}.",
                                    stream.Name, START_CODE_VALUE, fileHeader.StartCode), stream.Name);
            }

            DateTime firmwareDate = DateTime.MinValue;

            // Get the best supported product code
            string supportedProductCode = String.Empty;
            try
            {
                // If there is more than one code available in the upgrade file, we just have to take the first one
                // Because some fw supports only one model of product
                string[] codes = fileHeader.SupportedProductCode.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

                if(codes.Length == 0)
                {
                    throw new FirmwareUpgradeFileFormatException(String.Format("File {0} is not a valid LegacyV1 firmware upgrade file. We cannot read the supported product codes.", stream.Name), stream.Name);
                }

                supportedProductCode = codes[0];

                supportedProductCode = supportedProductCode.Replace("M2", "S2");
                supportedProductCode = supportedProductCode.Replace("M5", "S5");
            }
            catch (Exception e)
            {
                throw new FirmwareUpgradeFileFormatException(String.Format("File {0} is not a valid LegacyV1 firmware upgrade file. We cannot read the supported product codes.", stream.Name), stream.Name, e);
            }

            FirmwareInfo fw = new FirmwareInfo(){
                FirmwareVersion = fileHeader.FirmwareVersion,
                FirmwareDate = firmwareDate,
                SupportedProductCode = supportedProductCode
            };

            return fw;
        }
    }
}
