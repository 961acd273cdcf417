using Android.App;
using CodeScanner.Platforms.Android.Pages;
using Models;
using Xunit;

namespace CodeScanner.Tests
{
    public class DownloadTests : AppTest
    {
        public DownloadTests(StartedApp app) : base(app)
        {
        }

        /// <summary>Taps a download button on Podesavanja and answers its alerts; returns their messages.</summary>
        private List<string> Download(string button)
        {
            Do("tap " + button);
            var messages = new List<string>();
            while (AlertDialog.Open != null)
            {
                messages.Add(AlertDialog.Open.Message);
                Do("answer Ok");
            }
            return messages;
        }

        private void OpenSettings()
        {
            LoggedIn();
            Do("tap Podesavanja");
            // The page type is checked here, so a failed navigation stops the test before it taps
            // a download button that is not on the screen.
            Assert.IsType<Settings>(Page);
        }

        [Fact]
        public void Job4_DownloadWorkersReplacesTheTable()
        {
            OpenSettings();
            // A stale worker 99 is stored first. The later count of 2 and the keys jelena and
            // marko alone show that the download replaces the table rather than merging into it.
            Db(s => s.InsertTblRadnici(new List<Radnik> { new Radnik { SifraRadnika = 99, RadnikKey = "stari", RadnikValue = "x" } }));
            Assert.Equal(new[] { "Broj azuriranih radnika:2" }, Download("Preuzmi radnike"));
            var radnici = Db(s => s._connection.Table<Radnik>().ToListAsync());
            Assert.Equal(new[] { "jelena", "marko" }, radnici.Select(r => r.RadnikKey).OrderBy(k => k));
            Assert.Equal("marko123", radnici.Single(r => r.RadnikKey == "marko").RadnikValue);
        }

        [Fact]
        public void Job5_DownloadAssetsOfBothCategoriesForTheSettingsYear()
        {
            OpenSettings();
            // The two categories are fetched separately. The counts read after both downloads show
            // that the second download left the first category's four rows in place.
            Assert.Equal(new[] { "Broj azuriranih sredstava:4" }, Download("Preuzmi Osnovna sred."));
            Assert.Equal(new[] { "Broj azuriranih sredstava:2" }, Download("Preuzmi Sitan inventar"));
            var sredstva = Db(s => s.GetOsnovnaSredstva());
            Assert.Equal(4, sredstva.Count(s => s.kategorijaSS == "O"));
            Assert.Equal(2, sredstva.Count(s => s.kategorijaSS == "S"));
            Assert.All(sredstva, s => Assert.Equal(DateTime.Today.Year, s.godina));
            Assert.Equal("Kancelarija 1", sredstva.Single(s => s.inventarskiBroj == "OS-0001").nazivMestaPopisa);
        }

        [Fact]
        public void SecondAssetDownloadReplacesOnlyItsCategory()
        {
            OpenSettings();
            Download("Preuzmi Osnovna sred.");
            Download("Preuzmi Sitan inventar");
            // OS-0004 is dropped from the server's list only. The next O download must then report
            // 3, remove OS-0004 locally and keep the two S rows.
            var removed = App.Erp.Sredstva.Single(s => s.InventarskiBroj == "OS-0004");
            App.Erp.Sredstva.Remove(removed);
            try
            {
                Assert.Equal(new[] { "Broj azuriranih sredstava:3" }, Download("Preuzmi Osnovna sred."));
                var sredstva = Db(s => s.GetOsnovnaSredstva());
                Assert.DoesNotContain(sredstva, s => s.inventarskiBroj == "OS-0004");
                Assert.Equal(3, sredstva.Count(s => s.kategorijaSS == "O"));
                Assert.Equal(2, sredstva.Count(s => s.kategorijaSS == "S"));
            }
            finally
            {
                // The asset is put back for the tests that follow. It now sits at the end of the
                // server list.
                App.Erp.Sredstva.Add(removed);
            }
        }

