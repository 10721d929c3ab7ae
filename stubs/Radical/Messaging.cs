// Stand-in for Topics.Radical's message broker: subscribers per message type, Dispatch (synchronous) and Broadcast (asynchronous), on the dispatcher when the subscription asks for it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Topics.Radical.ComponentModel;
using Topics.Radical.ComponentModel.Messaging;

namespace Topics.Radical.ComponentModel.Messaging
{
    /// <summary>How a subscriber wants its messages delivered.</summary>
    public enum InvocationModel
    {
        /// <summary>On the thread that delivers the message.</summary>
        Default = 0,
        /// <summary>Marshalled to the dispatcher (UI) thread.</summary>
        Safe = 1,
        /// <summary>On the sender's thread, before Broadcast or Dispatch returns.</summary>
        Synchronous = 2,
        Sync = Synchronous
    }

    public interface IMessageBroker
    {
        void Subscribe<T>(object subscriber, Action<object, T> callback);
        void Subscribe<T>(object subscriber, InvocationModel invocationModel, Action<object, T> callback);
        void Unsubscribe(object subscriber);
        void Broadcast(object sender, object message);
        void Broadcast(object message);
        void Dispatch(object sender, object message);
    }

    /// <summary>Marks a message handler that must be subscribed with <see cref="InvocationModel.Safe"/>.</summary>
    public interface INeedSafeSubscription
    {
    }

    /// <summary>A handler the bootstrapper subscribes to the broker for messages of its type.</summary>
    public interface IHandleMessage
    {
        Type MessageType { get; }
        void Handle(object sender, object message);
    }
}

namespace Topics.Radical.Messaging
{
    public class MessageBroker : IMessageBroker
    {
        private sealed class Subscription
        {
            public object Subscriber;
            public Type MessageType;
            public InvocationModel Model;
            public Action<object, object> Callback;
        }

        private readonly IDispatcher dispatcher;
        private readonly List<Subscription> subscriptions = new List<Subscription>();
        private readonly object sync = new object();

        public MessageBroker(IDispatcher dispatcher)
        {
            this.dispatcher = dispatcher;
        }

        public void Subscribe<T>(object subscriber, Action<object, T> callback)
        {
            this.Subscribe<T>(subscriber, InvocationModel.Default, callback);
        }

        public void Subscribe<T>(object subscriber, InvocationModel invocationModel, Action<object, T> callback)
        {
            if (subscriber == null) throw new ArgumentNullException("subscriber");
            if (callback == null) throw new ArgumentNullException("callback");

            lock (this.sync)
            {
                this.subscriptions.Add(new Subscription
                {
                    Subscriber = subscriber,
                    MessageType = typeof(T),
                    Model = invocationModel,
                    Callback = (s, m) => callback(s, (T)m)
                });
            }
        }

        /// <summary>Subscribes a handler for the message type it names (used by the bootstrapper).</summary>
        internal void Subscribe(object subscriber, Type messageType, InvocationModel invocationModel, Action<object, object> callback)
        {
            lock (this.sync)
            {
                this.subscriptions.Add(new Subscription { Subscriber = subscriber, MessageType = messageType, Model = invocationModel, Callback = callback });
            }
        }

        public void Unsubscribe(object subscriber)
        {
            lock (this.sync)
            {
                this.subscriptions.RemoveAll(s => ReferenceEquals(s.Subscriber, subscriber));
            }
        }

        public void Broadcast(object message)
        {
            this.Broadcast(null, message);
        }

        public void Broadcast(object sender, object message)
        {
            if (message == null) throw new ArgumentNullException("message");

            var targets = this.GetSubscriptions(message.GetType());
            foreach (var s in targets.Where(s => s.Model == InvocationModel.Synchronous))
            {
                s.Callback(sender, message);
            }

            var others = targets.Where(s => s.Model != InvocationModel.Synchronous).ToList();
            if (others.Count > 0)
            {
                Task.Run(() => others.ForEach(s => this.Invoke(s, sender, message)));
            }
        }

        public void Dispatch(object sender, object message)
        {
            if (message == null) throw new ArgumentNullException("message");

            foreach (var s in this.GetSubscriptions(message.GetType()))
            {
                this.Invoke(s, sender, message);
            }
        }

        private List<Subscription> GetSubscriptions(Type messageType)
        {
            lock (this.sync)
            {
                return this.subscriptions.Where(s => s.MessageType.IsAssignableFrom(messageType)).ToList();
            }
        }

        private void Invoke(Subscription subscription, object sender, object message)
        {
            if (subscription.Model == InvocationModel.Safe && this.dispatcher != null && !this.dispatcher.IsSafe)
            {
                this.dispatcher.Dispatch(() => subscription.Callback(sender, message));
            }
            else
            {
                subscription.Callback(sender, message);
            }
        }
    }

    /// <summary>Handler base that receives only the message and first asks whether to handle it.</summary>
    public abstract class MessageHandler<T> : IHandleMessage
    {
        public Type MessageType
        {
            get { return typeof(T); }
        }

        void IHandleMessage.Handle(object sender, object message)
        {
            if (this.OnShouldHandle((T)message))
            {
                this.Handle((T)message);
            }
        }

        protected virtual bool OnShouldHandle(T message)
        {
            return true;
        }

        public abstract void Handle(T message);
    }

    /// <summary>Base of the project's message handlers: the bootstrapper subscribes each one for T.</summary>
    public abstract class AbstractMessageHandler<T> : IHandleMessage
    {
        public Type MessageType
        {
            get { return typeof(T); }
        }

        void IHandleMessage.Handle(object sender, object message)
        {
            this.Handle(sender, (T)message);
        }

        public abstract void Handle(object sender, T message);
    }
}
