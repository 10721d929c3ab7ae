/*
 * Gives keyboard focus to the start-export button when the view loads, or to the cancel button if
 * only that one is visible.
 */
using System.Windows;
using System.Windows.Controls;

namespace Spark.UserControls.Presentation
{
	public partial class VideoExportOptionsView : UserControl
	{
		public VideoExportOptionsView()
		{
			this.InitializeComponent();
			// Focus is set on Loaded because the buttons must be in a loaded visual tree before
			// they can take focus.
			base.Loaded += this.VideoExportOptionsView_Loaded;
		}

		private void VideoExportOptionsView_Loaded(object sender, RoutedEventArgs e)
		{
			if (this.startExportButton.Visibility == Visibility.Visible)
			{
				this.startExportButton.Focus();
				// The return stops the cancel button from taking focus from the start button.
				return;
			}
			if (this.cancelButton.Visibility == Visibility.Visible)
			{
				this.cancelButton.Focus();
			}
		}
	}
}
