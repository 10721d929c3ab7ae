/*
 * Tree node for an auxiliary output under a device. It has no children, shows the output geometry
 * icon, and tracks the output's name and connection state. Initialize moves the resource-changed
 * subscription from any previous output to the new one and combines the output's connection with
 * the parent's. Event handlers marshal their updates onto the dispatcher and skip them once the
 * node is disposed or has no output.
 */
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Media;
using Spark.Client.Sdk;
using Spark.DAL;
using Spark.UserControls;
using Spark.Utils;
using Spark.Utils.Services;
using Topics.Radical.ComponentModel.Messaging;

namespace Spark.Client.Presentation.ComponentModel
{
    public class AuxOutputViewModel : HierarchicalDeviceTreeViewItemViewModel
    {
        bool disposed;

        public AuxOutputViewModel(IMessageBroker broker, ISmartDispatcher dispatcher, 
            ISystemTouchSupported systemTouchSupported, ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            disposed = false;
        }

        public Sdk.IAuxOutput AuxOutput
        {
            get { return GetPropertyValue(() => AuxOutput); }
            set { SetPropertyValue(() => AuxOutput, value); }
        }

        public override void Initialize(HierarchicalDeviceTreeViewItemViewModel parent, IEntity entity)
        {
            base.Initialize(parent, entity);

            // Detaches from the output set by an earlier Initialize before replacing it, so a
            // reused node stops receiving the old output's events.
            if (AuxOutput != null)
            {
                AuxOutput.OnResourceChanged -= AuxOutput_OnResourceChanged;
            }

            Icon = (StreamGeometry)Application.Current.Resources["SrkGeometryOutput"];
            AuxOutput = entity as Sdk.IAuxOutput;

            if (AuxOutput != null)
            {
                if (parent != null)
                {
                    // The output counts as connected only if its parent is too. For example, a
                    // connected output under a disconnected device shows as not connected.
                    IsConnected = parent.IsConnected && AuxOutput.IsConnected;
                }

                AuxOutput.OnResourceChanged += AuxOutput_OnResourceChanged;
            }
        }

        protected override void EntityView_OnIsConnectedChanged(object sender, EntityEventArgs e)
        {
            dispatcher.SafeAccessAsync(() =>
            {
                    if (Parent != null)
                    {
                        IsConnected = Parent.IsConnected && e.Entity.IsConnected;
                    }
                    else
                    {
                        IsConnected = e.Entity.IsConnected;
                    }
                    
                }, () => !disposed && AuxOutput != null && e.Entity != null);
        }

        private void AuxOutput_OnResourceChanged(object sender, ResourceEventArgs e)
        {
            // Only changes made elsewhere rename the node; locally changed resources are skipped.
            if (!e.Resource.IsLocallyChanged)
            {
                dispatcher.SafeAccessAsync(() => Name = e.Resource.Name,
                    () => !disposed && AuxOutput != null);
            }

        }

        protected override void CreateChildrenList()
        {
            //aux output has no children
        }

        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                // The event is detached only when disposing is true, but the flag is set either
                // way.
                if (disposing)
                {
                    if (AuxOutput != null)
                    {
                        AuxOutput.OnResourceChanged -= AuxOutput_OnResourceChanged;
                    }
                }

                disposed = true;
            }

            base.Dispose(disposing);
        }
    }
}
