/*
 * Tests the sheets list and the new-sheet form. Sheets and items are stored directly, then
 * navigation is driven through the UI, and the test checks both the page shown and the stored
 * values. TapImage picks among buttons that share an icon, and PickTwice checks that a picker
 * honours only its first selection.
 */
using Android.App;
using CodeScanner.Pages;
using CodeScanner.Platforms.Android.Pages;
using Models;
using Xunit;

namespace CodeScanner.Tests
{
    public class SheetTests : AppTest
    {
        public SheetTests(StartedApp app) : base(app)
        {
        }

        private void TapImage(string file, int index = 0)
        {
            // Buttons are matched by image file name and taken by index in visual-tree order.
            // ElementAt throws if fewer buttons use that image.
            var button = Page.GetVisualTreeDescendants().OfType<Button>()
                .Where(b => (b.ImageSource as FileImageSource)?.File == file).ElementAt(index);
            Run(button.SendClicked);
        }

        /// <summary>Picks the row, then another one before the picker has closed.</summary>
        private void PickTwice<T>(string list, Func<T, bool> row)
        {
            var view = View<SelectableItemsView>(list);
            // The rows are copied first, so both picks come from the rows the picker showed when
            // it opened.
            var rows = view.ItemsSource.Cast<T>().ToList();
            Run(() =>
            {
                view.SelectedItem = rows.First(row);
                // The second pick is the first row that fails the predicate, made in the same UI
                // run before the picker can close.
                view.SelectedItem = rows.First(r => !row(r));
            });
            Assert.IsType<PopisHeader>(Page);
        }

        [Fact]
        public void Job9_SheetsListCountsAndOpensTheScanPage()
        {
            LoggedIn();
            var sheet = new TblPopisHeader { BROJ = 41, GODINA = DateTime.Today.Year, DATUM = DateTime.Today, OPIS = "Lista za prikaz", MESTOPOPISA = "Kancelarija 1" };
            // GODINA = 0 sets up the sheet that must be refused when opened.
            var zeroYear = new TblPopisHeader { BROJ = 42, GODINA = 0, DATUM = DateTime.Today, OPIS = "Bez godine" };
            Db(s => s.InsertPopisHeader(sheet));
            Db(s => s.InsertPopisHeader(zeroYear));
            Db(s => s.CreateOsSredstva(new TblPopisItem { IDHEADER = sheet.ID, SREDSTVO = "A", POSLATO = 1 }));
            Db(s => s.CreateOsSredstva(new TblPopisItem { IDHEADER = sheet.ID, SREDSTVO = "B" }));

            var screen = Do("tap Popisne liste");
            var row = View<CollectionView>("ItemsCollectionView").ItemsSource.Cast<TblPopisHeader>().Single(h => h.ID == sheet.ID);
            // The list computes counts per sheet: two items, of which the one with POSLATO = 1
            // counts as sent.
            Assert.Equal((2, 1), (row.BrojStavki, row.BrojPoslatih));
            Assert.Contains("Opis: Lista za prikaz", screen);

            // Opening the year-zero sheet shows an alert and stays on the list.
            Select<TblPopisHeader>(h => h.ID == zeroYear.ID);
            Assert.Equal("Godina je jednaka nuli!", AlertDialog.Open?.Message);
            Do("answer Ok");
            Assert.IsType<ListaPopisa>(Page);

            Select<TblPopisHeader>(h => h.ID == sheet.ID);
            Assert.IsType<ScanPage>(Page);
            // The scan page title joins the description and the place with a comma.
            Assert.Equal("Lista za prikaz,Kancelarija 1", View<Label>("lbNaslov").Text);
        }

        [Fact]
        public void Job10_NewSheetProposesValuesPicksLocationThenPlaceAndSaves()
        {
            Downloaded();
            // The proposed number is read before opening the form, so the form's proposal can be
            // compared with it.
            var next = Db(s => s.GetNewBrojPopisaFromHeadersAsync());
            Do("tap Popisne liste", "tap add_32.png");
            Assert.IsType<PopisHeader>(Page);
            Assert.Equal(next.ToString(), View<Entry>("entBroj").Text);
            Assert.Equal(DateTime.Today.Year.ToString(), View<Entry>("entGodinaPopisa").Text);
            Assert.Equal(DateTime.Today.ToString("d"), View<Entry>("entDatum").Text);

            // Index 1 is the place search. Used before a location is chosen, it only shows a
            // message.
            TapImage("search24.png", 1);
            Assert.Equal("Morate prvo izabrati Lokaciju za popis!!", Message);
            Do("tap Zatvori");

            TapImage("search24.png", 0);
            Set("filterLokacije", "upr");
            TapImage("search24.png");
            // "upr" narrows the locations to id 10. The filter is cleared before picking so the
            // full list is shown.
            Assert.Equal(new[] { 10 }, View<CollectionView>("listViewLokacija").ItemsSource.Cast<Lokacije>().Select(l => l.Id));
            Set("filterLokacije", "");
            TapImage("search24.png");
            // A second pick while the picker is closing is ignored.
            PickTwice<Lokacije>("listViewLokacija", l => l.Id == 10);
            Assert.Equal("Lokacija (10)", View<Label>("lbLokacija").Text);

            // With a location chosen, the place search opens, and "kanc" narrows it before place
            // 102 is picked.
            TapImage("search24.png", 1);
            Set("filterMP", "kanc");
            TapImage("search24.png");
            PickTwice<MestoPopisa>("listViewMestaPopisa", m => m.Id == 102);
            Assert.Equal("Kancelarija 2", View<Entry>("entMestoPopisa").Text);

            Set("entOpis", "Novi popis");
            Set("entTip", "O");
            Tap("btnSnimiListu");
            Assert.IsType<ListaPopisa>(Page);
            var saved = Db(s => s.GetPopisHeadersFromDB()).Single(h => h.OPIS == "Novi popis");
            // The saved header keeps the proposed number, the picked location's id and name, the
            // picked place's id and name, and the type entered.
            Assert.Equal((next, 10, "Uprava Beograd", 102, "Kancelarija 2", "O"),
                (saved.BROJ, saved.IdLokacije, saved.LOKACIJA, saved.IdMestaPopisa, saved.MESTOPOPISA, saved.kategorijaSS));
        }
    }
}
