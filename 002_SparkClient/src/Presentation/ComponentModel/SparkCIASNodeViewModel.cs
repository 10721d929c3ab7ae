using Spark.Client.Sdk;
using Spark.DAL;
using Spark.Utils;
using Spark.Utils.MVVM;
using Spark.Utils.Services;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Linq;

namespace Spark.Client.Presentation.ComponentModel
{
    /// <summary>
    /// Device list node of a CIAS node: its IB systems (with their groups and sensors) as children.
    /// </summary>
    public class SparkCIASNodeViewModel : SparkNodeViewModel
    {
        private readonly IViewModelResolver viewModelResolver;

        public SparkCIASNodeViewModel(
            IMessageBroker broker,
            ISmartDispatcher dispatcher,
            ISystemTouchSupported systemTouchSupported,
            IViewModelResolver viewModelResolver,
            ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            this.viewModelResolver = viewModelResolver;
            SetInitialPropertyValue(() => CIASNode, () => null);
            SetInitialPropertyValue(() => IpAddress, string.Empty);
            IsExpanded = true;
        }

        public override void Initialize(HierarchicalDeviceTreeViewItemViewModel parent, IEntity entity)
        {
            base.Initialize(parent, entity);

            CIASNode = entity as ICIASNode;
            IpAddress = CIASNode != null ? CIASNode.DisplayAddress : string.Empty;

            CreateChildrenList();
        }

        public ICIASNode CIASNode
        {
            get { return GetPropertyValue(() => CIASNode); }
            private set { SetPropertyValue(() => CIASNode, value); }
        }

        protected override void CreateChildrenList()
        {
            if (CIASNode == null)
                return;

            CIASNode.FindRelatedIBSystem().ForEach(ibsystem =>
            {
                var ibsystemViewModel = viewModelResolver.GetViewModel<CIASIBSystemViewModel>();
                ibsystemViewModel.Initialize(this, ibsystem);
                Children.Add(ibsystemViewModel);
            });
        }
    }
}
