// Stand-in for Topics.Radical's commands: DelegateCommand (fluent Create().OnExecute().OnCanExecute() and constructor forms) and the KeyBinding attribute.
using System;
using System.Windows.Input;

namespace Topics.Radical.Windows.Input
{
    /// <summary>An ICommand that runs a delegate, enabled by an optional predicate.</summary>
    public class DelegateCommand : ICommand
    {
        private Action<object> execute;
        private Func<object, bool> canExecute;

        public static DelegateCommand Create()
        {
            return new DelegateCommand();
        }

        protected DelegateCommand()
        {
        }

        public DelegateCommand(Action<object> execute)
            : this(execute, null, null)
        {
        }

        public DelegateCommand(Action<object> execute, Func<object, bool> canExecute)
            : this(execute, canExecute, null)
        {
        }

        public DelegateCommand(Action<object> execute, Func<object, bool> canExecute, string displayText)
        {
            this.execute = execute;
            this.canExecute = canExecute;
            this.DisplayText = displayText;
        }

        public string DisplayText { get; private set; }

        public DelegateCommand OnExecute(Action<object> execute)
        {
            this.execute = execute;
            return this;
        }

        public DelegateCommand OnCanExecute(Func<object, bool> canExecute)
        {
            this.canExecute = canExecute;
            return this;
        }

        private event EventHandler canExecuteChanged;

        /// <summary>Raised by EvaluateCanExecute and whenever WPF re-queries its commands.</summary>
        public event EventHandler CanExecuteChanged
        {
            add
            {
                this.canExecuteChanged += value;
                CommandManager.RequerySuggested += value;
            }
            remove
            {
                this.canExecuteChanged -= value;
                CommandManager.RequerySuggested -= value;
            }
        }

        public void EvaluateCanExecute()
        {
            this.canExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        public bool CanExecute(object parameter)
        {
            return this.canExecute == null || this.canExecute(parameter);
        }

        public void Execute(object parameter)
        {
            if (this.execute != null)
            {
                this.execute(parameter);
            }
        }
    }
}

namespace Topics.Radical.ComponentModel.Windows.Input
{
    /// <summary>Binds a key gesture of the view to the command of the marked view-model method.</summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property, AllowMultiple = true)]
    public sealed class KeyBindingAttribute : Attribute
    {
        public KeyBindingAttribute(Key key)
            : this(key, ModifierKeys.None)
        {
        }

        public KeyBindingAttribute(Key key, ModifierKeys modifiers)
        {
            this.Key = key;
            this.Modifiers = modifiers;
        }

        public Key Key { get; private set; }

        public ModifierKeys Modifiers { get; private set; }
    }
}
