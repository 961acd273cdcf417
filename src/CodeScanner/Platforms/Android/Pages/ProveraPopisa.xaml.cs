using Models;
using LocalDBservice;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CodeScanner.Platforms.Android.Pages;

public partial class ProveraPopisa : ContentPage
{
    private int IdPopisa;
    private int IdMestaPopisa;
    private SqliteDBService sqliteDBService;
    private List<mdProveraPopisa> tblProveraPopisa;

    public ProveraPopisa(int aPopisa, int idmestaPopisa, string NaslovPopisa)
	{
		InitializeComponent();
        this.IdPopisa = aPopisa;
        this.IdMestaPopisa = idmestaPopisa;
        this.lbNaslov.Text = NaslovPopisa;
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        this.sqliteDBService = new SqliteDBService();
        // Runs on every appearance, so coming back to this page reloads the comparison from the
        // database.
        this.tblProveraPopisa = await this.sqliteDBService.UporediListeAsync(this.IdPopisa, this.IdMestaPopisa);
        // On a null result the list keeps whatever it showed before.
        if (tblProveraPopisa != null)
            this.ItemsCollectionView.ItemsSource = tblProveraPopisa;
    }

    private async void OnClickedFilterListe(object sender, EventArgs e)
    {
        // Empty or whitespace-only text shows the whole loaded list again.
        if (String.IsNullOrWhiteSpace(filterListe.Text))
        {
            this.ItemsCollectionView.ItemsSource = tblProveraPopisa;
        }
        else
        {
            // Both sides are lowercased, so matching ignores case; an item is kept when either its
            // name or its inventory number contains the text. Before the comparison has loaded
            // there is nothing to filter.
            this.ItemsCollectionView.ItemsSource = tblProveraPopisa?
                .Where(i => i.nazivOsnovnogSredstva.ToLower().Contains(filterListe.Text.ToLower()) || i.inventarskiBroj.ToLower().Contains(filterListe.Text.ToLower()));
        }
    }

    private async void OnClickedNazad(object sender, EventArgs e)
    {
        await Navigation.PopAsync();
    }
}
