/*
 * Represents the recorder module, registered as "Spark.Module.Recorder", and exposes its archive
 * and recorded-stream resources through the base Module's lookup and creation helpers. Each create
 * call passes a callback that fills in the new resource, and all three recorded-stream overloads
 * end in the collection overload.
 */
using System;
using System.Collections.Generic;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Export.Factories;
using Spark.Client.Sdk.Extensions;
using System.Linq;

namespace Spark.Client.Sdk.Export
{
    [ModuleType("Spark.Module.Recorder")]
    class RecorderModule : Module, IRecorderModule
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RecorderModule"/> class.
        /// </summary>
        /// <param name="resourcesFactory">resource factory to use</param>
        public RecorderModule(ResourcesFactory resourcesFactory) :
			base(resourcesFactory)
        {
			// No implementation needed
        }

        #region IRecorderModule implementation

		/// <inheritdoc/>
		public IEnumerable<IArchive> Archives
		{
			get { return GetResources<Archive>(); }
		}
		
        /// <inheritdoc/>
        public IArchive CreateArchive(string name)
        {
            // The callback receives the newly built archive and copies the given name onto it.
            return CreateResource<Archive>(archive => {
                archive.Name = name;
            });
        }

        /// <inheritdoc/>
        public IEnumerable<IRecordedStream> RecordedStreams
        {
            get { return GetResources<RecordedStream>(); }
        }

        /// <inheritdoc/>
        public IRecordedStream CreateRecordedStream()
        {
	        // An empty array yields a recorded stream with no source streams.
	        return CreateRecordedStream(new Guid[0]);
        }

        /// <inheritdoc/>
        public IRecordedStream CreateRecordedStream(Guid sourceStream)
        {
	        return CreateRecordedStream(new[] { sourceStream });
		}

		/// <inheritdoc/>
		public IRecordedStream CreateRecordedStream(IEnumerable<Guid> sourceStreams)
		{
			return CreateResource<RecordedStream>(recordedStream => {
				if (sourceStreams.Any()) {
					// CreateSourceStream is called once per Guid, so a duplicate Guid is passed on
					// twice.
					sourceStreams.ForEach(sourceUid => recordedStream.CreateSourceStream(sourceUid));
				}
			});
		}
        #endregion
    }
}
