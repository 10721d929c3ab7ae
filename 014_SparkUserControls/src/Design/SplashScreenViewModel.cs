/*
 * Builds the design-time splash screen model. The constructor exposes fixed strings and a progress
 * value of 75, and hands two handler methods to WithDynamicValue for the logo and the background.
 * Each handler takes a CultureInfo it does not use and loads an image from a pack URI into the
 * Spark.Localization assembly.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Spark.UserControls.Presentation;
using Topics.Radical.Design;

namespace Spark.UserControls.Design
{
    /// <summary>
    /// This is the design mode -only- dummy vm
    /// dummy values are exposed based on the fluent syntax below
    /// </summary>
    public class SplashScreenViewModel : DesignTimeHost<Presentation.SplashScreenViewModel>
    {
        public SplashScreenViewModel()
        {
            Expose(vm => vm.CompanyName).WithStaticValue("Contoso");
            Expose(vm => vm.ProductName).WithStaticValue("Contoso Config Client");
            // ProductNameLeftSide and ProductNameRightSide hold the name in two pieces, and the
            // right piece begins with a space.
            Expose(vm => vm.ProductNameLeftSide).WithStaticValue("contoso");

            Expose(vm => vm.ProductNameRightSide)
                .WithStaticValue(" config client");
            Expose(vm => vm.ProductDescription).WithStaticValue("Contoso Config Client");
            Expose(vm => vm.ProductVersion).WithStaticValue("10.10.40.99999");
            Expose(vm => vm.ProductVersionShort).WithStaticValue("10.10");
            Expose(vm => vm.StatusText).WithStaticValue("Loading components");
            Expose(vm => vm.Percentage).WithStaticValue(75);
            Expose(vm => vm.ApplicationLogo).WithDynamicValue(imageHandler);
            Expose(vm => vm.BackgroundImage).WithDynamicValue(backgroungImageHandler);
        }

        /// <summary>
        /// Creates the background BitmapImage; UriSource has to be set between BeginInit and
        /// EndInit for the image to load from the pack URI.
        /// </summary>
        private BitmapImage backgroungImageHandler(CultureInfo c)
        {
            var image = new BitmapImage();
            image.BeginInit();
            image.UriSource = new System.Uri("pack://application:,,,/Spark.Localization;component/Images/Config-ClientSpashScreenWithTrama.png");
            image.EndInit();
            return image;
        }

        /// <summary>
        /// Returns a ready-made Image element rather than an ImageSource, sized 122 by 103,
        /// anchored top-left, with a margin shifting it 2 units left and 10 down.
        /// </summary>
        private System.Windows.Controls.Image imageHandler(CultureInfo c)
        {
            var image = new BitmapImage();
            image.BeginInit();
            image.UriSource = new System.Uri("pack://application:,,,/Spark.Localization;component/Images/EDITOR LOGO.png");
            image.EndInit();
            var resultImage = new System.Windows.Controls.Image
                {
                    Source = image,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    VerticalAlignment = VerticalAlignment.Top,
                    Width = 122,
                    Height = 103,
                    Margin = new Thickness(-2, 10, 0, 0)
                };

            return resultImage;
        }
    }
}
