/*
 * Payload-free message whose type alone asks to show license information.
 */
namespace Spark.UserControls.Messaging
{
    public class ShowLicensesInformationsRequested
    {
        public ShowLicensesInformationsRequested()
        {
        }
    }
}
