using System;
using System.IO;
using Spark.Archive;
using Spark.Interop.MediaData;

namespace Spark.Interop.MediaSources
{
	/// <summary>
	/// Media source over a Spark archive; the statics mount and measure archives.
	/// </summary>
	public class SparkArchiveMediaSourcePipelineNet : MediaSourcePipelineNet
	{
		/// <summary>
		/// Longest path the file system takes.
		/// </summary>
		public static readonly int MAX_PATH_LENGTH = 260;

		public SparkArchiveMediaSourcePipelineNet(Guid id, AcquisitionParameters parameters)
			: base(id, parameters)
		{
		}

		public static void MountArchive(SparkArchiveFormatParameters parameters)
		{
			if (parameters == null)
			{
				throw new ArgumentNullException("parameters");
			}
			using (var archive = new SparkArchive(parameters.Filename))
			{
				archive.MountArchive(parameters.MinFreeBytesToLeaveOnDisk, parameters.DataFileSize,
					(ushort)parameters.PathDepth, (ushort)parameters.NumberOfFilesPerFolder, parameters.PreallocateSpace);
			}
		}

		public static void UnmountArchive(string archivePath)
		{
			using (var archive = new SparkArchive(archivePath))
			{
				archive.UnmountArchive();
			}
		}

		public static bool IsArchiveMounted(string archivePath)
		{
			// Normalized as SparkArchive stores its path, so a drive root keeps its backslash.
			string fullPath = Path.GetFullPath(archivePath);
			string trimmedPath = fullPath.TrimEnd('\\');
			return SparkArchiveStore.IsMounted(trimmedPath.Length < Path.GetPathRoot(fullPath).Length ? Path.GetPathRoot(fullPath) : trimmedPath);
		}

		/// <summary>
		/// Characters the archive adds below its folder for the given path depth.
		/// </summary>
		public static int CalculateAdditionalPathLength(string path, int pathDepth)
		{
			return SparkArchiveStore.AdditionalPathLength(pathDepth);
		}

		/// <summary>
		/// True when the longest path the archive writes under <paramref name="path"/> fits the file system.
		/// </summary>
		public static bool CheckArchivePathLength(string path, int pathDepth)
		{
			return path.Length + CalculateAdditionalPathLength(path, pathDepth) <= MAX_PATH_LENGTH;
		}
	}

	/// <summary>
	/// Media source over single image files (or a single HTTP image).
	/// </summary>
	public class SingeImageMediaSourcePipelineNet : MediaSourcePipelineNet
	{
		public SingeImageMediaSourcePipelineNet(Guid id, AcquisitionParameters parameters)
			: base(id, parameters)
		{
		}

		/// <summary>
		/// Length of the longest file name the pattern expands to, under the stream folder when one is given.
		/// </summary>
		public static uint CalculateFullExpandedFilenamePathLenght(string filenamePattern, string streamId = "")
		{
			string expanded = Helpers.FrameWriter.ExpandFilenamePattern(filenamePattern, uint.MaxValue);
			uint length = (uint)expanded.Length;
			if (!string.IsNullOrEmpty(streamId))
			{
				length += (uint)streamId.Length + 1;
			}
			return length;
		}
	}

	/// <summary>
	/// Media source whose downloads the FFmpeg writers produce; the statics close the files an aborted download left open.
	/// </summary>
	public class FFmpegMediaSourcePipelineNet : MediaSourcePipelineNet
	{
		public FFmpegMediaSourcePipelineNet(Guid id, AcquisitionParameters parameters)
			: base(id, parameters)
		{
		}

		public static bool IsOpen(string folder)
		{
			return Helpers.FrameWriter.IsOpen(folder);
		}

		public static void Close(string folder)
		{
			Helpers.FrameWriter.Close(folder);
		}
	}

	/// <summary>
	/// Media source that delivers plain frames, with no camera behind it.
	/// </summary>
	public class FakeVideoSource : MediaSourcePipelineNet
	{
		public FakeVideoSource(Guid id, AcquisitionParameters parameters)
			: base(id, parameters)
		{
		}
	}
}
