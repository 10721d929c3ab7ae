/*
 * Raises OnInactivityState once the user has been idle for a set number of seconds, polling every
 * two seconds with System.Timers.Timer. While the window is shown, the inactivity timer compares
 * the system-wide time since the last keyboard or mouse input with the threshold. While the window
 * is minimised, a second timer measures wall-clock time since minimisation instead.
 * MainWindow_StateChanged swaps between the two timers. Each check stops its timer after firing,
 * so monitoring is one-shot until StartMonitoringInactivityTime is called again or the window
 * state changes.
 */
namespace Spark.Utils
{
	using Spark.Utils.Win32;

	using System;
	using System.Runtime.InteropServices;
	using System.Timers;
	using System.Windows;

	/// <summary>
	/// Manager for inactivity time.
	/// </summary>
	public class InactivityTime : IDisposable
	{
		/// <summary>
		/// Polling period of the timers (milliseconds).
		/// </summary>
		private const double DEFAULT_INITIAL_PERIOD = 2000;

		/// <summary>
		/// Timer used for monitoring inactivity time.
		/// </summary>
		private Timer inactivityTimer;

		/// <summary>
		/// Timer used for inactivity monitoring when the related window is in minized state.
		/// </summary>
		private Timer minimizeTimer;

		/// <summary>
		/// The <see cref="Window"/> to attach at the inactivity management. 
		/// </summary>
		private Window mainWindow;

		/// <summary>
		/// The time from when the window is in minimized state.
		/// </summary>
		private DateTime startMinimizeTime;
        
		/// <summary>
		/// The time of inactivity. (seconds).
		/// </summary>
		private double inactivityTime;

		/// <summary>
		/// Time of last dispatcher operation. (milliseconds)
		/// </summary>
		private LASTINPUTINFO lastInputInf;

		/// <summary>
		/// Indicates whether this instance has been disposed.
		/// </summary>
		private bool disposed;

		/// <summary>
		/// The event fired when inactivity event is occurred.
		/// </summary>
		public event EventHandler OnInactivityState;

		/// <summary>
		/// Initialize a new instance of the InactivityTime class.
		/// </summary>
		/// <param name="inactivityTime">The inactivity time. CANNOT BE NULL.</param>
		/// <param name="mainWindow">The main window of the application. CANNOT BE NULL.</param>
		public InactivityTime(double inactivityTime, Window mainWindow)
			: this(inactivityTime)
		{
			// Only this constructor creates minimizeTimer. The helpers that use it are reached
			// only from the StateChanged handler attached here, so a single-argument instance
			// never touches the null field.
			this.mainWindow = mainWindow;
			this.startMinimizeTime = default(DateTime);
			this.minimizeTimer = new Timer(DEFAULT_INITIAL_PERIOD);
			this.mainWindow.StateChanged += this.MainWindow_StateChanged;
		}

		/// <summary>
		/// Initialize a new instance of the InactivityTime class.
		/// </summary>
		/// <param name="inactivityTime">The inactivity time. CANNOT BE NULL.</param>
		public InactivityTime(double inactivityTime)
		{
			this.inactivityTime = inactivityTime;
			this.inactivityTimer = new Timer(DEFAULT_INITIAL_PERIOD);
			lastInputInf = default(LASTINPUTINFO);
			disposed = false;
		}

		/// <summary>
		/// Manage in activity management for minized window.
		/// </summary>
		/// <param name="sender">The window <see cref="Window"/> that raised the event.</param>
		/// <param name="e">Provides state data and event handling code for StateChanged event.</param>
		private void MainWindow_StateChanged(object sender, EventArgs e)
		{
			var window = sender as Window;
			if (window != null)
			{
				// Minimising swaps to the wall-clock timer and stamps its start. Restoring swaps
				// back and rearms the idle-input check, even if the event already fired.
				if (window.WindowState == WindowState.Minimized)
				{
					this.StopMonitoringInactivityTime();
					this.StartMinimizerTimer();
				}
				else if (window.WindowState == WindowState.Normal || window.WindowState == WindowState.Maximized)
				{
					this.StopMinimizerTimer();
					this.StartMonitoringInactivityTime();
				}
			}
		}

		/// <summary>
		/// Start inactivity monitoring.
		/// </summary>
		public void StartMonitoringInactivityTime()
		{
			// Subscribing only while the timer is disabled, and unsubscribing only while it is
			// enabled, keeps exactly one Elapsed handler attached; repeated calls do nothing.
			if (this.inactivityTimer != null && !this.inactivityTimer.Enabled)
			{
				this.inactivityTimer.Elapsed += this.T_Elapsed;
				this.inactivityTimer.Start(); 
			}
		}

