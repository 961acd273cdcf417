/*
 * Drives one inventory count's scanning screen: an asset code arrives from the shared barcode
 * receiver, from an editor, or as text typed before pressing the search button. OnBarcodeScanned
 * looks the code up in the local SQLite store and, if accepted, shows the asset and switches the
 * button into save mode. Pressing the button again passes the shown asset to UpisiPopisItem, which
 * either inserts a new count item or updates the barcode and note of an already saved one,
 * depending on IdPopisaneStavke. The PronadjiStatus flag and the item, IdLokacije and
 * IdPopisnoMesto fields carry the accepted asset from the scan step to the save step.
 */
using CodeScanner.Android;
using Models;
using CodeScanner.Platforms.Android;
using CodeScanner.Platforms.Android.Pages;
using LocalDBservice;


namespace CodeScanner.Pages;
[QueryProperty(nameof(ItemId),"Id")]
[QueryProperty(nameof(AToken), "GlobAccessToken")]
public partial class ScanPage: ContentPage
{
    /// <summary>
    /// Token handed on to the list, special-items and asset-list pages opened from this screen.
    /// </summary>
    public string AccessToken;
    /// <summary>
    /// Shared receiver instance taken from AppGlobals; this page subscribes to it only while it is
    /// visible.
    /// </summary>
    private BarcodeReceiver myBarcodeReceiver;
    public string artikalAPI, kodAPI;
    /// <summary>
    /// One instance is filled and written by UpisiPopisItem on every save.
    /// </summary>
    TblPopisItem popisItem = new TblPopisItem();
    /// <summary>
    /// Asset accepted by the last scan; UpisiPopisItem saves it.
    /// </summary>
    OsnovnaSredstva item= new OsnovnaSredstva();
    SqliteDBService sqliteDBService = new SqliteDBService();
    /// <summary>
    /// IdPopisaneStavke is -1 for a new scan, which inserts on save; a positive value is the id of
    /// a saved item, which is updated on save.
    /// </summary>
    int IDPOPISA,Godina, IdPopisaneStavke ;
    string lpKategorijaSS;
    public string NaslovPopisa;
    int? IdPopisnoMesto, IdLokacije, IdSredstva;
    /// <summary>
    /// True means the main button searches for a code; false means an asset is shown and the button
    /// saves it.
    /// </summary>
    bool PronadjiStatus = true;
    public int ItemId { get; set; }
    public string AToken { get; set; }
    /// <summary>
    /// Static holder for the editor that has focus, set and cleared by Editor_Focused and
    /// Editor_Unfocused, so a scan can be routed into that editor.
    /// </summary>
    public static class FocusManager
    {
        public static VisualElement ActiveElement
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Builds only the UI; no count data and no barcode receiver are assigned here.
    /// </summary>
    public ScanPage()
    {
        InitializeComponent();
       
    }
    public ScanPage(int IdPopisa, int GodinaPopisa, string naslovPopisa, string Lokacija, int idLokacije, int idMestaPopisa, string token, int IdStavke)
    {
        InitializeComponent();
        NaslovPopisa = naslovPopisa;
        lbNaslov.Text = NaslovPopisa + "," + Lokacija;
        IDPOPISA = IdPopisa;
        IdPopisaneStavke = IdStavke;
        Godina = GodinaPopisa;
        AccessToken = token;
        IdLokacije = idLokacije;
        IdPopisnoMesto = idMestaPopisa;
        // Must be set before OnAppearing, which subscribes to this receiver.
        myBarcodeReceiver = AppGlobals.BarcodeReceiverInstance;
        // Async void and not awaited, so the recent-items list fills in after the constructor
        // returns.
        PoslednjeSkeniranaSredstva(IDPOPISA);
        sqliteDBService.CountRecords(IDPOPISA);
        // A positive IdStavke opens the page on a saved item for editing.
        if(IdStavke>0)
        {
            OnShowPage(IdStavke);
        }
    }

