/*
 * Sets the starting keyboard focus in the login view after layout has run. Focus goes to the
 * camera address box when the bound view model's address is blank, and to the password box
 * otherwise. The LayoutUpdated handler removes itself after one run, and becoming visible adds it
 * again, so focus is set once each time the view appears.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Spark.Utils.Extensions;

namespace Spark.UserControls.Presentation
{
    public partial class LoginMetroView
    {
        // constructors ----------------------------------------------------------
        public LoginMetroView()
        {
            InitializeComponent();

            // Wired here so the first layout pass after construction sets focus.
            this.LayoutUpdated += LoginMetroView_LayoutUpdated;
            this.IsVisibleChanged += LoginMetroView_IsVisibleChanged;
        }

        // event handlers --------------------------------------------------------
        private void LoginMetroView_LayoutUpdated(object sender, EventArgs e)
        {
            var viewModel = this.DataContext as LoginMetroViewModel;
            if (viewModel != null && viewModel.LoginParametersViewModel != null)
            {
                if (string.IsNullOrWhiteSpace(viewModel.LoginParametersViewModel.Address))
                {
                    var textBox = this.FindChild<TextBox>("txtCameraIp");
                    if (textBox != null)
                    {
                        textBox.Focus();
                    }
                }
                else
                {
                    var passwordBox = this.FindChild<PasswordBox>("passwordBox");
                    if (passwordBox != null)
                    {
                        passwordBox.Focus();
                    }
                }
            }
            // Removed even when the data context is not yet a LoginMetroViewModel, so a pass that
            // finds no view model is not retried until the view becomes visible again.
            this.LayoutUpdated -= LoginMetroView_LayoutUpdated;
        }

        private void LoginMetroView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only a change to visible re-arms the handler; hiding the view does nothing.
            if ((bool)e.NewValue)
            {
                this.LayoutUpdated += LoginMetroView_LayoutUpdated;
            }
        }
    }
}
