using System;
using System.Linq;
using LocalDBservice;
using Microsoft.Maui.Controls;
using Models;

namespace CodeScanner.Platforms.Android.Pages
{
    public partial class IzborLokacija : ContentPage
    {
        private SqliteDBService sqliteDBService;
        private string TekstPretrage;

        /// <summary>
        /// The caller awaits this task to get the chosen location's Id and name. It is completed
        /// only when an item is selected, by the first pick; a pick while the page is still closing
        /// is ignored. If the page is closed any other way, the task never completes.
        /// </summary>
        public System.Threading.Tasks.TaskCompletionSource<(int Id, string Naziv)> Tcs { get; } =
            new System.Threading.Tasks.TaskCompletionSource<(int Id, string Naziv)>();

        public IzborLokacija(string aPretraga)
        {
            InitializeComponent();
            TekstPretrage = aPretraga;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Creation is lazy because OnAppearing runs on every return to the page. A null result
            // keeps the previous list.
            if (sqliteDBService == null)
            {
                sqliteDBService = new SqliteDBService();
            }

            var oLok = await sqliteDBService.PretraziLokacijeAsync(TekstPretrage);
            if (oLok != null)
            {
                listViewLokacija.ItemsSource = oLok;
            }
        }

        async void OnItemSelected(object sender, SelectionChangedEventArgs e)
        {
            var lokacija = e.CurrentSelection.FirstOrDefault() as Lokacije;
            if (lokacija != null && !Tcs.Task.IsCompleted)
            {
                // Vraćanje rezultata bez prikaza poruke
                Tcs.SetResult((lokacija.Id, lokacija.NazivLokacije));
                // The result is set before popping, so the caller's await resumes with the value
                // even while the page is leaving.
                await Navigation.PopAsync();
            }
        }

        async void OnClickedLokacije(object sender, EventArgs e)
        {
            if (sqliteDBService == null)
            {
                sqliteDBService = new SqliteDBService();
            }

            // The typed filter replaces the search text passed in to the constructor. Only the
            // first search on appearing uses that passed-in text.
            var oLok = await sqliteDBService.PretraziLokacijeAsync(filterLokacije.Text);
            if (oLok != null)
            {
                listViewLokacija.ItemsSource = oLok;
            }
        }
    }
}
