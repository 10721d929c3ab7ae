/*
 * Creates user controls either generically or from a Type, optionally passing the view model to an
 * interceptor callback; it also detaches view behaviours and releases controls.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Spark.Utils.MVVM
{
    public interface IUserControlResolver
    {
        T GetUserControl<T>() where T : UserControl;
        T GetUserControl<T>(Action<object> viewModelInterceptor) where T : UserControl;
        /// <summary>
        /// The second type parameter types the interceptor's argument, so the callback needs no
        /// cast.
        /// </summary>
        TUserControl GetUserControl<TUserControl, TViewModel>(Action<TViewModel> viewModelInterceptor) where TUserControl : UserControl;

        DependencyObject GetUserControl(Type userControlType);
        DependencyObject GetUserControl(Type userControlType, Action<object> viewModelInterceptor);
        void DetachViewBehaviors(FrameworkElement view);
        void Release(UserControl userControl);
    }
}
