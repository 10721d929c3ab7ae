namespace Spark.UserControls.Services
{
    /// <summary>
    /// The mouse controller: raises a button down and a button up for each button.
    /// </summary>
    public interface IMouse : IControllerDevice
    {
        event OnMouseDownHandler OnMouseDown;

        event OnMouseUpHandler OnMouseUp;
    }

    public delegate void OnMouseDownHandler(object sender, MouseButtonPressedArgs e);

    public delegate void OnMouseUpHandler(object sender, MouseButtonPressedArgs e);
}
