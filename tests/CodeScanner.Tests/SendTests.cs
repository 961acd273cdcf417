/*
 * Covers sending counted sheets and unknown items to the server side exposed by App.Erp. Each test
 * starts from downloaded data, opens its own named sheet, counts items through the UI and sends.
 * It then checks the server record and the local rows. Because the app instance is shared, server
 * counts are read before each send and compared afterwards, rather than checked against fixed
 * totals.
 */
using CodeScanner.Platforms.Android.Pages;
using System.Globalization;
using Models;
using Xunit;

namespace CodeScanner.Tests
{
    public class SendTests : AppTest
    {
        public SendTests(StartedApp app) : base(app)
        {
        }

        [Fact]
        public void Job13_SendCreatesTheSheetOnceAndSendsOnlyUnsentItems()
        {
            Downloaded();
            // The returned local sheet id is what the later reads of the header and item rows use.
            int sheet = OpenSheet("Slanje \"Sever\"");
            Count("OS-0001", "SI-0001");
            Do("tap Lista", "tap Posalji na server");
            Assert.Equal("Svi podaci su uspesno poslati!!", Message);
            Do("tap Zatvori");
            // After the first successful send, the local header holds the server's sheet number.
            // That number is the only link used to find the matching server record.
            int broj = Db(s => s.GetPopisHeaderById(sheet)).BROJ_LISTE_SERVER;
            var lista = App.Erp.PopisneListe.Single(l => l.BrojPopisneListe == broj);
            Assert.Equal(101, lista.Zaglavlje.GetProperty("idMestaPopisa").GetInt32());
            // The header sent to the server carries the sheet's place id and a description made of
            // the sheet name followed by the location.
            Assert.StartsWith("Slanje \"Sever\", Lokacija:", lista.Zaglavlje.GetProperty("opisPopisneListe").GetString());
            Assert.Equal(new[] { 1001, 1005 }, lista.Stavke.Select(s => s.GetProperty("idSredstva").GetInt32()).OrderBy(i => i));
            // Every local item is flagged POSLATO = 1 after a successful send. That flag is what
            // the second send below relies on to skip them.
            Assert.All(Db(s => s.GetPopisnaListaById(sheet)), i => Assert.Equal(1, i.POSLATO));

            // The server sheet count is captured so the second send can be shown to add to the
            // existing server sheet instead of creating a new one.
            int sheets = App.Erp.PopisneListe.Count;
            Do("back");
            Count("OS-0002");
            Do("tap Lista", "tap Posalji na server", "tap Zatvori");
            Assert.Equal(sheets, App.Erp.PopisneListe.Count);
            // lista is the server object fetched before the second send. Two items were already on
            // it and the new send added only OS-0002, so 2 + 1 = 3 proves nothing was sent twice.
            Assert.Equal(3, lista.Stavke.Count);
        }

        [Fact]
        public void SendFromAFilteredListSendsEveryUnsentItem()
        {
            Downloaded();
            int sheet = OpenSheet("Filtrirano slanje");
            Count("OS-0001", "OS-0002");
            // Two unknown items are stored for this sheet without using the UI, so the
            // unknown-items page later has something to send.
            Db(s => s.InsertPopisanaArtikli(new PopisaniArtikli { IdPopisa = sheet, Artikal = "Kalkulator", Kod = "X", JedMere = "kom", Kolicina = 1, SifraRadnika = 7 }));
            Db(s => s.InsertPopisanaArtikli(new PopisaniArtikli { IdPopisa = sheet, Artikal = "Projektor", Kod = "Y", JedMere = "kom", Kolicina = 1, SifraRadnika = 7 }));

            Do("tap Lista");
            Set("filterListe", "laptop");
            Do("tap search24.png", "tap Posalji na server");
            Assert.Equal("Svi podaci su uspesno poslati!!", Message);
            Do("tap Zatvori", "back");
            int broj = Db(s => s.GetPopisHeaderById(sheet)).BROJ_LISTE_SERVER;
            Assert.Equal(2, App.Erp.PopisneListe.Single(l => l.BrojPopisneListe == broj).Stavke.Count);

            Do("tap Novi artikal");
            int before = App.Erp.NepoznataSredstva.Count;
            // The search entry is the first Entry on the unknown-items page. Narrowing it to
            // "kalk" still sends both stored items, so the server count grows by 2.
            var search = Page.GetVisualTreeDescendants().OfType<Entry>().First();
            Run(() => search.Text = "kalk");
            Tap("btnPosaljiPopis");
            Assert.Equal("Svi podaci su uspesno poslati!!", Message);
            Assert.Equal(before + 2, App.Erp.NepoznataSredstva.Count);
        }

