namespace Spark.UserControls.Messaging
{
    /// <summary>
    /// Class is containing bool flag to sho or hide Touch Buttons Descriptions
    /// </summary>
    public class ShowHideTouchButtonDescriptionRequested
    {
        public ShowHideTouchButtonDescriptionRequested(bool isTouchButtonDescriptionVisible)
        {
            IsTouchButtonDescriptionVisible = isTouchButtonDescriptionVisible;
        }
        public bool IsTouchButtonDescriptionVisible { get; set; }
    }
}
