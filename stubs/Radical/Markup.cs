// Stand-in for Topics.Radical's AutoCommandBinding: binds a command to the view model's method named by Path, enabled by its Can<Path> property.
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;

namespace Topics.Radical.Windows.Markup
{
    [MarkupExtensionReturnType(typeof(ICommand))]
    public class AutoCommandBinding : MarkupExtension
    {
        public AutoCommandBinding()
        {
        }

        public AutoCommandBinding(string path)
        {
            this.Path = path;
        }

        /// <summary>Name of the view model's method; a bool property Can&lt;Path&gt;, when there is one, enables the command.</summary>
        public string Path { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            var target = serviceProvider.GetService(typeof(IProvideValueTarget)) as IProvideValueTarget;
            var element = target != null ? target.TargetObject as FrameworkElement : null;
            if (element == null)
            {
                return this;
            }

            return new MethodCommand(element, this.Path);
        }

        /// <summary>Runs the method on the element's current DataContext.</summary>
        private sealed class MethodCommand : ICommand
        {
            private readonly FrameworkElement element;
            private readonly string path;
            private INotifyPropertyChanged observed;

            public MethodCommand(FrameworkElement element, string path)
            {
                this.element = element;
                this.path = path;
                element.DataContextChanged += (s, e) => this.Observe(e.NewValue);
                this.Observe(element.DataContext);
            }

            public event EventHandler CanExecuteChanged;

            public bool CanExecute(object parameter)
            {
                var vm = this.element.DataContext;
                if (vm == null || this.FindMethod(vm) == null)
                {
                    return false;
                }

                var can = vm.GetType().GetProperty("Can" + this.path, BindingFlags.Instance | BindingFlags.Public);
                return can == null || can.PropertyType != typeof(bool) || (bool)can.GetValue(vm, null);
            }

            public void Execute(object parameter)
            {
                var vm = this.element.DataContext;
                var method = vm != null ? this.FindMethod(vm) : null;
                if (method == null)
                {
                    return;
                }

                method.Invoke(vm, method.GetParameters().Length == 1 ? new[] { parameter } : null);
            }

            private MethodInfo FindMethod(object vm)
            {
                foreach (var m in vm.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public))
                {
                    if (m.Name == this.path && m.GetParameters().Length <= 1)
                    {
                        return m;
                    }
                }

                return null;
            }

            private void Observe(object vm)
            {
                if (this.observed != null)
                {
                    this.observed.PropertyChanged -= this.OnPropertyChanged;
                }

                this.observed = vm as INotifyPropertyChanged;
                if (this.observed != null)
                {
                    this.observed.PropertyChanged += this.OnPropertyChanged;
                }

                this.CanExecuteChanged?.Invoke(this, EventArgs.Empty);
            }

            private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                // Can<Path> is often computed from other properties, so any change re-evaluates it.
                this.CanExecuteChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