        [Fact]
        public void SendOfASheetForAPlaceTheServerDoesNotKnowSendsNothing()
        {
            Downloaded();
            // The sheet is opened with a place and location the server rejects, so the check
            // before sending fails.
            int sheet = OpenSheet("Nepoznato mesto", idMesta: 999, idLokacije: 99);
            Count("OS-0001");
            int sheets = App.Erp.PopisneListe.Count;
            Do("tap Lista", "tap Posalji na server");
            Assert.Equal("Desila se greska prilikom provere popisne liste!! Proverite Lokaciju i Mesto popisa", Message);
            Do("tap Zatvori");
            // A failed check leaves everything untouched: no server sheet, server number still 0,
            // and the single item still unsent.
            Assert.Equal(sheets, App.Erp.PopisneListe.Count);
            Assert.Equal(0, Db(s => s.GetPopisHeaderById(sheet)).BROJ_LISTE_SERVER);
            Assert.Equal(0, Db(s => s.GetPopisnaListaById(sheet)).Single().POSLATO);
        }

        [Fact]
        public void Job14_CheckComparesThePlaceWithTheCountedItems()
        {
            Downloaded();
            int sheet = OpenSheet("Provera");
            Count("OS-0001", "OS-0003");
            Do("tap Lista");
            // A filter pressed before the comparison has loaded.
            Run(() =>
            {
                var provera = new ProveraPopisa(sheet, 101, "Provera");
                Page.Navigation.PushAsync(provera);
                provera.FindByName<Entry>("filterListe").Text = "ormar";
                // The page pushed here is only a throwaway. The test backs out of it and opens the
                // comparison through the list's own button.
                provera.GetVisualTreeDescendants().OfType<Button>().First().SendClicked();
            });
            Do("back", "tap Proveri listu");
            Assert.IsType<ProveraPopisa>(Page);
            var list = View<CollectionView>("ItemsCollectionView");
            // OS-0001 was counted and is Ispravno, while the uncounted OS-0002 and SI-0001 are
            // NijePopisano. OS-0003 was counted but gets NijeNaMestuPopisa, so it is not held by
            // this place.
            var status = list.ItemsSource.Cast<mdProveraPopisa>().ToDictionary(r => r.inventarskiBroj, r => r.StatusStavke);
            Assert.Equal("Ispravno", status["OS-0001"]);
            Assert.Equal("NijePopisano", status["OS-0002"]);
            Assert.Equal("NijePopisano", status["SI-0001"]);
            Assert.Equal("NijeNaMestuPopisa", status["OS-0003"]);
            var kolicine = list.ItemsSource.Cast<mdProveraPopisa>().ToDictionary(r => r.inventarskiBroj, r => r.kolicina_popis);
            // Counted quantities are strings parsed with the invariant culture, and rows that were
            // never counted hold null rather than "0".
            Assert.Equal((1.0, null), (double.Parse(kolicine["OS-0001"], CultureInfo.InvariantCulture), kolicine["OS-0002"]));
            Assert.Contains("row (LightPink)", Screen);

            // A filter applied after loading narrows the rows to those matching "ormar", which is
            // only OS-0003.
            Set("filterListe", "ormar");
            Do("tap search24.png");
            Assert.Equal(new[] { "OS-0003" }, list.ItemsSource.Cast<mdProveraPopisa>().Select(r => r.inventarskiBroj));
        }
    }
}
