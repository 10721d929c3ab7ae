// Stand-in for Topics.Radical's presentation services: view/view-model conventions, view resolver, view life-cycle callbacks, component release and the close-view messages.
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Castle.MicroKernel.Registration;
using Castle.Windsor;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Windows.Presentation.Messaging;

namespace Topics.Radical.Windows.Presentation.Messaging
{
    /// <summary>Asks to close the view whose view model is ViewOwner.</summary>
    public class CloseViewRequest
    {
        public CloseViewRequest(object viewOwner)
        {
            this.ViewOwner = viewOwner;
        }

        public object ViewOwner { get; private set; }
    }

    /// <summary>Broadcast when a view built by the view resolver has loaded, with its view model.</summary>
    public class ViewModelLoaded
    {
        public ViewModelLoaded(object viewModel)
        {
            this.ViewModel = viewModel;
        }

        public object ViewModel { get; private set; }
    }

    /// <summary>Broadcast when the view of a view model marked [NotifyClosed] has closed.</summary>
    public class ViewModelClosed
    {
        public ViewModelClosed(object viewModel)
        {
            this.ViewModel = viewModel;
        }

        public object ViewModel { get; private set; }
    }
}

namespace Topics.Radical.Windows.Presentation.ComponentModel
{
    public enum ViewDataContextSearchBehavior
    {
        /// <summary>Only the view's own DataContext, not one inherited from a parent.</summary>
        OwnedByThisView = 0,
        /// <summary>The DataContext the view shows, own or inherited.</summary>
        Legacy = 1
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class NotifyClosedAttribute : Attribute
    {
    }

    public interface IExpectViewLoadedCallback
    {
        void OnViewLoaded();
    }

    public interface IExpectViewShownCallback
    {
        void OnViewShown();
    }

    public interface IExpectViewClosingCallback
    {
        void OnViewClosing(CancelEventArgs e);
    }

    public interface IExpectViewClosedCallback
    {
        void OnViewClosed();
    }

    public interface IConventionsHandler
    {
        DependencyObject GetViewOfViewModel(object viewModel);
        object GetViewDataContext(DependencyObject view, ViewDataContextSearchBehavior behavior);
        void AttachViewBehaviors(DependencyObject view);
    }

    public interface IViewResolver
    {
        T GetView<T>() where T : DependencyObject;
        TView GetView<TView, TViewModel>(Action<TViewModel> interceptor) where TView : DependencyObject;
    }

    public interface IReleaseComponents
    {
        void Release(object component);
    }

    /// <summary>The View/ViewModel naming convention and the pairs built under it.</summary>
    public class ConventionsHandler : IConventionsHandler
    {
        private readonly ConditionalWeakTable<object, WeakReference> views = new ConditionalWeakTable<object, WeakReference>();
        private readonly IMessageBroker broker;

        public ConventionsHandler(IMessageBroker broker)
        {
            this.broker = broker;
        }

        /// <summary>XyzView pairs with XyzViewModel: first in the same namespace, else anywhere in the view's assembly.</summary>
        internal Type ResolveViewModelType(Type viewType)
        {
            var name = viewType.FullName + "Model";
            return viewType.Assembly.GetType(name)
                ?? viewType.Assembly.GetTypes().FirstOrDefault(t => t.Name == viewType.Name + "Model");
        }

        internal void SetViewOfViewModel(object viewModel, DependencyObject view)
        {
            this.views.Remove(viewModel);
            this.views.Add(viewModel, new WeakReference(view));
            var model = viewModel as AbstractViewModel;
            if (model != null)
            {
                model.View = view;
            }
        }

        public DependencyObject GetViewOfViewModel(object viewModel)
        {
            WeakReference view;
            return viewModel != null && this.views.TryGetValue(viewModel, out view) ? view.Target as DependencyObject : null;
        }

        public object GetViewDataContext(DependencyObject view, ViewDataContextSearchBehavior behavior)
        {
            var element = view as FrameworkElement;
            if (element == null)
            {
                return null;
            }

            if (behavior == ViewDataContextSearchBehavior.OwnedByThisView && element.ReadLocalValue(FrameworkElement.DataContextProperty) == DependencyProperty.UnsetValue)
            {
                return null;
            }

