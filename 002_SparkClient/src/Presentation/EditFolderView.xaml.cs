namespace Spark.Client.Presentation {
	using System.Windows;
	using System.Windows.Controls;

	/// <summary>
	/// Interaction logic for EditFolderView.xaml
	/// </summary>
	public partial class EditFolderView : UserControl {
		public EditFolderView() {
			InitializeComponent();
		}
	}
}
