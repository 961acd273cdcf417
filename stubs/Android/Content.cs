// Stand-in for Android's broadcasts (Android.Content): intents, intent filters and broadcast
// receivers registered by a context. A broadcast reaches every registered receiver whose filter
// has the intent's action and all of its categories, as on Android.
namespace Android.Content
{
    public class Intent
    {
        private readonly Dictionary<string, string> extras = new Dictionary<string, string>();

        public Intent(string action)
        {
            Action = action;
        }

        public string Action { get; set; }
        public ICollection<string> Categories { get; } = new List<string>();

        public Intent AddCategory(string category)
        {
            Categories.Add(category);
            return this;
        }

        public Intent PutExtra(string name, string value)
        {
            extras[name] = value;
            return this;
        }

        public string GetStringExtra(string name) => extras.TryGetValue(name, out var value) ? value : null;
    }

    public class IntentFilter
    {
        private readonly List<string> categories = new List<string>();

        public IntentFilter(string action)
        {
            Action = action;
        }

        public string Action { get; }
        public int Priority { get; set; }

        public void AddCategory(string category) => categories.Add(category);

        public bool Matches(Intent intent) =>
            intent.Action == Action && intent.Categories.All(categories.Contains);
    }

    public abstract class BroadcastReceiver
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    public class Context
    {
        // Receivers are registered for the whole process, as Android's ActivityManager keeps them.
        private static readonly Dictionary<BroadcastReceiver, IntentFilter> receivers = new Dictionary<BroadcastReceiver, IntentFilter>();

        public Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            receivers[receiver] = filter;
            return null;
        }

        public void UnregisterReceiver(BroadcastReceiver receiver)
        {
            if (!receivers.Remove(receiver))
            {
                throw new ArgumentException("Receiver not registered: " + receiver);
            }
        }

        public static IReadOnlyDictionary<BroadcastReceiver, IntentFilter> RegisteredReceivers => receivers;

        /// <summary>Delivers the intent, on the calling thread, to every matching receiver.</summary>
        public void SendBroadcast(Intent intent)
        {
            foreach (var pair in receivers.ToList())
            {
                if (pair.Value.Matches(intent))
                {
                    pair.Key.OnReceive(this, intent);
                }
            }
        }
    }
}
