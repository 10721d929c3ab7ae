using System.Windows;

namespace Spark.UserControls.Controls
{
    /// <summary>
    /// Base window of the client's dialogs (about, message box, XML editor, popup quad).
    /// </summary>
    public class SparkWindow : Window
    {
    }
}
