using System;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace Spark.UserControls.Presentation
{
    /// <summary>
    /// Splash screen shown by the client while it starts: product data, start-up progress and status.
    /// Built on the splash's own UI thread and updated from the starting thread; disposing it ends the
    /// splash thread's dispatcher, which closes the splash window.
    /// </summary>
    public class SplashScreenViewModel : INotifyPropertyChanged, IDisposable
    {
        private string productName;
        private string productVersion;
        private string companyName;
        private string copyright;
        private Image applicationLogo;
        private BitmapImage backgroundImage;
        private string statusText;
        private int percentage;

        public event PropertyChangedEventHandler PropertyChanged;

        public string ProductName { get { return productName; } set { productName = value; OnPropertyChanged("ProductName"); } }

        public string ProductVersion { get { return productVersion; } set { productVersion = value; OnPropertyChanged("ProductVersion"); } }

        public string CompanyName { get { return companyName; } set { companyName = value; OnPropertyChanged("CompanyName"); } }

        public string Copyright { get { return copyright; } set { copyright = value; OnPropertyChanged("Copyright"); } }

        public Image ApplicationLogo { get { return applicationLogo; } set { applicationLogo = value; OnPropertyChanged("ApplicationLogo"); } }

        public BitmapImage BackgroundImage { get { return backgroundImage; } set { backgroundImage = value; OnPropertyChanged("BackgroundImage"); } }

        public string StatusText { get { return statusText; } set { statusText = value; OnPropertyChanged("StatusText"); } }

        /// <summary>Start-up progress, 0 to 100.</summary>
        public int Percentage { get { return percentage; } set { percentage = value; OnPropertyChanged("Percentage"); } }

        /// <summary>Dispatcher of the splash thread.</summary>
        public Dispatcher Dispatcher { get; set; }

        public void Dispose()
        {
            if (Dispatcher != null && !Dispatcher.HasShutdownStarted)
            {
                Dispatcher.InvokeShutdown();
            }
            Dispatcher = null;
        }

        private void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
