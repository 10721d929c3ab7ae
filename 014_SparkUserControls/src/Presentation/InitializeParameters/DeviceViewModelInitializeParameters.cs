/*
 * Abstract base for device view model parameters. It holds the device, an analytics flag and a
 * control keyboard id, which start as null, false and Guid.Empty.
 */
using System;
using Spark.Client.Sdk;
using Spark.UserControls.Presentation.InitializeParameters.InitializeParametersResolver;

namespace Spark.UserControls.Presentation.InitializeParameters
{
	public abstract class DeviceViewModelInitializeParameters : ICanBeResolvedByInitializeParametersResolver
	{
		public DeviceViewModelInitializeParameters()
		{
			Device = null;
			AreAnalyticsEnabled = false;
			SelectedControlKeyboardUid = Guid.Empty;
		}

		public IDevice Device
		{
			get; set;
		}

		public bool AreAnalyticsEnabled
		{
			get; set;
		}

		public Guid SelectedControlKeyboardUid
		{
			get; set;
		}

		public override string ToString()
		{
			// A null Device prints an empty name instead of throwing.
			return $"Device: {Device?.Name} - AreAnalyticsEnabled: {AreAnalyticsEnabled}";
		}

		/// <summary>
		/// When the garbage collector finalizes this object, the finalizer only clears the Device
		/// reference.
		/// </summary>
		~DeviceViewModelInitializeParameters()
		{
			Device = null;
		}
	}
}