            return element.DataContext;
        }

        /// <summary>Hooks the view's life-cycle to the callbacks its view model implements.</summary>
        public void AttachViewBehaviors(DependencyObject view)
        {
            var element = view as FrameworkElement;
            if (element == null)
            {
                return;
            }

            element.Loaded += (s, e) =>
            {
                (element.DataContext as IExpectViewLoadedCallback)?.OnViewLoaded();
                if (element.DataContext != null)
                {
                    this.broker.Dispatch(this, new ViewModelLoaded(element.DataContext));
                }
            };

            var window = element as Window;
            if (window != null)
            {
                window.ContentRendered += (s, e) => (window.DataContext as IExpectViewShownCallback)?.OnViewShown();
                window.Closing += (s, e) => (window.DataContext as IExpectViewClosingCallback)?.OnViewClosing(e);
                window.Closed += (s, e) =>
                {
                    var vm = window.DataContext;
                    (vm as IExpectViewClosedCallback)?.OnViewClosed();
                    if (vm != null && vm.GetType().IsDefined(typeof(NotifyClosedAttribute), true))
                    {
                        this.broker.Broadcast(this, new ViewModelClosed(vm));
                    }
                };
            }

            var vmWithFocus = element.DataContext as AbstractViewModel;
            if (vmWithFocus != null)
            {
                vmWithFocus.FocusRequested += (s, e) => element.Dispatcher.BeginInvoke(new Action(() => FocusBoundElement(element, e.PropertyName)));
            }
        }

        private static bool FocusBoundElement(DependencyObject root, string propertyName)
        {
            var count = VisualTreeHelper.GetChildrenCount(root);
            for (var i = 0; i < count; i++)
            {
                var child = VisualTreeHelper.GetChild(root, i);
                var element = child as UIElement;
                if (element != null && element.Focusable)
                {
                    var local = child.GetLocalValueEnumerator();
                    while (local.MoveNext())
                    {
                        var binding = BindingOperations.GetBinding(child, local.Current.Property);
                        if (binding != null && binding.Path != null && binding.Path.Path == propertyName)
                        {
                            return element.Focus();
                        }
                    }
                }

                if (FocusBoundElement(child, propertyName))
                {
                    return true;
                }
            }

            return false;
        }
    }

    /// <summary>Builds a view from the container, pairs it with its view model by convention and sets it as DataContext.</summary>
    public class ViewResolver : IViewResolver
    {
        private readonly IWindsorContainer container;
        private readonly ConventionsHandler conventions;

        public ViewResolver(IWindsorContainer container, ConventionsHandler conventions)
        {
            this.container = container;
            this.conventions = conventions;
        }

        public T GetView<T>() where T : DependencyObject
        {
            return (T)this.GetView(typeof(T), null);
        }

        public TView GetView<TView, TViewModel>(Action<TViewModel> interceptor) where TView : DependencyObject
        {
            return (TView)this.GetView(typeof(TView), vm => interceptor?.Invoke((TViewModel)vm));
        }

        private DependencyObject GetView(Type viewType, Action<object> interceptor)
        {
            var view = (DependencyObject)this.Resolve(viewType);
            var vmType = this.conventions.ResolveViewModelType(viewType);
            if (vmType != null)
            {
                var vm = this.Resolve(vmType);
                interceptor?.Invoke(vm);

                var element = view as FrameworkElement;
                if (element != null)
                {
                    element.DataContext = vm;
                }

                this.conventions.SetViewOfViewModel(vm, view);
            }

            this.conventions.AttachViewBehaviors(view);
            return view;
        }

        private object Resolve(Type type)
        {
            if (!this.container.Kernel.HasComponent(type))
            {
                this.container.Register(Castle.MicroKernel.Registration.Component.For(type).LifestyleTransient());
            }

            return this.container.Resolve(type);
        }
    }

    public class ComponentReleaser : IReleaseComponents
    {
        private readonly IWindsorContainer container;

        public ComponentReleaser(IWindsorContainer container)
        {
            this.container = container;
        }

        public void Release(object component)
        {
            if (component != null)
            {
                this.container.Release(component);
            }
        }
    }
}
