using System;
using System.Globalization;
using System.Linq.Expressions;
using System.Windows.Threading;
using Spark.DAL;
using Spark.Utils;
using Spark.Utils.Messaging;
using Spark.Utils.MVVM;
using Spark.Utils.Services;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Model;

namespace Spark.UserControls
{
    /// <summary>
    /// Base of the client's view models: the Radical property store plus the message broker, the smart dispatcher,
    /// the touch support and the common settings, the selected culture, the tile position in its quad and the
    /// full-screen, setup and playback state of the quad.
    /// </summary>
    public abstract class AbstractViewModel : Topics.Radical.Windows.Presentation.AbstractViewModel, ICanBeResolvedByViewModelResolver
    {
        public const string ENGLISH_US = "en-US";

        protected readonly IMessageBroker broker;
        protected readonly ISmartDispatcher dispatcher;
        protected readonly ISystemTouchSupported systemTouchSupported;
        protected readonly ICommonSettings commonSettings;

        private IViewModelResolver viewModelResolver;

        protected AbstractViewModel(IMessageBroker broker, ISmartDispatcher dispatcher, ISystemTouchSupported systemTouchSupported, ICommonSettingsFactory commonSettingsFactory)
        {
            this.broker = broker;
            this.dispatcher = dispatcher;
            this.systemTouchSupported = systemTouchSupported;
            this.commonSettings = commonSettingsFactory != null ? commonSettingsFactory.Create() : null;

            var culture = this.commonSettings != null ? this.commonSettings.SelectedCulture : null;
            SetInitialPropertyValue(() => SelectedCulture, string.IsNullOrEmpty(culture) ? ENGLISH_US : culture);
            SetInitialPropertyValue(() => IsTouchControlEnable, systemTouchSupported != null && systemTouchSupported.GetSystemTouchSupported());
            SetInitialPropertyValue(() => QuadContainerId, Guid.Empty);
            SetInitialPropertyValue(() => TilePositionInQuadContainer, (ushort)0);
            SetInitialPropertyValue(() => IsFullScreen, false);
            SetInitialPropertyValue(() => SetupMode, false);
            SetInitialPropertyValue(() => OnFlyChange, false);
            SetInitialPropertyValue(() => IsQuadInPlaybackMode, false);

            GetPropertyMetadata(() => SelectedCulture).AddCascadeChangeNotifications(() => SelectedCultureInfo);
            GetPropertyMetadata(() => SetupMode).OnChanged(pvc => SetupMode_OnChanged(pvc));
            GetPropertyMetadata(() => OnFlyChange).OnChanged(pvc => OnFlyChange_OnChanged(pvc));

            if (this.broker != null)
            {
                this.broker.Subscribe<SystemTouchSupportedChanged>(this, InvocationModel.Safe, (s, m) => IsTouchControlEnable = m.IsSystemTouchSupported);
                this.broker.Subscribe<CultureChanged>(this, InvocationModel.Safe, (s, m) => SelectedCulture = m.Culture);
            }
        }

        #region properties

        /// <summary>The culture the view model formats its texts with.</summary>
        public string SelectedCulture
        {
            get { return GetPropertyValue(() => SelectedCulture); }
            set { SetPropertyValue(() => SelectedCulture, value); }
        }

        public CultureInfo SelectedCultureInfo
        {
            get { return CultureInfo.GetCultureInfo(string.IsNullOrEmpty(SelectedCulture) ? ENGLISH_US : SelectedCulture); }
        }

        /// <summary>Whether the touch controls are shown (the system has a touch device).</summary>
        public bool IsTouchControlEnable
        {
            get { return GetPropertyValue(() => IsTouchControlEnable); }
            set { SetPropertyValue(() => IsTouchControlEnable, value); }
        }

        /// <summary>Identifier of the quad (document) holding this view model.</summary>
        public Guid QuadContainerId
        {
            get { return GetPropertyValue(() => QuadContainerId); }
            set { SetPropertyValue(() => QuadContainerId, value); }
        }

        /// <summary>Index of the tile holding this view model in its quad.</summary>
        public ushort TilePositionInQuadContainer
        {
            get { return GetPropertyValue(() => TilePositionInQuadContainer); }
            set { SetPropertyValue(() => TilePositionInQuadContainer, value); }
        }

        /// <summary>Whether the view model is shown in the full-screen window.</summary>
        public bool IsFullScreen
        {
            get { return GetPropertyValue(() => IsFullScreen); }
            set { SetPropertyValue(() => IsFullScreen, value); }
        }

        /// <summary>Whether the workspace is in setup (editing) mode.</summary>
        public bool SetupMode
        {
            get { return GetPropertyValue(() => SetupMode); }
            set { SetPropertyValue(() => SetupMode, value); }
        }

        /// <summary>Whether the tile content can be changed on the fly (outside setup mode).</summary>
        public bool OnFlyChange
        {
            get { return GetPropertyValue(() => OnFlyChange); }
            set { SetPropertyValue(() => OnFlyChange, value); }
        }

        /// <summary>Whether the quad holding the view model plays recordings.</summary>
        public bool IsQuadInPlaybackMode
        {
            get { return GetPropertyValue(() => IsQuadInPlaybackMode); }
            set { SetPropertyValue(() => IsQuadInPlaybackMode, value); }
        }

        #endregion

        #region protected methods

        protected virtual void SetupMode_OnChanged(PropertyValueChangedArgs<bool> pvc)
        {
        }

        protected virtual void OnFlyChange_OnChanged(PropertyValueChangedArgs<bool> pvc)
        {
        }

        /// <summary>Sets a property value on the dispatcher's thread without waiting for it.</summary>
        protected DispatcherOperation SetPropertyValueSafeAsync<T>(Expression<Func<T>> property, T value)
        {
            return SetPropertyValueSafeAsync(DispatcherPriority.Normal, property, value);
        }

        protected DispatcherOperation SetPropertyValueSafeAsync<T>(DispatcherPriority priority, Expression<Func<T>> property, T value)
        {
            if (this.dispatcher == null)
            {
                SetPropertyValue(property, value);
                return null;
            }
            return this.dispatcher.SafeAccessAsync(priority, () => SetPropertyValue(property, value));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.broker != null)
            {
                this.broker.Unsubscribe(this);
            }
            base.Dispose(disposing);
        }

        #endregion

        #region ICanBeResolvedByViewModelResolver

        public bool WasResolvedByViewModelResolver
        {
            get { return this.viewModelResolver != null; }
        }

        public IViewModelResolver ViewModelResolver
        {
            get { return this.viewModelResolver; }
        }

        public void ResolvedWithViewModelResolver(IViewModelResolver viewModelResolver)
        {
            this.viewModelResolver = viewModelResolver;
        }

        public void Release()
        {
            if (this.viewModelResolver != null)
            {
                this.viewModelResolver.Release(this);
            }
        }

        #endregion
    }
}
