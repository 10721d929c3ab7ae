namespace Spark.UserControls.Services
{
    /// <summary>
    /// The keyboard controller: raises a key down and a key up for each key.
    /// </summary>
    public interface IKeyboard : IControllerDevice
    {
        event OnKeyDownHandler OnKeyDown;

        event OnKeyUpHandler OnKeyUp;
    }

    public delegate void OnKeyDownHandler(object sender, KeyPressedArgs e);

    public delegate void OnKeyUpHandler(object sender, KeyPressedArgs e);
}
