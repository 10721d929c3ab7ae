using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace Spark.UserControls.Presentation
{
    /// <summary>
    /// The splash screen shown while the client starts: product, company and version texts, the
    /// loading status and percentage, the logo and the background. It lives on the splash thread,
    /// whose dispatcher is shut down (closing the splash) when the view model is disposed.
    /// </summary>
    public class SplashScreenViewModel : Topics.Radical.Windows.Presentation.AbstractViewModel
    {
        private bool disposed;

        public SplashScreenViewModel()
        {
            SetInitialPropertyValue(() => ProductName, string.Empty);
            SetInitialPropertyValue(() => CompanyName, string.Empty);
            SetInitialPropertyValue(() => ProductVersion, string.Empty);
            SetInitialPropertyValue(() => Copyright, string.Empty);
            SetInitialPropertyValue(() => StatusText, string.Empty);
            SetInitialPropertyValue(() => Percentage, 0);

            GetPropertyMetadata(() => ProductName)
                .AddCascadeChangeNotifications(() => ProductNameLeftSide)
                .AddCascadeChangeNotifications(() => ProductNameRightSide)
                .AddCascadeChangeNotifications(() => ProductDescription);
            GetPropertyMetadata(() => ProductVersion).AddCascadeChangeNotifications(() => ProductVersionShort);
        }

        public string ProductName
        {
            get { return GetPropertyValue(() => ProductName); }
            set { SetPropertyValue(() => ProductName, value); }
        }

        /// <summary>The first word of the product name, shown apart from the rest.</summary>
        public string ProductNameLeftSide
        {
            get
            {
                var name = (ProductName ?? string.Empty).Trim();
                var space = name.IndexOf(' ');
                return (space < 0 ? name : name.Substring(0, space)).ToLowerInvariant();
            }
        }

        /// <summary>The product name after its first word, with the space before it.</summary>
        public string ProductNameRightSide
        {
            get
            {
                var name = (ProductName ?? string.Empty).Trim();
                var space = name.IndexOf(' ');
                return space < 0 ? string.Empty : name.Substring(space).ToLowerInvariant();
            }
        }

        public string ProductDescription
        {
            get { return ProductName; }
        }

        public string CompanyName
        {
            get { return GetPropertyValue(() => CompanyName); }
            set { SetPropertyValue(() => CompanyName, value); }
        }

        public string ProductVersion
        {
            get { return GetPropertyValue(() => ProductVersion); }
            set { SetPropertyValue(() => ProductVersion, value); }
        }

        /// <summary>Major and minor of the product version ("10.10" of "10.10.40.99999").</summary>
        public string ProductVersionShort
        {
            get { return string.Join(".", (ProductVersion ?? string.Empty).Split('.').Take(2)); }
        }

        public string Copyright
        {
            get { return GetPropertyValue(() => Copyright); }
            set { SetPropertyValue(() => Copyright, value); }
        }

        public string StatusText
        {
            get { return GetPropertyValue(() => StatusText); }
            set { SetPropertyValue(() => StatusText, value); }
        }

        public int Percentage
        {
            get { return GetPropertyValue(() => Percentage); }
            set { SetPropertyValue(() => Percentage, value); }
        }

        public Image ApplicationLogo
        {
            get { return GetPropertyValue(() => ApplicationLogo); }
            set { SetPropertyValue(() => ApplicationLogo, value); }
        }

        public ImageSource BackgroundImage
        {
            get { return GetPropertyValue(() => BackgroundImage); }
            set { SetPropertyValue(() => BackgroundImage, value); }
        }

        /// <summary>The dispatcher of the splash thread that shows the view.</summary>
        public Dispatcher Dispatcher { get; set; }

        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing && Dispatcher != null && !Dispatcher.HasShutdownStarted)
                {
                    Dispatcher.InvokeShutdown();
                }

                disposed = true;
            }

            base.Dispose(disposing);
        }
    }
}
