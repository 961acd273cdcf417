/*
 * Tests unknown items entered per sheet. Entry and validation happen in the NoviArtikal form,
 * listing and search on ListaPosebnihArtikala, and each item is sent to the server only once.
 * Stored reads the sheet's stored unknown items. Fill sets every form entry, building the code and
 * barcode from the item name so later searches can match on them.
 */
using Android.App;
using CodeScanner.Pages;
using CodeScanner.Platforms.Android.Pages;
using Models;
using Xunit;

namespace CodeScanner.Tests
{
    public class UnknownItemsTests : AppTest
    {
        public UnknownItemsTests(StartedApp app) : base(app)
        {
        }

        private List<PopisaniArtikli> Stored(int sheet) => Db(s => s.GetPosebniArtikliById(sheet));

        private void Fill(string artikal, string kolicina)
        {
            foreach (var (entry, text) in new[] { ("entKod", "K-" + artikal), ("entBarkod", "B-" + artikal), ("entArtikal", artikal),
                ("entJedMere", "kom"), ("entLokacija", "Uprava"), ("entMestoPopisa", "Hodnik"), ("entKolicina", kolicina) })
            {
                Set(entry, text);
            }
        }

        [Fact]
        public void Job15_NewUnknownItemIsStoredListedAndFiltered()
        {
            Downloaded();
            int sheet = OpenSheet("Nepoznata");
            Do("tap Novi artikal", "tap add_32.png");
            Assert.IsType<NoviArtikal>(Page);
            // Saving an empty form asks for a name first.
            Tap("btnSnimiListu");
            Assert.Equal("Unesite naziv sredstva!", AlertDialog.Open?.Message);
            Do("answer Ok");

            // A non-numeric quantity shows an error and stores nothing.
            Fill("Stampac", "dva");
            Tap("btnSnimiListu");
            Answer("Greska!!");
            Assert.Empty(Stored(sheet));
            Fill("Stampac", "2");
            Tap("btnSnimiListu");
            // A successful save clears the name entry, ready for the next item.
            Assert.Equal("", View<Entry>("entArtikal").Text);
            Fill("Skener", "1");
            Tap("btnSnimiListu");
            var stampac = Stored(sheet).Single(a => a.Artikal == "Stampac");
            // Quantity "2" is stored as 2.0, and a new item starts unsent with Poslato = 0.
            Assert.Equal(("K-Stampac", 2.0, "Hodnik", 0), (stampac.Kod, stampac.Kolicina, stampac.MestoPopisa, stampac.Poslato));

            Do("back");
            Assert.IsType<ListaPosebnihArtikala>(Page);
            var list = View<CollectionView>("ItemsCollectionView");
            Assert.Equal(2, list.ItemsSource.Cast<PopisaniArtikli>().Count());
            var search = Page.GetVisualTreeDescendants().OfType<Entry>().First();
            // "k-SKEN" matches only the code K-Skener, so the search covers codes and ignores
            // case. Clearing it shows both items again.
            Run(() => search.Text = "k-SKEN");
            Assert.Equal(new[] { "Skener" }, list.ItemsSource.Cast<PopisaniArtikli>().Select(a => a.Artikal));
            Run(() => search.Text = "");
            Assert.Equal(2, list.ItemsSource.Cast<PopisaniArtikli>().Count());
        }

        [Fact]
        public void Job16_SendUnknownItemsOnceEach()
        {
            Downloaded();
            int sheet = OpenSheet("Slanje nepoznatih");
            foreach (var artikal in new[] { "Kalkulator", "Projektor" })
            {
                Db(s => s.InsertPopisanaArtikli(new PopisaniArtikli { IdPopisa = sheet, Artikal = artikal, Kod = "X", JedMere = "kom", Kolicina = 1, SifraRadnika = 7 }));
            }
            Do("tap Novi artikal");
            int before = App.Erp.NepoznataSredstva.Count;
            Tap("btnPosaljiPopis");
            Assert.Equal("Svi podaci su uspesno poslati!!", Message);
            Do("tap Zatvori");
            // Skip(before) keeps only the entries this send added on the server.
            var sent = App.Erp.NepoznataSredstva.Skip(before).Select(s => s.GetProperty("artikal").GetString());
            Assert.Equal(new[] { "Kalkulator", "Projektor" }, sent.OrderBy(a => a));
            Assert.All(Stored(sheet), a => Assert.Equal(1, a.Poslato));

            // Once every item has Poslato = 1, a second send adds nothing on the server.
            Tap("btnPosaljiPopis");
            Do("tap Zatvori");
            Assert.Equal(before + 2, App.Erp.NepoznataSredstva.Count);
        }
    }
}
