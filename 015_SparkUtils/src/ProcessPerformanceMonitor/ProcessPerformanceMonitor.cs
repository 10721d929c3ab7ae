/*
 * Samples the current process's processor, memory, disk, network adapter and graphics adapter
 * usage on a background thread, and keeps combined totals next to the per-device figures. The
 * constructor asks each category for its statistics managers; a category whose creation throws is
 * left null and skipped everywhere after that. Start launches the thread, which raises OnStart,
 * prepares every counter, and then repeats a cycle: update all managers, raise
 * OnStatisticsUpdated, wait. The statistics properties hand out clones taken under the same lock
 * the cycle holds. Stop signals the thread and waits a bounded time before aborting it.
 */
using System;
using System.Net.NetworkInformation;
using System.Threading;

using log4net;

using Spark.Utils.Win32;

namespace Spark.Utils.ProcessPerformanceMonitor
{
	/// <summary>
	/// The process performance monitor implementation that sends updates regarding hardware usage of the current process.
	/// </summary>
	public class ProcessPerformanceMonitor : IDisposable
	{
		/// <summary>
		/// Bounds for the update interval. A value outside them is replaced by the minimum, not
		/// clamped to the nearest bound: 100 becomes 500, and 120000 also becomes 500.
		/// </summary>
		public static readonly int MIN_UPDATE_INTERVAL_IN_MILLISECONDS = 500;
		public static readonly int MAX_UPDATE_INTERVAL_IN_MILLISECONDS = 60000;

		private static readonly ILog log = LogManager.GetLogger("PerformancesLogger");

		/// <summary>
		/// Null when the category could not be created. Every method tests for null before using a
		/// manager, so a missing category is skipped and never fails.
		/// </summary>
		private readonly CpuStatisticsManager cpuStatisticsManager = null;
		private readonly MemoryStatisticsManager memoryStatisticsManager = null;
		private readonly DiskStatisticsManager[] diskStatisticsManagerCollection = null;
		private readonly NetworkInterfaceStatisticsManager[] networkInterfaceStatisticsManagerCollection = null;
		private readonly GpuAdapterStatisticsManager[] gpuAdapterStatisticsManagerCollection = null;

		/// <summary>
		/// Combined figures. The capacity parts (total disk size, maximum network speed, graphics
		/// memory limits) are fixed in the constructor. The rate and usage parts are overwritten on
		/// every cycle of the monitor thread.
		/// </summary>
		private readonly DiskStatistics totalDisksStatistics = null;
		private readonly NetworkInterfaceStatistics totalNetworkInterfacesStatistics = null;
		private readonly GpuAdapterStatistics totalGpuAdaptersStatistics = null;

		private int updateIntervalInMilliseconds;
		private DateTime startTimeUtc;
		private DateTime stopTimeUtc;

		/// <summary>
		/// The sampling thread. The thread itself sets this to null when it exits. Stop also sets
		/// it to null after an abort.
		/// </summary>
		private Thread monitorThread;
		private ManualResetEvent stopEvent = null;
		/// <summary>
		/// Guards the managers, the totals and the start and stop times. The monitor thread holds
		/// it for a whole update pass, so a property getter sees either all of the previous cycle
		/// or all of the new one, never a mix.
		/// </summary>
		private readonly object statisticsManagerObjectsLock;
		private readonly object updateIntervalInMillisecondsLock;

		private bool disposed = false;

		#region Constructor and destructor

