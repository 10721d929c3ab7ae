/*
 * Chooses which client SDK the Windsor-backed factory builds, based on the boot mode recorded in
 * BootConfiguration.
 */
using Spark.Client.Sdk.Factories;
using Castle.Windsor;
using Castle.Facilities.TypedFactory;
using Spark.Client.Sdk;
using Castle.Core;
using Spark.Client.Utils.CommandLineHelpers;

namespace Spark.Client.Service
{
    internal class SparkClientSdkFactory : ClientSdkFactory
    {
        public SparkClientSdkFactory(IWindsorContainer container)
            : base(container)
        {
        }

        /// <summary>
        /// ExportPlayer gets the export SDK; Full, Dashboard and every other mode get the protocol
        /// SDK. BootConfiguration.SetBootConfiguration must have run before this, because reading
        /// BootMode needs a stored value.
        /// </summary>
        protected override IClientSdk CreateCore()
        {
            switch (BootConfiguration.BootMode)
            {
                case ApplicationBootMode.ExportPlayer:
                    return base.CreateExportCore();

                case ApplicationBootMode.Full:
                case ApplicationBootMode.Dashboard:
                default:
                    return base.CreateProtocolCore();
            }
        }
    }
}