        [Fact]
        public void Job6_DownloadCountPlacesFillsLocationsKeepsWorkersAndCanBeRepeated()
        {
            OpenSettings();
            Download("Preuzmi radnike");
            // The first download only has to include this message among its alerts. The repeat
            // must give exactly this one message, so a second run neither fails nor adds duplicate
            // rows.
            Assert.Contains("Broj azuriranih mesta popisa:3", Download("Preuzmi mesta popisa"));
            Assert.Equal(new[] { "Broj azuriranih mesta popisa:3" }, Download("Preuzmi mesta popisa"));
            var mesta = Db(s => s._connection.Table<MestoPopisa>().ToListAsync());
            Assert.Equal(new[] { 101, 102, 201 }, mesta.Select(m => m.Id).OrderBy(i => i));
            var lokacije = Db(s => s._connection.Table<Lokacije>().ToListAsync());
            // The three count places (101, 102, 201) share two locations, so the Lokacije table
            // ends up with one row per distinct location.
            Assert.Equal(new[] { "Skladiste Novi Sad", "Uprava Beograd" }, lokacije.Select(l => l.NazivLokacije).OrderBy(n => n));
            // Downloading count places leaves the two workers from the earlier download in place.
            Assert.Equal(2, Db(s => s._connection.Table<Radnik>().CountAsync()));
        }

        [Fact]
        public void Job7_AssetRegisterListCountsAndFilters()
        {
            Downloaded();
            Do("tap Podesavanja", "tap Sifarnik sredstava");
            // Six items, the 4 O plus 2 S assets from the download.
            Assert.Equal("Lista OS, Broj stavki: 6", View<Label>("lbNaslov").Text);
            var list = View<CollectionView>("PreuzetaSredstva");
            Assert.Equal(6, list.ItemsSource.Cast<OsnovnaSredstva>().Count());

            Set("filterListe", "LAMP");
            // The search button has no text, so it is found by its image file name, which is what
            // the screen text shows for such a button.
            var screen = Do("tap search24.png");
            Assert.Equal(new[] { "Lampa stona" }, list.ItemsSource.Cast<OsnovnaSredstva>().Select(s => s.nazivOsnovnogSredstva));
            Assert.Contains("Label Lampa stona", screen);
            Assert.DoesNotContain("Label Stolica", screen);

            // Lowercase os-000 matches the inventory numbers OS-0001 to OS-0004, so the filter
            // ignores case and gives 4.
            Set("filterListe", "os-000");
            Do("tap search24.png");
            Assert.Equal(4, list.ItemsSource.Cast<OsnovnaSredstva>().Count());

            // A filter of only a space restores all 6 rows, as an empty filter would.
            Set("filterListe", " ");
            Do("tap search24.png");
            Assert.Equal(6, list.ItemsSource.Cast<OsnovnaSredstva>().Count());
        }

        [Fact]
        public void Job8_DeleteAllDataAsksFirstThenEmptiesTheDatabase()
        {
            Downloaded();
            try
            {
                Do("tap Podesavanja", "tap Obrisi sve podatke");
                Assert.IsType<DeleteAllData>(Page);
                // Answering NE goes back to Settings and deletes nothing: the 6 assets are still
                // stored.
                Do("tap NE");
                Assert.IsType<Settings>(Page);
                Assert.Equal(6, Db(s => s.CountRecordsOS()));

                Do("tap Obrisi sve podatke", "tap DA");
                Assert.IsType<Settings>(Page);
                Do("tap Sifarnik sredstava");
                Assert.Equal("Lista OS, Broj stavki: 0", View<Label>("lbNaslov").Text);
                Assert.Equal(0, Db(s => s.CountRecordsSettings()));
                Assert.Equal(0, Db(s => s._connection.Table<Radnik>().CountAsync()));
            }
            finally
            {
                // Deleting all data also empties the settings table, which the other tests rely
                // on, so the settings are inserted again even if an assertion failed.
                Db(s => s.InsertTblSettings(App.Settings()));
            }
        }
    }
}
