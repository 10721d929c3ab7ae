namespace Spark.Client.Presentation.ComponentModel
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq.Expressions;
    using Spark.Client.Messaging;
    using Spark.Client.Presentation.Docking;
    using Spark.Client.Sdk;
    using Spark.DAL;
    using Spark.UserControls;
    using Spark.Utils;
    using Spark.Utils.Messaging.UI;
    using Spark.Utils.Services;
    using Topics.Radical.ComponentModel.Messaging;
    using Topics.Radical.Linq;
    using Topics.Radical.Model;

    /// <summary>
    /// Hierarchical tree view item view model.
    /// </summary>
    public class HierarchicalTreeViewItemViewModel : AbstractViewModel
    {
        #region fields

        /// <summary>
        /// True if the item is selected, false till.
        /// </summary>
        protected Boolean isSelected;
        private bool disposed;

        #endregion

        #region constructors

        /// <summary>
        /// Creates a new <see cref="HierarchicalTreeViewItemViewModel"/> instance.
        /// </summary>
        public HierarchicalTreeViewItemViewModel(IMessageBroker broker, ISmartDispatcher dispatcher, ISystemTouchSupported systemTouchSupported, ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            this.isSelected = false;
            this.disposed = false;

            this.SetInitialPropertyValue(() => this.Name, String.Empty);
            this.SetInitialPropertyValue(() => this.Parent, () => null);
            this.SetInitialPropertyValue(() => this.EntityUid, Guid.Empty);
            this.SetInitialPropertyValue(() => this.Children, new ObservableCollection<HierarchicalTreeViewItemViewModel>());
            this.SetInitialPropertyValue(() => this.IsExpanded, false);
            this.SetInitialPropertyValue(() => this.IsInError, false);

            this.broker.Subscribe<ActiveContentChanged>(this, this.OnActiveContentChanged);


            this.broker.Subscribe<HierarchicalItemChanged>(this,
                (s, m) =>
                {
                    if (m.HierarchicalItem.Uid == this.EntityUid)
                    {
                        this.dispatcher.SafeAccessAsync(() => this.CascadeNotificationHierarchicalItemChanged(m.HierarchicalItem), () => !this.disposed);
                    }
                });
        }

        #endregion

        #region Private Members

        void expandsAllParents(HierarchicalTreeViewItemViewModel child)
        {
            if (child.Parent != null)
            {
                child.Parent.IsExpanded = true;

                expandsAllParents(child.Parent);
            }
        }
        #endregion

        #region public methods

        /// <summary>
        /// Initializes the <see cref="HierarchicalTreeViewItemViewModel"/> instance with given parent and displaying name.
        /// </summary>
        /// <param name="parent">The parent model.</param>
        /// <param name="name">The displaying name.</param>
        /// <param name="entityUid">The unique entity id.</param>
        protected void Initialize(HierarchicalTreeViewItemViewModel parent, String name, Guid entityUid)
        {
            this.SetPropertyValueNotificationSuspended(() => this.Parent, parent);
            this.SetPropertyValueNotificationSuspended(() => this.Name, name);
            this.SetPropertyValueNotificationSuspended(() => this.EntityUid, entityUid);
        }

        /// <summary>
        /// Initializes the <see cref="HierarchicalTreeViewItemViewModel"/> instance with given parent and displaying name.
        /// </summary>
        /// <param name="parent">The parent model.</param>
        /// <param name="name">The displaying name.</param>
        /// <param name="entityUid">The unique entity id.</param>
        /// <param name="idItemToSelected">The unique id of the item that must be expanded.</param>
        protected void Initialize(HierarchicalTreeViewItemViewModel parent, String name, Guid entityUid, Guid idItemToSelected)
        {
            this.Initialize(parent, name, entityUid);

            if ((entityUid != Guid.Empty) && (entityUid == idItemToSelected))
            {
                this.expandsAllParents(this);
                this.IsSelected = true;
            }
        }

        #endregion

        #region properties

        /// <summary>
        /// True if the item is in error, false till.
        /// </summary>
        public Boolean IsInError
        {
            get
            {
                return this.GetPropertyValue(() => this.IsInError);
            }
            protected set
            {
                this.SetPropertyValue(() => this.IsInError, value,
                    pvc =>
                    {
                        #region setting as in error

                        if (value)
                        {
                            if (this.Parent != null)
                            {
                                this.Parent.IsInError = true;
                            }

                            return;
                        }

                        #endregion

                        if (this.Parent != null && this.Parent.Children != null)
                        {
                            foreach (var child in this.Parent.Children)
                            {
                                if (child.EntityUid != this.EntityUid && child.IsInError)
                                {
                                    this.Parent.IsInError = true;
                                    return;
                                }
                            }
                        }

                        if (this.Parent != null)
                        {
                            this.Parent.IsInError = false;
                        }
                    });
            }
        }


        /// <summary>
        /// The displaying name of the item.
        /// </summary>
        public String Name
        {
            get
            {
                return this.GetPropertyValue(() => this.Name);
            }
            set
            {
                this.SetPropertyValue(() => this.Name, value);
            }
        }

        /// <summary>
        /// The parent folder.
        /// </summary>
        public HierarchicalTreeViewItemViewModel Parent
        {
            get
            {
                return this.GetPropertyValue(() => this.Parent);
            }
            private set
            {
                this.SetPropertyValue(() => this.Parent, value);
            }
        }

        /// <summary>
        ///  The children of this element.
        /// </summary>
        public ObservableCollection<HierarchicalTreeViewItemViewModel> Children
        {
            get
            {
                return this.GetPropertyValue(() => this.Children);
            }
            private set
            {
                this.SetPropertyValue(() => this.Children, value);
            }
        }

        /// <summary>
        /// True if the item must be expanded, false otherwise.
        /// </summary>
        public Boolean IsExpanded
        {
            get
            {
                return this.GetPropertyValue(() => this.IsExpanded);
            }
            set
            {
                this.SetPropertyValue(() => this.IsExpanded, value);
            }
        }

        /// <summary>
        /// True if the item is selected, false till.
        /// </summary>
        public virtual Boolean IsSelected
        {
            get
            {
                return this.isSelected;
            }
            set
            {
                if (this.isSelected != value)
                {
                    this.isSelected = value;
                    this.OnPropertyChanged(() => this.IsSelected);
                }
            }
        }

        /// <summary>
        ///  The unique id of the item.
        /// </summary>
        public Guid EntityUid
        {
            get
            {
                return this.GetPropertyValue(() => this.EntityUid);
            }
            private set
            {
                this.SetPropertyValue(() => this.EntityUid, value);
            }
        }

        #endregion

        #region protected methods

        /// <summary>
        /// Cascade event when <see cref="Name"/> is changed.
        /// </summary>
        /// <param name="hierarchicalItem">The 'IEntity' instance.</param>
        protected virtual void CascadeNotificationHierarchicalItemChanged(IResource hierarchicalItem)
        {
            this.Name = hierarchicalItem.Name;
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents the current <see cref="HierarchicalTreeViewItemViewModel"/>.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents the current <see cref="HierarchicalTreeViewItemViewModel"/>.
        /// </returns>
        public override String ToString()
        {
            return String.Format("{0} [{1}]", this.Name, this.EntityUid.ToString());
        }

        /// <summary>
        /// Performs tasks associated with clearing children items.
        /// </summary>
        protected virtual void ClearChildren()
        {
            if (this.Children != null)
            {
                this.Children.ForEach(c => c.Dispose());
                this.Children.Clear();
            }
        }

        #endregion

        #region overrides

        /// <summary>
        /// Disposes the state associated with this <see cref="HierarchicalTreeViewItemViewModel"/> instance.
        /// </summary>
        /// <param name="disposing"><b>true</b> if this method was called from the <see cref="Entity.Dispose()"/> method, <b>false</b> otherwise.</param>
        protected override void Dispose(Boolean disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    this.ClearChildren();
                }

                this.disposed = true;
            }

            base.Dispose(disposing);
        }

        #endregion

        private void OnActiveContentChanged(object s, ActiveContentChanged m)
        {
            if (ToolPanesContentIds.ContainsId(m.ContentId))
                return;

            dispatcher.SafeAccessAsync(() =>
            {
                if (m.ContentId == this.EntityUid.ToString())
                {
                    expandsAllParents(this);
                    isSelected = true;
                    this.OnPropertyChanged(() => this.IsSelected);
                }
                else
                {
                    isSelected = false;
                    this.OnPropertyChanged(() => this.IsSelected);
                }
            }, () => !disposed);
        }
    }
}
