/*
 * Shows the items of one locally stored inventory list from SQLite, filters them by asset code,
 * and lets the user edit or delete unsent items or upload the whole list. Uploading first checks
 * the user's credentials with the server, which also refreshes the access token. It then reuses or
 * creates the list's header number on the server and stores it locally. Finally it sends each
 * unsent item and marks it as sent and locked. The filter, deletion and upload all read
 * dbPopisItems, which OnAppearing fills. OnAppearing also creates sqliteDBService, so the button
 * handlers rely on the page having appeared first.
 */
using Models;
using CodeScanner.Pages;
using Services;
using CodeScanner.ViewModel;
using LocalDBservice;
using ServicesLogin;

namespace CodeScanner.Platforms.Android.Pages;

public partial class SlanjeListeNaServer : ContentPage
{

    private int IdPopisa;
    /// <summary>
    /// Starts as the token passed to the constructor and is replaced on each upload by the token
    /// returned from the credential check.
    /// </summary>
    private string AccessToken;
    private SqliteDBService sqliteDBService;
    /// <summary>
    /// Null until OnAppearing runs, and reloaded every time the page appears, so changes made on
    /// ScanPage show when the user returns.
    /// </summary>
    private List<TblPopisItem> dbPopisItems;

    public SlanjeListeNaServer(int aPopisa, string NaslovPopisa, string aToken)
    {
        InitializeComponent();

        var viewModel = new EditDeleteVM();
        BindingContext = viewModel;

        lbNaslov.Text = NaslovPopisa;
        IdPopisa = aPopisa;
        AccessToken = aToken;
        // Items with POSLATO equal to 1 are read-only. The edit page gets App.GlobAccessToken, not
        // this page's AccessToken field.
        viewModel.NavigateToScanPage = async (selectedItem) =>
        {
            if (selectedItem.POSLATO != 1)
            {
                var additemPage = new ScanPage(selectedItem.IDHEADER, selectedItem.GODINA, lbNaslov.Text, "Lokacija", selectedItem.IDLOKACIJE, selectedItem.IDMESTAPOPISA, App.GlobAccessToken, selectedItem.ID);
                await Navigation.PushAsync(additemPage);
            }
            else
            {
                MyMessage myMessage = new MyMessage("Obavestenje", "Ne mozete menjati stavku koja je poslata na server!!");
                await this.Navigation.PushModalAsync(myMessage);
            }
        };

        // ObrisiStavkuPopisa is async void and is not awaited, so this handler returns before the
        // row is deleted.
        viewModel.DeleteItemFromList = async (selectedItem) =>
        {
            if (selectedItem.POSLATO != 1)
            {
                ObrisiStavkuPopisa(selectedItem);
            }
            else
            {
                MyMessage myMessage = new MyMessage("Obavestenje", "Ne mozete brisati stavku koja je poslata na server!!");
                await this.Navigation.PushModalAsync(myMessage);
            }
        };


    }

    /// <summary>
    /// If the query returns null, the collection keeps whatever source it already had.
    /// </summary>
    protected override async void OnAppearing()
    {
        base.OnAppearing();
        sqliteDBService = new SqliteDBService();
        dbPopisItems = await sqliteDBService.GetPopisnaListaById(IdPopisa);
        if (dbPopisItems != null)
        {
            ItemsCollectionView.ItemsSource = dbPopisItems;
        }
    }

