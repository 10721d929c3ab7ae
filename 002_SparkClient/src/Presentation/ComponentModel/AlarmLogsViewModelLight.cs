/*
 * Holds one alarm log entry's display values for a log list and raises change notifications for
 * bindings. Initialize copies a log entry into the fields, either through the notifying setters or
 * silently, and falls back to placeholder values when given null. Assignee and Operator translate
 * the raw NONE user name into localized text when read, so a culture change message from the
 * broker re-raises both names. Dispose ends the broker subscription and sets the flag that stops
 * the culture callback.
 */
namespace Spark.Client.Presentation.ComponentModel
{
  using System;
  using System.ComponentModel;

  using Topics.Radical.ComponentModel.Messaging;
  using Spark.Utils;
  using Spark.Client.Sdk;
  using Spark.Localization;

  /// <summary>
  /// Lightweight view model for a single alarm log entry.
  /// </summary>
  public class AlarmLogsViewModelLight : INotifyPropertyChanged, IDisposable
  {
    #region Private variables

    /// <summary>
    /// Source of culture change messages; Dispose unsubscribes this instance.
    /// </summary>
    private readonly IMessageBroker broker;
    private readonly ISmartDispatcher dispatcher;
    private readonly IClientSdk clientSdk;

    /// <summary>
    /// Read by the culture callback's predicate, so the refresh stops after Dispose.
    /// </summary>
    private bool disposed;

    private IAlarmLog alarmLog;

    private Int64 id;
    private Guid uid;

    private String comment;

    private AlarmStatusType statusType;

    private DateTime timestamp;

    /// <summary>
    /// Raw user names as received, here and in the operator field below; NONE stays as is and is
    /// only localized by the Assignee and Operator getters.
    /// </summary>
    private String originalAssignee;

    private String originalOperator;


    #endregion

    #region Ctor.
    /// <summary>
    /// Initializes a new instance of the <see cref="AlarmLogsViewModelLight"/> class.
    /// </summary>
    /// <param name="broker">The broker.</param>
    /// <param name="dispatcher">The dispatcher associated with the UI-thread.</param>
    /// <param name="clientSdk"></param>
    public AlarmLogsViewModelLight(IMessageBroker broker, ISmartDispatcher dispatcher, IClientSdk clientSdk)
    {
      this.broker = broker;
      this.dispatcher = dispatcher;
      this.clientSdk = clientSdk;

      disposed = false;
      alarmLog = null;
      id = 0;
      uid = Guid.Empty;
      comment = string.Empty;
      statusType = AlarmStatusType.New;
      timestamp = DateTime.MinValue;
      originalAssignee = string.Empty;
      originalOperator = string.Empty;

      // Both derived names are raised because both read Strings.None at read time; Comment and
      // other text set from Strings.NotAvailable keep the language they had when set.
      this.broker.Subscribe<Spark.Utils.Messaging.CultureChanged>(this, InvocationModel.Default, (s, m) =>
      {
        // The second delegate reports whether the row is still undisposed and is passed to the
        // dispatcher with the notification.
        this.dispatcher.SafeAccessAsync(() =>
        {
          if (this.PropertyChanged != null)
          {
            // Trigger updates of these properties to get a refreshed language
            this.PropertyChanged(this, new PropertyChangedEventArgs("Assignee"));
            this.PropertyChanged(this, new PropertyChangedEventArgs("Operator"));
          }
        }, () => (this.disposed == false));
      });
    }
    #endregion

    #region Methods

    /// <summary>
    /// Initializes the specified alarm log.
    /// </summary>
    /// <param name="alarmLog">The alarm log.</param>
    public void Initialize(IAlarmLog alarmLog, bool fireOnPropertyChanged = true)
    {
      // AlarmLog goes through its setter in every case, so it may raise a notification even on the
      // silent path.
      AlarmLog = alarmLog;

      if (alarmLog != null)
      {
        // Each setter raises only when its value differs, so re-initializing with an identical
        // entry raises nothing; OriginalAssignee and OriginalOperator each raise two names when
        // they do change.
        if (fireOnPropertyChanged)
        {
          this.Id = alarmLog.Id;
          this.Uid = alarmLog.Uid;
          this.Comment = alarmLog.Comment;
          this.StatusType = alarmLog.Status;
          // ToLocalTime shifts a UTC or unspecified timestamp into the machine's zone, e.g. 08:30
          // UTC reads 09:30 on a UTC+1 machine.
          this.Timestamp = alarmLog.Timestamp.ToLocalTime();
          this.OriginalAssignee = alarmLog.Assignee.UserName;
          // Assignee and Operator are both dereferenced without null checks, so a log entry
          // lacking either object would throw here.
          this.OriginalOperator = alarmLog.Operator.UserName;
        }
        else
        {
          // Fields are written directly and no events fire, so a view already bound to this row
          // keeps its old values.
          this.id = alarmLog.Id;
          this.uid = alarmLog.Uid;
          this.comment = alarmLog.Comment;
          this.statusType = alarmLog.Status;
          this.timestamp = alarmLog.Timestamp.ToLocalTime();
          this.originalAssignee = alarmLog.Assignee.UserName;
          this.originalOperator = alarmLog.Operator.UserName;
        }
      }
      else
      {
        // A null entry becomes a placeholder row: zero ids, New status, MinValue time and the
        // localized not-available text for comment, assignee and operator; since that text is not
        // NONE, Assignee and Operator show it as is.
        if (fireOnPropertyChanged)
        {
          this.Id = 0;
          this.Uid = Guid.Empty;
          this.Comment = Strings.NotAvailable;
          this.StatusType = AlarmStatusType.New;
          this.Timestamp = DateTime.MinValue;
          this.OriginalAssignee = Strings.NotAvailable;
          this.OriginalOperator = Strings.NotAvailable;
        }
        else
        {
          this.id = 0;
          this.uid = Guid.Empty;
          this.comment = Strings.NotAvailable;
          this.statusType = AlarmStatusType.New;
          this.timestamp = DateTime.MinValue;
          this.originalAssignee = Strings.NotAvailable;
          this.originalOperator = Strings.NotAvailable;
        }
      }
    }
    #endregion

