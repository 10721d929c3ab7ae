using System;
using System.Collections.ObjectModel;
using Spark.DAL;
using Spark.Utils;
using Spark.Utils.Services;
using Topics.Radical.ComponentModel.Messaging;

namespace Spark.UserControls.Presentation.VideoMaps.Models
{
    /// <summary>
    /// A node of the maps' navigation tree: the entity it stands for and the nodes under it.
    /// </summary>
    public abstract class MapHierarchicalTreeViewItemViewModel : AbstractViewModel
    {
        protected MapHierarchicalTreeViewItemViewModel(IMessageBroker broker, ISmartDispatcher dispatcher, ISystemTouchSupported systemTouchSupported, ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            SetInitialPropertyValue(() => Name, string.Empty);
            SetInitialPropertyValue(() => EntityUid, Guid.Empty);
            SetInitialPropertyValue(() => Children, new ObservableCollection<MapHierarchicalTreeViewItemViewModel>());
            SetInitialPropertyValue(() => IsExpanded, false);
            SetInitialPropertyValue(() => IsSelected, false);
        }

        public Guid EntityUid
        {
            get { return GetPropertyValue(() => EntityUid); }
            protected set { SetPropertyValue(() => EntityUid, value); }
        }

        public string Name
        {
            get { return GetPropertyValue(() => Name); }
            protected set { SetPropertyValue(() => Name, value); }
        }

        public ObservableCollection<MapHierarchicalTreeViewItemViewModel> Children
        {
            get { return GetPropertyValue(() => Children); }
        }

        public bool IsExpanded
        {
            get { return GetPropertyValue(() => IsExpanded); }
            set { SetPropertyValue(() => IsExpanded, value); }
        }

        public bool IsSelected
        {
            get { return GetPropertyValue(() => IsSelected); }
            set { SetPropertyValue(() => IsSelected, value); }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (var child in Children)
                {
                    child.Dispose();
                }

                Children.Clear();
            }

            base.Dispose(disposing);
        }
    }
}
