using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;
using Topics.Radical.Windows.Presentation.ComponentModel;
using Spark.Utils.MVVM;

namespace Spark.Client.Service
{
    /// <summary>
    /// Builds user controls as the view resolver builds views (control and view model from the container,
    /// paired by the View/ViewModel convention, view model set as DataContext, view behaviours attached),
    /// and releases them with their view model.
    /// </summary>
    public class UserControlResolver : IUserControlResolver
    {
        private static readonly MethodInfo GetViewWithViewModel = typeof(IViewResolver).GetMethods()
            .Single(m => m.Name == "GetView" && m.GetGenericArguments().Length == 2);

        private readonly IViewResolver viewResolver;
        private readonly IReleaseComponents releaser;

        public UserControlResolver(IViewResolver viewResolver, IReleaseComponents releaser)
        {
            this.viewResolver = viewResolver;
            this.releaser = releaser;
        }

        public T GetUserControl<T>() where T : UserControl
        {
            return viewResolver.GetView<T>();
        }

        public T GetUserControl<T>(Action<object> viewModelInterceptor) where T : UserControl
        {
            return viewResolver.GetView<T, object>(viewModelInterceptor);
        }

        public TUserControl GetUserControl<TUserControl, TViewModel>(Action<TViewModel> viewModelInterceptor) where TUserControl : UserControl
        {
            return viewResolver.GetView<TUserControl, TViewModel>(viewModelInterceptor);
        }

        public DependencyObject GetUserControl(Type userControlType)
        {
            return GetUserControl(userControlType, null);
        }

        public DependencyObject GetUserControl(Type userControlType, Action<object> viewModelInterceptor)
        {
            try
            {
                return (DependencyObject)GetViewWithViewModel.MakeGenericMethod(userControlType, typeof(object))
                    .Invoke(viewResolver, new object[] { viewModelInterceptor });
            }
            catch (TargetInvocationException ex)
            {
                throw ex.InnerException;
            }
        }

        /// <summary>
        /// Detaches the behaviours set on the control, so that a control taken out of its container stops
        /// reacting through them.
        /// </summary>
        public void DetachViewBehaviors(FrameworkElement view)
        {
            if (view == null)
            {
                return;
            }

            foreach (var behavior in Interaction.GetBehaviors(view).ToList())
            {
                behavior.Detach();
            }
        }

        public void Release(UserControl userControl)
        {
            if (userControl == null)
            {
                return;
            }

            var viewModel = userControl.DataContext;
            DetachViewBehaviors(userControl);
            releaser.Release(viewModel);
            releaser.Release(userControl);
        }
    }
}
