using System;

using Spark.Localization;
using Spark.Client.Sdk;

namespace Spark.UserControls.Services
{
  /// <summary>
  /// 	Represents an abstract input device.
  /// </summary>
  public abstract class AbstractControllerDevice
    : IControllerDevice,
      IDisposable
  {
    /// <summary>
    /// 	This is the currently available status for the device.
    /// </summary>
    private bool isAvailable;

    /// <summary>
    /// 	This is the device connection status.
    /// </summary>
    private ConnectionStatus status;

    /// <summary>
    /// 	Default constructor.
    /// </summary>
    public AbstractControllerDevice()
    {
      disposed = false;
      isAvailable = true;      
      status = ConnectionStatus.Disconnected;
    }

    #region Public properties

    /// <summary>
    /// 	This property evaluates if the passed device must be considered available.
    /// </summary>
    public bool IsAvailable
    {
      get
      {
        return isAvailable;
      }
    }

    /// <summary>
    /// 	This property gets connection status.
    /// </summary>
    /// <value>
    /// 	Disconnected / Connecting / Connected / Aborting / ConnectionFail
    /// </value>
    public ConnectionStatus Status
    {
      get
      {
        return status;
      }
    }

    #endregion

    #region Protected methods

    protected void FireOnConnectionStatusChanged(ConnectionStatusChangedArgs e)
    {
      if (OnConnectionStatusChanged != null)
        OnConnectionStatusChanged(this, e);
    }

    protected void FireOnAvailableChanged(AvailableChangedArgs e)
    {
      if (OnAvailableChanged != null)
        OnAvailableChanged(this, e);
    }

    /// <summary>
    /// 	This method sets the status.
    /// </summary>
    /// <param name="newStatus"> The new status. </param>
    protected void SetStatus(ConnectionStatus newStatus)
    {
      if (status != newStatus)
      {
        ConnectionStatus oldStatus = status;
        status = newStatus;

        // Fire the event: OnConnectionStatusChanged
        FireOnConnectionStatusChanged(new ConnectionStatusChangedArgs(oldStatus, status));
      }
    }

    #endregion

    #region Public abstract methods

    public abstract void Connect();

    public abstract void Disconnect();

    #endregion

    #region Events

    /// <summary>
    ///   Occurs when device connection status changed.
    /// </summary>
    public event ConnectionStatusChangedHandler OnConnectionStatusChanged;

    /// <summary>
    ///		Occurs when device availability changed.
    /// </summary>
    public event AvailableChangedHandler OnAvailableChanged;

    /// <summary>
    ///   Sets the device availability.
    /// </summary>
    internal void SetAvailable(bool newAvailable)
    {
      if (isAvailable != newAvailable)
      {
        bool oldValue = isAvailable;

        isAvailable = newAvailable;

        // Fire the event: OnAvailableChanged
        FireOnAvailableChanged(new AvailableChangedArgs(oldValue, isAvailable));
      }
    }
    
    #endregion

    #region IDisposable implementation

    /// <summary>
    ///   Flag: Has Dispose already been called?
    /// </summary>
    private bool disposed;

    protected virtual void Dispose(bool disposing)
    {
      // Check to see if Dispose has already been called.
      if (!disposed)
      {
        if (disposing)
        {
          // Dispose of managed objects.
          if (Status == ConnectionStatus.ConnectionSuccess)
          {
            // Disconnect.
            try
            {
              this.Disconnect();
            }
            catch (Exception ex)
            {
            }
          }
        }

        // Note disposing has been done.
        disposed = true;
      }
    }

    public void Dispose()
    {
      Dispose(disposing: true);
    }

    #endregion
  }
}
