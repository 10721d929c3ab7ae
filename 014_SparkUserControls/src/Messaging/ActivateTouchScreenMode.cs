using Spark.Utils.Extensions;

namespace Spark.UserControls.Messaging
{
    /// <summary>
    /// Class containing activated touch screen mode
    /// if IsTouchScreenActive is true when touch support was activated 
    /// </summary>
    public class ActivateTouchScreenMode
    {
        public ActivateTouchScreenMode(bool isTouchScreenActive)
        {
            IsTouchScreenActive = isTouchScreenActive;
            PropertiesExtensions.SetTouchState(IsTouchScreenActive);
        }
   
        public bool IsTouchScreenActive { get; set; }
    }
}
