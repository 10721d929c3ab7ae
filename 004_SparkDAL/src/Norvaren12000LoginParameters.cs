/*
 * Gives login records for this instrument type value semantics, so two records compare equal when
 * their id, product name, username, encrypted password and authentication type match exactly and
 * their addresses match ignoring case. The == operator does the field comparison, while != negates
 * it and Equals first demands the same runtime type and then defers to ==. GetHashCode and Clone
 * cover the same six fields, so a field added later has to go into all four.
 */
using System;
using Spark.Utils;

namespace Spark.DAL
{
	/// <summary>
	/// Login parameters specific to Norvaren 12000 MS.  
	/// </summary>
	public class Norvaren12000LoginParameters : LoginParameters, ICanBeResolvedByLoginParametersResolver
	{
		/// <summary>
		/// Constructor.        
		/// </summary>
		public Norvaren12000LoginParameters()
		{
		}

		/// <summary>
		/// Overload of operator ==.
		/// </summary>
		/// <param name="a">Norvaren12000 login parameters to compare.</param>
		/// <param name="b">Another login parameters to compare.</param>
		/// <returns>True if they are the same, False if they are not.</returns> 
		public static bool operator ==(Norvaren12000LoginParameters a, Norvaren12000LoginParameters b)
		{
			// Check for reference equality first
			if (ReferenceEquals(a, b))
			{
				// The same reference, including both sides being null, counts as equal without
				// reading any field.
				return true;
			}

			// Check if either is null
			if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
			{
				// Only one side can be null here, since both null was handled above, and returning
				// early keeps the field reads below from dereferencing it.
				return false;
			}

			// Do the comparison
			return ((a.Id == b.Id) &&
					(a.ProductName == b.ProductName) &&
					(a.Address.ToLowerInvariant() == b.Address.ToLowerInvariant()) &&
					(a.Username == b.Username) &&
					(a.EncryptedPassword == b.EncryptedPassword) &&
					(a.AuthenticationType == b.AuthenticationType));
		}

		/// <summary>
		/// Overload of operator!=.
		/// </summary>
		/// <param name="a">Norvaren12000 login parameters to compare.</param>
		/// <param name="b">Another login parameters to compare.</param>
		/// <returns>True if they are different, False if they are the same.</returns>
		public static bool operator !=(Norvaren12000LoginParameters a, Norvaren12000LoginParameters b)
		{
			// Defined through == so the two operators can never disagree.
			if (a == b)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Overload of Equals.
		/// </summary>
		/// <param name="obj">Norvaren12000 login parameters to compare</param>
		/// <returns>True if they are the same, False if they are not.</returns>
		public override bool Equals(object obj)
		{
			// Are they of the same type?
			if (obj == null || GetType() != obj.GetType())
			{
				// Comparing runtime types means an instance of a derived class never equals an
				// instance of this class, even with matching fields.
				return false;
			}

			Norvaren12000LoginParameters loginParameters = (Norvaren12000LoginParameters)obj;
			// This calls the overloaded == because loginParameters is statically typed as this
			// class.
			return (this == loginParameters);
		}

		/// <summary>
		/// Overload of GetHashCode.
		/// </summary>
		/// <returns>Hash code of the object.</returns>
		public override int GetHashCode()
		{
			return HashCodeHelper.GetHashCode(Id, ProductName, Address == null ? null : Address.ToLowerInvariant(), Username, EncryptedPassword, AuthenticationType);
		}

		/// <summary>
		/// Create a copy.
		/// </summary>
		/// <returns>A copy of these login parameters.</returns>
		public override object Clone()
		{
			// The copy carries the same six fields, so it compares equal to the original under ==.
			var retVal = new Norvaren12000LoginParameters
							 {
								 Id = Id,
								 ProductName = ProductName,
								 Address = Address,
								 Username = Username,
								 EncryptedPassword = EncryptedPassword,
								 AuthenticationType = AuthenticationType,
							 };
			return retVal;
		}
	}
}
