/*
 * Boots the application through the Windsor bootstrapper and, once boot completes, resolves the
 * TShellView shell window from the service provider. It sizes the current main window to the
 * primary screen's working area, then makes the resolved view the main window and shows it before
 * running the base completion logic.
 */
using System.Windows;
using Topics.Radical.Windows.Presentation.Boot;
using Topics.Radical;
using Topics.Radical.Windows.Presentation.ComponentModel;
using Topics.Radical.Windows;
using Topics.Radical.Windows.Presentation;
using System.Windows.Forms;
using System.Drawing;

namespace Spark.Utils
{
    public class SparkBoostrapper<TShellView> :  WindsorApplicationBootstrapper
        where TShellView : Window
    {


        protected override void OnBootCompleted(System.IServiceProvider serviceProvider)
        {
            var view = serviceProvider.GetService<IViewResolver>().GetView<TShellView>();

            // WorkingArea is the primary display without taskbars and docked toolbars.
            Rectangle bounds = Screen.PrimaryScreen.WorkingArea;

            System.Windows.Application.Current.MainWindow.Left = bounds.Left;
            System.Windows.Application.Current.MainWindow.Top = bounds.Top;
            System.Windows.Application.Current.MainWindow.Width = bounds.Width;
            System.Windows.Application.Current.MainWindow.Height = bounds.Height;

            System.Windows.Application.Current.MainWindow = view;
            view.Show();

            base.OnBootCompleted(serviceProvider);
        }
    }
}
