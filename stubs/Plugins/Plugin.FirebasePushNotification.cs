// Stand-in for Plugin.FirebasePushNotification: a device token, the subscribed topics, and the
// notification events, which a caller raises (e.g. RaiseNotificationOpened) as a tapped push would.
using System;
using System.Collections.Generic;

namespace Plugin.FirebasePushNotification
{
    public delegate void FirebasePushNotificationTokenEventHandler(object source, FirebasePushNotificationTokenEventArgs e);

    public delegate void FirebasePushNotificationDataEventHandler(object source, FirebasePushNotificationDataEventArgs e);

    public delegate void FirebasePushNotificationResponseEventHandler(object source, FirebasePushNotificationResponseEventArgs e);

    public class FirebasePushNotificationTokenEventArgs : EventArgs
    {
        public FirebasePushNotificationTokenEventArgs(string token)
        {
            Token = token;
        }

        public string Token { get; }
    }

    public class FirebasePushNotificationDataEventArgs : EventArgs
    {
    }

    public class FirebasePushNotificationResponseEventArgs : EventArgs
    {
        public FirebasePushNotificationResponseEventArgs(IDictionary<string, object> data, string identifier = "")
        {
            Data = data;
            Identifier = identifier;
        }

        public IDictionary<string, object> Data { get; }

        public string Identifier { get; }
    }

    public interface IFirebasePushNotification
    {
        string Token { get; }

        event FirebasePushNotificationTokenEventHandler OnTokenRefresh;

        event FirebasePushNotificationDataEventHandler OnNotificationReceived;

        event FirebasePushNotificationResponseEventHandler OnNotificationOpened;

        event FirebasePushNotificationDataEventHandler OnNotificationDeleted;

        event FirebasePushNotificationResponseEventHandler OnNotificationAction;

        void Subscribe(string topic);
    }

    public class FirebasePushNotificationManager : IFirebasePushNotification
    {
        readonly List<string> topics = new List<string>();

        /// <summary>
        /// A random token made per run rather than one issued by Firebase, and it never refreshes.
        /// </summary>
        public string Token { get; } = Guid.NewGuid().ToString("N");

        /// <summary>
        /// Topics subscribed to, in order.
        /// </summary>
        public IReadOnlyList<string> Topics => topics;

#pragma warning disable CS0067
        /// <summary>
        /// Of the notification events, only OnNotificationOpened is ever raised, and only through
        /// RaiseNotificationOpened.
        /// </summary>
        public event FirebasePushNotificationTokenEventHandler OnTokenRefresh;

        public event FirebasePushNotificationDataEventHandler OnNotificationReceived;

        public event FirebasePushNotificationDataEventHandler OnNotificationDeleted;

        public event FirebasePushNotificationResponseEventHandler OnNotificationAction;
#pragma warning restore CS0067

        public event FirebasePushNotificationResponseEventHandler OnNotificationOpened;

        /// <summary>
        /// Subscribing only records the topic, once; nothing is sent to Firebase.
        /// </summary>
        public void Subscribe(string topic)
        {
            if (!topics.Contains(topic))
            {
                topics.Add(topic);
            }
        }

        /// <summary>
        /// What the user's tap on a push notification carrying this data does.
        /// </summary>
        public void RaiseNotificationOpened(IDictionary<string, object> data)
        {
            OnNotificationOpened?.Invoke(this, new FirebasePushNotificationResponseEventArgs(data));
        }
    }

    public static class CrossFirebasePushNotification
    {
        public static FirebasePushNotificationManager Current { get; } = new FirebasePushNotificationManager();
    }
}
