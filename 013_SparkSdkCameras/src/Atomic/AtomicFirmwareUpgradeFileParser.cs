/*
 * Reads the fixed 8-byte header of a firmware upgrade file and turns it into a FirmwareInfo. Parse
 * checks a two-byte 'SP' start code and a format field that must equal 1. It then decodes a 32-bit
 * timestamp: its calendar day becomes the firmware date, and its seconds into that day are
 * unpacked into a version string. Any failure while reading or decoding is rethrown as
 * FirmwareUpgradeFileFormatException carrying the stream's file name.
 */
using System;
using System.IO;
using Spark.Sdk.Cameras.Sys.Maintenance;

namespace Spark.Sdk.Cameras.Atomic {
	public class AtomicFirmwareUpgradeFileParser : AbstractFirmwareUpgradeFileParser {
		/// <summary>
		/// Header layout: bytes 0-1 hold the start code, bytes 2-3 the format value and bytes 4-7
		/// the version/date timestamp.
		/// </summary>
		private static readonly int HEADER_SIZE = 8;
		private static readonly ushort FORMAT_VALUE = 1;
		private static readonly DateTime EPHOC = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		public AtomicFirmwareUpgradeFileParser() : base() {
		}

		public override FirmwareInfo Parse() {
			EnsureStreamIsOpened();

			var headerArray = new byte[] { 0 };
			try {
				headerArray = ReadFileHeader(0, HEADER_SIZE);
			}
			catch(IOException e) {
				throw new FirmwareUpgradeFileFormatException(string.Format("File {0} is not a valid Norvaren firmware upgrade file. We cannot read all the file header needed bytes.", stream.Name), stream.Name, e);
			}

			if(headerArray[0] != 'S' || headerArray[1] != 'P') {
				throw new FirmwareUpgradeFileFormatException(string.Format("File {0} is not a valid Norvaren firmware upgrade file. We cannot find the 'SP' start code.", stream.Name), stream.Name);
			}

			try {
				var formatBytes = new byte[2];
				Array.Copy(headerArray, 2, formatBytes, 0, 2);
				// The bytes are reversed before BitConverter, so on a little-endian machine the
				// field is read big-endian: bytes 00 01 give 1.
				Array.Reverse(formatBytes);
				var formatValue = BitConverter.ToUInt16(formatBytes, 0);
				if(formatValue != FORMAT_VALUE) {
					throw new FirmwareUpgradeFileFormatException(
						string.Format("File {0} is not a valid Norvaren firmware upgrade file. Invalid format value. Expected format value = {1} - Read format value = {2}.", stream.Name, FORMAT_VALUE,
							formatValue), stream.Name);
				}
			}
			catch(Exception e) {
				throw new FirmwareUpgradeFileFormatException(string.Format("File {0} is not a valid Norvaren firmware upgrade file. We cannot read the format value.", stream.Name), stream.Name, e);
			}

			string version = string.Empty;
			DateTime date = DateTime.MinValue;
			try {
				var versionDateBytes = new byte[4];
				Array.Copy(headerArray, 4, versionDateBytes, 0, 4);
				Array.Reverse(versionDateBytes);
				var versionDateUintValue = BitConverter.ToUInt32(versionDateBytes, 0);

				// The value is a count of seconds after the Unix epoch, in UTC.
				var versionDateUTC = DateTime.SpecifyKind(EPHOC.AddSeconds(Convert.ToDouble(versionDateUintValue)), DateTimeKind.Utc);
				// Subtracting the time of day leaves midnight UTC of that day as the firmware
				// date.
				date = versionDateUTC - versionDateUTC.TimeOfDay;

				// The seconds into the day carry the version: 4660 (0x1234) gives 0x1234>>12 = 1,
				// (0x1234>>4)&0xff = 35, and 0x1234&0xf = 4, so the version is "01.35.04".
				uint tmpVersionTimestamp = Convert.ToUInt32((versionDateUTC - date).TotalSeconds);
				version = string.Format("{0:d2}.{1:d2}.{2:d2}", tmpVersionTimestamp >> 12, (tmpVersionTimestamp >> 4) & 0xff,
					(tmpVersionTimestamp & 0xf));
			}
			catch(Exception e) {
				throw new FirmwareUpgradeFileFormatException(string.Format("File {0} is not a valid Norvaren firmware upgrade file. We cannot read the firmware version and date.", stream.Name),
					stream.Name, e);
			}

			// The supported product code is fixed and does not depend on the file contents.
			return new FirmwareInfo() { FirmwareVersion = version, FirmwareDate = date, SupportedProductCode = "SR-C-U56600-S" };
		}
	}
}
