using System;

namespace Spark.Interop.MediaData
{
    /// <summary>
    /// Настройки сохранения в MKV файл
    /// </summary>
	[Serializable]
	public class MKVFormatParameters : StandardFormatsParameters
	{
        /// <summary>
        /// Конструктор.
        /// </summary>
		public MKVFormatParameters() : base(FormatsType.Matroska) {}
	}

    /// <summary>
    /// Настройки сохранения в MOV файл.
    /// </summary>
	[Serializable]
	public class MOVFormatParameters : StandardFormatsParameters
	{
        /// <summary>
        /// Конструктор.
        /// </summary>
		public MOVFormatParameters() : base(FormatsType.Mov) {}
	}

    /// <summary>
    /// Настройки сохранения в MP4 файл
    /// </summary>
	[Serializable]
	public class MP4FormatParameters : StandardFormatsParameters
	{
        /// <summary>
        /// Конструктор.
        /// </summary>
		public MP4FormatParameters() : base(FormatsType.Mp4) {}
	}
}