    /// <summary>
    /// Reloads a saved item by running OnBarcodeScanned on its inventory number, then puts back its
    /// saved quantity, write-off flag, new barcode and note. IdPopisaneStavke is positive here, so
    /// OnBarcodeScanned skips its already-scanned check and leaves the quantity and barcode fields
    /// alone, which keeps the values set below.
    /// </summary>
    private async void OnShowPage(int ItemId)
    {
        if (ItemId > 0)
        {
            TblPopisItem popisItem = await LoadItemAsync(ItemId);
            if (popisItem != null)
            {
                OnBarcodeScanned(popisItem.INVENTARNI_BROJ);
                CbRashod.IsChecked= popisItem.RASHOD == 1;
                entBarkod.Text = popisItem.KOLICINA_POPIS.ToString();
                lbNoviBarkod.Text=popisItem.BARKOD;
                LbNapomena.Text = popisItem.NAPOMENA;
            }

        }
    }
    private Task<TblPopisItem> LoadItemAsync(int id)
    {
        SqliteDBService sqlService= new SqliteDBService();
        return sqlService.GetPopisItemById(id);
    }
    /// <summary>
    /// Adapter from the receiver's event signature to OnBarcodeScanned.
    /// </summary>
    public void BarcodeReceiver_ScannedBarcode(object sender, string barcode)
    {
      
        OnBarcodeScanned(barcode);
    }
    /// <summary>
    /// Paired with the removal in OnDisappearing, so the handler is attached at most once while the
    /// page is shown.
    /// </summary>
    protected override void OnAppearing()
    {
        base.OnAppearing();
        myBarcodeReceiver.ScannedBarcode += BarcodeReceiver_ScannedBarcode;
    }
    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        myBarcodeReceiver.ScannedBarcode -= BarcodeReceiver_ScannedBarcode;
    }
    /// <summary>
    /// While an editor has focus, the scanned text goes into that editor and no lookup runs.
    /// Otherwise the code is matched against the local asset table. The asset is accepted only if
    /// it has a positive id and has not yet been counted in this inventory, or if the page is
    /// editing a saved item.
    /// </summary>
    public async void OnBarcodeScanned(string barcode)
    {
        var focusedEditor = FocusManager.ActiveElement as Editor;
        if(focusedEditor != null)
        {
            focusedEditor.Text = barcode;
            return;
        }
        SqliteDBService sqliteDBService = new SqliteDBService();
        // Found into a local first: a refused code must not replace the asset that awaits saving.
        OsnovnaSredstva item = await sqliteDBService.GetOsSredstvaByInvetarniBroj(barcode);

      
        
        if (item != null)
        {
            // An asset without a positive id is ignored and no message is shown.
            if (item.idSredstva > 0)
            {
                // Looks for an existing count item for this asset within the current inventory.
                TblPopisItem popisItem = await sqliteDBService.GetItemsById(item.idSredstva,IDPOPISA);
                // In edit mode the asset is expected to be saved already, so the duplicate check
                // is bypassed.
                if (IdPopisaneStavke > 0)
                {
                    popisItem = null;
                }
                if (popisItem==null || (popisItem.ID_SREDSTVA != item.idSredstva))
                {
                    this.item = item;
                    IdSredstva = item.idSredstva;
                    lpKategorijaSS = item.kategorijaSS;
                    IdPopisnoMesto = item.idPopisnoMesto;
                    IdLokacije = item.sifraLokacije;
                    LbKod.Text = item.inventarskiBroj;
                    LbNaziv.Text = item.nazivOsnovnogSredstva;
                    LbMestoPop.Text = item.nazivMestaPopisa;
                    LbLokacija.Text = item.nazivLokacije;
                    LbKol.Text = item.kolicina.ToString(); 
                    // Only a new scan pre-fills the quantity with the booked amount and the
                    // asset's barcode; edit mode keeps the saved values.
                    if(IdPopisaneStavke==-1)
                    {
                       entBarkod.Text = item.kolicina.ToString();
                       lbNoviBarkod.Text = item.bar_kod;
                    }
                    
                    btnPronadjiBarkod.ImageSource = "save24.png";
                    entBarkod.Placeholder = "Unesite kolicinu";
                    btnPronadjiBarkod.BackgroundColor = Color.FromArgb("#378B48");
                    // From here on the main button saves instead of searching.
                    PronadjiStatus = false;
                }else 
                {
                   MyMessage myMessage = new MyMessage("Obavestenje", "Sredstvo je vec skenirano!!");
                   await Navigation.PushModalAsync(myMessage);
                }
                  
            }
        }
        else
        {
            
            MyMessage myMessage = new MyMessage("Obavestenje", "Sredstvo nije pronadjeno!!");
            await Navigation.PushModalAsync(myMessage);
        }
    }
     /// <summary>
     /// One button with two roles, chosen by PronadjiStatus: search for the code typed into
     /// entBarkod, or save the shown asset.
     /// </summary>
     private async void BtnPronadjiBarkod_Clicked(object sender, EventArgs e)
    {
        if(PronadjiStatus)
        {
            if (entBarkod.Text != null && entBarkod.Text.Trim() != "")
            {
                OnBarcodeScanned(entBarkod.Text);
                return;
            }
            MyMessage myMessage = new MyMessage("Obavestenje", "Unesite barkod!!");
            await Navigation.PushModalAsync(myMessage); 
                 
        }else if (!PronadjiStatus)
        {
             try
             {
                int rashod = CbRashod.IsChecked ? 1 : 0;
                // Marking an asset for write-off requires a non-blank note.
                if(rashod==1 && (LbNapomena.Text == null || LbNapomena.Text.Trim() == ""))
                {
                    MyMessage myMessage = new MyMessage("Obavestenje", "Morate uneti NAPOMENU kada oznacite da je sredstvo za RASHOD!!");
                    await Navigation.PushModalAsync(myMessage);
                    return;
                }
                // UpisiPopisItem catches and reports its own parse and write errors. The steps
                // below therefore run after any outcome and return the button to search mode.
                await UpisiPopisItem(item, sqliteDBService);
                PoslednjeSkeniranaSredstva(IDPOPISA);
                btnPronadjiBarkod.ImageSource = "search24.png";
                entBarkod.Placeholder = "Unesite barkod";
                PronadjiStatus = true;
                btnPronadjiBarkod.BackgroundColor = Colors.DodgerBlue;
                    
                    
             }catch(Exception ex)
             {
                 MyMessage myMessage = new MyMessage("Greska snimanja!", ex.Message);
                 await Navigation.PushModalAsync(myMessage);
             }
        }
    }
    /// <summary>
    /// Reads the quantity from entBarkod and copies the asset and screen values into popisItem. It
    /// then inserts the item for a new scan or updates the barcode and note of the saved item in
    /// edit mode.
    /// </summary>
    private async Task UpisiPopisItem(OsnovnaSredstva osnovnaSredstva,SqliteDBService sqliteDBService)
    {
        double kolicinaIzPolja = 0;
        // double.TryParse uses the current culture; for example "3" gives 3.0, while text that
        // cannot be parsed shows a message and writes nothing.
        if (!double.TryParse(entBarkod.Text, out kolicinaIzPolja))
        {
            MyMessage myMessage = new MyMessage("Greska konverzije", "Proverite da li ste ispravno uneli kolicinu");
            await Navigation.PushModalAsync(myMessage);
            return;
        }
        try
        {
                popisItem.IDHEADER = IDPOPISA;
                popisItem.VREME = DateTime.Now;
                popisItem.SREDSTVO = osnovnaSredstva.nazivOsnovnogSredstva;
                popisItem.ID_SREDSTVA = osnovnaSredstva.idSredstva;
                popisItem.INVENTARNI_BROJ = osnovnaSredstva.inventarskiBroj;
                popisItem.JM = osnovnaSredstva.jedinicaMere;
                popisItem.KOLICINA = osnovnaSredstva.kolicina;
                popisItem.SIFRA_RADNIKA = App.AppSettings.Id;
                popisItem.POSLATO = 0;
                popisItem.KOLICINA_POPIS = kolicinaIzPolja;
                popisItem.kategorijaSS = lpKategorijaSS;
                popisItem.GODINA = Godina;
                popisItem.RASHOD = (CbRashod.IsChecked == true) ? 1 : 0;
                popisItem.NAPOMENA = LbNapomena.Text;
                popisItem.BARKOD = lbNoviBarkod.Text;
                // These ids were taken from the asset when OnBarcodeScanned accepted it.
                popisItem.IDLOKACIJE = IdLokacije.Value;
                popisItem.IDMESTAPOPISA = IdPopisnoMesto.Value;

            // An insert needs a positive asset id, a quantity of zero or more and new-scan mode;
            // for example a quantity of -1 in new-scan mode writes nothing.
            if (osnovnaSredstva.idSredstva > 0 && kolicinaIzPolja >= 0&&IdPopisaneStavke==-1)
            {
                    await sqliteDBService.CreateOsSredstva(popisItem);
                    // Only an insert clears the screen; an update leaves the edited item shown.
                    ObrisiPrethodnoSredstvoSaEkrana();

            }else if(IdPopisaneStavke>0)
                    {
                    // Only the barcode and note of the saved row are changed here; the quantity
                    // and write-off flag set above are not passed.
                    int brojAzuriranih=await sqliteDBService.UpdateItemBarcode(IdPopisaneStavke,lbNoviBarkod.Text,LbNapomena.Text);
                    if(brojAzuriranih>0)
                    {
                        MyMessage myMessage = new MyMessage("Upis barkoda", "Sredstvo je azurirano");
                        await Navigation.PushModalAsync(myMessage);
                    }         
                    }

        }
        catch (Exception ex)
        {
            MyMessage myMessage = new MyMessage("Greska upisa", ex.Message);
            await Navigation.PushModalAsync(myMessage);
        }
    }

