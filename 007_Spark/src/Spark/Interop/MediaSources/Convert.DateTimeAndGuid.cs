using System;

namespace Spark.Interop.MediaSources
{
  internal static partial class Convert
  {
    /// <summary>
    /// Returns a newly allocated native date/time (freed with Internal.delete), or null for no value.
    /// </summary>
    public static unsafe Utils.Cpp.DateTime* ToDateTimeCppPtr(System.DateTime? dateTime)
    {
      if (!dateTime.HasValue)
      {
        return null;
      }
      var ptr = (Utils.Cpp.DateTime*)System.Runtime.InteropServices.Marshal.AllocHGlobal(sizeof(Utils.Cpp.DateTime));
      return ToDateTime(ptr, dateTime.Value);
    }

    public static unsafe System.DateTime ToDateTime(Utils.Cpp.DateTime* ptr)
    {
      if (ptr == null)
      {
        return System.DateTime.MinValue;
      }
      return new System.DateTime(Utils.Cpp.DateTimeWrapper.Ticks(ptr), (System.DateTimeKind)Utils.Cpp.DateTimeWrapper.Kind(ptr));
    }

    public static unsafe Guid ToGuid(std.NativeGuidBlock* guid)
    {
      return guid == null ? Guid.Empty : guid->Value;
    }
  }
}
