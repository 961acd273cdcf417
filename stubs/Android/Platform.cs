// Stand-in for what MAUI's Android platform layer gives the app and plain net10.0 lacks: the app
// data folder (ANDROID_APP_DATA names it, else ./appdata), the dispatcher of the main thread
// (Android.OS.Looper) and Android's named font sizes.
using System.Reflection;
using Android.OS;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Storage;

namespace Android
{
    public static class AndroidPlatform
    {
        public static string AppDataDirectory =>
            Environment.GetEnvironmentVariable("ANDROID_APP_DATA") is { Length: > 0 } folder
                ? folder
                : Path.Combine(Environment.CurrentDirectory, "appdata");

        public static void Init()
        {
            Directory.CreateDirectory(AppDataDirectory);
            // FileSystem has no public setter; its implementation on plain net10.0 throws.
            typeof(FileSystem).GetField("currentImplementation", BindingFlags.NonPublic | BindingFlags.Static)
                .SetValue(null, new AppFileSystem());
            DispatcherProvider.SetCurrent(new LooperDispatcherProvider());
            DependencyService.RegisterSingleton<IFontNamedSizeService>(new Graphics.FontNamedSizes());
        }

        private sealed class AppFileSystem : IFileSystem
        {
            public string CacheDirectory => Directory.CreateDirectory(Path.Combine(AppDataDirectory, "cache")).FullName;

            public string AppDataDirectory => AndroidPlatform.AppDataDirectory;

            /// <summary>
            /// Opening a package file always throws FileNotFoundException here, and the check below
            /// always answers false, whereas MAUI on Android reads such files from the app package.
            /// </summary>
            public Task<Stream> OpenAppPackageFileAsync(string filename) => throw new FileNotFoundException(filename);

            public Task<bool> AppPackageFileExistsAsync(string filename) => Task.FromResult(false);
        }

        private sealed class LooperDispatcherProvider : IDispatcherProvider
        {
            private readonly IDispatcher dispatcher = new LooperDispatcher();

            public IDispatcher GetForCurrentThread() => dispatcher;
        }

        private sealed class LooperDispatcher : IDispatcher
        {
            public bool IsDispatchRequired => !Looper.MainLooper.IsMainThread;

            public bool Dispatch(Action action)
            {
                Looper.MainLooper.Post(_ => action(), null);
                return true;
            }

            public bool DispatchDelayed(TimeSpan delay, Action action)
            {
                Task.Delay(delay).ContinueWith(_ => Dispatch(action));
                return true;
            }

            /// <summary>
            /// Creating a timer always throws here, whereas MAUI's Android dispatcher returns a
            /// working timer.
            /// </summary>
            public IDispatcherTimer CreateTimer() => throw new NotSupportedException("No timers on the stand-in.");
        }
    }
}

namespace Android.Graphics
{
    /// <summary>Android's sizes, in sp, for FontSize="Medium" and the other named sizes.</summary>
    public sealed class FontNamedSizes : IFontNamedSizeService
    {
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
        {
            NamedSize.Micro => 10,
            NamedSize.Small => 14,
            NamedSize.Medium => 17,
            NamedSize.Large => 22,
            NamedSize.Body => 16,
            NamedSize.Header => 14,
            NamedSize.Title => 24,
            NamedSize.Subtitle => 16,
            NamedSize.Caption => 12,
            _ => 14
        };
    }
}
