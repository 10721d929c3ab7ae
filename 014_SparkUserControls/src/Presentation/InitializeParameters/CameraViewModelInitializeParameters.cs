/*
 * Carries the camera device and the encoder id that a camera view model is initialized with.
 * ToString handles a null Camera by printing an empty id.
 */
using System;
using Spark.Client.Sdk;
using Spark.UserControls.Presentation.InitializeParameters.InitializeParametersResolver;

namespace Spark.UserControls.Presentation.InitializeParameters
{
	public class CameraViewModelInitializeParameters : ICanBeResolvedByInitializeParametersResolver
	{
		public IDevice Camera { get; set; }
		public Guid EncoderUid { get; set; }

		public override string ToString()
		{
			return $"CameraId:{Camera?.Uid}\n EncoderUid:{EncoderUid}";
		}
	}
}
