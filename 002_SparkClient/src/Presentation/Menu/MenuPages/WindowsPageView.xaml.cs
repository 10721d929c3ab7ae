namespace Spark.Client.Presentation.Menu.MenuPages
{
    /// <summary>
    /// Menu page showing or hiding the client's panes (its data context is the windows page view model).
    /// </summary>
    public partial class WindowsPageView
    {
        public WindowsPageView()
        {
            InitializeComponent();
        }
    }
}
