/*
 * Delegate signatures for the position, preset and patrol events of IControlKeyboard, each passing
 * the sender and its own argument type.
 */
namespace Spark.Client.Sdk.ControlKeyboards
{
    public delegate void ShuttlePositionHandler(object sender, ShuttlePositionArgs e);
	public delegate void PanTiltPositionHandler(object sender, PanTiltPositionArgs e);
	public delegate void ZoomPositionHandler(object sender, ZoomPositionArgs e);
	public delegate void PresetHandler(object sender, PresetArgs e);
	public delegate void PatrolHandler(object sender, PatrolArgs e);
}