    /// <summary>
    /// Runs the same note check, save and reset as the save branch of BtnPronadjiBarkod_Clicked.
    /// </summary>
    private async void BtnSnimiFunction()
    {
        try
        {
            if (CbRashod.IsChecked && LbNapomena.Text.Trim() == "")
            {
                MyMessage myMessage = new MyMessage("Obavestenje", "Morate uneti NAPOMENU kada oznacite da je sredstvo za RASHOD!!");
                await Navigation.PushModalAsync(myMessage);
                return;
            }
            UpisiPopisItem(item, sqliteDBService);
            PoslednjeSkeniranaSredstva(IDPOPISA);
            btnPronadjiBarkod.ImageSource = "search24.png";
            entBarkod.Placeholder = "Unesite barkod";
            PronadjiStatus = true;
            btnPronadjiBarkod.BackgroundColor = Colors.DodgerBlue;

        }
        catch (Exception ex)
        {
            MyMessage myMessage = new MyMessage("Greska snimanja!", ex.Message);
            await Navigation.PushModalAsync(myMessage);
        }
    }
    /// <summary>
    /// Shows the most recent items of this count; a null result keeps the list already shown.
    /// </summary>
    private async void PoslednjeSkeniranaSredstva(int IdPopisa)
    {
        var list = await sqliteDBService.GetPoslednjaTriArtiklaAsync(IdPopisa); 
        if (list != null) { LastFewItemsCollectionView.ItemsSource = list; }
    }

