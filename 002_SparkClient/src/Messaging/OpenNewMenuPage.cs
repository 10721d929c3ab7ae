/*
 * Carries an optional WPF FrameworkElement page, which is null when the constructor is called
 * without an argument.
 */
using System.Windows;

namespace Spark.Client.Messaging
{
    public class OpenNewMenuPage
    {
        public OpenNewMenuPage(FrameworkElement menuPage = null)
        {
          
            MenuPage = menuPage;
        }
        public FrameworkElement MenuPage { get; set; }
    }
}
