/*
 * Keeps one alarm row's display values for the alarm grid and tells bindings when they change.
 * Initialize copies an alarm into the fields, either through the notifying setters or silently,
 * and falls back to placeholder values for null. UpdateFromAlarmStatus later refreshes category,
 * status and assignee when a status for the same alarm arrives. Culture change messages from the
 * broker re-raise Assignee so its localized none text is re-read, and selecting or deselecting the
 * row broadcasts a selection message. Dispose ends the broker subscription and sets the flag that
 * the culture callback checks.
 */
namespace Spark.Client.Presentation.ComponentModel
{
  using System;
  using System.Diagnostics.CodeAnalysis;
  using System.ComponentModel;

  using Topics.Radical.ComponentModel.Messaging;
  using Spark.Utils;
  using Spark.Client.Messaging;
  using Spark.Client.Sdk;
  using Spark.Localization;

  /// <summary>
  /// Lightweight view model for a single alarm row in the alarm grid.
  /// </summary>
  public class AlarmGridViewItemViewModelLight : INotifyPropertyChanged, IDisposable
  {
    /// <summary>
    /// Used both to receive culture change messages and to broadcast selection changes; Dispose
    /// unsubscribes this instance from it.
    /// </summary>
    private readonly IMessageBroker broker;
    private readonly ISmartDispatcher dispatcher;
    /// <summary>
    /// Only read by CanBeSelected, to compare the assignee with the current session's user name.
    /// </summary>
    private readonly IClientSdk clientSdk;

    /// <summary>
    /// Set once by Dispose; the culture callback's predicate reads it so a disposed row stops
    /// raising the refresh.
    /// </summary>
    private bool disposed;
    
    #region Fields
    private IAlarm alarm;

    private Int64 id;
    private Guid uid;
    private Boolean isSelected;

    private String description;
    private String category;    
    private AlarmStatusType status;
    private UInt16 priority;
    private DateTime triggerTime;
    /// <summary>
    /// Raw user name as received; the value NONE is kept here and only turned into localized text
    /// by Assignee.
    /// </summary>
    private String originalAssignee;

    #endregion

    #region Ctor.
    #pragma warning disable 693
    /// <summary>
    /// Initializes a new instance of the <see cref="AlarmGridViewItemViewModelLight"/> class.
    /// </summary>
    /// <param name="broker">The broker.</param>
    /// <param name="dispatcher">The dispatcher associated with the UI-thread.</param>
    /// <param name="clientSdk"></param>
    public AlarmGridViewItemViewModelLight(
     IMessageBroker broker,
     ISmartDispatcher dispatcher, IClientSdk clientSdk)
    {
      this.broker = broker;
      this.dispatcher = dispatcher;
      this.clientSdk = clientSdk;

      disposed = false;
      alarm = null;
      id = 0;
      uid = Guid.Empty;
      isSelected = false;
      description = string.Empty;
      category = string.Empty;
      status = AlarmStatusType.New;
      priority = 0;
      triggerTime = DateTime.MinValue;
      originalAssignee = string.Empty;

      // Only Assignee is re-raised, because it is the only property whose text comes from Strings
      // at read time; Description, Category and the other strings hold text fixed when they were
      // set, so they keep the earlier language.
      this.broker.Subscribe<Spark.Utils.Messaging.CultureChanged>(this, InvocationModel.Default, (s, m) =>
      {
        // The second delegate returns false once Dispose has run, and is handed to the dispatcher
        // together with the notification.
        this.dispatcher.SafeAccessAsync(() =>
        {
          if (PropertyChanged != null)
          {
            // Trigger updates of these properties to get a refreshed language
            PropertyChanged(this, new PropertyChangedEventArgs("Assignee"));
          }
        }, () => (this.disposed == false));
      });

    }
    #pragma warning restore 693
    #endregion

    #region Methods

