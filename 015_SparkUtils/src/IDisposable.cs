using System;

namespace Spark.Utils
{
	/// <summary>
	/// Provides a mechanism for releasing unmanaged resources.
	/// </summary>
	/// <typeparam name="T">Specifies the type of resource.</typeparam>
	/// <seealso cref="IDisposable"/>
	public interface IDisposable<T> : IDisposable
	{
		/// <summary>
		/// Gets wrapped resource.
		/// </summary>
		T Value { get; }
	}
}
