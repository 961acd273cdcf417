/*
 * Drives the scan page of an opened count sheet through scanner broadcasts, typing and taps, and
 * checks both the form and the items saved for that sheet. A scanned bar code loads an asset into
 * the form. btnPronadjiBarkod saves that asset, or, with the form empty, looks up the code typed
 * in entBarkod. Refusals appear as messages that are closed with Zatvori. The later tests open the
 * sheet's list to filter it and to edit or delete rows through swipe items, including rows already
 * marked as sent.
 */
using CodeScanner.Pages;
using CodeScanner.Platforms.Android.Pages;
using Models;
using Xunit;

namespace CodeScanner.Tests
{
    public class ScanTests : AppTest
    {
        public ScanTests(StartedApp app) : base(app)
        {
        }

        private List<TblPopisItem> Items(int sheet) => Db(s => s.GetPopisnaListaById(sheet));

        /// <summary>
        /// Sets focus on the main thread through IView. A scan then goes to the focused editor, as
        /// the new-barcode steps below need.
        /// </summary>
        private void Focus(string editor, bool focused)
        {
            var view = (IView)View<Editor>(editor);
            Run(() => view.IsFocused = focused);
        }

        [Fact]
        public void Job11_ScanFillsTheFormAndSaveStoresTheItem()
        {
            Downloaded();
            int sheet = OpenSheet("Skeniranje");
            // The scan carries a bar code, not an inventory number, yet loads OS-0001 with a
            // quantity of 1.
            Do("scan 860001");
            Assert.Equal(("OS-0001", "Laptop Dell", "Kancelarija 1", "1"),
                (View<Label>("LbKod").Text, View<Label>("LbNaziv").Text, View<Label>("LbMestoPop").Text, View<Entry>("entBarkod").Text));
            Set("entBarkod", "2");
            // While the new-barcode editor has focus, a scan fills that editor instead of loading
            // another asset, so LbKod still shows OS-0001 afterwards.
            Focus("lbNoviBarkod", true);
            Do("scan NOVI-1");
            Focus("lbNoviBarkod", false);
            Assert.Equal(("NOVI-1", "OS-0001"), (View<Editor>("lbNoviBarkod").Text, View<Label>("LbKod").Text));
            Set("LbNapomena", "nova nalepnica");
            Tap("btnPronadjiBarkod");

            var item = Assert.Single(Items(sheet));
            // While an asset is loaded, entBarkod holds its quantity, so the 2 typed there is
            // saved as KOLICINA_POPIS 2.0. RASHOD is 0 because the write-off box was left
            // unchecked.
            Assert.Equal(("OS-0001", 1001, "NOVI-1", 2.0, "nova nalepnica", 0, 101),
                (item.INVENTARNI_BROJ, item.ID_SREDSTVA, item.BARKOD, item.KOLICINA_POPIS, item.NAPOMENA, item.RASHOD, item.IDMESTAPOPISA));
            // After saving, the form is cleared and the saved item is listed on the page as
            // Inv.broj: OS-0001.
            Assert.Equal("", View<Label>("LbKod").Text);
            Assert.Contains("Inv.broj: OS-0001", Screen);

            Set("entBarkod", "OS-0002");
            Tap("btnPronadjiBarkod");
            Assert.Equal("Pisaci sto", View<Label>("LbNaziv").Text);
            Tap("btnOdustani");
            // Cancelling clears the form and switches the button back to its search image. The
            // single saved item shows that cancelling stores nothing.
            Assert.Equal(("", "", "search24.png"),
                (View<Label>("LbNaziv").Text, View<Entry>("entBarkod").Text, ((FileImageSource)View<Button>("btnPronadjiBarkod").ImageSource).File));
            Assert.Single(Items(sheet));
        }

