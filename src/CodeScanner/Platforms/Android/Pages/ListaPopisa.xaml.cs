/*
 * Loads stored inventory headers from the local SQLite database whenever the page appears and
 * shows them in a list. Tapping a header opens a scan page for it, passing along the access token
 * received at construction. A button opens the page for creating a new header.
 */
using CodeScanner.Pages;
using LocalDBservice;
using Microsoft.Maui.Controls;
using Models;
using System.Net.Http;
using System.Net.Http.Json;

namespace CodeScanner.Platforms.Android.Pages;

public partial class ListaPopisa : ContentPage
{
    string AccessToken;
    List<TblPopisHeader> dbPopisHeaders = new List<TblPopisHeader>();

    public ListaPopisa(string token)
    {
        InitializeComponent();

        AccessToken = token;
    }
    protected override async void OnAppearing()
    {
        base.OnAppearing();
        // Reloading on every appearance refreshes the list after the user returns from a pushed
        // page.
        dbPopisHeaders = await new SqliteDBService().GetHeadersWithItemCountAsync();

        if (dbPopisHeaders != null)
        {
            ItemsCollectionView.ItemsSource = dbPopisHeaders;
        }
    }
    private async void OnItemSelected(object sender, SelectionChangedEventArgs e)
    {
        var selected = e.CurrentSelection.FirstOrDefault() as TblPopisHeader;

        if (selected is null)
            return;

        // A header with ID 0 is ignored silently, while a zero year blocks navigation with an
        // alert.
        if (selected.ID == 0)
            return;

        if (selected.GODINA == 0)
        {
            await DisplayAlert("Greska!!", "Godina je jednaka nuli!", "Ok");
            return;
        }

        ScanPage sp = new ScanPage(selected.ID,selected.GODINA,selected.OPIS,selected.MESTOPOPISA, selected.IdLokacije, selected.IdMestaPopisa, AccessToken,-1);
        await Navigation.PushAsync(sp);
     }

    private async void BtnNoviPopis_Clicked(object sender, EventArgs e)
    {
        await Navigation.PushAsync(new PopisHeader());
    }
}
