/*
 * Adapts a Comparison delegate, a generic IComparer or a non-generic IComparer into an IComparer
 * of T. Each factory rejects null and wraps its argument in a private Comparer subclass, so the
 * result also works where a non-generic IComparer is expected.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Spark.Utils
{
	public static class Comparer
	{
		public static IComparer<T> Create<T>(Comparison<T> comparison)
		{
			if (comparison == null)
			{
				throw new ArgumentNullException("comparison");
			}
			return new ComparisonComparer<T>(comparison);
		}

		public static IComparer<T> Create<T>(IComparer<T> genericComparer)
		{
			if (genericComparer == null)
			{
				throw new ArgumentNullException("genericComparer");
			}
			return new ComparisonComparer<T>(genericComparer);
		}

		public static IComparer<T> Create<T>(System.Collections.IComparer comparer)
		{
			if (comparer == null)
			{
				throw new ArgumentNullException("comparer");
			}
			return new ComparisonComparer<T>(comparer);
		}

		//============================================================
		//	Class ComparisonComparer
		//============================================================
		private sealed class ComparisonComparer<T> : Comparer<T>
		{
			private readonly Comparison<T> comparison;
			private readonly IComparer<T> genericComparer;
			private readonly System.Collections.IComparer comparer;

			public ComparisonComparer(Comparison<T> comparison)
			{
				this.comparison = comparison;
				this.genericComparer = null;
				this.comparer = null;
			}

			public ComparisonComparer(IComparer<T> genericComparer)
			{
				this.comparison = null;
				this.genericComparer = genericComparer;
				this.comparer = null;
			}

			public ComparisonComparer(System.Collections.IComparer comparer)
			{
				this.comparison = null;
				this.genericComparer = null;
				this.comparer = comparer;
			}

			/// <summary>
			/// Each constructor sets exactly one source and the factories never pass null, so
			/// exactly one branch always applies. The order comparison, generic, non-generic only
			/// finds the one that was set. Values reach the non-generic comparer as object, so
			/// value types are boxed.
			/// </summary>
			public override int Compare(T x, T y)
			{
				if (this.comparison != null)
				{
					return this.comparison(x, y);
				}

				if (this.genericComparer != null)
				{
					return this.genericComparer.Compare(x, y);
				}

				return this.comparer.Compare(x, y);
			}
		}
	}
}