        [Fact]
        public void ScanRefusesCountedUnknownAndEmptyCodesAndWriteOffWithoutNote()
        {
            Downloaded();
            int sheet = OpenSheet("Odbijanja");
            Count("OS-0001");
            Do("scan 860001");
            Assert.Equal("Sredstvo je vec skenirano!!", Message);
            Do("tap Zatvori", "scan NEPOSTOJI");
            Assert.Equal("Sredstvo nije pronadjeno!!", Message);
            Do("tap Zatvori");
            Set("entBarkod", " ");
            Tap("btnPronadjiBarkod");
            Assert.Equal("Unesite barkod!!", Message);
            Do("tap Zatvori", "scan 860002");
            var box = View<CheckBox>("CbRashod");
            // With write-off checked and no note, saving is refused. The sheet still holds only
            // OS-0001 until a note is typed, and then OS-0002 is saved with RASHOD 1.
            Run(() => box.IsChecked = true);
            Tap("btnPronadjiBarkod");
            Assert.Equal("Morate uneti NAPOMENU kada oznacite da je sredstvo za RASHOD!!", Message);
            Do("tap Zatvori");
            Assert.Single(Items(sheet));
            Set("LbNapomena", "polomljen");
            Tap("btnPronadjiBarkod");
            Assert.Equal(1, Items(sheet).Single(i => i.INVENTARNI_BROJ == "OS-0002").RASHOD);

            // A counted asset scanned while another awaits saving leaves that one to be saved.
            Do("scan SI-0001", "scan 860001", "tap Zatvori");
            Tap("btnPronadjiBarkod");
            // SI-0001 stayed loaded through the refused scan of 860001, so saving stores it and
            // the sheet holds three items.
            Assert.Equal(new[] { "OS-0001", "OS-0002", "SI-0001" }, Items(sheet).Select(i => i.INVENTARNI_BROJ).OrderBy(b => b));
        }

        [Fact]
        public void Job12_CountedItemsFilterEditAndDelete()
        {
            Downloaded();
            int sheet = OpenSheet("Stavke");
            Count("OS-0003");
            Count("OS-0001");
            Do("tap Lista");
            Assert.IsType<SlanjeListeNaServer>(Page);
            var list = View<CollectionView>("ItemsCollectionView");
            Assert.Equal(2, list.ItemsSource.Cast<TblPopisItem>().Count());
            // The filter matches the asset name without regard to case: ORMAR keeps only OS-0003
            // (Ormar metalni).
            Set("filterListe", "ORMAR");
            Do("tap search24.png");
            Assert.Equal(new[] { "OS-0003" }, list.ItemsSource.Cast<TblPopisItem>().Select(i => i.INVENTARNI_BROJ));
            Set("filterListe", "");
            Do("tap search24.png");

            // The row is picked by the label text before the last space and the swipe item by the
            // last word, so this runs the Edit item of OS-0003's row.
            Do("swipe Inv.br.: OS-0003 Edit");
            Assert.IsType<ScanPage>(Page);
            Assert.Equal("Ormar metalni", View<Label>("LbNaziv").Text);
            Set("lbNoviBarkod", "BK-9");
            Set("LbNapomena", "bez nalepnice");
            Tap("btnPronadjiBarkod");
            // Editing a saved item updates it in place, and the list shown after back already has
            // the new bar code.
            Assert.Equal("Sredstvo je azurirano", Message);
            Do("tap Zatvori", "back");
            var edited = Items(sheet).Single(i => i.INVENTARNI_BROJ == "OS-0003");
            Assert.Equal(("BK-9", "bez nalepnice"), (edited.BARKOD, edited.NAPOMENA));
            Assert.Contains("Barkod: BK-9", Screen);

            // Delete removes the row both from the sheet's stored items and from the list on the
            // screen.
            Do("swipe Inv.br.: OS-0001 Delete");
            Assert.Equal(new[] { "OS-0003" }, Items(sheet).Select(i => i.INVENTARNI_BROJ));
            Assert.DoesNotContain("OS-0001", Screen);
        }

        [Fact]
        public void SentItemsRefuseEditAndDelete()
        {
            Downloaded();
            int sheet = OpenSheet("Poslate");
            Count("OS-0001");
            var item = Items(sheet).Single();
            // Marking the item as sent directly in the database is enough for both swipe actions
            // to refuse it and leave it stored.
            item.POSLATO = 1;
            Db(s => s.UpdateOsSredstva(item));
            Do("tap Lista", "swipe Inv.br.: OS-0001 Edit");
            Assert.Equal("Ne mozete menjati stavku koja je poslata na server!!", Message);
            Do("tap Zatvori", "swipe Inv.br.: OS-0001 Delete");
            Assert.Equal("Ne mozete brisati stavku koja je poslata na server!!", Message);
            Do("tap Zatvori");
            Assert.Single(Items(sheet));
        }
    }
}