    #region Properties
    /// <summary>
    /// Gets or sets the alarm log.
    /// </summary>
    /// <value>
	/// The alarm log.
	/// </value>
    public IAlarmLog AlarmLog
    {
      get { return this.alarmLog; }
      private set
      {
        // object.Equals counts two nulls as equal and otherwise uses the log entry's own Equals.
        if (object.Equals(this.alarmLog, value) == false)
        {
          this.alarmLog = value;

          if (this.PropertyChanged != null)
          {
            this.PropertyChanged(this, new PropertyChangedEventArgs("AlarmLog"));
          }
        }
      }
    }
    /// <summary>
    /// Gets or sets the id.
    /// </summary>
    /// <value>
	/// The id.
	/// </value>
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
    /// Gets or sets the comment.
    /// </summary>
    /// <value>
	/// The comment.
	/// </value>
    public String Comment
    {
      get { return this.comment; }
      private set
      {
        if (object.Equals(this.comment, value) == false)
        {
          this.comment = value;

          if (this.PropertyChanged != null)
          {
            this.PropertyChanged(this, new PropertyChangedEventArgs("Comment"));
          }
        }
      }
    }
    /// <summary>
    /// Gets or sets the status type.
    /// </summary>
    /// <value>
	/// The status type.
	/// </value>
    public AlarmStatusType StatusType
    {
      get { return this.statusType; }
      private set
      {
        if (object.Equals(this.statusType, value) == false)
        {
          this.statusType = value;

          if (this.PropertyChanged != null)
          {
            this.PropertyChanged(this, new PropertyChangedEventArgs("StatusType"));
          }
        }
      }
    }
    /// <summary>
    /// Gets or sets the timestamp.
    /// </summary>
    /// <value>
	/// The timestamp.
	/// </value>
    public DateTime Timestamp
    {
      get { return this.timestamp; }
      private set
      {
        if (object.Equals(this.timestamp, value) == false)
        {
          this.timestamp = value;

          if (this.PropertyChanged != null)
          {
            this.PropertyChanged(this, new PropertyChangedEventArgs("Timestamp"));
          }
        }
      }
    }
    /// <summary>
    /// Gets the assignee.
    /// </summary>
    /// <value>
	/// The assignee.
	/// </value>
    public String Assignee
    {
      get
      {
        // Static string.Equals is ordinal and tolerates null, so a null assignee comes back as
        // null rather than throwing; only the exact value NONE becomes Strings.None.
        if (string.Equals(this.originalAssignee, "NONE"))
        {
          return Strings.None;
        }
        else
        {
          return this.originalAssignee;
        }
      }
    }
    /// <summary>
    /// Gets or sets the original assignee.
    /// </summary>
    /// <value>
	/// The original assignee.
	/// </value>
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
            // Assignee is derived from this field, so both names are raised whenever it changes.
            this.PropertyChanged(this, new PropertyChangedEventArgs("OriginalAssignee"));
            // Also trigger notification from the localized assignee-property
            this.PropertyChanged(this, new PropertyChangedEventArgs("Assignee"));
          }
        }
      }
    }
    /// <summary>
    /// Gets the operator.
    /// </summary>
    /// <value>
	/// The operator.
	/// </value>
    public String Operator
    {
      get
      {
        // Same rule as Assignee: only the exact text NONE is localized, anything else, null
        // included, is returned unchanged.
        if (string.Equals(this.originalOperator, "NONE"))
        {
          return Strings.None;
        }
        else
        {
          return this.originalOperator;
        }
      }
    }
    /// <summary>
    /// Gets or sets the original operator.
    /// </summary>
    /// <value>
	/// The original operator.
	/// </value>
    public String OriginalOperator
    {
      get { return this.originalOperator; }
      private set
      {
        if (object.Equals(this.originalOperator, value) == false)
        {
          this.originalOperator = value;

          if (this.PropertyChanged != null)
          {
            // Operator is computed from this field, so its binding needs the second notification.
            this.PropertyChanged(this, new PropertyChangedEventArgs("OriginalOperator"));
            // Also trigger notification from the localized operator-property
            this.PropertyChanged(this, new PropertyChangedEventArgs("Operator"));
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
    #region Disposable pattern
    /// <summary>
    /// Releases unmanaged and - optionally - managed resources
    /// </summary>
    /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
    protected virtual void Dispose(Boolean disposing)
    {
      // Only the first call unsubscribes and sets the flag; later calls do nothing.
      if (this.disposed == false)
      {
        if (disposing == true)
        {
          this.broker.Unsubscribe(this);
        }

        this.disposed = true;
      }
    }

    /// <summary role="inheritdoc" />
    public void Dispose()
    {
      // Always passes true; nothing in this class calls the false branch.
      this.Dispose(true);
    }
    #endregion

  }

}
