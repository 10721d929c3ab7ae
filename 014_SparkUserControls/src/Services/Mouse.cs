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
  ///   The mouse controller.
  /// </summary>
  public class Mouse
    : AbstractControllerDevice, 
      IMouse
  {
    private bool disposed;
    private Thread thread;
    private ManualResetEvent stopEvent;
    private AutoResetEvent mouseEvent;
    private SharpDX.DirectInput.Mouse mouse;
    private SharpDX.DirectInput.DirectInput directInput;

    public Mouse()
    {
      // Initialize the synchronization events.
      stopEvent = new ManualResetEvent(false);
      mouseEvent = new AutoResetEvent(false);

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

        // Instantiate the mouse
        mouse = new SharpDX.DirectInput.Mouse(directInput);

        // Set the buffer size.
        mouse.Properties.BufferSize = 128;

        // Set the mouse event.
        mouseEvent.Reset();
        mouse.SetNotification(mouseEvent);

        // Acquire mouse
        mouse.Acquire();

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
      if (mouse != null)
      {
        mouse.Unacquire();
        mouse.Dispose();
        mouse = null;
      }

      if (directInput != null)
      {
        directInput.Dispose();
        directInput = null;
      }
    }

    #region Events

    public event OnMouseDownHandler OnMouseDown;

    public event OnMouseUpHandler OnMouseUp;

    protected void FireOnMouseDown(MouseButtonPressedArgs e)
    {
      if (OnMouseDown != null)
        OnMouseDown(this, e);
    }

    protected void FireOnMouseUp(MouseButtonPressedArgs e)
    {
      if (OnMouseUp != null)
        OnMouseUp(this, e);
    }    

    #endregion

    #region Thread logic

    /// --------------------------------------------------------------------------------
    /// <summary>
    ///   This is the thread where actually the mouse device is polled.
    /// </summary>
    protected void ThreadMain()
    {
      SharpDX.DirectInput.MouseState oldStatus = null;

      WaitHandle[] waitAny = new WaitHandle[] { stopEvent, mouseEvent };
      while (!stopEvent.WaitOne(0))
      {
        try
        {
          // Wait for any event.
          if (WaitHandle.WaitAny(waitAny) == 0)
            break;

          // Poll events from the device
          mouse.Poll();

          // Get the current mouse state
          SharpDX.DirectInput.MouseState newStatus = mouse.GetCurrentState();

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
            mouse.Acquire();
          }
          catch (SharpDX.SharpDXException)
          {
            // The device is no longer usable.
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

    private void EvaluateStatus(SharpDX.DirectInput.MouseState oldStatus, SharpDX.DirectInput.MouseState newStatus)
    {
      if (oldStatus == null)
        oldStatus = new SharpDX.DirectInput.MouseState();

      int index = 0;
      newStatus.Buttons.ForEach((mouseBtnStatus) =>
      {
        if (index <= 4 && oldStatus.Buttons[index] != mouseBtnStatus)
        {
          // Get the mouse button pressed.
          MouseButton btn = MouseButton.Left;
          switch (index)
          {
            case 0:
              btn = MouseButton.Left;
              break;
            case 1:
              btn = MouseButton.Right;
              break;
            case 2:
              btn = MouseButton.Middle;
              break;
            case 3:
              btn = MouseButton.XButton1;
              break;
            case 4:
              btn = MouseButton.XButton2;
              break;
          }

          if (mouseBtnStatus == true)
            FireOnMouseDown(new MouseButtonPressedArgs(newStatus, btn));
          else
            FireOnMouseUp(new MouseButtonPressedArgs(newStatus, btn));
        }

        ++index;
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
          // Stop the device before closing the events.
          Disconnect();

          if (stopEvent != null)
          {
            // Close the events.
            try
            {
              stopEvent.Close();
              stopEvent.Dispose();

              mouseEvent.Close();
              mouseEvent.Dispose();
            }
            catch (Exception ex)
            {
            }
          }
        }

        // Release the events.
        stopEvent = null;
        mouseEvent = null;

        // Note disposing has been done.
        disposed = true;
      }
    }

    #endregion
  }
}