    private async void BtnPosaljiPopis_Clicked(object sender, EventArgs e)
    {
        LoginService loginService = new LoginService();
        // Item1 is a result code: 0 means no employee has this username, -1 means the check
        // failed, and any other value lets the upload go on. Item3 is stored as the token before
        // the code is checked.
        var tuple = await loginService.PronadjiRadnikaSaServera(App.GlobUserName, App.GlobPassword);
        AccessToken = tuple.Item3;
        int result = tuple.Item1;
        if (result == 0)
        {
            MyMessage message = new MyMessage("Greska", "Ne postoji zaposleni koji koristi username: " + App.GlobUserName);
            await this.Navigation.PushModalAsync(message);

        }
        else if (result == -1)
        {
            MyMessage message = new MyMessage("Greska", "Desila se greska prilikom provere korisnika,\n probajte ponovo da se ulogujete !!");
            await this.Navigation.PushModalAsync(message);
        }
        else
        {
            string headerID = "";
            OsServices osServices = new OsServices(Navigation);
            // The header is used inside the try block, so any exception while reading it ends in
            // the error message.
            var popisHeader = await sqliteDBService.GetPopisHeaderById(IdPopisa);
            try
            {
                progressDialog.IsVisible = true;
                // A positive BROJ_LISTE_SERVER means an earlier attempt already created the header
                // on the server. Reusing it lets a partly failed upload be retried without
                // creating a second header.
                if (popisHeader.BROJ_LISTE_SERVER > 0)
                {
                    headerID = popisHeader.BROJ_LISTE_SERVER.ToString();
                }
                else
                {
                    headerID = (await osServices.SendHeaderPopis(IdPopisa, AccessToken)).ToString();
                }

                int brojPopisa;
                int resultLista;
                // The server reply is turned into a string and parsed back. For example, 57 gives
                // 57, while any non-numeric text gives 0, which is treated as a failure.
                if (Int32.TryParse(headerID, out resultLista))
                {
                    brojPopisa = resultLista;
                }
                else
                {
                    brojPopisa = 0;
                }
                if (brojPopisa > 0) // Ako nema greske prilikom slanja header-a
                {

                    //Posle uspesnog slanja Header-a
                    //Azuriranje POPIS_HEADER-a polja BROJ_LISTE_SERVER
                    popisHeader.BROJ_LISTE_SERVER = brojPopisa;
                    // Items are sent only if exactly one header row was updated. Otherwise no
                    // message is shown and only the progress dialog is hidden.
                    int resultPopisHeaderUpdate = await sqliteDBService.UpdatePopisHeader(popisHeader);
                    int GodinaPopisa = popisHeader.GODINA;

                    //Procedura za slanje svih stavki popisa
                    if (resultPopisHeaderUpdate == 1)
                    {
                        List<TblPopisItem> dbList = dbPopisItems;
                        if (dbList != null && dbList.Count > 0)
                        {
                            bool allSuccess = true;
                            string itemError = "";
                            // A failed item does not stop the loop, and itemError keeps only the
                            // last failed asset. For example, if items A and C fail and B
                            // succeeds, the message names C.
                            foreach (TblPopisItem item in dbList)
                            {
                                if (item.POSLATO != 1)
                                {
                                    if (!await osServices.SendItemPopis(item, GodinaPopisa.ToString(), "", brojPopisa, AccessToken))
                                    {
                                        allSuccess = false;
                                        itemError = item.SREDSTVO;
                                    }
                                    else
                                    {
                                        //Azuriranje osnovnog sredstva u sqlie bazi - postavljanje POSLATO i ZAKLJUCANO polja na = 1
                                        item.POSLATO = 1;
                                        item.ZAKLJUCANO = 1;
                                        // Each success is saved at once, so a later retry skips
                                        // the items the server already accepted.
                                        await sqliteDBService.UpdateOsSredstva(item);


                                    }
                                }
                            }
                            if (allSuccess)
                            {
                                MyMessage message = new MyMessage("Obavestenje", "Svi podaci su uspesno poslati!!");
                                await Navigation.PushModalAsync(message);
                            }
                            else
                            {
                                MyMessage message = new MyMessage("Greska", "Greska prilikom slanja.\n\n" + itemError);
                                await Navigation.PushModalAsync(message);
                            }
                        }

                    }

                }
                else
                {
                    MyMessage message = new MyMessage("Greska", "Desila se greska prilikom provere popisne liste!! Proverite Lokaciju i Mesto popisa");
                    await Navigation.PushModalAsync(message);
                }

                progressDialog.IsVisible = false;
            }
            catch (Exception ex)
            {
                // Hides the progress dialog that the try block would otherwise have closed.
                progressDialog.IsVisible = false;
                MyMessage message = new MyMessage("Greska", ex.Message);
                await Navigation.PushModalAsync(message);
            }
        }
    }

    private void OnClickedFilterListe(object sender, EventArgs e)
    {
        PrikazPodatakaNaOsnovuFiltera(filterListe.Text);
    }

    private void PrikazPodatakaNaOsnovuFiltera(string filter)
    {

        if (string.IsNullOrWhiteSpace(filter))
        {
            ItemsCollectionView.ItemsSource = dbPopisItems;
        }
        else
        {
            // Case-insensitive substring match on SREDSTVO, so the filter "ab" matches "XAB1". The
            // result is a lazy query over the cached list.
            ItemsCollectionView.ItemsSource = dbPopisItems?.Where(i => i.SREDSTVO.ToLower().Contains(filter.ToLower()));
        }
    }

    private async void BtnProveraListe_Clicked(object sender, EventArgs e)
    {            
        var popisHeader = await sqliteDBService.GetPopisHeaderById(IdPopisa);
        if (popisHeader != null)
        {
            // Opens the list check for the header's place of inventory, using the current title.
            await Navigation.PushAsync(new ProveraPopisa(IdPopisa, popisHeader.IdMestaPopisa, lbNaslov.Text));
        }
    }

    private async void ObrisiStavkuPopisa(TblPopisItem popisItem)
    {

        // Uses a new local service instance rather than the page's field.
        SqliteDBService sqliteDBService = new SqliteDBService();

        await sqliteDBService.DeletePopisItemById(popisItem.ID);
        // The item is removed from the cached list as well, and the shown list (filtered or not)
        // is set again, since a plain List tells the view of no change.
        dbPopisItems.Remove(popisItem);
        var prikazanaLista = ItemsCollectionView.ItemsSource;
        ItemsCollectionView.ItemsSource = null;
        ItemsCollectionView.ItemsSource = prikazanaLista;
    }

}
