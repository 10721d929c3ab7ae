/*
 * Lets a control report through a read-only flag whether touch interaction is enabled for it.
 */
using System.Windows.Controls;

namespace Spark.Utils.MVVM
{
	/// <summary>
	/// Specifies the common behavior of a <see cref="Control"/>
	/// that supports touch interaction
	/// </summary>
    public interface ISupportTouchDevice 
    {
		bool IsTouchControlEnable { get; }
    }
}
