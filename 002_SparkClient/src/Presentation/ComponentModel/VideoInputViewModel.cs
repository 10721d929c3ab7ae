using Spark.DAL;
using Spark.Client.Sdk;
using Spark.UserControls;
using Spark.Utils;
using Spark.Utils.Services;
using System.Windows;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Linq;

namespace Spark.Client.Presentation.ComponentModel
{
    public class VideoInputViewModel : HierarchicalDeviceTreeViewItemViewModel
    {
        #region Fields

        private bool disposed;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="VideoInputViewModel"/> class.
        /// </summary>
        /// <param name="broker">The message broker.</param>
        /// <param name="dispatcher">The dispatcher.</param>
        /// <param name="systemTouchSupported">The system touch supported.</param>
        /// <param name="commonSettingsFactory">The common settings factory.</param>
        public VideoInputViewModel(IMessageBroker broker, ISmartDispatcher dispatcher, ISystemTouchSupported systemTouchSupported, ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            this.disposed = false;
        }


        /// <summary>
        /// Initializes this instance for the specified entity
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="entity">The entity.</param>
        public override void Initialize(HierarchicalDeviceTreeViewItemViewModel parent, IEntity entity)
        {
            base.Initialize(parent, entity);
            if (this.Videoinput != null)
            {
                this.Videoinput.OnResourceChanged -= this.Videoinput_OnResourceChanged;
            }

            this.Icon = (System.Windows.Media.StreamGeometry)System.Windows.Application.Current.Resources["SrkGeometryLive"];
            this.Videoinput = entity as IVideoInput;

            if (this.Videoinput != null)
            {
                if (parent != null)
                {
                    this.IsConnected = parent.IsConnected && this.Videoinput.IsConnected;
                }

                this.Videoinput.OnResourceChanged += this.Videoinput_OnResourceChanged;
            }
        }

        /// <summary>
        /// Gets/Sets the videoinput this viewmodel represents.
        /// </summary>
        public IVideoInput Videoinput
        {
            get { return GetPropertyValue(() => Videoinput); }
            set { SetPropertyValue(() => Videoinput, value); }
        }

        /// <summary>
        /// Entities the view_ on is connected changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EntityEventArgs"/> instance containing the event data.</param>
        protected override void EntityView_OnIsConnectedChanged(object sender, EntityEventArgs e)
        {
            if (this.Videoinput != null)
            {
                this.dispatcher.SafeAccessAsync(
                    () =>
                    {
                        if (this.Parent != null)
                        {
                            this.IsConnected = this.Parent.IsConnected && e.Entity.IsConnected;
                        }
                        else
                            this.IsConnected = e.Entity.IsConnected;
                    },
                    () => !this.disposed);
            }
        }

        /// <summary>
        /// Videoinput_s the on resource changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ResourceEventArgs"/> instance containing the event data.</param>
        void Videoinput_OnResourceChanged(object sender, ResourceEventArgs e)
        {
            if (!e.Resource.IsLocallyChanged)
            {
                this.dispatcher.SafeAccessAsync(
                        () => { this.Name = e.Resource.Name; },
                        () => !this.disposed && this.Videoinput != null);
            }
        }

        /// <summary>
        /// Creates the children list of this instance
        /// </summary>
        protected override void CreateChildrenList()
        {
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    if (this.Videoinput != null)
                    {
                        this.Videoinput.OnResourceChanged -= this.Videoinput_OnResourceChanged;
                    }
                }

                this.disposed = true;
            }

            base.Dispose(disposing);
        }
    }
}
