/*
 * Lists inventory places (MestoPopisa) from the local SQLite service, filtered by search text and
 * location id, and returns the chosen one to the caller through Tcs. The list loads on appearing
 * using the constructor's text, and reloads from the filter entry on click. Selecting an item
 * completes Tcs and pops the page.
 */
using LocalDBservice;
using Models;

namespace CodeScanner.Platforms.Android.Pages;

public partial class IzborMestaPopisa : ContentPage
{
    /// <summary>
    /// Completes once, with the chosen Id and Naziv; a second SetResult throws, so a pick after the
    /// first is ignored. Never completes if the user leaves without choosing.
    /// </summary>
    public TaskCompletionSource<(int Id, string Naziv)> Tcs { get; } = new TaskCompletionSource<(int Id, string Naziv)>();
    /// <summary>
    /// Created lazily by whichever handler runs first, then shared by both.
    /// </summary>
    SqliteDBService sqliteDBService;
    string TekstPretrage;
    private int idLokacije;
    public IzborMestaPopisa(string aPretraga, int Lokacija)
    {
        InitializeComponent();
        TekstPretrage = aPretraga;
        idLokacije = Lokacija;
    }
    protected async override void OnAppearing()
    {
        base.OnAppearing();
        if (sqliteDBService == null)
        {
            sqliteDBService = new SqliteDBService();
        }
        // Runs on every appearance, so returning to this page reloads with the constructor's text
        // rather than the filter entry's.
        List<MestoPopisa> mestapopisa = await sqliteDBService.PretraziMestoPopisaAsync(TekstPretrage, idLokacije);
        if (mestapopisa != null)
        {
            listViewMestaPopisa.ItemsSource = mestapopisa;
        }

    }

    private async void OnItemSelected(object sender, SelectionChangedEventArgs e)
    {
        var selectedItem = e.CurrentSelection.FirstOrDefault() as MestoPopisa;
        // The IsCompleted check stops a later selection from reaching SetResult.
        if (selectedItem != null && !Tcs.Task.IsCompleted)
        {
            Tcs.SetResult((selectedItem.Id, selectedItem.Naziv));

            // The result is set before popping, so the awaiting caller already has it when the
            // page closes.
            await Navigation.PopAsync();
        }

    }

    private async void OnClickedMP(object sender, EventArgs e)
    {
        if (sqliteDBService == null)
        {
            sqliteDBService = new SqliteDBService();
        }
        List<MestoPopisa> mestapopisa = await sqliteDBService.PretraziMestoPopisaAsync(filterMP.Text, idLokacije);
        // A null result leaves the previously shown list unchanged.
        if (mestapopisa != null)
        {
            listViewMestaPopisa.ItemsSource = mestapopisa;
        }
    }
}
