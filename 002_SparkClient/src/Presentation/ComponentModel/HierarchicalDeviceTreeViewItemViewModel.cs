using Spark.DAL;
using Spark.Client.Sdk;
using Spark.UserControls;
using Spark.Utils;
using Spark.Utils.Collections;
using Spark.Utils.Messaging.UI;
using Spark.Utils.Services;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Media;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Linq;
using Topics.Radical.Model;

namespace Spark.Client.Presentation.ComponentModel
{
    /// <summary>
    /// Common ancestor for device tree view viewmodels. These
    /// viewmodels represent devices arranged in a tree fashion,
    /// having parent/child relationships.
    /// </summary>
    public abstract class HierarchicalDeviceTreeViewItemViewModel : AbstractViewModel
    {
        #region Fields

        private bool disposed;
        protected bool isSelected;

        #endregion

        /// <summary>
        /// Creates the children list of this instance
        /// </summary>
        protected abstract void CreateChildrenList();

        /// <summary>
        /// Initializes a new instance of the <see cref="HierarchicalDeviceTreeViewItemViewModel" /> class.
        /// </summary>
        /// <param name="broker">The message broker.</param>
        /// <param name="dispatcher">The dispatcher.</param>
        /// <param name="systemTouchSupported">The system touch supported.</param>
        /// <param name="commonSettingsFactory">The common settings factory.</param>
        public HierarchicalDeviceTreeViewItemViewModel(IMessageBroker broker, ISmartDispatcher dispatcher, ISystemTouchSupported systemTouchSupported, ICommonSettingsFactory commonSettingsFactory)
                        : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            this.disposed = false;
            this.SetInitialPropertyValue(() => this.Name, string.Empty);
            this.SetInitialPropertyValue(() => this.Parent, () => null);
            this.SetInitialPropertyValue(() => this.Children, new PropertyObservableCollection<HierarchicalDeviceTreeViewItemViewModel>());
            this.SetInitialPropertyValue(() => this.Uid, () => Guid.Empty);
            this.SetInitialPropertyValue(() => this.IsExpanded, false);
            this.SetInitialPropertyValue(() => this.IsInError, false);
            this.SetInitialPropertyValue(() => this.IsConnected, false);
            this.SetInitialPropertyValue(() => this.Icon, (StreamGeometry)Application.Current.Resources["SrkGeometryCameraGeneric"]);
            this.SetInitialPropertyValue(() => this.Entity, () => null);

            this.isSelected = false;

            this.GetPropertyMetadata(() => this.Entity)
                .OnChanged((PropertyValueChangedArgs<IEntity> pvc) =>
                {
                    this.DetachEntityEventHandlers(pvc.OldValue);
                    this.AttachEntityEventHandlers(pvc.NewValue);
                }
                );

            this.GetPropertyMetadata(() => this.Children).OnChanged((PropertyValueChangedArgs<PropertyObservableCollection<HierarchicalDeviceTreeViewItemViewModel>> pvc) => this.CascadeNotificationChildren(pvc.OldValue));

            this.broker.Subscribe<ActiveContentChanged>(this, InvocationModel.Default, (s, m) =>
                {
                    if (Docking.ToolPanesContentIds.ContainsId(m.ContentId))
                        return;

                    this.dispatcher.SafeAccessAsync(() =>
                        {
                            if (this.Entity != null && m.ContentId == this.Entity.Uid.ToString())
                            {
                                this.expandsAllParents(this);
                                this.isSelected = true;
                                this.OnPropertyChanged(() => this.IsSelected);
                            }
                            else
                            {
                                this.isSelected = false;
                                try
                                {
                                    this.OnPropertyChanged(() => this.IsSelected);
                                }
                                catch (Exception exp)
                                {
                                    exp.ToString();
                                }
                            }
                        }, () => { return !this.disposed; }
                    );
                });
        }

        /// <summary>
        /// Recursively load the slave views for the entity specified with all its hierarchy.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="entity">The entity.</param>
        public virtual void Initialize(HierarchicalDeviceTreeViewItemViewModel parent, IEntity entity)
        {
            this.ClearChildrenList();

            this.Parent = parent;
            this.Entity = entity;
            if (this.Entity != null)
            {
                this.Uid = entity.Uid;
                this.Name = entity.Name;
                this.IsConnected = entity.IsConnected;
            }
            else
            {
                this.Uid = Guid.Empty;
                this.Name = string.Empty;
                this.IsConnected = false;
            }
        }


        /// <summary>
        /// the uid of the entity.
        /// </summary>
        public Guid Uid
        {
            get { return this.GetPropertyValue(() => this.Uid); }
            protected set { this.SetPropertyValue(() => this.Uid, value); }
        }

