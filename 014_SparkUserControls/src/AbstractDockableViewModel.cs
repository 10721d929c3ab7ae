using System;
using System.Windows.Input;
using System.Windows.Threading;
using Spark.DAL;
using Spark.Utils;
using Spark.Utils.Messaging;
using Spark.Utils.Services;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Windows.Input;

namespace Spark.UserControls
{
    /// <summary>
    /// A view model the docking manager shows as a document or a tool: its content id, title, activation,
    /// floating state, docking category and the hide/close commands.
    /// </summary>
    public abstract class AbstractDockableViewModel : AbstractViewModel, IAbstractDockableViewModel
    {
        protected AbstractDockableViewModel(IMessageBroker broker, ISmartDispatcher dispatcher, ISystemTouchSupported systemTouchSupported, ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            SetInitialPropertyValue(() => ContentId, string.Empty);
            SetInitialPropertyValue(() => Title, string.Empty);
            SetInitialPropertyValue(() => IsActive, false);
            SetInitialPropertyValue(() => IsDocumentActive, false);
            SetInitialPropertyValue(() => IsFloating, false);
            SetInitialPropertyValue(() => IsSelected, false);
            SetInitialPropertyValue(() => IsLockedFromOpenMessage, false);
            SetInitialPropertyValue(() => DockingItemCategory, DockingItemCategory.Document);
            SetInitialPropertyValue(() => DockingRegion, DockingRegions.Docs);
            SetInitialPropertyValue(() => MinWidth, 0d);
            SetInitialPropertyValue(() => MinHeight, 0d);

            SetInitialPropertyValue(() => HideCommand, (ICommand)DelegateCommand.Create()
                .OnExecute(o => this.broker.Broadcast(this, new HideToolRequested(ContentId))));
            SetInitialPropertyValue(() => FloatCommand, (ICommand)DelegateCommand.Create()
                .OnExecute(o => this.broker.Broadcast(this, new FloatRequested(ContentId, o is DispatcherPriority ? (DispatcherPriority)o : DispatcherPriority.Normal))));
            SetInitialPropertyValue(() => CloseCommand, (ICommand)DelegateCommand.Create()
                .OnExecute(o =>
                {
                    Guid uid;
                    if (Guid.TryParse(ContentId, out uid))
                    {
                        this.broker.Broadcast(this, new CloseDocumentRequested(uid));
                    }
                }));
        }

        #region properties

        public string ContentId
        {
            get { return GetPropertyValue(() => ContentId); }
            set { SetPropertyValue(() => ContentId, value); }
        }

        public string Title
        {
            get { return GetPropertyValue(() => Title); }
            set { SetPropertyValue(() => Title, value); }
        }

        public bool IsActive
        {
            get { return GetPropertyValue(() => IsActive); }
            set { SetPropertyValue(() => IsActive, value); }
        }

        public bool IsDocumentActive
        {
            get { return GetPropertyValue(() => IsDocumentActive); }
            set { SetPropertyValue(() => IsDocumentActive, value); }
        }

        public bool IsFloating
        {
            get { return GetPropertyValue(() => IsFloating); }
            set { SetPropertyValue(() => IsFloating, value); }
        }

        public bool IsSelected
        {
            get { return GetPropertyValue(() => IsSelected); }
            set { SetPropertyValue(() => IsSelected, value); }
        }

        /// <summary>When set, open requests broadcast by other documents are not taken by this one.</summary>
        public bool IsLockedFromOpenMessage
        {
            get { return GetPropertyValue(() => IsLockedFromOpenMessage); }
            set { SetPropertyValue(() => IsLockedFromOpenMessage, value); }
        }

        public DockingItemCategory DockingItemCategory
        {
            get { return GetPropertyValue(() => DockingItemCategory); }
            set { SetPropertyValue(() => DockingItemCategory, value); }
        }

        public DockingRegions DockingRegion
        {
            get { return GetPropertyValue(() => DockingRegion); }
            set { SetPropertyValue(() => DockingRegion, value); }
        }

        public double MinWidth
        {
            get { return GetPropertyValue(() => MinWidth); }
            set { SetPropertyValue(() => MinWidth, value); }
        }

        public double MinHeight
        {
            get { return GetPropertyValue(() => MinHeight); }
            set { SetPropertyValue(() => MinHeight, value); }
        }

        public ICommand HideCommand
        {
            get { return GetPropertyValue(() => HideCommand); }
            set { SetPropertyValue(() => HideCommand, value); }
        }

        /// <summary>Asks the docking manager to float this content (the parameter may give the dispatcher priority).</summary>
        public ICommand FloatCommand
        {
            get { return GetPropertyValue(() => FloatCommand); }
            set { SetPropertyValue(() => FloatCommand, value); }
        }

        public ICommand CloseCommand
        {
            get { return GetPropertyValue(() => CloseCommand); }
            set { SetPropertyValue(() => CloseCommand, value); }
        }

        #endregion
    }
}
