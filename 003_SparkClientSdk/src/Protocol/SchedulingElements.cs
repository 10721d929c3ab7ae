/*
 * Presents nested protocol elements of a server resource as a weekly schedule: a scheduler holds
 * days, a day holds intervals, and an interval holds action identifiers. Each wrapper reads its
 * children by fetching the collection element tied to a property, then building new wrappers over
 * that element's children on every get. Returned lists are therefore snapshots, not live views.
 * Create and remove calls go through the same collection element, and they call
 * UpdateModuleHasChanges only when something was actually added or removed. Members of the more
 * general scheduler interfaces forward to the typed members here.
 */
namespace Spark.Client.Sdk.Protocol
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Linq.Expressions;

	using Spark.Client.Sdk.Attributes;
	using Spark.Client.Sdk.Extensions;

	using Element = Spark.Protocol.Interop.Common.Element;

	#region Event Scheduler
	[ElementName("scheduler")]
	internal class EventScheduler : ComplexElement, IEventScheduler
	{
		public EventScheduler()
		{
		}
		public EventScheduler(Resource resource, Element protocolElement) : base(resource, protocolElement)
		{
		}

		[ElementName("days")]
		public IEnumerable<IEventSchedulerDay> Days
		{
			get
			{
				var days = new List<EventSchedulerDay>();

				// The expression names the Days property, whose collection element is fetched. A
				// null result means there is no days element, and an empty list is returned.
				var elem = GetElement<IEnumerable<IEventSchedulerDay>>(() => Days);
				if (elem != null)
				{
					elem.Elements.ForEach(
						delegate(Element el)
							{
								days.Add(new EventSchedulerDay(Resource, el));
							}
					);
				}
				return days;
			}
		}
		IEnumerable<ISchedulerDay> IScheduler.Days { get { return Days; } }

		public IEventSchedulerDay CreateDay(DayNames dayName)
		{
			// There is at most one day per DayNames value. If a day with this name exists, nothing
			// is created and null is returned. Null is also returned when the collection element
			// is missing or Create yields nothing.
			if (Days.None(d => d.Name == dayName))
			{
				var elem = GetElement<IEnumerable<IEventSchedulerDay>>(() => Days);
				if (elem != null)
				{
					var elementInterface = elem.Create();
					if (elementInterface != null)
					{
						var day = new EventSchedulerDay(Resource, elementInterface);
						// The name is written only after Create has added the element, so the new
						// day is already in the collection when it gets its name.
						day.Name = dayName;
						UpdateModuleHasChanges();

						return day;
					}
				}
			}
			return null;
		}
		ISchedulerDay IScheduler.CreateDay(DayNames dayName) {return CreateDay(dayName);}

		public bool RemoveDay(ISchedulerDay day)
		{
			// Only an EventSchedulerDay carries the ProtocolElement needed for removal. A null
			// argument or any other ISchedulerDay implementation returns false and leaves the
			// collection untouched.
			var eventSchedulerDayInterface = day as EventSchedulerDay;
			if(eventSchedulerDayInterface != null)
			{
				var elem = GetElement<IEnumerable<IEventSchedulerDay>>(() => Days);
				if(elem != null)
				{
					bool returnValue = elem.Remove(eventSchedulerDayInterface.ProtocolElement);
					// The change flag is raised only for a successful removal, so removing the
					// same day twice marks the module once.
					if(returnValue)
					{
						UpdateModuleHasChanges();
					}
					return returnValue;
				}
			}
			return false;
		}

		public void ClearDays()
		{
			// Removing inside the loop does not disturb it, because Days returns a newly built
			// list rather than the element collection. The results of RemoveDay are ignored.
			Days.ForEach(
				delegate(IEventSchedulerDay d)
					{
						RemoveDay(d);
					}
			);
		}
	}
	#endregion

	#region Event Scheduler Day
	[ElementName("day")]
	internal class EventSchedulerDay : ComplexElement, IEventSchedulerDay
	{
		public EventSchedulerDay()
		{
		}
		public EventSchedulerDay(Resource resource, Element protocolElement) : base(resource, protocolElement)
		{
		}

		[ElementName("intervals")]
		public IEnumerable<IEventSchedulerDayInterval> Intervals
		{
			get
			{
				var intervals = new List<EventSchedulerDayInterval>();

				var elem = GetElement<IEnumerable<IEventSchedulerDayInterval>>(() => Intervals);
				if(elem != null)
				{
					elem.Elements.ForEach(
						delegate(Element el)
							{
								intervals.Add(new EventSchedulerDayInterval(Resource, el));
							}
					);
				}
				return intervals;
			}
		}

		[ElementName("name")]
		public DayNames Name
		{
			get
			{
				// Reads convert the stored text with ToSdkDayName, and the setter writes
				// ToSdkString, so both directions go through these SDK converters.
				return GetElementValue<DayNames>(() => Name, string.Empty).ToSdkDayName();
			}
			set
			{
				SetElementValue<DayNames>(() => Name, value.ToSdkString());
			}
		}

		public IEventSchedulerDayInterval CreateInterval()
		{
			// Zero for both bounds passes the checks in the overload below, because equal bounds
			// are accepted.
			return CreateInterval(TimeSpan.Zero, TimeSpan.Zero);
		}

		public IEventSchedulerDayInterval CreateInterval(TimeSpan begin, TimeSpan end)
		{
			// All checks run before any element is created, so a rejected call leaves the day
			// unchanged. For example, 08:00 to 17:00 passes and 10:00 to 09:00 fails the begin >
			// end test. 09:00 to 09:00 passes, since only a strictly larger begin is rejected.
			if (begin.Ticks < 0)
			{
				throw new ArgumentException("Value cannot be negative.", "begin");
			}
			if (end.Ticks < 0)
			{
				throw new ArgumentException("Value cannot be negative.", "end");
			}
			if (begin > end)
			{
				throw new InvalidOperationException("Begin value must be lower than end value, interval duration MUST be positive.");
			}

			var elem = GetElement<IEnumerable<IEventSchedulerDayInterval>>(() => Intervals);
			if (elem != null)
			{
				var elementInterface = elem.Create();
				if (elementInterface != null)
				{
					var interval = new EventSchedulerDayInterval(Resource, elementInterface);
					// Both bounds are written through the property setters, which store them as
					// text with ToSdkStringInterval.
					interval.Begin = begin;
					interval.End = end;
					UpdateModuleHasChanges();

					return interval;
				}
			}
			return null;
		}

		public bool RemoveInterval(IEventSchedulerDayInterval interval)
		{
			var eventSchedulerDayIntervalInterface = interval as EventSchedulerDayInterval;
			if (eventSchedulerDayIntervalInterface != null)
			{
				var elem = GetElement<IEnumerable<IEventSchedulerDayInterval>>(() => Intervals);
				if (elem != null)
				{
					bool returnValue = elem.Remove(eventSchedulerDayIntervalInterface.ProtocolElement);
					if (returnValue)
					{
						UpdateModuleHasChanges();
					}
					return returnValue;
				}
			}
			return false;
		}

		IEnumerable<IInterval> ISchedulerDay.Intervals
		{
			get
			{
				return Intervals;
			}
		}
		IInterval ISchedulerDay.CreateInterval(){return CreateInterval();}
		IInterval ISchedulerDay.CreateInterval(TimeSpan begin, TimeSpan end){return CreateInterval(begin, end);}
		/// <summary>
		/// An argument that is not an IEventSchedulerDayInterval casts to null, so RemoveInterval
		/// returns false.
		/// </summary>
		bool ISchedulerDay.RemoveInterval(IInterval interval){return RemoveInterval(interval as IEventSchedulerDayInterval);}
	}
	#endregion

	#region Event Scheduler Day Interval
	[ElementName("interval")]
	internal class EventSchedulerDayInterval : ComplexElement, IEventSchedulerDayInterval
	{
		public EventSchedulerDayInterval()
		{
		}
		public EventSchedulerDayInterval(Resource resource, Element protocolElement) : base(resource, protocolElement)
		{
		}

		[ElementName("actions")]
		public IEnumerable<IEventSchedulerDayIntervalAction> Actions
		{
			get
			{
				var actions = new List<EventSchedulerDayIntervalAction>();

				var elem = GetElement<IEnumerable<IEventSchedulerDayIntervalAction>>(() => Actions);
				if (elem != null)
				{
					elem.Elements.ForEach(
						delegate(Element el)
						{
							actions.Add(new EventSchedulerDayIntervalAction(Resource, el));
						}
					);
				}
				return actions;
			}
		}
		IEnumerable<IEventSchedulerDayIntervalAction> IEventSchedulerDayInterval.Actions
		{
			get
			{
				return Actions;
			}
		}
		
		/// <summary>
		/// There is no duplicate check, so adding the same uid twice creates two action elements
		/// with that identifier.
		/// </summary>
		public IEventSchedulerDayIntervalAction AddAction(Guid uid)
		{
			var elem = GetElement<IEnumerable<IEventSchedulerDayIntervalAction>>(() => Actions);
			if(elem != null)
			{
				var elementInterface = elem.Create();
				if(elementInterface != null)
				{
					var action = new EventSchedulerDayIntervalAction(Resource, elementInterface);
					action.Uid = uid;
					UpdateModuleHasChanges();

					return action;
				}
			}
			return null;
		}

		public bool ClearAction()
		{
			bool returnValue = false;

			// Actions is a new list, so removing elements during the loop does not change the
			// sequence being walked. The method returns true if at least one removal succeeded,
			// and each success raises the change flag again.
			foreach (var el in Actions)
			{
				var cel = el as EventSchedulerDayIntervalAction;
				if (cel != null)
				{
					var elem = GetElement<IEnumerable<IEventSchedulerDayIntervalAction>>(() => Actions);
					if (elem != null)
					{
						if (elem.Remove(cel.ProtocolElement))
						{
							UpdateModuleHasChanges();
							returnValue = true;
						}
					}
				}
			}
			return returnValue;
		}

		public bool RemoveAction(IEventSchedulerDayIntervalAction eventSchedulerDayIntervalAction)
		{
			// A null argument or a foreign implementation falls through to false without fetching
			// or touching the collection.
			var eventSchedulerDayIntervalActionInterface = eventSchedulerDayIntervalAction as EventSchedulerDayIntervalAction;
			if(eventSchedulerDayIntervalActionInterface != null)
			{
				var elem = GetElement<IEnumerable<IEventSchedulerDayIntervalAction>>(() => Actions);
				if(elem != null)
				{
					bool returnValue = elem.Remove(eventSchedulerDayIntervalActionInterface.ProtocolElement);
					if(returnValue)
					{
						UpdateModuleHasChanges();
					}
					return returnValue;
				}
			}
			return false;
		}

		public IEnumerable<IAction> QueryIntervalActions()
		{
			// Actions is read once, right here. Only the Uid projection is deferred until
			// GetResources enumerates the identifiers.
			var actionsGuid = Actions.Select(ac => ac.Uid);
			return Resource.client.GetResources<IAction>(actionsGuid);
		}

		[ElementName("start")]
		public TimeSpan Begin
		{
			get
			{
				// Begin and End use the same conversion pair: ToSdkStringInterval when writing and
				// ToSdkTimeSpan when reading.
				return GetElementValue<TimeSpan>(() => Begin, string.Empty).ToSdkTimeSpan();
			}
			set
			{
				SetElementValue<TimeSpan>(() => Begin, value.ToSdkStringInterval());
			}
		}
		
		[ElementName("end")]
		public TimeSpan End
		{
			get
			{
				return GetElementValue<TimeSpan>(() => End, string.Empty).ToSdkTimeSpan();
			}
			set
			{
				SetElementValue<TimeSpan>(() => End, value.ToSdkStringInterval());
			}
		}
	}
	#endregion

	#region Event Scheduler Day Interval Action
	[ElementName("action")]
	internal class EventSchedulerDayIntervalAction : ComplexElement, IEventSchedulerDayIntervalAction
	{
		public EventSchedulerDayIntervalAction()
		{
		}
		public EventSchedulerDayIntervalAction(Resource resource, Element protocolElement) : base(resource, protocolElement)
		{
		}

		[ElementName("uid")]
		public Guid Uid
		{
			get
			{
				// Uid is stored as text with ToSdkString and parsed back with ToSdkGuid. AddAction
				// sets it immediately after creating the element.
				return GetElementValue<Guid>(() => Uid, string.Empty).ToSdkGuid();
			}
			set
			{
				SetElementValue<Guid>(() => Uid, value.ToSdkString());
			}
		}
	}
	#endregion
}
