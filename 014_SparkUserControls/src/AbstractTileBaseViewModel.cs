using Spark.DAL;
using Spark.UserControls.Behaviour;
using Spark.UserControls.Messaging;
using Spark.Utils;
using Spark.Utils.Services;
using Topics.Radical.ComponentModel.Messaging;

namespace Spark.UserControls
{
    /// <summary>
    /// Base of the contents of a quad tile: toolbars, snapshot save/print and the switch to full screen.
    /// </summary>
    public abstract class AbstractTileBaseViewModel : AbstractDockableViewModel
    {
        protected AbstractTileBaseViewModel(IMessageBroker broker, ISmartDispatcher dispatcher, ISystemTouchSupported systemTouchSupported, ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            SetInitialPropertyValue(() => IsToolbarVisible, false);
            SetInitialPropertyValue(() => IsToolbarTouchVisible, false);
            SetInitialPropertyValue(() => IsOpenedNavigationTreeView, false);
        }

        public virtual bool IsToolbarVisible
        {
            get { return GetPropertyValue(() => IsToolbarVisible); }
            set { SetPropertyValue(() => IsToolbarVisible, value); }
        }

        public virtual bool IsToolbarTouchVisible
        {
            get { return GetPropertyValue(() => IsToolbarTouchVisible); }
            set { SetPropertyValue(() => IsToolbarTouchVisible, value); }
        }

        public bool IsOpenedNavigationTreeView
        {
            get { return GetPropertyValue(() => IsOpenedNavigationTreeView); }
            set { SetPropertyValue(() => IsOpenedNavigationTreeView, value); }
        }

        public virtual bool CanSaveSnapshot
        {
            get { return false; }
        }

        public virtual void SaveSnapshot()
        {
        }

        public virtual bool CanPrintSnapshot
        {
            get { return false; }
        }

        public virtual void PrintSnapshot()
        {
        }

        public virtual bool CanSwitchToFullScreenView
        {
            get { return !IsFullScreen; }
        }

        /// <summary>Asks the client to show this tile in the full-screen window.</summary>
        public virtual void SwitchToFullScreenView(FullScreenBehaviorArgs args)
        {
            if (CanSwitchToFullScreenView)
            {
                this.broker.Broadcast(this, new ActivateFullScreenMapViewRequested(this));
            }
        }
    }
}
