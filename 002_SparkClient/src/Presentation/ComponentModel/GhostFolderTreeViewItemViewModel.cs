/*
 * Fills a tree node with child view models, one per folder and one per quad. Each child is created
 * through the injected resolver and is given this node as its parent. Initialize resets the node's
 * base state with no parent and clears its old children. It then adds every folder before any
 * quad, so folders come first in Children. Selecting the node broadcasts a request to deactivate
 * all open documents.
 */
using System;
using System.Collections.Generic;

using Spark.Client;
using Spark.Client.Sdk;
using Spark.Client.Messaging;
using Spark.Utils;
using Spark.Utils.MVVM;
using Spark.Utils.Services;
using Spark.DAL;

using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Linq;
using Topics.Radical.Model;

namespace Spark.Client.Presentation.ComponentModel
{
    public class GhostFolderTreeViewItemViewModel : HierarchicalTreeViewItemViewModel
    {
        /// <summary>
        /// Creates the folder and quad child view models that Initialize adds under this node.
        /// </summary>
        private readonly IViewModelResolver viewModelResolver;

        public GhostFolderTreeViewItemViewModel(IMessageBroker broker, ISmartDispatcher dispatcher, ISystemTouchSupported systemTouchSupported, IViewModelResolver viewModelResolver, ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            this.viewModelResolver = viewModelResolver;
        }

        /// <summary>
        /// Passes Guid.Empty, which the other overload reads as "no item to select".
        /// </summary>
        public void Initialize(string name, Guid entityUid, IEnumerable<IFolder> folders, IEnumerable<IQuad> quads)
        {
            Initialize(name, entityUid, folders, quads, Guid.Empty);
        }

        public void Initialize(string name, Guid entityUid, IEnumerable<IFolder> folders, IEnumerable<IQuad> quads, Guid idItemToSelected)
        {
            // A null parent makes this node a root. The id to select is not passed to the base
            // here; it only goes down to the children.
            Initialize(null, name, entityUid, Guid.Empty);

            //Remove the current items in the children collection 
            ClearChildren();

            // A null collection adds no children of that kind, and neither does an empty one.
            if (folders != null)
            {
                folders.ForEach(f =>
                {
                    var viewModel = viewModelResolver.GetViewModel<FolderTreeViewItemViewModel>();

                    // With Guid.Empty the children are initialized without a target id. Otherwise
                    // the id is handed down so that the matching descendant can be selected.
                    if (idItemToSelected != Guid.Empty)
                    {
                        viewModel.Initialize(this, f, idItemToSelected, true);
                    }
                    else
                    {
                        viewModel.Initialize(this, f, true);
                    }

                    Children.Add(viewModel);
                });
            }

            if (quads != null)
            {
                quads.ForEach(q =>
                {
                    var viewModel = viewModelResolver.GetViewModel<QuadTreeViewItemViewModel>();

                    if (idItemToSelected != Guid.Empty)
                    {
                        viewModel.Initialize(this, q, idItemToSelected);
                    }
                    else
                    {
                        viewModel.Initialize(this, q);
                    }

                    Children.Add(viewModel);
                });
            }
        }

        public override bool IsSelected
        {
            get
            {
                return GetPropertyValue(() => IsSelected);
            }
            set
            {
                // Only a change to true broadcasts. Deselecting the node sends no message.
                SetPropertyValue(() => IsSelected, value, pvc =>
                {
                    if (value)
                    {
                        this.broker.Broadcast(this, new DeactivateAllOpenDocumentsRequested());
                    }
                });
            }
        }
    }
}
