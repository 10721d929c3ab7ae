/*
 * Casts an object to T with a plain C# cast, which throws InvalidCastException on a mismatch.
 */
using System.Linq.Expressions;
using System.Reflection.Emit;

namespace Spark.Utils
{
    public static class DynamicCaster
    {
        public static T Cast<T>(object o)
        {
            return (T)o;
        }
    }
}
