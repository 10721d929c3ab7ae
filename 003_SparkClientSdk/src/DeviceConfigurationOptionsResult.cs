/*
 * Wraps the options tree returned by a device capabilities query, together with the DeviceResult
 * flags and details. FromAnswer stores the tree as given. NoAnswer passes None details and a null
 * tree, so callers must test DeviceConfigurationsOptions for null before walking it.
 */
namespace Spark.Client.Sdk
{
    public class DeviceConfigurationOptionsResult : DeviceResult
    {
        public DeviceConfigurationOptionsResult(bool commandSent, bool answerReceived, DeviceResultDetails deviceAnswerDetails, DeviceConfigurationsOptions deviceConfigurationsOptions) : base(commandSent, answerReceived, deviceAnswerDetails)
        {
            DeviceConfigurationsOptions = deviceConfigurationsOptions;
        }

        public DeviceConfigurationsOptions DeviceConfigurationsOptions { get; private set; }

        public static DeviceConfigurationOptionsResult FromAnswer(DeviceResultDetails deviceAnswerDetails, DeviceConfigurationsOptions deviceConfigurationsOptions)
        {
            return new DeviceConfigurationOptionsResult(true, true, deviceAnswerDetails, deviceConfigurationsOptions);
        }

        public static DeviceConfigurationOptionsResult NoAnswer(bool commandSent)
        {
            return new DeviceConfigurationOptionsResult(commandSent, false, DeviceResultDetails.None, null);
        }
    }
}