    /// <summary>
    /// Initializes the specified alarm.
    /// </summary>
    /// <param name="alarm">The alarm.</param>
    public void Initialize(IAlarm alarm, bool fireOnPropertyChanged = true)
    {
      // Alarm is always assigned through its setter, so an Alarm change notification can fire even
      // when fireOnPropertyChanged is false.
      Alarm = alarm;

      if (alarm != null)
      {
        // Each setter compares old and new values and raises only for properties that actually
        // differ, so re-initializing with an identical alarm raises nothing.
        if (fireOnPropertyChanged)
        {
          this.Id = alarm.Id;
          this.Uid = alarm.Uid;
          this.Description = alarm.Name;
          this.Category = alarm.Category;
          this.Status = alarm.Status;
          this.Priority = alarm.Priority;
          // ToLocalTime converts a UTC or unspecified time to the machine's zone, e.g. 10:00 UTC
          // shows as 12:00 on a UTC+2 machine; a time already marked local is unchanged.
          this.TriggerTime = alarm.SignaledTime.ToLocalTime();
          // UserName is read without a null check on Assignee, so an alarm without an assignee
          // object would throw here.
          this.OriginalAssignee = alarm.Assignee.UserName;
        }
        else
        {
          // Fields are written directly and no events fire, so a view already bound to this row
          // keeps showing its old values.
          this.id = alarm.Id;
          this.uid = alarm.Uid;
          this.description = alarm.Name;
          this.category = alarm.Category;
          this.status = alarm.Status;
          this.priority = alarm.Priority;
          this.triggerTime = alarm.SignaledTime.ToLocalTime();
          this.originalAssignee = alarm.Assignee.UserName;
        }
      }
      else
      {
        // A null alarm leaves a placeholder row: zero ids, New status, MinValue time and the
        // localized not-available text in every text column, the assignee included.
        if (fireOnPropertyChanged)
        {
          this.Id = 0;
          this.Uid = Guid.Empty;
          this.Description = Strings.NotAvailable;
          this.Category = Strings.NotAvailable;
          this.Status = AlarmStatusType.New;
          this.Priority = 0;
          this.TriggerTime = DateTime.MinValue;
          this.OriginalAssignee = Strings.NotAvailable;
        }
        else
        {
          this.id = 0;
          this.uid = Guid.Empty;
          this.description = Strings.NotAvailable;
          this.category = Strings.NotAvailable;
          this.status = AlarmStatusType.New;
          this.priority = 0;
          this.triggerTime = DateTime.MinValue;
          this.originalAssignee = Strings.NotAvailable;
        }
      }
    }
    #endregion

    #region Properties

    /// <summary>
    /// Gets or sets the alarm.
    /// </summary>
    /// <value>The alarm.</value>
    public IAlarm Alarm
    {
      get { return this.alarm; }
      private set
      {
        // object.Equals treats two null alarms as equal and otherwise defers to the alarm's own
        // Equals.
        if (object.Equals(this.alarm, value) == false)
        {
          this.alarm = value;

          if (this.PropertyChanged != null)
          {
            this.PropertyChanged(this, new PropertyChangedEventArgs("Alarm"));
          }
        }
      }
    }

    /// <summary>
    /// Gets the id.
    /// </summary>
    /// <value>The id.</value>
    public Int64 Id
    {
      get { return this.id; }
      private set
      {
        if (object.Equals(this.id, value) == false)
        {
          this.id = value;

          if (this.PropertyChanged != null)
          {
            this.PropertyChanged(this, new PropertyChangedEventArgs("Id"));
          }
        }
      }
    }

    /// <summary>
    /// Gets or sets the uid.
    /// </summary>
    /// <value>
    /// The uid.
    /// </value>
    public Guid Uid
    {
      get { return this.uid; }
      private set
      {
        if (object.Equals(this.uid, value) == false)
        {
          this.uid = value;

          if (this.PropertyChanged != null)
          {
            this.PropertyChanged(this, new PropertyChangedEventArgs("Uid"));
          }
        }
      }
    }

    /// <summary>
    /// True when either the assignee or the SDK is missing; otherwise true only when the raw
    /// assignee equals the current session's user name or Assignee shows the localized none text. Example: after
    /// Initialize(null) the assignee is the not-available text, so with an SDK and a session named
    /// differently the result is false. A null session makes the ?. yield null, leaving only the
    /// none comparison able to succeed.
    /// </summary>
    public Boolean CanBeSelected
    {
      get { return this.OriginalAssignee != null && this.clientSdk != null ? this.OriginalAssignee == this.clientSdk.GetCurrentUserSession()?.Name || this.Assignee == Strings.None : true; }
    }
    
    /// <summary>
    /// Gets or sets a value indicating whether this instance is selected.
    /// </summary>
    /// <value>
    /// 	<c>true</c> if this instance is selected; otherwise, <c>false</c>.
    /// </value>
    public bool IsSelected
    {
      get { return this.isSelected; }
      set
      {
        // The broadcast below goes out only when the value really changes, and after the field is
        // updated, so listeners reading the row see the new state.
        if (object.Equals(this.isSelected, value) == false)
        {
          this.isSelected = value;

          if (this.PropertyChanged != null)
          {
            this.PropertyChanged(this, new PropertyChangedEventArgs("IsSelected"));
          }

          // Sent with this row as sender on every real selection change, in both directions.
          this.broker.Broadcast(this, new AlarmGridViewItemViewModelSelectionChanged());
        }
      }
    }
    
    /// <summary>
    /// Gets or sets the description.
    /// </summary>
    /// <value>The description.</value>
    public String Description
    {
      get { return this.description; }
      private set
      {
        if (object.Equals(this.description, value) == false)
        {
          this.description = value;

          if (this.PropertyChanged != null)
          {
            this.PropertyChanged(this, new PropertyChangedEventArgs("Description"));
          }
        }
      }
    }

