// Replacement of MvvmLight (GalaSoft.MvvmLight, GalaSoft.MvvmLight.Messaging): the view model base that raises
// PropertyChanged, and the messenger that hands a sent message to every recipient registered for its type, at once
// and on the sender's thread. Recipients are held weakly; Cleanup unregisters a view model.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using GalaSoft.MvvmLight.Messaging;

namespace GalaSoft.MvvmLight
{
    /// <summary>Base of MainViewModel, TvShowViewModel, EpisodeViewModel (and the other view models).</summary>
    public class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>ViewModelLocator.ClearXxx: the view model stops receiving messages.</summary>
        public virtual void Cleanup()
        {
            Messenger.Default.Unregister(this);
        }
    }
}

namespace GalaSoft.MvvmLight.Messaging
{
    /// <summary>A message that carries a notification string ("TVShowUpdated", "RegisterRSS", "subtitleDbUpdated").</summary>
    public class NotificationMessage
    {
        public NotificationMessage(string notification)
        {
            Notification = notification;
        }

        public string Notification { get; private set; }
    }

    public class Messenger
    {
        private class Registration
        {
            public Type MessageType;
            public Delegate Action;
        }

        private static readonly Messenger defaultMessenger = new Messenger();

        // Recipients in the order they registered; their registrations live as long as the recipient does
        // (an ephemeron table, so an action that holds its recipient does not keep it alive).
        private readonly List<WeakReference<object>> recipients = new List<WeakReference<object>>();
        private readonly ConditionalWeakTable<object, List<Registration>> registrations = new ConditionalWeakTable<object, List<Registration>>();

        public static Messenger Default
        {
            get { return defaultMessenger; }
        }

        public void Register<TMessage>(object recipient, Action<TMessage> action)
        {
            lock (recipients)
            {
                List<Registration> list;
                if (!registrations.TryGetValue(recipient, out list))
                {
                    list = new List<Registration>();
                    registrations.Add(recipient, list);
                    recipients.Add(new WeakReference<object>(recipient));
                }
                list.Add(new Registration { MessageType = typeof(TMessage), Action = action });
            }
        }

        public void Send<TMessage>(TMessage message)
        {
            var actions = new List<Action<TMessage>>();
            lock (recipients)
            {
                for (int i = 0; i < recipients.Count; i++)
                {
                    object recipient;
                    List<Registration> list;
                    if (!recipients[i].TryGetTarget(out recipient) || !registrations.TryGetValue(recipient, out list))
                    {
                        recipients.RemoveAt(i);
                        i--;
                        continue;
                    }
                    foreach (Registration registration in list)
                    {
                        if (registration.MessageType == typeof(TMessage))
                            actions.Add((Action<TMessage>)registration.Action);
                    }
                }
            }
            foreach (Action<TMessage> action in actions)
                action(message);
        }

        internal void Unregister(object recipient)
        {
            lock (recipients)
            {
                registrations.Remove(recipient);
            }
        }
    }
}
