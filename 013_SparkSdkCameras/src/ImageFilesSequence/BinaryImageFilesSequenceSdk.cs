/*
 * Reads a fixed-layout binary index file from each recording folder and turns it into a Recording
 * for the base class's folder scan. The base constructor calls FillResolutionPaths, and this
 * override supplies folder names from static fields. ExtractRecordingFromIndexFile reads seven
 * fields in order, then decodes the codec code and the timestamps. An unknown codec throws, which
 * makes the base scan skip that folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Spark.Sdk.Cameras.Streams;
using Spark.Sdk.Cameras.Streams.Archive;

namespace Spark.Sdk.Cameras.ImageFilesSequence
{
    public class BinaryImageFilesSequenceSdk : AbstractIndexFileSdk
    {
        public static readonly string HIGH_RES_PATH = "HighRes";
        public static readonly string LOW_RES_PATH = "LowRes";
        public static readonly string THUMBNAILS_PATH = "Thumbnails";

        public static readonly string INDEX_FILE_NAME = "SparkIndexFile.spkidx";
        public static readonly List<char> SUPPORTED_INDEX_FILE_FIELDS_SEPARATOR_CHARS = new List<char>() { ',', ';' };

        public BinaryImageFilesSequenceSdk() : base() { }
        public BinaryImageFilesSequenceSdk(string host) : base(host) { }

        #region AbstractIndexFileSpecification Members

        /// <summary>
        /// The setter discards its value, so the index file name is always the constant.
        /// </summary>
        public override string IndexFilename
        {
            get { return INDEX_FILE_NAME; }
            protected set { }
        }

        /// <summary>
        /// Serial is a new GUID on each call, so successive calls and GetInfo results report
        /// different serials.
        /// </summary>
        public override Spark.Sdk.Cameras.Sys.Info.Version GetVersionInfo()
        {
            return new Spark.Sdk.Cameras.Sys.Info.Version()
            {
                Api = "BinaryImageFilesSequenceSdk",
                Firmware = "BinaryImageFilesSequenceSdk",
                Model = "Binary Image Files Sequence",
                ProductId = "BinaryImageFilesSequence ID",
                Serial = Guid.NewGuid().ToString()
            };
        }

        protected override Recording ExtractRecordingFromIndexFile(string indexFilename)
        {
            if (!File.Exists(indexFilename))
                throw new FileNotFoundException(indexFilename);

            Recording recording = new Recording();

            // FileShare.ReadWrite lets the file be opened even while another process has it open
            // for writing.
            using (FileStream fileStream = new FileStream(indexFilename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (BinaryReader reader = new BinaryReader(fileStream))
            {
                #region Read Index File Contents
                // The header is 40 bytes, read little-endian by BinaryReader in this order: stop
                // ticks (8), reserved (4), codec code (4), width (4), height (4), fps (8), start
                // ticks (8). A shorter file throws EndOfStreamException.
                var stopTicks = reader.ReadUInt64();           // Recording Interval Stop Time
                var reserved0 = reader.ReadUInt32();           // Field reserved for internal use {0}
                var fourCC = reader.ReadBytes(4);              // Encoding Format
                var width = reader.ReadUInt32();               // Recording Resolution Width
                var height = reader.ReadUInt32();              // Recording Resolution Height
                var fps = reader.ReadDouble();                 // Recording Interval Frames Per Seconds Factor
                var startTicks = reader.ReadUInt64();          // Recording Interval Start Time                  
                #endregion

                // The full index file path serves as both Id and Name, so ids are unique per
                // folder but change with Host.
                recording.Id = indexFilename;
                recording.Name = indexFilename;
                recording.Quality = 100;

                recording.Fps = fps;

                // Each codec byte is stored bitwise-inverted and is flipped back before ASCII
                // decoding and lookup in VideoCodecsMap. An unmatched code throws
                // InvalidDataException.
                for (uint i = 0; i < fourCC.Length; ++i) { fourCC[i] = (byte)~fourCC[i]; }
                var base64EncodedFourCCString = Encoding.ASCII.GetString(fourCC);
                if (VideoCodecsMap.ContainsKey(base64EncodedFourCCString))
                {
                    recording.Video = VideoCodecsMap[base64EncodedFourCCString];
                }
                else
                {
                    throw new InvalidDataException(base64EncodedFourCCString);
                }

                recording.Audio = AudioEncoder.None;
                recording.Render = Render.Crop;

                recording.Resolution.Width = (int)width;
                recording.Resolution.Height = (int)height;

                // Both tick counts are taken as DateTime ticks and marked UTC without conversion;
                // a count outside DateTime's range throws ArgumentOutOfRangeException.
                recording.StartTime = DateTime.SpecifyKind(new DateTime((long)startTicks), DateTimeKind.Utc);
                recording.StopTime = DateTime.SpecifyKind(new DateTime((long)stopTicks), DateTimeKind.Utc);

                return recording;
            }            
        }
        
        #endregion

        #region SdtImageFilesSequenceSdk Members

        /// <summary>
        /// This runs during the base constructor, and it reads static readonly fields, which are
        /// initialized before any instance constructor, so the values are ready.
        /// </summary>
        protected override void FillResolutionPaths()
        {
            HighResolutionPath = HIGH_RES_PATH;
            LowResolutionPath = LOW_RES_PATH;
            ThumbnailsPath = THUMBNAILS_PATH;
        }

        #endregion
    }
}
