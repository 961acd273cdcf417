// Stand-in for the alerts that MAUI's Android layer shows (Android.App.AlertDialog). MAUI 10 has no
// public hook for DisplayAlert: on a page with no platform handler the request waits in the page's
// private _pendingActions, as a closure whose field args is the public AlertArguments. This finds
// the open one and answers it.
using System.Reflection;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;

namespace Android.App
{
    public static class AlertDialog
    {
        private static readonly FieldInfo PendingActions =
            typeof(Page).GetField("_pendingActions", BindingFlags.NonPublic | BindingFlags.Instance);

        /// <summary>The alert waiting for an answer, or null.</summary>
        public static AlertArguments Open => Find().Args;

        /// <summary>Answers the open alert: true for its accept button, false for cancel.</summary>
        public static void Answer(bool accept)
        {
            var (page, action, args) = Find();
            if (args == null)
            {
                throw new InvalidOperationException("No alert is open.");
            }
            ((List<Action>)PendingActions.GetValue(page)).Remove(action);
            args.SetResult(accept);
        }

        private static (Page Page, Action Action, AlertArguments Args) Find()
        {
            foreach (var page in Pages())
            {
                if (PendingActions.GetValue(page) is List<Action> actions)
                {
                    foreach (var action in actions)
                    {
                        var field = action.Target?.GetType().GetField("args");
                        if (field?.GetValue(action.Target) is AlertArguments args)
                        {
                            return (page, action, args);
                        }
                    }
                }
            }
            return (null, null, null);
        }

        private static IEnumerable<Page> Pages()
        {
            var windows = Application.Current?.Windows ?? (IReadOnlyList<Window>)Array.Empty<Window>();
            foreach (var root in windows.Select(w => w.Page).Where(p => p != null))
            {
                yield return root;
                foreach (var page in root.Navigation.NavigationStack.Concat(root.Navigation.ModalStack))
                {
                    yield return page;
                    if (page is NavigationPage inner)
                    {
                        foreach (var child in inner.Navigation.NavigationStack)
                        {
                            yield return child;
                        }
                    }
                }
            }
        }
    }
}
