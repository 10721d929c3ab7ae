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
		FIRE,
		HOTSPOT,
		NorvevoCCTVWiper,
		SMOKE,
		// (names of the types above; the node's text is the first name, see ToSdkString)
		Dead22Channel = sioux,
		GATE = barrier_tx,
		MicroWaveSensor = barrier_tx,
		MicroWaveSensorBaseband = barrier_rx,
		Output = output,
		PERIMETER = sioux,
		QuasarBadgeReader = quasar_badgereader,
		QuasarBadgeScanner = quasar_badgereader,
		QuasarKeyboard = quasar_keyboard,
		QuasarOutput = output,
		QuasarPhoneCom = quasar_phonecom,
		QuasarTelephone = quasar_phonecom,
		RADAR = radar,
		RadarSensor = radar,
		SiouxSensor = sioux,
	}
}