		/// <summary>
		/// Stop inactivity monitoring.
		/// </summary>
		public void StopMonitoringInactivityTime()
		{
			if (this.inactivityTimer != null && this.inactivityTimer.Enabled)
			{
				this.inactivityTimer.Elapsed -= this.T_Elapsed;
				this.inactivityTimer.Stop();
			}
		}

		private void T_Elapsed(object sender, ElapsedEventArgs e)
		{
			// No SynchronizingObject is set, so Elapsed runs on a thread-pool thread and the event
			// is raised off the UI thread. Handlers that touch WPF elements must marshal to the
			// dispatcher. Both sides are seconds: a threshold of 300 fires on the first poll after
			// five idle minutes, up to two seconds late.
			if (this.GetLastInputTime() >= this.inactivityTime)
			{
				this.FireOnInactivityEvent();
				this.StopMonitoringInactivityTime();
			}
		}

		private void MinimizeTimer_Elapsed(object sender, ElapsedEventArgs e)
		{
			// Input while minimised is ignored; only the time since StartMinimizerTimer stamped
			// startMinimizeTime counts. UtcNow keeps the span free of local clock shifts such as
			// daylight saving.
			if (((DateTime.UtcNow - this.startMinimizeTime).TotalSeconds) >= this.inactivityTime)
			{
				this.FireOnInactivityEvent();
				this.StopMinimizerTimer();
			}
		}

		private void FireOnInactivityEvent()
		{
			// Copying the delegate first keeps a handler that unsubscribes between the null check
			// and the call from causing a null invocation.
			var handle = this.OnInactivityState;
			if (handle != null)
			{
				handle(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Stop monitoring of window inactivity.
		/// </summary>
		private void StopMinimizerTimer()
		{
			if (this.minimizeTimer.Enabled)
			{
				this.minimizeTimer.Elapsed -= this.MinimizeTimer_Elapsed;
				this.minimizeTimer.Stop();
			}
		}

		/// <summary>
		/// Start monitoring fo window inactivity.
		/// </summary>
		private void StartMinimizerTimer()
		{
			if (!this.minimizeTimer.Enabled)
			{
				this.startMinimizeTime = DateTime.UtcNow;
				this.minimizeTimer.Elapsed += this.MinimizeTimer_Elapsed;
				this.minimizeTimer.Start();
			}
		}

		/// <summary>
		/// Gets usage idle time.
		/// </summary>
		/// <returns>Elapsed time (in seconds) since the last usage interaction.</returns>
		private int GetLastInputTime()
		{
			int processedTime = 0;
			// GetLastInputInfo requires cbSize to hold the structure size before the call.
			this.lastInputInf.cbSize = Marshal.SizeOf(lastInputInf);
			this.lastInputInf.dwTime = 0;
			if (user32.GetLastInputInfo(ref lastInputInf))
			{
				// dwTime and TickCount are both milliseconds since system start, so the difference
				// is the idle time. For example, 125000 minus 118500 gives 6500 ms, which the
				// integer division below turns into 6 seconds. A failed call leaves 0, which reads
				// as not idle.
				processedTime = Environment.TickCount - (int) this.lastInputInf.dwTime;
			}

			return (processedTime != 0) ? (processedTime / 1000) : 0;
		}

		protected virtual void Dispose(bool disposing)
		{
			// The disposed flag makes a second Dispose do nothing. Removing the StateChanged
			// handler stops the window from holding this instance.
			if (!this.disposed)
			{
				if (disposing)
				{
					if (this.inactivityTimer != null)
					{
						this.inactivityTimer.Close();
						this.inactivityTimer.Dispose();
					}
					if (this.mainWindow != null)
					{
						this.mainWindow.StateChanged -= this.MainWindow_StateChanged;
					}
					if (this.minimizeTimer != null)
					{
						this.minimizeTimer.Close();
						this.minimizeTimer.Dispose();
					}
				}

				this.inactivityTimer = null;
				this.minimizeTimer = null;
				this.disposed = true;
			}
		}

		/// <summary>
		/// Releases all resources used by this <see cref="InactivityTime"/> class.
		/// </summary>
		public void Dispose()
		{
			// Dispose of unmanaged resources.
			this.Dispose(true);
		}
	}
}
