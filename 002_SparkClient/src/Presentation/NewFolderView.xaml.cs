namespace Spark.Client.Presentation {
	using System.Windows;
	using System.Windows.Controls;

	/// <summary>
	/// Interaction logic for NewFolderView.xaml
	/// </summary>
	public partial class NewFolderView : UserControl {
		public NewFolderView() {
			InitializeComponent();
		}
	}
}
