using Android.OS;
using Device;
using ErpServer;
using LocalDBservice;
using Microsoft.AspNetCore.Builder;
using Models;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CodeScanner.Tests
{
    /// <summary>
    /// The app keeps static state, so all tests share one app, started once as Android starts it on
    /// a fresh data folder that holds a settings row pointing at the ERP stand-in.
    /// </summary>
    public sealed class StartedApp : IDisposable
    {
        public Phone Phone { get; } = new Phone();
        public WebApplication Server { get; }
        public ErpData Erp { get; }
        public string Url { get; }
        public string DataFolder { get; } = Path.Combine(Path.GetTempPath(), "codescanner-tests-" + Guid.NewGuid().ToString("N"));
        public string StartScreen { get; }

        public StartedApp()
        {
            Server = ErpServer.Erp.Build(0);
            Server.StartAsync().GetAwaiter().GetResult();
            Url = ErpServer.Erp.BaseUrl(Server);
            Erp = (ErpData)Server.Services.GetService(typeof(ErpData));
            Environment.SetEnvironmentVariable("ANDROID_APP_DATA", DataFolder);
            Directory.CreateDirectory(DataFolder);
            using (var db = new SQLite.SQLiteConnection(Path.Combine(DataFolder, "PopisDBOS.db3"), true))
            {
                db.CreateTable<TblSettings>();
                db.Insert(Settings());
            }
            Phone.Start();
            StartScreen = Phone.Screen();
        }

        public TblSettings Settings() => new TblSettings
        {
            URL = Url, PORT = "54000", barcodeData = "data", barcodeBC = "bc", barcodeItent = "bc", barcodeCategory = "cat", Godina = DateTime.Today.Year
        };

        public void Dispose()
        {
            Server.StopAsync().GetAwaiter().GetResult();
        }
    }

    [CollectionDefinition("App")]
    public class AppCollection : ICollectionFixture<StartedApp>
    {
    }

    [Collection("App")]
    public abstract class AppTest
    {
        protected AppTest(StartedApp app)
        {
            App = app;
        }

        protected StartedApp App { get; }

        protected string Do(params string[] commands)
        {
            string screen = null;
            foreach (var command in commands)
            {
                screen = App.Phone.Do(command);
            }
            return screen;
        }

        /// <summary>Runs the app's own database code on the main thread.</summary>
        protected T Db<T>(Func<SqliteDBService, Task<T>> query)
        {
            T result = default;
            Looper.MainLooper.Run(async () => result = await query(new SqliteDBService()));
            return result;
        }
    }
}
