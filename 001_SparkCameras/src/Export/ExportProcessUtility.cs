/*
 * Builds the folder paths an export writes into and estimates whether the deepest file path it
 * would produce stays within a fixed character limit. Each path builder calls the one above it:
 * main folder, then format subfolder, then the Spark-format data subfolder, then the camera
 * subfolder. The length check computes the camera folder path with an empty export path and name,
 * so only the relative suffix is counted. It then adds format-specific estimates for nested
 * folders and file names to that suffix. One caller adds the real main folder length to the total,
 * and the other returns the characters left over for it.
 */
using System.IO;
using Spark.Client.Sdk;
using Spark.DAL.Properties;
using System;
using System.Linq;
using System.Collections.Generic;
using Spark.Utils.Extensions;
using Spark.Interop.MediaData;

namespace Spark.Cameras.Export
{
	public static class ExportProcessUtility
	{
		public static readonly string EXPORT_PLAYER_LIB_FOLDER_NAME = "Libs";
		public static readonly string EXPORT_PLAYER_EXE_FOLDER_NAME = "x86";
		public static readonly string SPARK_FORMAT_FOLDER_NAME = "Spark Format";
		public static readonly string STILL_FRAMES_FOLDER_NAME = "Still Frames";
		public static readonly string STANDARD_FORMAT_FOLDER_NAME = "Standard Format";
		public static readonly string SPARK_FORMAT_DATA_FOLDER_NAME = "Data";

		public static readonly string CONFIG_FILENAME = "config.xml";

		public static readonly int MAX_EXPORT_PATH_LENGHT = 260;

		public static readonly string STANDARD_FORMAT_DATA_TIME_PATTERN = "yyyyMMddHHmmss";

		/// <summary>
		/// Width of Int64.MaxValue written in decimal (19 characters), reserved for a record id
		/// folder name.
		/// </summary>
		private static readonly int STILL_FRAMES_RECID_FOLDER_LENGTH = Int64.MaxValue.ToString().Length;
		private static readonly int STANDARD_FORMAT_RECID_LENGTH = STILL_FRAMES_RECID_FOLDER_LENGTH;
		/// <summary>
		/// Fixed number of characters reserved for the frames folder name.
		/// </summary>
		private static readonly int STILL_FRAMES_FRAMES_FOLDER_LENGTH = 4;


		public static string GetExportMainFolder(string exportPath, string exportName)
		{
			return Path.Combine(exportPath, exportName);
		}

		public static string GetExportFormatFolder(string exportPath, string exportName, FormatsType formatType)
		{
			var root = GetExportMainFolder(exportPath, exportName);
			// Still frames, Spark archive and the four standard clip formats each get a named
			// subfolder; any other type writes directly into the main folder.
			switch (formatType)
			{
				case FormatsType.SubFstrmFormat:
					{
						return Path.Combine(root, STILL_FRAMES_FOLDER_NAME);
					}
				case FormatsType.SparkArchiveFormat:
					{
						return Path.Combine(root, SPARK_FORMAT_FOLDER_NAME);
					}
				case FormatsType.SubMp4Format:
				case FormatsType.MkvFormat:
				case FormatsType.AsfWmvFormat:
				case FormatsType.FLV: 
					{
						return Path.Combine(root, STANDARD_FORMAT_FOLDER_NAME);
					}
			}
			return root;
		}

		public static string GetExportFormatDataFolder(string exportPath, string exportName, FormatsType formatType)
		{
			var root = GetExportFormatFolder(exportPath, exportName, formatType);
			// Only the Spark archive format adds the extra Data level below its format folder.
			if (formatType == FormatsType.SparkArchiveFormat)
			{
				return Path.Combine(root, SPARK_FORMAT_DATA_FOLDER_NAME);
			}
			return root;
		}

		public static string GetExportCameraNameFolder(string exportPath, string exportName, FormatsType formatType, string cameraName)
		{
			// Characters that are invalid in a directory name become '-', so the camera name stays
			// a single path segment.
			cameraName = StringExtensions.ReplaceDirectoryInvalidChars(cameraName, '-');
			return Path.Combine(GetExportFormatDataFolder(exportPath, exportName, formatType), cameraName);
		}

