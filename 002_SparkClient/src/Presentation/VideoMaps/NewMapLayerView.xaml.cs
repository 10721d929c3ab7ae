using System.Windows.Controls;

namespace Spark.Client.Presentation.VideoMaps
{
    /// <summary>
    /// The new map layer view
    /// </summary>
    public partial class NewMapLayerView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NewMapLayerView"/> class.
        /// </summary>
        public NewMapLayerView()
        {
            InitializeComponent();
        }
    }
}
