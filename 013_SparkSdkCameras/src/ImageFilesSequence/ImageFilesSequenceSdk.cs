/*
 * Describes a folder of image files as a recording, taking its metadata from a CSV index file.
 * ExtractRecordingFromIndexFile reads only the first line of that file. It splits that line first
 * on commas, then on semicolons, and uses the first split that yields at least eight fields.
 * Fields 0-5 supply codec, width, height, fps, start and stop time. FillResolutionPaths sets fixed
 * subfolder names, and GetVersionInfo returns constant descriptive values.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using Spark.Sdk.Cameras.Streams;
using Spark.Sdk.Cameras.Streams.Archive;
using Version = Spark.Sdk.Cameras.Sys.Info.Version;

namespace Spark.Sdk.Cameras.ImageFilesSequence {
	public class ImageFilesSequenceSdk : AbstractIndexFileSdk {
		public static readonly string HIGH_RES_PATH = "HighRes";
		public static readonly string LOW_RES_PATH = "LowRes";
		public static readonly string THUMBNAILS_PATH = "Thumbnails";
		public static readonly string INDEX_FILE_NAME = "SparkIndexFile.csv";

		public static readonly List<char> SUPPORTED_INDEX_FILE_FIELDS_SEPARATOR_CHARS = new List<char> { ',', ';' };

		public ImageFilesSequenceSdk()
			: base() {
		}

		public ImageFilesSequenceSdk(string host)
			: base(host) {
		}

		public override string IndexFilename {
			get { return INDEX_FILE_NAME; }
			// Assignments are ignored, so IndexFilename always returns INDEX_FILE_NAME.
			protected set { }
		}

		public override Version GetVersionInfo() {
			return new Version() {
				Api = "ImageFilesSequenceSdk",
				Firmware = "ImageFilesSequenceSdk",
				Model = "Image Files Sequence",
				ProductId = "ImageFilesSequence ID",
				Serial = Guid.NewGuid().ToString()
			};
		}

		protected override Recording ExtractRecordingFromIndexFile(string indexFilename) {
			if(!File.Exists(indexFilename)) {
				throw new FileNotFoundException(indexFilename);
			}

			Recording recording = new Recording();
			string currentLine = string.Empty;

			// FileShare.ReadWrite lets the index be read while another process still has it open
			// for writing.
			using(var fs = new FileStream(indexFilename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)) {
				using(var reader = new StreamReader(fs)) {
					currentLine = reader.ReadLine() ?? string.Empty;

					foreach(var separator in SUPPORTED_INDEX_FILE_FIELDS_SEPARATOR_CHARS) {
						// Splits on the separator and any whitespace around it, but only where an
						// even number of double quotes follows, so separators inside quoted fields
						// are kept. A semicolon-separated line gives a single field on the comma
						// pass and is then handled on the semicolon pass.
						var indexLine = Regex.Split(currentLine, string.Format("(?x)\\s*{0}\\s*(?=(?:[^\"]*\"[^\"]*\")*[^\"]*$)", separator), RegexOptions.None);
						// At least eight fields are required, although only fields 0-5 are read.
						if(indexLine.Length >= 8) {
							recording.Id = indexFilename;
							recording.Name = indexFilename;
							recording.Quality = 100;
							// Fps is parsed with the invariant culture, so a decimal point is
							// expected, as in "12.5".
							recording.Fps = Convert.ToDouble(indexLine[3].Trim(), CultureInfo.InvariantCulture);
							String code = indexLine[0].Trim();
							if(VideoCodecsMap.ContainsKey(code)) {
								recording.Video = VideoCodecsMap[code];
							}
							else {
								// An unknown codec code fails at once; the exception message is
								// the code.
								throw new InvalidDataException(code);
							}
							recording.Audio = AudioEncoder.None;
							recording.Render = Streams.Render.Crop;
							recording.Resolution.Width = Convert.ToInt32(indexLine[1].Trim());
							recording.Resolution.Height = Convert.ToInt32(indexLine[2].Trim());
							const string DATA_FORMAT = "yyyy/MM/dd HH:mm:ss.ffffff";
							// Times must match the exact pattern and are taken as UTC, so the
							// result's Kind is Utc.
							recording.StartTime = DateTime.ParseExact(indexLine[4].Trim(), DATA_FORMAT, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
							recording.StopTime = DateTime.ParseExact(indexLine[5].Trim(), DATA_FORMAT, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);

							return recording;
						}
					}
				}
			}
			// Reached when neither separator gives eight fields, including an empty file; the
			// exception message is the raw first line.
			throw new InvalidDataException(currentLine);
		}

		protected override void FillResolutionPaths() {
			HighResolutionPath = HIGH_RES_PATH;
			LowResolutionPath = LOW_RES_PATH;
			ThumbnailsPath = THUMBNAILS_PATH;
		}
	}
}
