using System;
using Xceed.Wpf.AvalonDock.Themes;

namespace AvalonDock.Themes.Spark
{
    /// <summary>
    /// The client's docking theme (its resource dictionary is SparkTheme.xaml beside this file).
    /// </summary>
    public class SparkTheme : Theme
    {
        public override Uri GetResourceUri()
        {
            return new Uri("/Spark.Client;component/src/Presentation/Docking/SparkTheme.xaml", UriKind.Relative);
        }
    }
}
