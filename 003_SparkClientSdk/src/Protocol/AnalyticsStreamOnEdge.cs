/*
 * Represents an analytics stream on the edge of a video input, resolving its related device and
 * video input through its parent resource. After initialization and on every status change, it
 * gets configuration options from the parent device, caching the first result. It then works out
 * which analytics types in those options have matching statuses on this stream. AnalyticTypes is
 * replaced only when the result differs. Because the fetch is asynchronous, AnalyticTypes may stay
 * empty until the callback runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Extensions;
using Spark.Client.Sdk.Protocol;
using Spark.Client.Sdk.Protocol.Factories;
using Spark.Protocol.Interop.Common;

namespace Spark.Client.Sdk.Protocol
{
    [ResourceType("analyticsstreamedge")]
    internal class AnalyticsStreamOnEdge : AnalyticsStream,
        IAnalyticsStreamOnEdge
    {
        /// <summary>
        /// Holds the result of the first fetch that returns options; while it stays null, later
        /// calls fetch again.
        /// </summary>
        private DeviceConfigurationsOptions configurationOptions;

        public AnalyticsStreamOnEdge(ResourcesFactory resourcesFactory, PlayersFactory playersFactory)
            : base(resourcesFactory, playersFactory)
        {
            // Starts empty so that updateActiveTypes has a non-null list to compare against.
            AnalyticTypes = new AnalyticsStreamOnEdgeType[0];
        }

        protected override void InternalInitialize(SparkProtocolClientSdk client, EntityReference entityReference, Module module,
            Spark.Protocol.Interop.Common.Resource protocolResource, Resource parent = null)
        {
            base.InternalInitialize(client, entityReference, module, protocolResource, parent);

            // During initialization, a change of types is stored without raising the
            // resource-changed event.
            updateActiveTypes(false);
        }

        [ElementName("description")]
        public string Description
        {
            get
            {
                return GetElementValue(() => Description, string.Empty);
            }
            set
            {
                SetElementValue(() => Description, value);
            }
        }

        public IVideoInput ParentVideoInput
        {
            get
            {
                return Parent as VideoInput;
            }
        }

        /// <summary>
        /// The device uid is the parent video input's ParentUid, or Guid.Empty when the parent is
        /// not a VideoInput.
        /// </summary>
        public override Guid RelatedDeviceUid
        {
            get
            {
                var parent = ParentVideoInput;
                if (parent != null)
                {
                    return parent.ParentUid;
                }

                return Guid.Empty;
            }
        }

        public override IDevice RelatedDevice
        {
            get
            {
                var parent = ParentVideoInput;
                if (parent != null)
                {
                    return parent.ParentDevice;
                }

                return null;
            }
        }

        /// <summary>
        /// Returns ParentUid directly, without the VideoInput check that RelatedVideoInput applies.
        /// </summary>
        public override Guid RelatedVideoInputUid
        {
            get
            {
                return ParentUid;
            }
        }

        public override IVideoInput RelatedVideoInput
        {
            get
            {
                return ParentVideoInput;
            }
        }

        public IEnumerable<IAnalyticsStreamOnEdgeType> AnalyticTypes { get; private set; }

        /// <summary>
        /// Picks the archive used by the most enabled recorded streams of the parent video input.
        /// Example: streams on archives A, A and B give A with count 2. On a tie, the group met
        /// first wins, because only a strictly greater count replaces the choice. The result is
        /// Guid.Empty when there is no parent or no enabled stream with an archive.
        /// </summary>
        public override Guid FindBestRecordedStreamsArchiveUid()
        {
            if (ParentVideoInput == null)
            {
                return Guid.Empty;
            }

            var archives =
                ParentVideoInput
                    .RecordedStreams
                    .Where(rs => rs.Enabled && rs.ArchiveUid != Guid.Empty)
                    .GroupBy(rs => rs.ArchiveUid)
                    .Select(elem => new Tuple<Guid, int>(elem.Key, elem.Count()));

            var archiveUid = Guid.Empty;
            var mostUsedArchiveCount = 0;
            archives.ForEach(it =>
            {
                if (it.Item2 > mostUsedArchiveCount)
                {
                    mostUsedArchiveCount = it.Item2;
                    archiveUid = it.Item1;
                }
            });

            return archiveUid;
        }

        internal override void FireOnStatusChanged(StatusEventArgs e)
        {
            // Types are refreshed before the base status event is raised; the refresh itself may
            // finish later, in the fetch continuation.
            updateActiveTypes();

            base.FireOnStatusChanged(e);
        }

        private void updateActiveTypes(bool fireOnResourceChanged = true)
        {
            getConfigurationOptions(configOptions =>
            {
                // Only the first video input and its first analytics stream in the options are
                // used.
                var es = configOptions
                    ?.VideoInputs
                    .FirstOrDefault()
                    ?.AnalyticsStreams
                    .FirstOrDefault()
                    ?.AnalyticsStreamOnEdgeTypes;
                if (es != null)
                {
                    // Reduce the types down to the ones we actually support as StreamStatuses.
                    var activeTypes = new List<IAnalyticsStreamOnEdgeType>();
                    // Status names are matched after digits and hyphens are stripped, so
                    // "motion-1" and "motion2" both join an options entry "motion". Each matched
                    // type becomes one entry that lists its original status names.
                    Statuses.Join(
                            es,
                            status => Regex.Replace(status.Name, "[\\d-]", string.Empty),
                            analyticsStreamName => analyticsStreamName,
                            (status, analyticsStreamName) => new
                            {
                                AnalyticsType = analyticsStreamName,
                                StatusName = status.Name
                            })
                        .GroupBy(it => it.AnalyticsType, it => it.StatusName)
                        .ForEach(grouping =>
                        {
                            activeTypes.Add(new AnalyticsStreamOnEdgeType(grouping.Key, grouping.ToList()));
                        });

                    // AnalyticTypes is replaced, and FireOnResourceChanged raised outside
                    // initialization, only when the new list differs from the current one.
                    if (!activeTypes.SequenceEqual(AnalyticTypes))
                    {
                        AnalyticTypes = activeTypes;

                        if (fireOnResourceChanged)
                        {
                            FireOnResourceChanged();
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Passes the cached options, or null, to the callback. A fetch runs only while nothing is
        /// cached and a parent device exists; in that case the callback runs in the task
        /// continuation rather than before this method returns.
        /// </summary>
        private void getConfigurationOptions(Action<DeviceConfigurationsOptions> onTerminated)
        {
            if (configurationOptions == null && ParentVideoInput != null && ParentVideoInput.ParentDevice != null)
            {
                ParentVideoInput
                    .ParentDevice
                    .GetConfigurationOptions(false)
                    .ContinueWith(response =>
                    {
                        // A failed or canceled fetch still calls back with the null cache, so
                        // updateActiveTypes leaves AnalyticTypes unchanged.
                        if (response.Exception != null || response.IsCanceled)
                        {
                            onTerminated?.Invoke(configurationOptions);
                            return;
                        }

                        configurationOptions = response.Result?.DeviceConfigurationsOptions;

                        onTerminated?.Invoke(configurationOptions);
                    });
            }
            else
            {
                onTerminated?.Invoke(configurationOptions);
            }
        }
    }
}