    /// <summary>
    /// Clears every field and resets the page to search mode, with the category reset to "O" and
    /// the location and asset ids cleared.
    /// </summary>
    private void ObrisiPrethodnoSredstvoSaEkrana()
    {
        entBarkod.Text = string.Empty;
        LbKod.Text = "";
        LbNaziv.Text = "";
        LbKol.Text = "";
        LbMestoPop.Text = "";
        LbLokacija.Text = "";
        btnPronadjiBarkod.ImageSource = "search24.png";
        btnPronadjiBarkod.BackgroundColor = Colors.DodgerBlue;
        PronadjiStatus = true;
        lpKategorijaSS = "O";
        CbRashod.IsChecked =false;
        LbNapomena.Text= "";
        lbNoviBarkod.Text = "";
        IdPopisnoMesto = null;
            IdLokacije = null;
            IdSredstva = null;
            IdPopisnoMesto = -1;
    }
    /// <summary>
    /// Cancels the shown asset without saving it.
    /// </summary>
    private void BtnOdustani_Clicked(object sender, EventArgs e)
    {
        ObrisiPrethodnoSredstvoSaEkrana();
    }

    /// <summary>
    /// Opens the page that sends this count's list to the server, passing the count id, title and
    /// token.
    /// </summary>
    private async void BtnLista_Clicked(object sender, EventArgs e)
    {
        SlanjeListeNaServer slanjeListeNaServer = new SlanjeListeNaServer(IDPOPISA,NaslovPopisa,AccessToken);
        await Navigation.PushAsync(slanjeListeNaServer);
    }
    private void OnButtonClicked(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Opens the form for adding a new article to this count.
    /// </summary>
    private async void BtnNoviArtikal_Clicked(object sender, EventArgs e)
    {
        NoviArtikal NoviArtikal = new NoviArtikal(IDPOPISA);
        await Navigation.PushAsync(NoviArtikal);
    }

    /// <summary>
    /// Opens the special-articles list for this count.
    /// </summary>
    private async void BtnListaArtikala_Clicked(object sender, EventArgs e)
    {
        ListaPosebnihArtikala listaPosebnihArtikala = new ListaPosebnihArtikala(IDPOPISA,AccessToken);
        await Navigation.PushAsync(listaPosebnihArtikala);
    }

    private async void BtnSifarnik_Clicked(object sender, EventArgs e)
    {
        // Otvaranje novog prozora
        ListaOS noviProzor = new ListaOS(AccessToken);
        await Navigation.PushAsync(noviProzor);
    }

    /// <summary>
    /// Recording the focused editor makes OnBarcodeScanned write the next scan into that editor.
    /// </summary>
    private void Editor_Focused(object sender, FocusEventArgs e)
    {
        FocusManager.ActiveElement = sender as Editor;
    }
    /// <summary>
    /// Clearing the editor on focus loss sends later scans back to the asset lookup.
    /// </summary>
    private void Editor_Unfocused(object sender, FocusEventArgs e)
    {
        FocusManager.ActiveElement = null;
    }
}