        /// <summary>
        /// Gets whether the device is (or has been).
        /// </summary>
        public virtual bool IsConnected
        {
            get { return this.GetPropertyValue(() => this.IsConnected); }
            set { this.SetPropertyValue(() => this.IsConnected, value); }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is (or has been) in error.
        /// </summary>
        public bool IsInError
        {
            get { return this.GetPropertyValue(() => this.IsInError); }
            protected set
            {
                this.SetPropertyValue(() => this.IsInError, value, pvc =>
                {
                    if (value)
                    {
                        if (this.Parent != null)
                        {
                            this.Parent.IsInError = true;
                        }
                    }
                    else
                    {
                        if (this.Parent != null && !this.Parent.Children.Any(c => c != this && c.IsInError))
                        {
                            this.Parent.IsInError = false;
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        public string Name
        {
            get { return this.GetPropertyValue(() => this.Name); }
            protected set { this.SetPropertyValue(() => this.Name, value); }
        }

        /// <summary>
        /// Gets the hierarchical parent entity.
        /// </summary>
        public HierarchicalDeviceTreeViewItemViewModel Parent
        {
            get { return this.GetPropertyValue(() => this.Parent); }
            private set { this.SetPropertyValue(() => this.Parent, value); }
        }

        /// <summary>
        /// Gets the hierarchical children.
        /// </summary>
        public PropertyObservableCollection<HierarchicalDeviceTreeViewItemViewModel> Children
        {
            get { return this.GetPropertyValue(() => this.Children); }
            private set { this.SetPropertyValue(() => this.Children, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is expanded.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is expanded; otherwise, <c>false</c>.
        /// </value>
        public bool IsExpanded
        {
            get { return this.GetPropertyValue(() => this.IsExpanded); }
            set { this.SetPropertyValue(() => this.IsExpanded, value); }
        }

        /// <summary>
        /// whether the node is selectd.
        /// </summary>
        public virtual bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                if (this.isSelected != value)
                {
                    this.isSelected = value;    // to prevent infinite loop
                    OnPropertyChanged(() => this.IsSelected);
                }
            }
        }

        /// <summary>
        /// Gets the icon.
        /// </summary>
        public StreamGeometry Icon
        {
            get { return this.GetPropertyValue(() => this.Icon); }
            protected set { this.SetPropertyValue(() => this.Icon, value); }
        }

        /// <summary>
        /// Get the acquisition entity instance that has been initialized with
        /// the initial acquisition entity or to be set as a clone 
        /// of another view instance.
        /// </summary>
        public IEntity Entity
        {
            get { return this.GetPropertyValue(() => this.Entity); }
            private set { this.SetPropertyValue(() => this.Entity, value); }
        }


        /// <summary>
        /// Expands all ancestors of the given child entity
        /// </summary>
        /// <param name="child">The child.</param>
        /// <remarks>
        /// The caller needs to call explicitly the UpdateLayout to take this modification into account.
        /// </remarks>
        private void expandsAllParents(HierarchicalDeviceTreeViewItemViewModel child)
        {
            if (child.Parent != null)
            {
                child.Parent.IsExpanded = true;
                this.expandsAllParents(child.Parent);
            }
        }

        /// <summary>
        /// Clears the children list.
        /// </summary>
        protected virtual void ClearChildrenList()
        {
            this.Children.ForEach(child =>
            {
                child.Dispose();
            });

            this.Children.Clear();
        }


        /// <summary>
        /// Returns a <see cref="T:System.String" /> that represents the current <see cref="T:System.Object" />.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.String" /> that represents the current <see cref="T:System.Object" />.
        /// </returns>
        public override string ToString()
        {
            return string.Format("{0}", this.Name);
        }

        /// <summary>
        /// Attaches the event handlers for the specified entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        protected virtual void AttachEntityEventHandlers(IEntity entity)
        {
            if (entity != null)
            {
                entity.OnIsConnectedChanged += this.EntityView_OnIsConnectedChanged;
            }
        }

        /// <summary>
        /// Detaches the event handlers for the specifies entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        protected virtual void DetachEntityEventHandlers(IEntity entity)
        {
            if (entity != null)
            {
                entity.OnIsConnectedChanged -= this.EntityView_OnIsConnectedChanged;
            }
        }

        /// <summary>
        /// The Entity View _ on is connected changed.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        protected virtual void EntityView_OnIsConnectedChanged(object sender, EntityEventArgs e)
        {
            this.dispatcher.SafeAccessAsync(() => { this.IsConnected = e.Entity.IsConnected; }, () => { return !this.disposed; });
        }

        /// <summary>
        /// Cascades the notification children.
        /// </summary>
        /// <param name="oldValue">The old value.</param>
        protected virtual void CascadeNotificationChildren(PropertyObservableCollection<HierarchicalDeviceTreeViewItemViewModel> oldValue)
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
                    this.DetachEntityEventHandlers(this.Entity);
                    this.ClearChildrenList();
                }

                this.disposed = true;
            }

            base.Dispose(disposing);
        }
    }
}
