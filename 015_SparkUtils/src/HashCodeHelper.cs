/*
 * Combines the hash codes of several values into one, order-sensitively, by repeated
 * multiply-and-add seeded with 17 and 23.
 */
using System;
using System.Runtime.CompilerServices;

namespace Spark.Utils
{
	using System;

	/// <summary>
	/// Provides structures for <see cref="GetHashCode"/> operation.
	/// </summary>
	public static class HashCodeHelper
	{
		/// <summary>
		/// First prime number.
		/// </summary>
		private static readonly int FIRST_PRIME_NUMBER = 17;

		/// <summary>
		/// Second prime number.
		/// </summary>
		private static readonly int SECOND_PRIME_NUMBER = 23;

		/// <summary>
		/// Generate a hash code from a set of objects.
		/// </summary>
		/// <param name="properties">Object properties to be hashed.</param>
		/// <returns>A new hash code of the presented set of objects.</returns>
		public static int GetHashCode(params object[] properties)
		{
			// Check the input parameters.
			if ((properties == null) || (properties.Length == 0))
			{
				return FIRST_PRIME_NUMBER;
			}

			int result = FIRST_PRIME_NUMBER;
			foreach (var property in properties)
			{
				// Each step is result*23 plus the item's hash, with null adding 0 but still
				// multiplying. Hashes 1 and 2 give 17*23+1 = 392, then 392*23+2 = 9018. A null or
				// empty array returns 17, while a single null item returns 391.
				result = (result * SECOND_PRIME_NUMBER)
						+ ((property != null) ? property.GetHashCode() : 0);
			}

			return result;
		}
	}
}
