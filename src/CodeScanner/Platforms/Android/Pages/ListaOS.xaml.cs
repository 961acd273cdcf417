/*
 * Shows the fixed assets stored in the local SQLite database as a list with a text filter. Each
 * time the page appears, it reloads the full list from SqliteDBService, puts the record count in
 * the title label and binds the list to the PreuzetaSredstva view. The filter button then narrows
 * that cached list in memory without querying the database again.
 */
using CodeScanner.ViewModel;
using LocalDBservice;
using Microsoft.Maui.Controls;
using Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace CodeScanner.Platforms.Android.Pages;

public partial class ListaOS : ContentPage

{
    private SqliteDBService sqliteDBService = new SqliteDBService();

    bool isBusy = false;
    private string accessToken;
    /// <summary>
    /// Full unfiltered list from the last load; every filter starts from it, so filters never
    /// stack.
    /// </summary>
    private List<OsnovnaSredstva> listaOsnovnihSredstava;
    protected override async void OnAppearing()
    {
        base.OnAppearing();
        // Reloads on every appearance, not just the first.
        listaOsnovnihSredstava = await DohvatiPreuzetaSredstva();
        var br = await sqliteDBService.CountRecordsOS();
        // The title uses a separate count query, not the length of the loaded list.
        lbNaslov.Text = "Lista OS, Broj stavki: " + br.ToString();

        // A null result keeps whatever ItemsSource was already bound.
        if (listaOsnovnihSredstava != null)
        {
            PreuzetaSredstva.ItemsSource = listaOsnovnihSredstava;
        }
    }

    public ListaOS(string AccessToken)
    {
        InitializeComponent();
        accessToken = AccessToken;
    }
    private async void Init()
    {

        IsBusy = true;

        PreuzetaSredstva.ItemsSource = await DohvatiPreuzetaSredstva();

        IsBusy = false;

    }
    private async Task<List<OsnovnaSredstva>> DohvatiPreuzetaSredstva()
    {

        var preuzetaSredstva = await sqliteDBService.GetOsnovnaSredstva();
        if (preuzetaSredstva != null)
        {
            System.Console.WriteLine("BROJ: " + preuzetaSredstva.Count);
        }
        return preuzetaSredstva;
    }
    public ListaOS(ListaOS_VM listaOSVM, string AccessToken)
    {
        InitializeComponent();
        this.BindingContext = listaOSVM;
    }

    public bool IsBusy
    {
        get => isBusy;
        set
        {
            isBusy = value;
            // Notifies bindings so anything bound to IsBusy updates.
            OnPropertyChanged("IsBusy");
        }



    }

    private void OnClickedFilterListe(object sender, EventArgs e)
    {
        // Empty or whitespace-only text restores the full list.
        if (string.IsNullOrWhiteSpace(filterListe.Text))
        {
            PreuzetaSredstva.ItemsSource = listaOsnovnihSredstava;
            return;
        }


        // Case-insensitive substring match on inventory number or name, so "ab" matches "AB-12".
        PreuzetaSredstva.ItemsSource = listaOsnovnihSredstava?.Where(i => i.inventarskiBroj.ToLower()
                                     .Contains(filterListe.Text.ToLower()) ||
                                     i.nazivOsnovnogSredstva.ToLower()
                                     .Contains(filterListe.Text.ToLower()));


    }
}
