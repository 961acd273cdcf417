/*
 * Shows the locally stored special items for one list id, lets the user filter them by text, and
 * uploads the ones not yet sent. OnAppearing loads the list from SQLite into lstPoistaniArtikli
 * and creates the database service. The filter handler and the send button both read that list, so
 * they depend on the page having appeared first. Sending logs in again for a fresh token, uploads
 * each unsent item, and marks it as sent in the local database.
 */
using CodeScanner.Pages;
using LocalDBservice;
using Models;
using ServicesLogin;
using System.Runtime.CompilerServices;

namespace CodeScanner.Platforms.Android.Pages;

public partial class ListaPosebnihArtikala : ContentPage
{
    public List<TblPopisItem> dbPopisItems;
    /// <summary>
    /// Starts at -1, and the constructor always replaces it with the id passed in.
    /// </summary>
    int IdPopisa = -1;
    /// <summary>
    /// Overwritten on each send with the token returned by the new login, so the token from the
    /// constructor is used only until the first send.
    /// </summary>
    string AccessToken;
    SqliteDBService sqliteDBService;
    /// <summary>
    /// Null until OnAppearing finishes loading. The filter and the send handler both use this same
    /// instance.
    /// </summary>
    List<PopisaniArtikli> lstPoistaniArtikli;


    public ListaPosebnihArtikala(int aIdPopisa, string accessToken)
    {
        InitializeComponent();

        AccessToken = accessToken;
        IdPopisa = aIdPopisa;
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        sqliteDBService = new SqliteDBService();

        // Reloaded every time the page appears, so items added on NoviArtikal show up after
        // navigating back.
        lstPoistaniArtikli = await sqliteDBService.GetPosebniArtikliById(IdPopisa);
        if(lstPoistaniArtikli != null)
        {
            ItemsCollectionView.ItemsSource = lstPoistaniArtikli;
        }
    }

    private async void BtnPosaljiPopis_Clicked(object sender, EventArgs e)
    {
        LoginService loginService = new LoginService();

        // Credentials are checked against the server on every send. Going by the messages below,
        // idUser 0 means no such user and -1 means the check itself failed.
        var ( idUser, radnikName, token) = await loginService.PronadjiRadnikaSaServera(App.GlobUserName, App.GlobPassword);
        AccessToken = token;

        if (idUser == 0)
        {
            MyMessage myMessageDialog = new MyMessage("Greska", "Ne postoji zaposleni koji koristi username: " + App.GlobUserName);
            await Navigation.PushModalAsync(myMessageDialog);

            return;
        }

        if (idUser == -1)
        {
            MyMessage myMessageDialog = new MyMessage("Greska", "Desila se greska prilikom provere korisnika,\n probajte ponovo da se ulogujete !!");
            await Navigation.PushModalAsync(myMessageDialog);

            return;
        }


        Services.OsServices osServices = new Services.OsServices(Navigation);

        try
        {
            progressDialog.IsVisible = true;
            List<PopisaniArtikli> currentPopisItems = lstPoistaniArtikli;

            if (currentPopisItems != null && currentPopisItems.Count > 0)
            {
                bool allSuccess = true;
                string itemError = "";


                // Items with Poslato equal to 1 are skipped, so a retry only resends the ones that
                // failed. A failure does not stop the loop, and itemError keeps only the name of
                // the last failed item.
                foreach (var item in currentPopisItems)
                {
                    if (item.Poslato != 1)
                    {
                        if (!await osServices.SendItemPopisaniArtikli(item, AccessToken))
                        {
                            allSuccess = false;
                            itemError = item.Artikal;
                        }
                        else
                        {
                            item.Poslato = 1; // Set Poslato to 1 if successful
                            // The flag is saved locally only after the server accepts the item.
                            await sqliteDBService.UpdatePopisaniArtikliById(item.Id, 1); // Update the database
                        }
                    }
                }

                if (allSuccess)
                {
                    MyMessage myMessageDialog = new MyMessage("Obavestenje", "Svi podaci su uspesno poslati!!");
                    await Navigation.PushModalAsync(myMessageDialog);
                }
                else
                {
                    MyMessage myMessageDialog = new MyMessage("Greska", "Greska prilikom slanja.\n\n"+ itemError);
                    await Navigation.PushModalAsync(myMessageDialog);
                }
            }
            // A null or empty list sends nothing and shows no message.
            progressDialog.IsVisible = false;
        }
        catch (Exception ex)
        {
            progressDialog.IsVisible = false;
            MyMessage myMessageDialog = new MyMessage("Greska", ex.Message);
            await Navigation.PushModalAsync(myMessageDialog);
        }
    }

    private void Entry_TextChanged(object sender, TextChangedEventArgs e)
    {
        // Case-insensitive part of the name or the code; a blank filter shows all items.
        if (string.IsNullOrWhiteSpace(e.NewTextValue))
        {
            ItemsCollectionView.ItemsSource = lstPoistaniArtikli;
        }
        else
        {
            // Matching ignores case: the filter "ab" matches an item whose Kod is "XAB1".
            ItemsCollectionView.ItemsSource = lstPoistaniArtikli?.Where(i => i.Artikal.ToLower().Contains(e.NewTextValue.ToLower()) ||
                                     (i.Kod ?? "").ToLower().Contains(e.NewTextValue.ToLower()));
        }
    }

    private async void BtnNoviArtikal_Clicked(object sender, EventArgs e)
    {
        await Navigation.PushAsync(new NoviArtikal(IdPopisa));
    }
}
