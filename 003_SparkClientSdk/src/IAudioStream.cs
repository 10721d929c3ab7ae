/*
 * An audio stream with an id and an editable description.
 */
using log4net;

namespace Spark.Client.Sdk
{
	public interface IAudioStream : IStream
	{
		string Id { get; }
		
		string Description { get; set; }

	}
}
