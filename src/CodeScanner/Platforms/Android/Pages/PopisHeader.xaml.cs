/*
 * Lets the user create a new inventory header and save it to the local SQLite store. When the page
 * appears, it fills in today's date, the configured year and the next header number. The user
 * picks a location first, then a place within it. Each picker page is pushed and hands back an
 * (id, name) pair through its Tcs task. Saving parses the fields into the shared popisHeader
 * object, inserts it, and on success clears the form and pops back.
 */
using System;
using System.Threading.Tasks;


using LocalDBservice;

using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;


using CodeScanner;
using Models;
using CodeScanner.Pages;

using Microsoft.Extensions.Configuration;

namespace CodeScanner.Platforms.Android.Pages;

     public partial class PopisHeader : ContentPage
   {
       /// <summary>
       /// Both ids stay 0 until a picker returns a value; they are copied into the header on save.
       /// </summary>
       int IdMestaPopisa = 0;
       int IdLokacije = 0;
       int newBrojPopisa;
       /// <summary>
       /// A single header instance is kept for the page and overwritten on each save attempt.
       /// </summary>
       TblPopisHeader popisHeader = new TblPopisHeader();

       SqliteDBService sqliteDBService = new();



       public PopisHeader()
    {
       InitializeComponent();
    }

    /// <summary>
    /// Runs again every time the page becomes visible, including when a picker page pops back, so
    /// the date, year and number fields are reset each time.
    /// </summary>
    protected async override void OnAppearing()
    {
        base.OnAppearing();
        // Uses the culture's short date format; the DateTime.TryParse on save uses the same
        // culture, so this text parses back.
        entDatum.Text = DateTime.Today.ToString("d");
        entGodinaPopisa.Text = App.AppSettings.Godina.ToString();
        // Save reads entBroj rather than this field, so a number the user edits by hand is the one
        // stored.
        newBrojPopisa = await sqliteDBService.GetNewBrojPopisaFromHeadersAsync();
        entBroj.Text = newBrojPopisa.ToString();
    }

    private async void BtnSnimi_Clicked(object sender, EventArgs e)
    {
        UpisiPopisHeader(sqliteDBService);
    }

    private async void UpisiPopisHeader(SqliteDBService sqliteDBService)
    {
        if (entOpis.Text == "")
        {
            DisplayAlert("Greska!!", "Unesite opis!", "Ok");
        }
        else
        {
            try
            {
                int newNumber = 0;
                int newGodina = 0;
                DateTime newDate = DateTime.Today;
                // Each failed parse only writes to the console and returns, so nothing is saved
                // and no alert is shown.
                if (Int32.TryParse(entBroj.Text, out int parsedValue))
                {
                    newNumber = parsedValue;
                }
                else
                {
                    Console.WriteLine("Molimo unesite validan broj popisa.");
                    return;
                }

                if (DateTime.TryParse(entDatum.Text, out DateTime parseDate))
                {
                    newDate = parseDate;
                }
                else
                {
                    Console.WriteLine("Molimo unesite validan datum.");
                    return;
                }

                if (Int32.TryParse(entGodinaPopisa.Text, out int parsedGod))
                {
                    newGodina = parsedGod;
                }
                else
                {
                    Console.WriteLine("Molimo Vas unesite godinu.");
                    return; // Izlaz ako korisnik ne unese validan broj
                }

                popisHeader.BROJ = newNumber;
                // VREME records the moment of saving, while DATUM holds the date taken from the
                // entry.
                popisHeader.VREME = DateTime.Now;
                popisHeader.OPIS = entOpis.Text.Trim();
                popisHeader.DATUM = newDate;
                popisHeader.POSLATO = 0;
                popisHeader.ZAKLJUCANO = 0;
                popisHeader.SIFRA_RADNIKA = App.SifraRadnika;
                popisHeader.IDERP = 1;
                // Trim on a null entry text throws, and the catch below turns that into the
                // generic input alert.
                popisHeader.MESTOPOPISA = entMestoPopisa.Text.Trim();


                popisHeader.GODINA = newGodina;
                popisHeader.IdMestaPopisa = IdMestaPopisa;
                popisHeader.IdLokacije = IdLokacije;
                popisHeader.LOKACIJA = entLokacija.Text.Trim();
                popisHeader.kategorijaSS = entTip.Text.Trim();


                // A description made only of whitespace becomes empty after trimming, so the
                // insert is skipped without any message.
                if (popisHeader.OPIS != "")
                {
                    // Only a return value of exactly 1 counts as success; any other value leaves
                    // the page open with its data.
                    if (await sqliteDBService.InsertPopisHeader(popisHeader) == 1)
                    {
                        ObrisiPrethodniHeaderSaEkrana();

                        await Navigation.PopAsync();

                    }


                }

            }
            catch (Exception ex)
            {

                await DisplayAlert("Greska upisa", "Proverite da li ste ispravno uneli sve podatke!!", "Ok");
            }



        }
    }

    private void ObrisiPrethodniHeaderSaEkrana()
    {
        entTip.Text = string.Empty;
        entBroj.Text = string.Empty;
        entOpis.Text = string.Empty;
        // Uses the default DateTime format, which includes a midnight time, rather than the short
        // format set on appearing.
        entDatum.Text = DateTime.Now.Date.ToString();
        entLokacija.Text = "";
        entMestoPopisa.Text = "";
        lbLokacija.Text = "Lokacija";
        lbMestoPopisa.Text = "Mesto popisa";
    }

    private void OnEntryFocused(object sender, FocusEventArgs e)
    {
    }

    void OnMestoPopisaSelected(object? sender, MestoPopisa e)
    {
        entMestoPopisa.Text = e.Naziv;
        IdMestaPopisa = e.Id;
    }

    private async void OnClickedMestoPopisa(object sender, EventArgs e)
    {
        // A place can only be chosen once a location id greater than 0 has been picked.
        if (IdLokacije > 0)
        {
            var izborMestaPage = new IzborMestaPopisa(entMestoPopisa.Text, IdLokacije);

            await Navigation.PushAsync(izborMestaPage);

            (int selectedId, string selectedName) = await izborMestaPage.Tcs.Task;
            entMestoPopisa.Text = selectedName;
            IdMestaPopisa = selectedId;
            lbMestoPopisa.Text = $"Mesto popisa ({selectedId})";
        }
        else
        {
            var response = new MyMessage("Greska!!", $"Morate prvo izabrati Lokaciju za popis!!");
            await Navigation.PushModalAsync(response);
        }



    }

    private async void OnClickedLokacije(object sender, EventArgs e)
    {
        // The current location text is passed to the picker page.
        var izborLokacije = new IzborLokacija(entLokacija.Text);

        await Navigation.PushAsync(izborLokacije);

        (int selectedId, string selectedName) = await izborLokacije.Tcs.Task;

        entLokacija.Text = selectedName;
        IdLokacije = selectedId;
        lbLokacija.Text = $"Lokacija ({IdLokacije})";
    }
}
