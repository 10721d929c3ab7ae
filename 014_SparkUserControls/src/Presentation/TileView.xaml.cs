/*
 * Code-behind for a Button-based tile view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace Spark.UserControls.Presentation
{
	public partial class TileView : Button
	{		
		public TileView() 
		{
			InitializeComponent();
		}
	}
}
