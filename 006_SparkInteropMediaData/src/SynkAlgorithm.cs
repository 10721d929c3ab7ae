using System;

namespace Spark.Interop.MediaData
{
    /// <summary>
    /// Datas updating algorythm.
    /// </summary>
    [Serializable()]
    public enum SynkAlgorithm
    {
        /// <summary>
        /// If input datas came one by one (not less) i must use this methods, because is faster.
        /// Be careful that every input datas must had a different time stamp and his times must
        /// increases.
        /// </summary>
        SingleStep = 1,

        /// <summary>
        /// If input datas could came at the same time i must use this methods toking care to run
        /// less update times as possible (once a time).
        /// </summary>
        MultipleStep = 2,

        /// <summary>
        /// Have the same behavior of MultipleStep but this algorythm starts form oldest buffer
        /// when it sends datas into pipeline.
        /// </summary>
        MultipleStepSearchOldest = 3
    }
}
