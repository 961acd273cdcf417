using Android.App;
using Android.OS;
using Device;
using ErpServer;
using LocalDBservice;
using Microsoft.AspNetCore.Builder;
using Models;
using Microsoft.Maui.Controls;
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
            // The ERP stand-in shares this process's thread pool with the app's database work.
            ThreadPool.SetMinThreads(16, 16);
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

        protected Page Page => App.Phone.TopPage;

        protected string Screen => App.Phone.Screen();

        /// <summary>The text of the message page (MyMessage) on top.</summary>
        protected string Message => Page.FindByName<Label>("AlertMessage")?.Text;

        protected T View<T>(string name) where T : Element => Page.FindByName<T>(name);

        protected void Run(Action action) => Looper.MainLooper.Run(action);

        // Views are looked up before the main thread runs, so a test's own slip doesn't end the app.
        protected void Set(string name, string text)
        {
            var view = View<InputView>(name) ?? throw new ArgumentException(name);
            Run(() => view.Text = text);
        }

        protected void Tap(string name)
        {
            var button = View<Button>(name) ?? throw new ArgumentException(name);
            Run(button.SendClicked);
        }

        protected void Answer(string title)
        {
            Assert.Equal(title, AlertDialog.Open?.Title);
            Do("answer Ok");
        }

        protected void Select<T>(Func<T, bool> row, string list = "ItemsCollectionView")
        {
            var view = View<SelectableItemsView>(list);
            var item = view.ItemsSource.Cast<T>().First(row);
            Run(() => view.SelectedItem = item);
        }

        /// <summary>The login page, as the app shows it at its start.</summary>
        protected void ShowLogin() => Run(() => Application.Current.MainPage = new NavigationPage(new LoginPage()));

        protected void LogIn(string user = "marko", string password = "marko123")
        {
            ShowLogin();
            Set("entUserName", user);
            Set("entPassword", password);
            Tap("btnLogin");
        }

        protected void LoggedIn()
        {
            LogIn();
            Assert.IsType<MainPageApp>(Page);
        }

        /// <summary>Workers, both asset categories and the count places, downloaded as the user does.</summary>
        protected void Downloaded()
        {
            LoggedIn();
            Do("tap Podesavanja");
            foreach (var button in new[] { "Preuzmi radnike", "Preuzmi Osnovna sred.", "Preuzmi Sitan inventar", "Preuzmi mesta popisa" })
            {
                Do("tap " + button);
                while (AlertDialog.Open != null)
                {
                    Do("answer Ok");
                }
            }
            Do("back");
        }

        /// <summary>A stored count sheet, opened from Popisne liste on its scan page.</summary>
        protected int OpenSheet(string opis, int idMesta = 101, int idLokacije = 10)
        {
            var header = new TblPopisHeader
            {
                BROJ = 1, GODINA = DateTime.Today.Year, DATUM = DateTime.Today, OPIS = opis, kategorijaSS = "O",
                IdMestaPopisa = idMesta, IdLokacije = idLokacije, MESTOPOPISA = "Kancelarija 1", LOKACIJA = "Uprava Beograd"
            };
            Db(s => s.InsertPopisHeader(header));
            Do("tap Popisne liste");
            Select<TblPopisHeader>(h => h.ID == header.ID);
            return header.ID;
        }

        /// <summary>On the scan page: finds each asset by the typed code and saves it with the proposed quantity.</summary>
        protected void Count(params string[] codes)
        {
            foreach (var code in codes)
            {
                Set("entBarkod", code);
                Tap("btnPronadjiBarkod");
                Tap("btnPronadjiBarkod");
            }
        }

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
