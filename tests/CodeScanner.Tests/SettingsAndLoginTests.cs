/*
 * Tests the system settings page and login. Settings are checked at four levels: the on-screen
 * entries, the single settings row in storage, config.ini in the app data folder, and the static
 * CodeScanner.App.AppSettings. The login tests show that the server decides only when no workers
 * are stored locally. Once workers are downloaded, the local table decides even if the server's
 * password differs.
 */
using Android.App;
using CodeScanner.Pages;
using Models;
using Xunit;

namespace CodeScanner.Tests
{
    public class SettingsAndLoginTests : AppTest
    {
        public SettingsAndLoginTests(StartedApp app) : base(app)
        {
        }

        private void OpenSystemSettings()
        {
            // The settings page is reached from the login screen, so the login screen has to be
            // shown first.
            ShowLogin();
            Do("tap Podesavanja");
            Assert.IsType<SystemSettings>(Page);
        }

        private void AssertAlert(string message)
        {
            // The null-conditional means that no open dialog fails as a message mismatch rather
            // than as a null reference.
            Assert.Equal(message, AlertDialog.Open?.Message);
            Do("answer Ok");
        }

        [Fact]
        public void Job2_SettingsShowStoredDefaultFillsAndSaveStoresOneRowAndConfigIni()
        {
            var ini = Path.Combine(App.DataFolder, "config.ini");
            // Deleting config.ini first makes the later Contains check prove that saving writes
            // the file.
            File.Delete(ini);
            OpenSystemSettings();
            Assert.Equal(App.Url, View<Entry>("entUrl").Text);

            // Before any save, Default fills built-in values and overwrites the URL that was
            // shown.
            Tap("btnDefault");
            Assert.Equal("http://apitest.example/api", View<Entry>("entUrl").Text);
            Assert.Equal("cat", View<Entry>("entBarcodeCategory").Text);
            Assert.Equal(DateTime.Today.Year.ToString(), View<Entry>("entGodinaPopisa").Text);

            Set("entUrl", App.Url);
            Set("entGodinaPopisa", "2025");
            Tap("btnSnimiListu");
            AssertAlert("Podaci su snimljeni!");
            // Reading the whole table proves the save leaves exactly one settings row.
            var rows = Db(s => s._connection.Table<TblSettings>().ToListAsync());
            Assert.Equal(2025, Assert.Single(rows).Godina);
            Assert.Equal(2025, CodeScanner.App.AppSettings.Godina);
            Assert.Contains("Url=" + App.Url, File.ReadAllLines(ini));

            // After a save, Default restores the saved values instead: the stored URL and year
            // 2025, not the current year.
            Set("entUrl", "");
            Tap("btnDefault");
            Assert.Equal(App.Url, View<Entry>("entUrl").Text);
            Assert.Equal("2025", View<Entry>("entGodinaPopisa").Text);

            // The year is saved back to the current year, and the static settings pick up the
            // change immediately.
            Set("entGodinaPopisa", DateTime.Today.Year.ToString());
            Tap("btnSnimiListu");
            AssertAlert("Podaci su snimljeni!");
            Assert.Equal(DateTime.Today.Year, CodeScanner.App.AppSettings.Godina);
        }

        [Fact]
        public void SettingsSaveChecksFieldsInScreenOrder()
        {
            OpenSystemSettings();
            // Each tuple holds an entry, the alert expected when it is blank, and a valid value,
            // listed in the order the page checks them.
            var checks = new[]
            {
                ("entUrl", "Unesite ispravan url!", App.Url),
                ("entGodinaPopisa", "Godina je obavezan podatak!", "2026"),
                ("entPort", "Unesite PORT!", "54000"),
                ("entBarcodeData", "Unesite barcode Data!", "data"),
                ("entBarcodeBC", "Unesite BarcodeBC!", "bc"),
                ("entBarcodeItent", "Unesite Intent!", "bc"),
                ("entBarcodeCategory", "Unesite Category!", "cat"),
            };
            // A single space is used instead of empty text, so whitespace-only input must be
            // rejected too.
            foreach (var (entry, _, _) in checks)
            {
                Set(entry, " ");
            }
            // Each save stops at the first field that is still blank. Fixing that field moves the
            // next save on to the following alert.
            foreach (var (entry, message, value) in checks)
            {
                Tap("btnSnimiListu");
                AssertAlert(message);
                Set(entry, value);
            }
            Assert.Equal(App.Url, Db(s => s.GetSettingsAsync()).URL);
        }

        [Fact]
        public void Job3_WithoutLocalWorkersTheServerDecides()
        {
            // With no local workers, login goes to the server. The server records the token it
            // issued, and the worker code 7 comes from the server.
            Db(s => s.ObrisiSveRadnikeAsync());
            LoggedIn();
            Assert.Contains(CodeScanner.App.GlobAccessToken, App.Erp.Tokeni);
            Assert.Equal(7, CodeScanner.App.SifraRadnika);
        }

        [Fact]
        public void Job3_WithDownloadedWorkersTheLocalTableDecides()
        {
            Downloaded();
            var marko = App.Erp.Radnici.First(r => r.KorisnickoIme == "marko");
            // Only the server's copy of the password is changed. The old password still logs in
            // and the new one is refused, which shows the local table decided.
            marko.Lozinka = "promenjena";
            try
            {
                LogIn("marko", "marko123");
                Assert.IsType<MainPageApp>(Page);
                LogIn("marko", "promenjena");
                Assert.IsType<LoginPage>(Page);
                AssertAlert("Ne postoji zaposleni za unetim podacima");
            }
            finally
            {
                // The server worker is shared by all tests, so its password is restored even if an
                // assertion fails.
                marko.Lozinka = "marko123";
            }
        }

        [Fact]
        public void LoginWithWrongPasswordIsRefusedByServer()
        {
            Db(s => s.ObrisiSveRadnikeAsync());
            // A server refusal produces two alerts in this order, and both must be dismissed
            // before the login page is usable again.
            LogIn("marko", "pogresna");
            AssertAlert("Na serveru ne postoji zaposleni za unetim podacima");
            AssertAlert("Došlo je do greške prilikom pretrage");
            Assert.IsType<LoginPage>(Page);
        }
    }
}
