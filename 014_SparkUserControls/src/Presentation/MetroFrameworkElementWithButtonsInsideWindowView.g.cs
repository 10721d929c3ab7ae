namespace Spark.UserControls.Presentation {
    public partial class MetroFrameworkElementWithButtonsInsideWindowView : System.Windows.Controls.UserControl {
        public MetroFrameworkElementWithButtonsInsideWindowView() {
            InitializeComponent();
            this.Loaded += new System.Windows.RoutedEventHandler(this.MetroFrameworkElementWithButtonsInsideWindowView_Loaded);
        }
        private void MetroFrameworkElementWithButtonsInsideWindowView_Loaded(object sender, System.Windows.RoutedEventArgs e) {
            if ((this.cancelButton.Visibility == System.Windows.Visibility.Visible)) {
                this.cancelButton.Focus();
            }
            else if ((this.noButton.Visibility == System.Windows.Visibility.Visible)) {
                this.noButton.Focus();
            }
            else if ((this.okButton.Visibility == System.Windows.Visibility.Visible)) {
                this.okButton.Focus();
            }
            else if ((this.yesButton.Visibility == System.Windows.Visibility.Visible)) {
                this.yesButton.Focus();
            }
        }
    }
}
