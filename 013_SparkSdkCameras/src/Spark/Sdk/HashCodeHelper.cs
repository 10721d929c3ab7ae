namespace Spark.Sdk {
    /// <summary>
    /// HashCodeHelper
    /// <para>http://stackoverflow.com/questions/681438/c-sharp-hashcode-for-array-of-strings</para>
    /// </summary>
    internal /* internal, so that only internal classes that overrides the Equals function have access to this class */ static class HashCodeHelper {
        private const int FIRST_PRIME_NUMBER = 17;
        private const int SECOND_PRIME_NUMBER = 23;

        public static int GetHashCode(params object[] properties) {
            if (properties == null) return FIRST_PRIME_NUMBER;

            if (properties.Length == 0) return FIRST_PRIME_NUMBER;

            int hash = FIRST_PRIME_NUMBER;
            foreach (object property in properties) {
                hash = hash * SECOND_PRIME_NUMBER + (property != null ? property.GetHashCode() : 0);
            }

            return hash;
        }
    }
}
