/*
 * WPF user control whose constructor only loads the content defined in its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Spark.UserControls.Presentation
{
	/// <summary>
	/// Interaktionslogik für TextEditorView.xaml
	/// </summary>
	public partial class TextEditorView : UserControl
	{
		public TextEditorView()
		{
			// Named XAML elements stay unset until this call returns.
			InitializeComponent();
		}
	}
}
