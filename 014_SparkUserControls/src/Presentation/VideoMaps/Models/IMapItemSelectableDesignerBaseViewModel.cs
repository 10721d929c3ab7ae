using Spark.Client.Sdk;

namespace Spark.UserControls.Presentation.VideoMaps.Models
{
    /// <summary>
    /// A map item the designer can select, move and resize.
    /// </summary>
    public interface IMapItemSelectableDesignerBaseViewModel
    {
        IMapLayerViewModel ParentLayerViewModel { get; }
        bool IsSelected { get; set; }
        bool IsSelectable { get; }
        bool IsMapObjectEnabled { get; }
        bool IsMoveable { get; }
        bool IsResizeable { get; }
        bool IsRoteable { get; }
        bool IsAlarmed { get; }
        AlarmMode AlarmMode { get; set; }
        double Left { get; set; }
        double Top { get; set; }
        double Width { get; set; }
        double Height { get; set; }
    }
}
