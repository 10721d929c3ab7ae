/*
 * Maps a video recording schedule onto protocol elements, reading and writing named child elements
 * through ComplexElement helpers and converting between SDK strings and typed values. A scheduler
 * holds a days element whose children are wrapped as days; each day holds an intervals element
 * whose children are wrapped as intervals, each with a recording trigger and its source event. The
 * Days and Intervals properties build fresh wrappers on every read, so wrappers share state only
 * through the underlying protocol elements. Create and remove methods edit those elements and flag
 * the module as changed only after a successful edit, and CopyFrom clears this scheduler before
 * rebuilding it from another.
 */
using System;
using System.Collections.Generic;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Extensions;
using Spark.Protocol.Interop.Common;

namespace Spark.Client.Sdk.Protocol
{
    [ElementName("recording_trigger")]
    class RecordedStreamTrigger : ComplexElement, IRecordedStreamTrigger
    {
        public RecordedStreamTrigger() {}

        public RecordedStreamTrigger(Resource resource, Element protocolElement) : base(resource, protocolElement) {}

        [ElementName("trigger")]
        public TriggerType Trigger
        {
            // When no trigger element is present, the default handed in is the SDK string of
            // Continuous, so such a trigger reads back as Continuous.
            get { return GetElementValue(() => Trigger, TriggerType.Continuous.ToSdkString()).ToSdkTriggerType(); }
            set { SetElementValue(() => Trigger, value.ToSdkString()); }
        }

        [ElementName("source_event")]
        public EventReference SourceEvent { get { return GetComplexElement(() => SourceEvent); } }
        /// <summary>
        /// The explicit interface member returns the same wrapper, so edits made through either
        /// view reach the same protocol element.
        /// </summary>
        IEventReference IRecordedStreamTrigger.SourceEvent { get { return SourceEvent; } }
    }

    [ElementName("interval")]
    class RecordedStreamSchedulerDayInterval : ComplexElement, IRecordedStreamSchedulerDayInterval
    {
        public RecordedStreamSchedulerDayInterval() {}

        public RecordedStreamSchedulerDayInterval(Resource resource, Element protocolElement) : base(resource, protocolElement) {}

        [ElementName("recording_trigger")]
        public RecordedStreamTrigger Trigger { get { return GetComplexElement(() => Trigger); } }
        IRecordedStreamTrigger IRecordedStreamSchedulerDayInterval.RecordingTrigger { get { return Trigger; } }

        [ElementName("start")]
        public TimeSpan Begin
        {
            get { return GetElementValue(() => Begin, string.Empty).ToSdkTimeSpan(); }
            // Times are written with ToSdkStringInterval rather than ToSdkString, so Begin and End
            // share the interval string format that ToSdkTimeSpan reads back.
            set { SetElementValue(() => Begin, value.ToSdkStringInterval()); }
        }

        [ElementName("end")]
        public TimeSpan End
        {
            get { return GetElementValue(() => End, string.Empty).ToSdkTimeSpan(); }
            set { SetElementValue(() => End, value.ToSdkStringInterval()); }
        }
    }

    [ElementName("day")]
    class RecordedStreamSchedulerDay : ComplexElement, IRecordedStreamSchedulerDay
    {
        public RecordedStreamSchedulerDay() {}

        public RecordedStreamSchedulerDay(Resource resource, Element protocolElement) : base(resource, protocolElement) {}

        [ElementName("intervals")]
        public IEnumerable<IRecordedStreamSchedulerDayInterval> Intervals
        {
            get
            {
                // Each read wraps the current child elements in new objects and returns an empty
                // list when the intervals element is absent, so two reads never yield the same
                // wrapper instances.
                var result = new List<RecordedStreamSchedulerDayInterval>();
                var elem = GetElement(() => Intervals);
                if (elem != null)
                    elem.Elements.ForEach(e => result.Add(new RecordedStreamSchedulerDayInterval(Resource, e)));
                return result;
            }
        }

        [ElementName("name")]
        public DayNames Name
        {
            get { return GetElementValue(() => Name, string.Empty).ToSdkDayName(); }
            set { SetElementValue(() => Name, value.ToSdkString()); }
        }

        /// <summary>
        /// Creates a zero-length interval from 0:00 to 0:00, which passes validation because begin
        /// may equal end.
        /// </summary>
        public IRecordedStreamSchedulerDayInterval CreateInterval() { return CreateInterval(TimeSpan.Zero, TimeSpan.Zero); }
        public IRecordedStreamSchedulerDayInterval CreateInterval(TimeSpan begin, TimeSpan end)
        {
            // Both times must be non-negative and begin must not exceed end; equal values are
            // allowed, while begin 08:00 with end 06:00 throws InvalidOperationException. No upper
            // bound is checked.
            if (begin.Ticks < 0) throw new ArgumentException("Value cannot be negative.", "begin");
            if (end.Ticks < 0) throw new ArgumentException("Value cannot be negative.", "end");
            if (begin > end) throw new InvalidOperationException("Begin value must be lower than end value, interval duration MUST be positive.");

            // If the intervals container or the new element is missing, the method returns null
            // without raising the change flag.
            var intervals = GetElement(() => Intervals);
            if (intervals != null)
            {
                var elem = intervals.Create();
                if (elem != null)
                {
                    var result = new RecordedStreamSchedulerDayInterval(Resource, elem);
                    result.Begin = begin;
                    result.End = end;
                    UpdateModuleHasChanges();
                    return result;
                }
            }
            return null;
        }

