using System.Windows;

namespace Spark.Client.Light.Presentation
{
    /// <summary>
    /// Splash window shown on its own thread while the client starts (its data context is the splash view model).
    /// </summary>
    public partial class SplashScreenView : Window
    {
        public SplashScreenView()
        {
            InitializeComponent();
        }
    }
}
