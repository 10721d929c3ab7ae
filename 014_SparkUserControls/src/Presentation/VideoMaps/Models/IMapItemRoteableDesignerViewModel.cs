namespace Spark.UserControls.Presentation.VideoMaps.Models
{
    /// <summary>
    /// A map item the designer can also rotate around its centre.
    /// </summary>
    public interface IMapItemRoteableDesignerViewModel : IMapItemSelectableDesignerBaseViewModel
    {
        double RotationAngle { get; set; }
        double CenterX { get; set; }
        double CenterY { get; set; }
    }
}