        public bool RemoveInterval(IRecordedStreamSchedulerDayInterval interval)
        {
            // Only this concrete wrapper type can be removed; null or other implementations return
            // false. The match is made on ProtocolElement, so a wrapper from an earlier Intervals
            // read still finds its element.
            var recordedStreamSchedulerDayInterval = interval as RecordedStreamSchedulerDayInterval;
            if (recordedStreamSchedulerDayInterval != null)
            {
                var intervals = GetElement(() => Intervals);
                if (intervals != null)
                {
                    var result = intervals.Remove(recordedStreamSchedulerDayInterval.ProtocolElement);
                    // The change flag is raised only when Remove reports that an element was
                    // actually removed.
                    if (result)
                        UpdateModuleHasChanges();
                    return result;
                }
            }
            return false;
        }

        IEnumerable<IInterval> ISchedulerDay.Intervals { get { return Intervals; } }
        IInterval ISchedulerDay.CreateInterval() { return CreateInterval(); }
        IInterval ISchedulerDay.CreateInterval(TimeSpan begin, TimeSpan end) { return CreateInterval(begin, end); }
        /// <summary>
        /// An IInterval that is not a day interval becomes null in the cast, and the call returns
        /// false.
        /// </summary>
        bool ISchedulerDay.RemoveInterval(IInterval interval) { return RemoveInterval(interval as IRecordedStreamSchedulerDayInterval); }
    }

    [ElementName("scheduler")]
    class RecordedStreamScheduler : ComplexElement, IRecordedStreamScheduler
    {
        public RecordedStreamScheduler() {}

        public RecordedStreamScheduler(Resource resource, Element protocolElement) : base(resource, protocolElement) {}

        [ElementName("days")]
        public IEnumerable<IRecordedStreamSchedulerDay> Days
        {
            get
            {
                var result = new List<RecordedStreamSchedulerDay>();
                var elem = GetElement(() => Days);
                if (elem != null)
                    elem.Elements.ForEach(e => result.Add(new RecordedStreamSchedulerDay(Resource, e)));
                return result;
            }
        }
        IEnumerable<ISchedulerDay> IScheduler.Days { get { return Days; } }

        public IRecordedStreamSchedulerDay CreateDay(DayNames dayName)
        {
            // Only one day per name is allowed: calling CreateDay(Monday) when a Monday already
            // exists returns null and edits nothing.
            if (Days.None(d => d.Name == dayName))
            {
                var days = GetElement(() => Days);
                if (days != null)
                {
                    var elem = days.Create();
                    if (elem != null)
                    {
                        var result = new RecordedStreamSchedulerDay(Resource, elem);
                        // The name is written after the element is created, so the new day is
                        // recognized by the duplicate check on later calls.
                        result.Name = dayName;
                        UpdateModuleHasChanges();
                        return result;
                    }
                }
            }
            return null;
        }
        ISchedulerDay IScheduler.CreateDay(DayNames dayName) { return CreateDay(dayName); }

        public bool RemoveDay(ISchedulerDay day)
        {
            var recordedStreamSchedulerDay = day as RecordedStreamSchedulerDay;
            if (recordedStreamSchedulerDay != null)
            {
                var days = GetElement(() => Days);
                if (days != null)
                {
                    var result = days.Remove(recordedStreamSchedulerDay.ProtocolElement);
                    if (result)
                        UpdateModuleHasChanges();
                    return result;
                }
            }
            return false;
        }

        public void ClearDays()
        {
            // Days returns a snapshot list, so removing days while iterating does not alter the
            // collection being enumerated.
            Days.ForEach(d => RemoveDay(d));
        }

        public void CopyFrom(IRecordedStreamScheduler scheduler)
        {
            if (scheduler == null)
                throw new ArgumentNullException("scheduler");

            // Copying onto itself returns early; without this, the clearing step would empty the
            // source before anything was copied.
            if (this == scheduler)
                return;

            // Clear scheduler
            Days.ForEach(d => RemoveDay(d));

            // Copy from scheduler
            scheduler.Days.ForEach(d =>
            {
                // Each source day is recreated by name, and each interval is copied with its
                // begin, end, trigger type, and source event resource UID and status name; no
                // other fields are carried over.
                var day = CreateDay(d.Name);
                d.Intervals.ForEach(i =>
                {
                    var interval = day.CreateInterval(i.Begin, i.End);
                    // The trigger and source event are existing child elements reached through
                    // GetComplexElement, so values are written into them rather than replacing
                    // them.
                    interval.RecordingTrigger.Trigger = i.RecordingTrigger.Trigger;
                    interval.RecordingTrigger.SourceEvent.ResourceUid = i.RecordingTrigger.SourceEvent.ResourceUid;
                    interval.RecordingTrigger.SourceEvent.StatusName = i.RecordingTrigger.SourceEvent.StatusName;
                });
            });
        }
    }

    [ElementName("target_resource")]
    class RecordingActionTargetsResource : ComplexElement, IRecordingActionTargetsResource
    {
        public RecordingActionTargetsResource() {}

        public RecordingActionTargetsResource(Resource resource, Element protocolElement) : base(resource, protocolElement) {}

        [ElementName("uid")]
        public Guid Uid
        {
            // When no uid element is present, an empty string is handed to ToSdkGuid, and setting
            // the value writes the Guid back in SDK string form.
            get { return GetElementValue(() => Uid, string.Empty).ToSdkGuid(); }
            set { SetElementValue(() => Uid, value.ToSdkString()); }
        }
    }
}
