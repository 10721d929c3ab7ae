/*
 * An audio input that lists and creates its audio streams.
 */
using System.Collections.Generic;

namespace Spark.Client.Sdk
{
	public interface IAudioInput : IInput
	{
		IEnumerable<IAudioStream> AudioStreams { get; }
        
		IAudioStream CreateAudioStream();

	}
}
