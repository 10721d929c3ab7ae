/*
 * Describes a metadata stream, which carries only the bit rate inherited from the base.
 */
using System;

namespace Spark.Interop.MediaData
{
    [Serializable]
    public class MetadataStream : BaseStream {}
}
