// Stand-in for Topics.Radical's dispatcher abstraction (IDispatcher) and its WPF implementation over System.Windows.Threading.Dispatcher.
using System;
using System.Windows.Threading;

namespace Topics.Radical.ComponentModel
{
    public interface IDispatcher
    {
        /// <summary>True when the caller runs on the dispatcher's thread.</summary>
        bool IsSafe { get; }
        void Dispatch(Action action);
        void Dispatch<T>(T arg, Action<T> action);
    }
}

namespace Topics.Radical.Threading
{
    using Topics.Radical.ComponentModel;

    public class WpfDispatcher : IDispatcher
    {
        private readonly Dispatcher dispatcher;

        public WpfDispatcher(Dispatcher dispatcher)
        {
            this.dispatcher = dispatcher;
        }

        public bool IsSafe
        {
            get { return this.dispatcher.CheckAccess(); }
        }

        public void Dispatch(Action action)
        {
            if (this.IsSafe)
            {
                action();
            }
            else
            {
                this.dispatcher.Invoke(action);
            }
        }

        public void Dispatch<T>(T arg, Action<T> action)
        {
            this.Dispatch(() => action(arg));
        }
    }
}
