// Stand-in for CommunityToolkit.Maui, which no registry here serves: Popup, its Close, ShowPopupAsync
// and UseMauiCommunityToolkit, each doing plainly what its name says. A popup is shown as a modal
// page holding it, and ShowPopupAsync completes when it is closed.
using Microsoft.Maui.Controls;
using Microsoft.Maui.Hosting;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/dotnet/2022/maui/toolkit", "CommunityToolkit.Maui.Views")]

namespace CommunityToolkit.Maui.Views
{
    public class Popup : ContentView
    {
        internal TaskCompletionSource<object> Closed { get; } = new TaskCompletionSource<object>();

        public void Close()
        {
            if (Parent is Page host && host.Navigation.ModalStack.LastOrDefault() == host)
            {
                host.Navigation.PopModalAsync();
            }
            Closed.TrySetResult(null);
        }
    }

    public static class PopupExtensions
    {
        public static async Task<object> ShowPopupAsync(this Page page, Popup popup)
        {
            await page.Navigation.PushModalAsync(new ContentPage { Content = popup });
            return await popup.Closed.Task;
        }
    }
}

namespace CommunityToolkit.Maui
{
    public static class AppBuilderExtensions
    {
        public static MauiAppBuilder UseMauiCommunityToolkit(this MauiAppBuilder builder) => builder;
    }
}
