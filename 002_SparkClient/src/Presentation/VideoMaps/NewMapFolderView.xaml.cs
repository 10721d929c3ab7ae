using System.Windows.Controls;

namespace Spark.Client.Presentation.VideoMaps
{
    /// <summary>
    /// The new map folder view
    /// </summary>
    public partial class NewMapFolderView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NewMapFolderView"/> class.
        /// </summary>
        public NewMapFolderView()
        {
            InitializeComponent();
        }
    }
}
