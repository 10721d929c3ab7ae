namespace Spark.Client.Sdk
{
    /// <summary>
    ///     The kind of streaming a client asks to start on a stream.
    /// </summary>
    public enum StreamType
    {
        Playback,
    }

    /// <summary>
    ///     The answer to a request to start streaming: allowed, or the reason it is not.
    /// </summary>
    public enum StreamCheckPermissionResult
    {
        Ok,
        PrivilegeNotAcquired,
    }

    public static class StreamCheckPermissionExtensionMethods
    {
        /// <summary>
        ///     Whether the logged user may start the given kind of streaming on the recorded stream.
        /// </summary>
        public static StreamCheckPermissionResult CheckPermissionToStartStreaming(this IRecordedStream recordedStream, StreamType streamType)
        {
            // a recorded stream streams its recordings: playback, under the playback privilege
            var acquired = streamType == StreamType.Playback && recordedStream.IsPlaybackPrivilegeAcquired;

            return acquired ? StreamCheckPermissionResult.Ok : StreamCheckPermissionResult.PrivilegeNotAcquired;
        }
    }
}
