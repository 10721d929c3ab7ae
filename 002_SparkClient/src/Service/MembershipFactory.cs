/*
 * Chooses and resolves the membership implementation for the current boot mode: the export player
 * gets ExportMembership, and every other mode gets SparkProtocolMembership. Each overload funnels
 * into a lookup of IMembership by component name in the Windsor container.
 */
namespace Spark.Client.Service {
    using System;

    using Castle.Windsor;

    using log4net;

    using Spark.Client.Utils.CommandLineHelpers;
    using Spark.Membership;

    public class MembershipFactory:IMembershipFactory {
        public MembershipFactory(IWindsorContainer container) {
            this.container = container;
        }

        #region fields
        readonly IWindsorContainer container;
        static readonly ILog log = LogManager.GetLogger(typeof(MembershipFactory));

        #endregion

        #region IMembershipFactory Members
        public IMembership Create() {
            switch (BootConfiguration.BootMode)
            {
                case ApplicationBootMode.ExportPlayer:
                    return Create<ExportMembership>();
                case ApplicationBootMode.Full:
                case ApplicationBootMode.Dashboard:
                default:
                    return Create<SparkProtocolMembership>();
            }
        }

        protected IMembership Create(Type T) {
            // Type.ToString gives the namespace-qualified type name, so the component must be
            // registered under that full name for Resolve to find it.
            return this.Create(T.ToString());
        }

        protected IMembership Create<T>()
            where T : IMembership {
            return this.Create(typeof(T));
        }

        protected IMembership Create(string name) {
            log.DebugFormat("Creating membership {0}",name);
            return container.Resolve<IMembership>(name);
        }

        #endregion
    }
}
