/*
 * Extension helpers that cut a Recording array down to its first or last N entries.
 */
using System.Linq;

using Spark.Sdk.Cameras.Streams.Archive;

namespace Spark.Cameras {
  internal static class RecordingsExtension {
    public static Recording[] TakeFirst(this Recording[] source, uint fn) {
      return
       source
        .Take((int)fn)
        .ToArray();
    }

    public static Recording[] TakeLast(this Recording[] source, uint ln) {
      // For example, with 5 recordings and ln 2, fm is 3, and skipping 3 leaves the last 2.
      var fm = source.Length - (int)ln;
      if (fm <= 0) {
        return source;
      }

      return
        source
          .Skip(fm)
          .ToArray();
    }
  }
}