    /// <summary>
    /// Gets or sets the category.
    /// </summary>
    /// <value>The category.</value>
    public String Category
    {
      get { return this.category; }
      private set
      {
        if (object.Equals(this.category, value) == false)
        {
          this.category = value;

          if (this.PropertyChanged != null)
          {
            this.PropertyChanged(this, new PropertyChangedEventArgs("Category"));
          }
        }
      }
    }

    /// <summary>
    /// Gets or sets the status.
    /// </summary>
    /// <value>The status.</value>
    public AlarmStatusType Status
    {
      get { return this.status; }
      private set
      {
        if (object.Equals(this.status, value) == false)
        {
          this.status = value;

          if (this.PropertyChanged != null)
          {
            this.PropertyChanged(this, new PropertyChangedEventArgs("Status"));
          }
        }
      }
    }

    /// <summary>
    /// Gets or sets the priority.
    /// </summary>
    /// <value>The priority.</value>
    public UInt16 Priority
    {
      get { return this.priority; }
      private set
      {
        if (object.Equals(this.priority, value) == false)
        {
          this.priority = value;

          if (this.PropertyChanged != null)
          {
            this.PropertyChanged(this, new PropertyChangedEventArgs("Priority"));
          }
        }
      }
    }

    /// <summary>
    /// Gets or sets the time.
    /// </summary>
    /// <value>The time.</value>
    public DateTime TriggerTime
    {
      get { return this.triggerTime; }
      private set
      {
        if (object.Equals(this.triggerTime, value) == false)
        {
          this.triggerTime = value;

          if (this.PropertyChanged != null)
          {
            this.PropertyChanged(this, new PropertyChangedEventArgs("TriggerTime"));
          }
        }
      }
    }

    /// <summary>
    /// Gets or sets the assignee.
    /// </summary>
    /// <value>The assignee.</value>
    public String Assignee
    {
      // Maps the exact, case-sensitive raw value NONE to Strings.None at read time, which is why
      // culture changes only need to re-raise this name; any other value, null included, passes
      // through unchanged.
      get { return this.originalAssignee == "NONE" ? Strings.None : this.originalAssignee; }
    }

    /// <summary>
    /// Gets or sets the original assignee.
    /// </summary>
    /// <value>The original assignee.</value>
    public String OriginalAssignee
    {
      get { return this.originalAssignee; }
      private set
      {
        if (object.Equals(this.originalAssignee, value) == false)
        {
          this.originalAssignee = value;

          if (this.PropertyChanged != null)
          {
            // A change here always changes what Assignee shows, so both names are raised in order.
            this.PropertyChanged(this, new PropertyChangedEventArgs("OriginalAssignee"));
            // Also trigger notification from the localized assignee-property
            this.PropertyChanged(this, new PropertyChangedEventArgs("Assignee"));
          }
        }
      }
    }
    #endregion

    #region Implementation of INotifyPropertyChanged
    /// <summary>
    /// Occurs when a property value changes.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;
    #endregion

    /// <summary>
    /// Updates the AlarmStatus of this alarm.
    /// </summary>
    /// <param name="alarmStatus">The new alarm-status.</param>
    public void UpdateFromAlarmStatus(IAlarmStatus alarmStatus)
    {
      // Both Id and Uid must match, so a null status or one for another alarm is ignored without
      // error.
      if (alarmStatus != null && this.Id == alarmStatus.Id && this.Uid == alarmStatus.Uid)
      {
        // The underlying alarm is updated first so Alarm stays in step with the row values set
        // after it.
        this.Alarm.UpdateFromAlarmStatus(alarmStatus);
        // Only category, status and assignee are refreshed here; description, priority and trigger
        // time keep the values from Initialize.
        this.Category = alarmStatus.Category;
        this.Status = alarmStatus.Status;
        this.OriginalAssignee = alarmStatus.Assignee.UserName;
      }
    }

    #region Disposable pattern
    /// <summary>
    /// Releases unmanaged and - optionally - managed resources
    /// </summary>
    /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
    protected virtual void Dispose(Boolean disposing)
    {
      // Repeated calls do nothing after the first.
      if (this.disposed == false)
      {
        if (disposing == true)
        {
          // Removes every subscription this instance holds, so later culture changes no longer
          // reach the row.
          this.broker.Unsubscribe(this);
        }

        this.disposed = true;
      }
    }

    /// <summary role="inheritdoc" />
    public void Dispose()
    {
      // Always passes true, so the broker subscription is removed; nothing in this class calls the
      // false branch.
      this.Dispose(true);
    }
    #endregion
  }
}
