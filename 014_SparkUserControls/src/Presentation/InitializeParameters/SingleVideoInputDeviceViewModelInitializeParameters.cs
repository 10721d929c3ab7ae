/*
 * Adds to the device parameters the single video input and the stream id that a single-input
 * device view model starts with, both empty by default.
 */
using System;
using Spark.Client.Sdk;

namespace Spark.UserControls.Presentation.InitializeParameters
{
	public class SingleVideoInputDeviceViewModelInitializeParameters : DeviceViewModelInitializeParameters
	{
		public SingleVideoInputDeviceViewModelInitializeParameters()
			: base()
		{
			VideoInput = null;
			StreamUid = Guid.Empty;
		}

		/// <summary>
		/// The finalizer only clears the reference to the video input.
		/// </summary>
		~SingleVideoInputDeviceViewModelInitializeParameters()
		{
			VideoInput = null;
		}

		public IVideoInput VideoInput { get; set; }

		public Guid StreamUid { get; set; }

		public override string ToString()
		{
			// A missing video input prints as an empty name after the base description.
			return string.Format("{0} - VideoInput: {1} - StreamUid: {2}", base.ToString(), VideoInput != null ? VideoInput.Name : null, StreamUid);
		}
	}
}
