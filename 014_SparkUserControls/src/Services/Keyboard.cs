using System;
using System.Linq;
using System.Threading;
using System.Windows.Input;

using Spark.Client.Sdk;

using Topics.Radical.Linq;

namespace Spark.UserControls.Services
{
  /// ------------------------------------------------------------------------
  /// <summary>
  ///   The keyboard controller.
  /// </summary>
  public class Keyboard
    : AbstractControllerDevice, 
      IKeyboard
  {
    private bool disposed;
    private Thread thread;
    private ManualResetEvent stopEvent;
    private AutoResetEvent keyboardEvent;
    private SharpDX.DirectInput.Keyboard keyboard;
    private SharpDX.DirectInput.DirectInput directInput;

    /// ------------------------------------------------------------------------
    /// <summary>
    ///   Sets up the controller's properties, fields, methods and events.
    /// </summary>
    public Keyboard()
    {
      // Initialize the synchronization events.
      stopEvent = new ManualResetEvent(false);
      keyboardEvent = new AutoResetEvent(false);

      disposed = false;
    }

    public override void Connect()
    {
      // Check the device is available.
      if (IsAvailable == false)
      {
        throw new InvalidOperationException("Device not available!");
      }

      // Check the device is already connected.
      if (Status == ConnectionStatus.ConnectionSuccess)
      {
        throw new InvalidOperationException("Device already connected!");
      }

      // Set the device as connecting.
      SetStatus(ConnectionStatus.Connecting);

      try
      {
        // Create an instance of DirectInput
        directInput = new SharpDX.DirectInput.DirectInput();

        // Instantiate the keyboard
        keyboard = new SharpDX.DirectInput.Keyboard(directInput);

        // Set the buffer size.
        keyboard.Properties.BufferSize = 128;

        // Set the keyboard event.
        keyboardEvent.Reset();
        keyboard.SetNotification(keyboardEvent);

        // Acquire keyboard
        keyboard.Acquire();

        // Start the thread function.
        stopEvent.Reset();
        thread = new Thread(ThreadMain) { IsBackground = true };
        thread.Start();

        // Set the device as connected.
        SetStatus(ConnectionStatus.ConnectionSuccess);
      }
      catch (Exception ex)
      {
        // Stop the thread function and release the device.
        stopEvent.Set();
        if (thread != null)
          thread.Join();
        ReleaseDevice();

        // Set the device as not connected.
        SetStatus(ConnectionStatus.Disconnected);

        throw;
      }
    }

    public override void Disconnect()
    {
      if ((Status != ConnectionStatus.Aborting) &&
          (Status != ConnectionStatus.Disconnected))
      {
        // Set the device as disconnecting.
        SetStatus(ConnectionStatus.Aborting);

        // Stop the thread function.
        stopEvent.Set();
        if (thread != null)
          thread.Join();

        // Release the device.
        ReleaseDevice();

        // Set the device as disconnected.
        SetStatus(ConnectionStatus.Disconnected);
      }
    }

    private void ReleaseDevice()
    {
      if (keyboard != null)
      {
        try
        {
          keyboard.Unacquire();
        }
        catch (SharpDX.SharpDXException)
        {
        }
        keyboard.Dispose();
        keyboard = null;
      }

      if (directInput != null)
      {
        directInput.Dispose();
        directInput = null;
      }
    }

    #region Events

    public event OnKeyDownHandler OnKeyDown;

    public event OnKeyUpHandler OnKeyUp;

    protected void FireOnKeyDown(KeyPressedArgs e)
    {
      if (OnKeyDown != null)
        OnKeyDown(this, e);
    }

    protected void FireOnKeyUp(KeyPressedArgs e)
    {
      if (OnKeyUp != null)
        OnKeyUp(this, e);
    }    

    #endregion

    #region Thread logic

    /// --------------------------------------------------------------------------------
    /// <summary>
    ///   This is the thread where actually the keyboard device is polled.
    /// </summary>
    protected void ThreadMain()
    {
      SharpDX.DirectInput.KeyboardState oldStatus = null;

      WaitHandle[] waitAny = new WaitHandle[] { stopEvent, keyboardEvent };
      while (!stopEvent.WaitOne(0))
      {
        try
        {
          // Wait for any event.
          if (WaitHandle.WaitAny(waitAny) == 0)
            break;

          // Poll events from the device
          keyboard.Poll();

          // Get the current keyboard state
          SharpDX.DirectInput.KeyboardState newStatus = keyboard.GetCurrentState();

          // Evaluate status and fire events.
          EvaluateStatus(oldStatus, newStatus);

          // Update the old status.
          oldStatus = newStatus;
        }
        catch (SharpDX.SharpDXException ex)
        {
          // Try to acquire the device again.
          try
          {
            keyboard.Acquire();
          }
          catch (SharpDX.SharpDXException)
          {
            // The device cannot be acquired: stop polling.
            ReleaseDevice();
            SetStatus(ConnectionStatus.Disconnected);
            break;
          }
        }
        catch (Exception ex)
        {
          // Ignore.
        }
      }
    }

    private void EvaluateStatus(SharpDX.DirectInput.KeyboardState oldStatus, SharpDX.DirectInput.KeyboardState newStatus)
    {
      if (oldStatus == null)
        oldStatus = new SharpDX.DirectInput.KeyboardState();

      newStatus.PressedKeys.ForEach((newPressedKey) =>
      {
        if (oldStatus.PressedKeys.Contains(newPressedKey) == false)
          FireOnKeyDown(new KeyPressedArgs(newStatus, newPressedKey));
      });

      oldStatus.PressedKeys.ForEach((oldPressedKey) =>
      {
        if (newStatus.PressedKeys.Contains(oldPressedKey) == false)
          FireOnKeyUp(new KeyPressedArgs(newStatus, oldPressedKey));
      });
    }

    #endregion

    #region IDisposable implementation

    protected override void Dispose(bool disposing)
    {
      // Call the base dispose.
      base.Dispose(disposing);

      if (!disposed)
      {
        if (disposing)
        {
          // Dispose of managed objects.
          Disconnect();
          if (stopEvent != null)
          {
            // Close the events.
            try
            {
              stopEvent.Close();
              stopEvent.Dispose();

              keyboardEvent.Close();
              keyboardEvent.Dispose();
            }
            catch (Exception ex)
            {
            }
          }
        }

        // Release the events.
        stopEvent = null;
        keyboardEvent = null;

        // Note disposing has been done.
        disposed = true;
      }
    }

    #endregion
  }
}
