/*
 * A two-item tuple whose items can be reassigned, with structural equality, ordering and hashing.
 * The public Equals, CompareTo and GetHashCode forward to the explicit structural members with
 * default comparers, so items are compared by their own Equals and IComparable. Changing an item
 * changes the hash, so a tuple must not be altered while it is a key in a hashed collection.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Collections;

namespace Spark.Utils
{
	public class MutableTuple<T1, T2> : IStructuralEquatable, IStructuralComparable, IComparable
	{
		private T1 m_Item1;
		private T2 m_Item2;

		public T1 Item1
		{
			get { return this.m_Item1; }
			set { this.m_Item1 = value; }
		}

		public T2 Item2
		{
			get { return this.m_Item2; }
			set { this.m_Item2 = value; }
		}

		public MutableTuple(T1 item1, T2 item2)
		{
			this.m_Item1 = item1;
			this.m_Item2 = item2;
		}

		public override bool Equals(object obj)
		{
			return ((IStructuralEquatable) this).Equals(obj, EqualityComparer<object>.Default);
		}

		bool IStructuralEquatable.Equals(object other, IEqualityComparer comparer)
		{
			// A tuple with different type arguments, or any other type, fails the as cast and is
			// unequal. Item2 is checked only when Item1 matches.
			MutableTuple<T1, T2> tupple = other as MutableTuple<T1, T2>;

			if (tupple == null || !comparer.Equals(this.m_Item1, tupple.m_Item1))
			{
				return false;
			}

			return comparer.Equals(this.m_Item2, tupple.m_Item2);
		}

		int IComparable.CompareTo(Object obj)
		{
			return ((IStructuralComparable) this).CompareTo(obj, Comparer<Object>.Default);
		}

		int IStructuralComparable.CompareTo(Object other, IComparer comparer)
		{
			// Null sorts before any tuple, and a non-tuple argument throws. Item1 decides the
			// order and Item2 breaks ties.
			if (other == null)
			{
				return 1;
			}

			MutableTuple<T1, T2> tupple = other as MutableTuple<T1, T2>;
			if (tupple == null)
			{
				throw new ArgumentException(string.Format("ArgumentException - MultipleTuple incorrect type: the given parameter ({0}) is not an instance of MultipleTuple", other.GetType()), "other");
			}
			int c = comparer.Compare(this.m_Item1, tupple.m_Item1);
			if (c != 0)
			{
				return c;
			}
			return comparer.Compare(this.m_Item2, tupple.m_Item2);
		}

		public override int GetHashCode()
		{
			return ((IStructuralEquatable) this).GetHashCode(EqualityComparer<object>.Default);
		}

		int IStructuralEquatable.GetHashCode(IEqualityComparer comparer)
		{
			return MutableTuple<T1, T2>.CombineHashCodes(comparer.GetHashCode(this.m_Item1),
				comparer.GetHashCode(this.m_Item2));
		}

		internal static int CombineHashCodes(int h1, int h2)
		{
			// Computes h1*33 XOR h2; with h1 = 2 and h2 = 5 that is 66 XOR 5 = 71.
			return (((h1 << 5) + h1) ^ h2);
		}
	}
}
