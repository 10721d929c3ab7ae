using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Spark.UserControls.Presentation.VideoMaps.Models;

namespace Spark.UserControls.Presentation.VideoMaps
{
    /// <summary>
    /// A map layer as its canvas and its items see it: the commands that add items, the items, its size and mode.
    /// </summary>
    public interface IMapLayerViewModel
    {
        event EventHandler OnDrawingMode;

        ICommand AddVideoCamCommand { get; }
        ICommand AddIOSensorCommand { get; }
        ICommand AddCIASWidgetCommand { get; }
        ICommand AddCIASRadarCommand { get; }
        ICommand AddCIASBarrierCommand { get; }
        ICommand AddDrawZoneItemCommand { get; }
        ICommand AddDrawPerimeterItemCommand { get; }
        ICommand AddLabelItemCommand { get; }
        ICommand ClearSelectedItemsCommand { get; }

        ObservableCollection<MapItemSelectableDesignerBaseViewModel> MapObjectItems { get; }
        Guid MapViewModelGuid { get; set; }
        double Width { get; }
        double Height { get; }
        bool SetupMode { get; }
        string SelectedCulture { get; }
        bool IsTouchControlEnable { get; }
    }
}