		public static bool IsExportFolderTotalLengthValid(string exportPath, string exportName, FormatsType formatType, IDevice device, IEnumerable<IRecordedStream> recordedStreams)
		{
			var mainFolder = GetExportMainFolder(exportPath, exportName);

			int len = mainFolder.Length;
			// Example: "D:\Exports" with "Case1" gives "D:\Exports\Case1", which is 16 characters;
			// adding the separator makes 17 before the suffix is added.
			if (!mainFolder.EndsWith(@"\")) len += 1; //for char "\" that separate folders

			len += CalculateAdditionalPathLength(formatType, device, recordedStreams);
			return len <= MAX_EXPORT_PATH_LENGHT;
		}

		public static int CalculateMaxExportPathAndNameLength(FormatsType formatType, IDevice device, IEnumerable<IRecordedStream> recordedStreams)
		{
			// Result can be zero or negative when the suffix alone reaches the limit.
			return MAX_EXPORT_PATH_LENGHT - CalculateAdditionalPathLength(formatType, device, recordedStreams);
		}

		private static int CalculateAdditionalPathLength(FormatsType formatType, IDevice device, IEnumerable<IRecordedStream> recordedStreams)
		{
			// With empty path and name this yields only the relative part, e.g. "Still
			// Frames\Cam-1" or "Spark Format\Data\Cam-1".
			var partialCameraPath = GetExportCameraNameFolder(string.Empty, string.Empty, formatType, device.Name);

			int len = partialCameraPath.Length;

			switch (formatType)
			{
				case FormatsType.SparkArchiveFormat:
					{
						len += ArchiveCamera.CalculateAdditionalPathLength(partialCameraPath, SparkArchiveFormatParameters.DEFAULT_PATH_DEPTH);
						break;
					}
				case FormatsType.SubFstrmFormat:  //still frames
					{
						// Uses the longest stream name to cover the worst case; an empty sequence
						// gives 0, because Max throws on an empty sequence.
						int maxRecordedStreamNameLen = (recordedStreams.Any()) ? recordedStreams.Max(rs => rs.Name.Length) : 0;

						uint datetimedef = 0;
						// If expanding the filename pattern throws, the file name adds nothing to
						// the estimate.
						try
						{
							datetimedef = ImageFilesSequenceCamera.CalculateFullExpandedFilenamePathLenght(Spark.DAL.Properties.Settings.Default.ExportStillFramesImageFilesFormatFilenamePattern, "");
						}
						catch (Exception)
						{
						}

						len += maxRecordedStreamNameLen + 1 //RecordedStream Name + "\" char separator
							+ STILL_FRAMES_RECID_FOLDER_LENGTH + 1 //RecId folder name + "\" char separator
							+ STILL_FRAMES_FRAMES_FOLDER_LENGTH + 1  //Frames folder name + "\" char separator
							+ (int)datetimedef;

						if (!partialCameraPath.EndsWith(@"\"))
							len += 1; //for char "\" that separate folders
						
						break;
					}
				case FormatsType.SubMp4Format: //standard CLIP
				case FormatsType.MkvFormat:
				case FormatsType.AsfWmvFormat:
				case FormatsType.FLV:
					{
						int maxRecordedStreamNameLen = (recordedStreams.Any()) ? recordedStreams.Max(rs => rs.Name.Length) : 0;

						uint datetimedef = 0;

						try
						{
							// The local offset formats as "UTC+hh.mm" or "UTC-hh.mm"; the hh
							// specifier drops the sign, so a -5 hour offset becomes "UTC-05.00".
							TimeSpan tz = TimeZoneInfo.Local.GetUtcOffset(DateTime.Now);
							string utcFormat = string.Empty;

							if (tz.Ticks >= 0)
							{
								utcFormat = "UTC+{0}";
							}
							else
							{
								utcFormat = "UTC-{0}";
							}

							var tzString = string.Format(utcFormat, tz.ToString(@"hh\.mm"));

							// Example: a 6-character stream name, two 14-character timestamps,
							// "UTC+02.00", three underscores and ".mp4" give 6+14+14+9+3+4 = 50.
							datetimedef = (UInt32)string.Format("{0}_{1}_{2}_{3}.mp4",
													   new string('x', maxRecordedStreamNameLen),
													   DateTime.Now.ToString(STANDARD_FORMAT_DATA_TIME_PATTERN),
													   DateTime.Now.ToString(STANDARD_FORMAT_DATA_TIME_PATTERN),
													   tzString).Length;
						}
						catch (Exception)
						{
						}

						// Here the stream name is counted inside the file name, not as a folder,
						// while the same record-id and frames widths are reserved as for still
						// frames.
						len += 1 //"\" char separator
							+ STILL_FRAMES_RECID_FOLDER_LENGTH + 1 //RecId folder name + "\" char separator
							+ STILL_FRAMES_FRAMES_FOLDER_LENGTH + 1  //Frames folder name + "\" char separator
							+ (int)datetimedef;
						if (!partialCameraPath.EndsWith(@"\"))
							len += 1; //for char "\" that separate folders
						break;
					}
			}

			return len;
		}
	}
}
