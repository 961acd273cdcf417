// Stand-in for MAUI's Android hosts (Microsoft.Maui.MauiApplication and MauiAppCompatActivity):
// the application builds the MauiApp; the activity resolves the IApplication, creates its window
// and passes on the lifecycle calls.
using Android.Content;
using Android.OS;
using Android.Runtime;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Hosting;

namespace Microsoft.Maui
{
    public abstract class MauiApplication : Context
    {
        protected MauiApplication(IntPtr handle, JniHandleOwnership ownership)
        {
            Current = this;
        }

        public static MauiApplication Current { get; private set; }

        public IServiceProvider Services { get; private set; }

        public IApplication Application { get; private set; }

        protected abstract MauiApp CreateMauiApp();

        public virtual void OnCreate()
        {
            Android.AndroidPlatform.Init();
            Services = CreateMauiApp().Services;
        }

        internal IApplication ResolveApplication() => Application ??= Services.GetRequiredService<IApplication>();
    }

    public class MauiAppCompatActivity : Context
    {
        protected virtual void OnCreate(Bundle savedInstanceState)
        {
            var mauiApplication = MauiApplication.Current;
            var application = mauiApplication.ResolveApplication();
            application.CreateWindow(new ActivationState(new MauiContext(mauiApplication.Services)));
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        // Android calls these; the device stand-in calls them in Android's order.
        public void PerformCreate(Bundle savedInstanceState) => OnCreate(savedInstanceState);

        public void PerformResume() => OnResume();

        public void PerformPause() => OnPause();
    }
}