		/// <summary>
		/// Initializes a new instance of the <see cref="ProcessPerformanceMonitor"/> class.
		/// </summary>
		public ProcessPerformanceMonitor(int updateIntervalInMilliseconds)
		{
			#region Create statistics managers collection
			// Each category is created in its own try block, so a failure excludes only that
			// category and the monitor still works with the rest.
			try
			{
				cpuStatisticsManager = CpuStatisticsManager.GetInstance();
			}
			catch (Exception e)
			{
				cpuStatisticsManager = null;
				log.Error(string.Format("Cannot create CPU statistics collector. We will exclude CPU from statistics. Details: {0}", e.Message), e);
			}

			try
			{
				memoryStatisticsManager = MemoryStatisticsManager.GetInstance();
			}
			catch (Exception e)
			{
				memoryStatisticsManager = null;
				log.Error(string.Format("Cannot create MEMORY statistics collector. We will exclude MEMORY from statistics. Details: {0}", e.Message), e);
			}

			try
			{
				diskStatisticsManagerCollection = DiskStatisticsManager.GetInstances();
			}
			catch (Exception e)
			{
				diskStatisticsManagerCollection = null;
				log.Error(string.Format("Cannot create DISKS statistics collector. We will exclude DISKS from statistics. Details: {0}", e.Message), e);
			}

			try
			{
				networkInterfaceStatisticsManagerCollection = NetworkInterfaceStatisticsManager.GetInstances();
			}
			catch (Exception e)
			{
				networkInterfaceStatisticsManagerCollection = null;
				log.Error(string.Format("Cannot create NETWORK statistics collector. We will exclude NETWORK from statistics. Details: {0}", e.Message), e);
			}

			try
			{
				gpuAdapterStatisticsManagerCollection = GpuAdapterStatisticsManager.GetInstances();
			}
			catch (Exception e)
			{
				gpuAdapterStatisticsManagerCollection = null;
				log.Error(string.Format("Cannot create GPU statistics collector. We will exclude GPU from statistics. Details: {0}", e.Message), e);
			}
			#endregion

			#region Create total values for disks statistics managers
			// Adds up the per-disk capacities at construction. For example, disks of 500 GB and
			// 250 GB give a total of 750 GB. With no disk collection both sums stay 0, and the
			// total object still exists.
			double totalDiskSpaceInBytes = 0;
			double totalDiskFreeSpaceInBytes = 0;
			if (diskStatisticsManagerCollection != null)
			{
				foreach (DiskStatisticsManager diskStatisticsManager in diskStatisticsManagerCollection)
				{
					totalDiskSpaceInBytes += diskStatisticsManager.DiskStatistics.TotalSizeInBytes;
					totalDiskFreeSpaceInBytes += diskStatisticsManager.DiskStatistics.FreeSpaceInBytes.Value;
				}
			}
			// The totals object is always created, even when its category is unavailable. That
			// lets the Total getters clone it without a null check.
			totalDisksStatistics = new DiskStatistics("Total", totalDiskSpaceInBytes, totalDiskFreeSpaceInBytes);
			#endregion

			#region Create total values for network interfaces statistics managers
			double totalNetworkInterfacesMaxSpeedInBitsPerSecond = 0;
			if (networkInterfaceStatisticsManagerCollection != null)
			{
				foreach (NetworkInterfaceStatisticsManager networkInterfaceStatisticsManager in networkInterfaceStatisticsManagerCollection)
				{
					totalNetworkInterfacesMaxSpeedInBitsPerSecond += networkInterfaceStatisticsManager.NetworkInterfaceStatistics.MaxSpeedInBitsPerSecond;
				}
			}
			totalNetworkInterfacesStatistics = new NetworkInterfaceStatistics("Total", "Total Network Interfaces Statistics", totalNetworkInterfacesMaxSpeedInBitsPerSecond, NetworkInterfaceType.Unknown);
			#endregion

			#region Create total values for GPU adapters statistics managers
			// The graphics limits are added straight into the total object, because its
			// constructor takes no limits.
			totalGpuAdaptersStatistics = new GpuAdapterStatistics("Total", new LUID());
			if (gpuAdapterStatisticsManagerCollection != null)
			{
				foreach (GpuAdapterStatisticsManager gpuAdapterStatisticsManager in gpuAdapterStatisticsManagerCollection)
				{
					totalGpuAdaptersStatistics.TotalDedicatedVramLimitInBytes += gpuAdapterStatisticsManager.GpuAdapterStatistics.TotalDedicatedVramLimitInBytes;
					totalGpuAdaptersStatistics.TotalSystemVramLimitInBytes += gpuAdapterStatisticsManager.GpuAdapterStatistics.TotalSystemVramLimitInBytes;
				}
			}
			#endregion

			// Both locks must exist before the next line, because the UpdateIntervalInMilliseconds
			// setter locks updateIntervalInMillisecondsLock. Locking on a null field would throw
			// ArgumentNullException.
			statisticsManagerObjectsLock = new object();
			updateIntervalInMillisecondsLock = new object();

			UpdateIntervalInMilliseconds = updateIntervalInMilliseconds;
			// DateTime.MinValue marks a monitor that has not yet started or stopped.
			this.stopTimeUtc = startTimeUtc = DateTime.MinValue;
			disposed = false;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ProcessPerformanceMonitor"/> class.
		/// </summary>
		public ProcessPerformanceMonitor()
			: this(MIN_UPDATE_INTERVAL_IN_MILLISECONDS)
		{
		}
		#endregion

		#region Perfomance monitor public interface
		public bool IsRunning
		{
			get
			{
				// Also requires stopEvent to be set. The thread closes stopEvent and sets it to
				// null as its last cleanup steps, so this turns false shortly before the thread
				// actually ends.
				return ((monitorThread != null) && monitorThread.IsAlive && (stopEvent != null));
			}
		}

		public int UpdateIntervalInMilliseconds
		{
			get
			{
				lock (updateIntervalInMillisecondsLock)
				{
					return updateIntervalInMilliseconds;
				}
			}

			set
			{
				lock (updateIntervalInMillisecondsLock)
				{
					// Out-of-range values, including zero and negative ones, fall back to
					// MIN_UPDATE_INTERVAL_IN_MILLISECONDS. A new value takes effect on the next
					// wait of the monitor thread.
					updateIntervalInMilliseconds = (value >= MIN_UPDATE_INTERVAL_IN_MILLISECONDS) && (value <= MAX_UPDATE_INTERVAL_IN_MILLISECONDS) ? value : MIN_UPDATE_INTERVAL_IN_MILLISECONDS;
				}
			}
		}

		public DateTime StartTimeUtc
		{
			get
			{
				DateTime ret = DateTime.MinValue;
				lock (statisticsManagerObjectsLock)
				{
					ret = startTimeUtc;
				}
				return ret;
			}

			private set
			{
				lock (statisticsManagerObjectsLock)
				{
					startTimeUtc = value;
				}
			}
		}

		public DateTime StopTimeUtc
		{
			get
			{
				DateTime ret = DateTime.MinValue;
				lock (statisticsManagerObjectsLock)
				{
					ret = stopTimeUtc;
				}
				return ret;
			}

			private set
			{
				lock (statisticsManagerObjectsLock)
				{
					stopTimeUtc = value;
				}
			}
		}

		public CpuStatistics CpuStatistics
		{
			get
			{
				// Returned when the category is missing. Otherwise it is replaced by a clone, so
				// the caller gets a copy it can read outside the lock without racing the monitor
				// thread.
				CpuStatistics ret = new CpuStatistics(0, 0, 0);
				lock (statisticsManagerObjectsLock)
				{
					if (cpuStatisticsManager != null)
					{
						ret = cpuStatisticsManager.CpuStatistics.Clone() as CpuStatistics;
					}
				}
				return ret;
			}
		}

		public MemoryStatistics MemoryStatistics
		{
			get
			{
				MemoryStatistics ret = new MemoryStatistics(0);
				lock (statisticsManagerObjectsLock)
				{
					if (memoryStatisticsManager != null)
					{
						ret = memoryStatisticsManager.MemoryStatistics.Clone() as MemoryStatistics;
					}
				}
				return ret;
			}
		}

		public DiskStatistics TotalDisksStatistics
		{
			get
			{
				DiskStatistics ret = new DiskStatistics("Total", 0, 0);
				lock (statisticsManagerObjectsLock)
				{
					// No null check is needed here, because the constructor always creates
					// totalDisksStatistics.
					ret = totalDisksStatistics.Clone() as DiskStatistics;
				}
				return ret;
			}
		}

		public DiskStatistics[] DiskStatisticsCollection
		{
			get
			{
				// Callers get an empty array, never null, when the disk category is unavailable.
				DiskStatistics[] ret = new DiskStatistics[0];
				lock (statisticsManagerObjectsLock)
				{
					if (diskStatisticsManagerCollection != null)
					{
						// Clones each disk's statistics in collection order, under one lock, so
						// every entry comes from the same cycle.
						ret = new DiskStatistics[diskStatisticsManagerCollection.Length];
						for (int i = 0; i < ret.Length; i++)
						{
							ret[i] = diskStatisticsManagerCollection[i].DiskStatistics.Clone() as DiskStatistics;
						}
					}
				}
				return ret;
			}
		}

		public NetworkInterfaceStatistics TotalNetworkInterfacesStatistics
		{
			get
			{
				NetworkInterfaceStatistics ret = new NetworkInterfaceStatistics("Total", "Total", 0, NetworkInterfaceType.Unknown);
				lock (statisticsManagerObjectsLock)
				{
					ret = totalNetworkInterfacesStatistics.Clone() as NetworkInterfaceStatistics;
				}
				return ret;
			}
		}

		public NetworkInterfaceStatistics[] NetworkInterfaceStatisticsCollection
		{
			get
			{
				NetworkInterfaceStatistics[] ret = new NetworkInterfaceStatistics[0];
				lock (statisticsManagerObjectsLock)
				{
					if (networkInterfaceStatisticsManagerCollection != null)
					{
						ret = new NetworkInterfaceStatistics[networkInterfaceStatisticsManagerCollection.Length];
						for (int i = 0; i < ret.Length; i++)
						{
							ret[i] = networkInterfaceStatisticsManagerCollection[i].NetworkInterfaceStatistics.Clone() as NetworkInterfaceStatistics;
						}
					}
				}
				return ret;
			}
		}

		public GpuAdapterStatistics TotalGpuAdaptersStatistics
		{
			get
			{
				GpuAdapterStatistics ret = new GpuAdapterStatistics("Unknown", new LUID());
				lock (statisticsManagerObjectsLock)
				{
					ret = totalGpuAdaptersStatistics.Clone() as GpuAdapterStatistics;
				}
				return ret;
			}
		}

		public GpuAdapterStatistics[] GpuAdapterStatisticsCollection
		{
			get
			{
				GpuAdapterStatistics[] ret = new GpuAdapterStatistics[0];
				lock (statisticsManagerObjectsLock)
				{
					if (gpuAdapterStatisticsManagerCollection != null)
					{
						ret = new GpuAdapterStatistics[gpuAdapterStatisticsManagerCollection.Length];
						for (int i = 0; i < ret.Length; i++)
						{
							ret[i] = gpuAdapterStatisticsManagerCollection[i].GpuAdapterStatistics.Clone() as GpuAdapterStatistics;
						}
					}
				}
				return ret;
			}
		}


		/// <summary>
		/// Resets every manager and every total, but only while the monitor is stopped and not
		/// disposed. In any other state the call silently does nothing.
		/// </summary>
		public void ClearValues()
		{
			if (!disposed)
			{
				if (!IsRunning)
				{
					lock (statisticsManagerObjectsLock)
					{
						if (cpuStatisticsManager != null)
						{
							cpuStatisticsManager.ClearValues();
						}
						if (memoryStatisticsManager != null)
						{
							memoryStatisticsManager.ClearValues();
						}
						if (diskStatisticsManagerCollection != null)
						{
							foreach (DiskStatisticsManager diskStatisticsManager in diskStatisticsManagerCollection)
							{
								diskStatisticsManager.ClearValues();
							}
						}
						if (networkInterfaceStatisticsManagerCollection != null)
						{
							foreach (NetworkInterfaceStatisticsManager networkInterfaceStatisticsManager in networkInterfaceStatisticsManagerCollection)
							{
								networkInterfaceStatisticsManager.ClearValues();
							}
						}
						if (gpuAdapterStatisticsManagerCollection != null)
						{
							foreach (GpuAdapterStatisticsManager gpuAdapterStatisticsManager in gpuAdapterStatisticsManagerCollection)
							{
								gpuAdapterStatisticsManager.ClearValues();
							}
						}
						
						totalDisksStatistics.ClearValues();
						totalNetworkInterfacesStatistics.ClearValues();
						totalGpuAdaptersStatistics.ClearValues();
					}
				}
			}
		}

		/// <summary>
		/// Does nothing while a run is active. Throws only when every category failed to create. A
		/// category that returned an empty collection still counts as available.
		/// </summary>
		public void Start()
		{
			if (!IsRunning)
			{
				if ((cpuStatisticsManager == null) && (memoryStatisticsManager == null) && (diskStatisticsManagerCollection == null) && (networkInterfaceStatisticsManagerCollection == null) && (gpuAdapterStatisticsManagerCollection == null))
				{
					throw new InvalidOperationException("Cannot start process performance monitor because no performance counters have been found on this machine.");
				}

				// A new stop event is created for each run, because the previous run's thread
				// disposed of its own event and set it to null on exit.
				stopEvent = new ManualResetEvent(false);
				monitorThread = new Thread(monitorThreadMain);
				monitorThread.IsBackground = true;
				monitorThread.Name = this.ToString();
				monitorThread.Start();
			}
		}

		/// <summary>
		/// Signals the thread to stop, then waits up to 1.5 seconds for it to end. If it has not
		/// ended by then, it is aborted and the reference is dropped.
		/// </summary>
		public void Stop()
		{
			if (IsRunning)
			{
				// Read before the signal: the thread sets the field to null as it exits.
				Thread thread = monitorThread;
				stopEvent.Set();

				bool monitorThreadJoinResult = true;
				// The join is skipped when Stop runs on the monitor thread itself, since a thread
				// cannot wait for its own end. The join result stays true, so no abort follows.
				if (Thread.CurrentThread.ManagedThreadId != thread.ManagedThreadId)
				{
					monitorThreadJoinResult = thread.Join(1500);
				}

				if ((!monitorThreadJoinResult) && (monitorThread != null) && thread.IsAlive)
				{
					thread.Abort();
					monitorThread = null;
				}
			}
		}
		#endregion

		#region Performance monitor implementation details
		/// <summary>
		/// Body of the monitor thread. Each event is raised on a thread-pool thread, and the thread
		/// then waits on eventHandlerConsumedEvent or stopEvent before it goes on. At most one
		/// notification is outstanding, and slow handlers stretch the cycle instead of piling up
		/// calls.
		/// </summary>
		private void monitorThreadMain()
		{
			AutoResetEvent eventHandlerConsumedEvent = new AutoResetEvent(false);
			// The stop event is at index 0, so a WaitAny result of 0 always means Stop was
			// requested.
			WaitHandle[] waitHandles = new WaitHandle[] { stopEvent, eventHandlerConsumedEvent };

			StartTimeUtc = DateTime.UtcNow;
			ThreadPool.QueueUserWorkItem(delegate(Object o)
			{
				FireOnStart();
				lock (waitHandles)
				{
					if (eventHandlerConsumedEvent != null)
					{
						eventHandlerConsumedEvent.Set();
					}
				}
			});

			// If Stop comes before the OnStart handlers return, sampling and counter cleanup are
			// both skipped. The thread goes straight to releasing its events.
			if (WaitHandle.WaitAny(waitHandles) != 0)
			{
				lock (statisticsManagerObjectsLock)
				{
					#region Initialize performance counter values
					// Each preparation call is wrapped on its own. A device that fails is logged
					// but kept in its collection, and it is still updated in every cycle.
					try
					{
						if (cpuStatisticsManager != null)
						{
							cpuStatisticsManager.InitializeCounters();
						}
					}
					catch (Exception ex)
					{
						log.Error("Error while initializing performance counters for CPU.", ex);
					}

					try
					{
						if (memoryStatisticsManager != null)
						{
							memoryStatisticsManager.InitializeCounters();
						}
					}
					catch (Exception ex)
					{
						log.Error("Error while initializing performance counters for memory.", ex);
					}

					if (diskStatisticsManagerCollection != null)
					{
						foreach (DiskStatisticsManager diskStatisticsManager in diskStatisticsManagerCollection)
						{
							try
							{
								diskStatisticsManager.InitializeCounters();
							}
							catch (Exception ex)
							{
								log.ErrorFormat("Error while initializing performance counters for disk {0}.", diskStatisticsManager.DiskStatistics.Name, ex);
							}
						}
					}

					if (networkInterfaceStatisticsManagerCollection != null)
					{
						foreach (NetworkInterfaceStatisticsManager networkInterfaceStatisticsManager in networkInterfaceStatisticsManagerCollection)
						{
							try
							{
								networkInterfaceStatisticsManager.InitializeCounters();
							}
							catch (Exception ex)
							{
								log.ErrorFormat("Error while initializing performance counters for network adapter {0}.", networkInterfaceStatisticsManager.NetworkInterfaceStatistics.Name, ex);
							}
						}
					}

					if (gpuAdapterStatisticsManagerCollection != null)
					{
						foreach (GpuAdapterStatisticsManager gpuAdapterStatisticsManager in gpuAdapterStatisticsManagerCollection)
						{
							try
							{
								gpuAdapterStatisticsManager.InitializeCounters();
							}
							catch (Exception ex)
							{
								log.ErrorFormat("Error while initializing performance counters for GPU adapter {0}.", gpuAdapterStatisticsManager.GpuAdapterStatistics.Name, ex);
							}
						}
					}
					#endregion
				}

				// Polls the stop event without blocking, so the loop ends at the start of the next
				// cycle after Stop.
				while (!stopEvent.WaitOne(0))
				{
					// The cycle's start time. The wait at the end of the cycle measures its
					// elapsed time from here.
					DateTime updateStartTimeUtc = DateTime.UtcNow;
					Guid operationId = Guid.NewGuid();

					lock (statisticsManagerObjectsLock)
					{
						#region Update performance counters
						try
						{
							if (cpuStatisticsManager != null)
							{
								cpuStatisticsManager.UpdateValues();
							}
						}
						catch (Exception ex)
						{
							log.Error("Error while updating performance counters for CPU.", ex);
						}

						// The stop event is checked between categories, so Stop takes effect after
						// at most one category's update. Breaking out of the lock releases it and
						// leaves the loop.
						if (stopEvent.WaitOne(0))
						{
							break;
						}

						try
						{
							if (memoryStatisticsManager != null)
							{
								memoryStatisticsManager.UpdateValues();
							}
						}
						catch (Exception ex)
						{
							log.Error("Error while updating performance counters for memory.", ex);
						}

						if (stopEvent.WaitOne(0))
						{
							break;
						}

						if (diskStatisticsManagerCollection != null)
						{
							// A local accumulator that hides the field of the same name. Sums
							// start from zero each cycle and are then copied value by value into
							// the field, which keeps the total size set in the constructor.
							DiskStatistics totalDisksStatistics = new DiskStatistics("Total", 0, 0);
							foreach (DiskStatisticsManager diskStatisticsManager in diskStatisticsManagerCollection)
							{
								try
								{
									diskStatisticsManager.UpdateValues();

									// A disk whose update throws adds nothing to this cycle's
									// sums. For example, disks reading 10 and 30 MB/s give 40
									// MB/s.
									totalDisksStatistics.TotalBytesPerSecond.Value += diskStatisticsManager.DiskStatistics.TotalBytesPerSecond.Value;
									totalDisksStatistics.ReadBytesPerSecond.Value += diskStatisticsManager.DiskStatistics.ReadBytesPerSecond.Value;
									totalDisksStatistics.WriteBytesPerSecond.Value += diskStatisticsManager.DiskStatistics.WriteBytesPerSecond.Value;
									// Percentages are added, not averaged. Two disks at 40% and
									// 70% give 110%.
									totalDisksStatistics.UsagePercentage.Value += diskStatisticsManager.DiskStatistics.UsagePercentage.Value;
									totalDisksStatistics.FreeSpaceInBytes.Value += diskStatisticsManager.DiskStatistics.FreeSpaceInBytes.Value;
									totalDisksStatistics.UsedSpaceInBytes.Value += diskStatisticsManager.DiskStatistics.UsedSpaceInBytes.Value;
								}
								catch (Exception ex)
								{
									log.ErrorFormat("Error while updating performance counters for disk {0}.", diskStatisticsManager.DiskStatistics.Name, ex);
								}
							}
							// Copies only the live values into the shared total. Because this
							// happens inside the lock, readers never see a half-filled sum.
							this.totalDisksStatistics.TotalBytesPerSecond.Value = totalDisksStatistics.TotalBytesPerSecond.Value;
							this.totalDisksStatistics.ReadBytesPerSecond.Value = totalDisksStatistics.ReadBytesPerSecond.Value;
							this.totalDisksStatistics.WriteBytesPerSecond.Value = totalDisksStatistics.WriteBytesPerSecond.Value;
							this.totalDisksStatistics.UsagePercentage.Value = totalDisksStatistics.UsagePercentage.Value;
							this.totalDisksStatistics.FreeSpaceInBytes.Value = totalDisksStatistics.FreeSpaceInBytes.Value;
							this.totalDisksStatistics.UsedSpaceInBytes.Value = totalDisksStatistics.UsedSpaceInBytes.Value;
							totalDisksStatistics.ClearValues();
						}

						if (stopEvent.WaitOne(0))
						{
							break;
						}

						if (networkInterfaceStatisticsManagerCollection != null)
						{
							// Same accumulate-then-copy pattern as for disks. The field's name,
							// description and maximum speed from the constructor are left
							// untouched.
							NetworkInterfaceStatistics totalNetworkInterfacesStatistics = new NetworkInterfaceStatistics("Total", "Total", 0, NetworkInterfaceType.Unknown);
							foreach (NetworkInterfaceStatisticsManager networkInterfaceStatisticsManager in networkInterfaceStatisticsManagerCollection)
							{
								try
								{
									networkInterfaceStatisticsManager.UpdateValues();

									totalNetworkInterfacesStatistics.CurrentSpeedInBitsPerSecond.Value += networkInterfaceStatisticsManager.NetworkInterfaceStatistics.CurrentSpeedInBitsPerSecond.Value;
									totalNetworkInterfacesStatistics.TotalBitsPerSecond.Value += networkInterfaceStatisticsManager.NetworkInterfaceStatistics.TotalBitsPerSecond.Value;
									totalNetworkInterfacesStatistics.ReceivedBitsPerSecond.Value += networkInterfaceStatisticsManager.NetworkInterfaceStatistics.ReceivedBitsPerSecond.Value;
									totalNetworkInterfacesStatistics.SentBitsPerSecond.Value += networkInterfaceStatisticsManager.NetworkInterfaceStatistics.SentBitsPerSecond.Value;
									totalNetworkInterfacesStatistics.UsagePercentage.Value += networkInterfaceStatisticsManager.NetworkInterfaceStatistics.UsagePercentage.Value;
								}
								catch (Exception ex)
								{
									log.ErrorFormat("Error while updating performance counters for network adapter {0}.", networkInterfaceStatisticsManager.NetworkInterfaceStatistics.Name, ex);
								}
							}
							this.totalNetworkInterfacesStatistics.CurrentSpeedInBitsPerSecond.Value = totalNetworkInterfacesStatistics.CurrentSpeedInBitsPerSecond.Value;
							this.totalNetworkInterfacesStatistics.TotalBitsPerSecond.Value = totalNetworkInterfacesStatistics.TotalBitsPerSecond.Value;
							this.totalNetworkInterfacesStatistics.ReceivedBitsPerSecond.Value = totalNetworkInterfacesStatistics.ReceivedBitsPerSecond.Value;
							this.totalNetworkInterfacesStatistics.SentBitsPerSecond.Value = totalNetworkInterfacesStatistics.SentBitsPerSecond.Value;
							this.totalNetworkInterfacesStatistics.UsagePercentage.Value = totalNetworkInterfacesStatistics.UsagePercentage.Value;
							totalNetworkInterfacesStatistics.ClearValues();
						}

						if (stopEvent.WaitOne(0))
						{
							break;
						}

						if (gpuAdapterStatisticsManagerCollection != null)
						{
							// Same pattern for graphics adapters. Both the whole-adapter and the
							// current-process figures are summed across adapters, and the memory
							// limits set in the constructor are kept.
							GpuAdapterStatistics totalGpuAdaptersStatistics = new GpuAdapterStatistics("Total", new LUID());
							foreach (GpuAdapterStatisticsManager gpuAdapterStatisticsManager in gpuAdapterStatisticsManagerCollection)
							{
								try
								{
									gpuAdapterStatisticsManager.UpdateValues();

									totalGpuAdaptersStatistics.TotalDedicatedVramAllocatedInBytes.Value += gpuAdapterStatisticsManager.GpuAdapterStatistics.TotalDedicatedVramAllocatedInBytes.Value;
									totalGpuAdaptersStatistics.TotalSystemVramAllocatedInBytes.Value += gpuAdapterStatisticsManager.GpuAdapterStatistics.TotalSystemVramAllocatedInBytes.Value;
									totalGpuAdaptersStatistics.TotalUsagePercentage.Value += gpuAdapterStatisticsManager.GpuAdapterStatistics.TotalUsagePercentage.Value;

									totalGpuAdaptersStatistics.CurrentProcessDedicatedVramAllocatedInBytes.Value += gpuAdapterStatisticsManager.GpuAdapterStatistics.CurrentProcessDedicatedVramAllocatedInBytes.Value;
									totalGpuAdaptersStatistics.CurrentProcessSystemVramAllocatedInBytes.Value += gpuAdapterStatisticsManager.GpuAdapterStatistics.CurrentProcessSystemVramAllocatedInBytes.Value;
									totalGpuAdaptersStatistics.CurrentProcessUsagePercentage.Value += gpuAdapterStatisticsManager.GpuAdapterStatistics.CurrentProcessUsagePercentage.Value;
								}
								catch (Exception ex)
								{
									log.ErrorFormat("Error while updating performance counters for GPU adapter {0}.", gpuAdapterStatisticsManager.GpuAdapterStatistics.Name, ex);
								}
							}

							this.totalGpuAdaptersStatistics.TotalDedicatedVramAllocatedInBytes.Value = totalGpuAdaptersStatistics.TotalDedicatedVramAllocatedInBytes.Value;
							this.totalGpuAdaptersStatistics.TotalSystemVramAllocatedInBytes.Value = totalGpuAdaptersStatistics.TotalSystemVramAllocatedInBytes.Value;
							this.totalGpuAdaptersStatistics.TotalUsagePercentage.Value = totalGpuAdaptersStatistics.TotalUsagePercentage.Value;

							this.totalGpuAdaptersStatistics.CurrentProcessDedicatedVramAllocatedInBytes.Value = totalGpuAdaptersStatistics.CurrentProcessDedicatedVramAllocatedInBytes.Value;
							this.totalGpuAdaptersStatistics.CurrentProcessSystemVramAllocatedInBytes.Value = totalGpuAdaptersStatistics.CurrentProcessSystemVramAllocatedInBytes.Value;
							this.totalGpuAdaptersStatistics.CurrentProcessUsagePercentage.Value = totalGpuAdaptersStatistics.CurrentProcessUsagePercentage.Value;
							totalGpuAdaptersStatistics.ClearValues();
						}

						if (stopEvent.WaitOne(0))
						{
							break;
						}
						#endregion
					}

					#region Send updates
					// Notification runs outside the lock, so handlers can read the statistics
					// properties without blocking against the monitor thread. The handler signals
					// completion so the loop can go on.
					ThreadPool.QueueUserWorkItem(delegate(Object o)
					{
						FireOnStatisticsUpdated();
						// Tests the captured variable under the lock that the thread's cleanup
						// holds while it closes the event and sets it to null. A handler that
						// finishes after that point then skips the signal.
						lock (waitHandles)
						{
							if (eventHandlerConsumedEvent != null)
							{
								eventHandlerConsumedEvent.Set();
							}
						}
					});
					#endregion

					#region Wait until the next statistics cycle, or until cancelation
					// Waits until the handlers return, then sleeps for the rest of the interval.
					// For example, with a 1000 ms interval and 300 ms spent so far, it waits 700
					// ms. With 1200 ms spent, the next cycle starts at once. Stop ends either wait
					// early.
					if (WaitHandle.WaitAny(waitHandles) != 0)
					{
						int remainingMilliseconds = UpdateIntervalInMilliseconds - Convert.ToInt32((DateTime.UtcNow - updateStartTimeUtc).TotalMilliseconds);
						if (remainingMilliseconds > 0)
						{
							stopEvent.WaitOne(remainingMilliseconds);
						}
					}
					#endregion
				}

				#region Clear performance counters
				// Runs once the loop ends, and only if sampling was reached. Counters are released
				// under the lock so no property read overlaps with it.
				lock (statisticsManagerObjectsLock)
				{
					if (cpuStatisticsManager != null)
					{
						cpuStatisticsManager.ClearCounters();
					}
					if (memoryStatisticsManager != null)
					{
						memoryStatisticsManager.ClearCounters();
					}
					if (diskStatisticsManagerCollection != null)
					{
						foreach (DiskStatisticsManager diskStatisticsManager in diskStatisticsManagerCollection)
						{
							diskStatisticsManager.ClearCounters();
						}
					}
					if (networkInterfaceStatisticsManagerCollection != null)
					{
						foreach (NetworkInterfaceStatisticsManager networkInterfaceStatisticsManager in networkInterfaceStatisticsManagerCollection)
						{
							networkInterfaceStatisticsManager.ClearCounters();
						}
					}
					if (gpuAdapterStatisticsManagerCollection != null)
					{
						foreach (GpuAdapterStatisticsManager gpuAdapterStatisticsManager in gpuAdapterStatisticsManagerCollection)
						{
							gpuAdapterStatisticsManager.ClearCounters();
						}
					}
				}
				#endregion
			}

			// This cleanup runs on every path out of the method, including the early-stop path
			// that skipped sampling.
			lock (waitHandles)
			{
				eventHandlerConsumedEvent.Close();
				eventHandlerConsumedEvent.Dispose();
				eventHandlerConsumedEvent = null;
			}

			stopEvent.Close();
			stopEvent.Dispose();
			// Setting stopEvent to null makes IsRunning return false, so Start may create a new
			// run.
			stopEvent = null;

			monitorThread = null;

			// The stop time is recorded before OnStop is queued. The thread does not wait for the
			// OnStop handlers.
			StopTimeUtc = DateTime.UtcNow;
			ThreadPool.QueueUserWorkItem(delegate(Object o)
			{
				FireOnStop();
			});
		}
		#endregion

		#region events
		/// <summary>
		/// Occurs when the process performance monitor has been started.
		/// </summary>
		public event EventHandler OnStart;

		/// <summary>
		/// Occurs when the process performance monitor has been stopped.
		/// </summary>
		public event EventHandler OnStop;

		/// <summary>
		/// Occurs when the process performance monitor updates its internal statistics.
		/// </summary>
		public event EventHandler OnStatisticsUpdated;

		/// <summary>
		/// Occurs when the process performance monitor has been started.
		/// </summary>
		private void FireOnStart()
		{
			// Handlers are skipped once the monitor is disposed, even when a notification was
			// already queued.
			if ((OnStart != null) && (!disposed))
			{
				OnStart(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Occurs when the process performance monitor has been stopped.
		/// </summary>
		private void FireOnStop()
		{
			if ((OnStop != null) && (!disposed))
			{
				OnStop(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Occurs when the process performance monitor updates its internal statistics.
		/// </summary>
		private void FireOnStatisticsUpdated()
		{
			if ((OnStatisticsUpdated != null) && (!disposed))
			{
				OnStatisticsUpdated(this, EventArgs.Empty);
			}
		}
		#endregion

		#region IDisposable Members
		/// <summary>
		/// Disposes the current object instance.
		/// </summary>
		public void Dispose()
		{
			// Stops any run, disposes every manager and marks the object disposed. Finalization is
			// suppressed because this class defines no finalizer work of its own.
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Disposes the current object instance.
		/// </summary>
		/// <param name="disposing">Flags whether to dispose all the disposable objects used by this instance.</param>
		protected virtual void Dispose(bool disposing)
		{
			// Only the first call does work. Later calls, and calls with disposing false, release
			// nothing, but the disposed flag is still set.
			if (!this.disposed)
			{
				//If disposing equals true, dispose all managed resources.
				if (disposing)
				{
					//Dispose managed resources.
					if (IsRunning)
					{
						// Stops the run first, so the thread is no longer sampling when the
						// managers are disposed below.
						Stop();
					}

					lock (statisticsManagerObjectsLock)
					{
						if (cpuStatisticsManager != null)
						{
							cpuStatisticsManager.Dispose();
						}
						if (memoryStatisticsManager != null)
						{
							memoryStatisticsManager.Dispose();
						}
						if (diskStatisticsManagerCollection != null)
						{
							foreach (DiskStatisticsManager diskStatisticsManager in diskStatisticsManagerCollection)
							{
								diskStatisticsManager.Dispose();
							}
						}
						if (networkInterfaceStatisticsManagerCollection != null)
						{
							foreach (NetworkInterfaceStatisticsManager networkInterfaceStatisticsManager in networkInterfaceStatisticsManagerCollection)
							{
								networkInterfaceStatisticsManager.Dispose();
							}
						}
						if (gpuAdapterStatisticsManagerCollection != null)
						{
							foreach (GpuAdapterStatisticsManager gpuAdapterStatisticsManager in gpuAdapterStatisticsManagerCollection)
							{
								gpuAdapterStatisticsManager.Dispose();
							}
						}

						// Disposes a stop event that is still referenced here, for example after
						// Stop aborted the thread before its own cleanup ran.
						if (stopEvent != null)
						{
							stopEvent.Dispose();
							stopEvent = null;
						}
					}
				}

				//Note that this is not thread safe.
				//Another thread could start disposing the object
				//after the managed resources are disposed,
				//but before the disposed flag is set to true.
				//If thread safety is necessary, it must be
				//implemented by the client.
			}
			disposed = true;
		}
		#endregion
	}
}
