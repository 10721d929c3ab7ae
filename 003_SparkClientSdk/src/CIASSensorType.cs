#pragma warning disable 1591


namespace Spark.Client.Sdk
{
	public enum CIASSensorType
	{
		unknown = 0,
		radar,
		barrier_tx,
		barrier_rx,
		sioux,
		trasponder,
		quasar_keyboard,
		quasar_badgereader,
		quasar_phonecom,
		simulator,
		output,
		// members that callers in other parts use
		Dead22Channel,
		FIRE,
		GATE,
		HOTSPOT,
		MicroWaveSensor,
		MicroWaveSensorBaseband,
		NorvevoCCTVWiper,
		Output,
		PERIMETER,
		QuasarBadgeReader,
		QuasarBadgeScanner,
		QuasarKeyboard,
		QuasarOutput,
		QuasarPhoneCom,
		QuasarTelephone,
		RADAR,
		RadarSensor,
		SMOKE,
		SiouxSensor,
	}
}
