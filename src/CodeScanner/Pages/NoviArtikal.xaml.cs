using Microsoft.Maui.Controls;
using System;
using Models;
using LocalDBservice;

namespace CodeScanner.Pages;

/// <summary>
/// NoviArtikal stranica omogucava unos podataka za novi artikal
/// </summary>
public partial class NoviArtikal : ContentPage
{
	/// <summary>
	/// -1 until the constructor stores the count id passed by the caller; every saved row is tagged
	/// with it.
	/// </summary>
	int IdPopisa = -1;
	/// <summary>
	/// One instance is reused for every save, so each save overwrites the fields of the previous
	/// one.
	/// </summary>
	Models.PopisaniArtikli popisaniArtikli = new Models.PopisaniArtikli();
    LocalDBservice.SqliteDBService sqliteDBService = new LocalDBservice.SqliteDBService();

    public NoviArtikal(int aIdPopisa)
	{
		IdPopisa = aIdPopisa;
		InitializeComponent();
	}

	/// <summary>
	/// Snimi u lokalnu bazu
	/// </summary>
	private async void BtnSnimi_Clicked(object sender, EventArgs e)
	{
		// Only the item name is required here; the other text fields are trimmed later and reach
		// the catch below if left empty.
		if (string.IsNullOrEmpty(entArtikal.Text))
		{
			DisplayAlert("Greska!!", "Unesite naziv sredstva!", "Ok");
			return;
        }

        try
        {
            double kolicina = 0;

            // Parsing uses the current culture, so a decimal separator that does not match it
            // fails and the save stops with a message to the user.
            if (double.TryParse(entKolicina.Text.Trim(), out double result))
            {
                kolicina = result;
            }
            else
            {
                await DisplayAlert("Greska!!", "Molimo unesite ispravne kolicine.", "Ok");
                return;
            }

            popisaniArtikli.IdPopisa = IdPopisa;
            popisaniArtikli.Kod = entKod.Text;
            popisaniArtikli.Datum = DateTime.Now;
            popisaniArtikli.Napomena = (LbNapomena.Text ?? string.Empty).Trim();
            // Zero marks the row as not yet sent.
            popisaniArtikli.Poslato = 0;
            popisaniArtikli.SifraRadnika = App.AppSettings.Id;
            popisaniArtikli.Artikal = entArtikal.Text.Trim();
            popisaniArtikli.NazivLokacije = entLokacija.Text.Trim();
            popisaniArtikli.MestoPopisa = entMestoPopisa.Text.Trim();
            popisaniArtikli.JedMere = entJedMere.Text.Trim();
            popisaniArtikli.Barkod = entBarkod.Text;
            popisaniArtikli.Kolicina = kolicina;

            int res = await sqliteDBService.InsertPopisanaArtikli(popisaniArtikli);

			//ako je sve ok
			if (res == 1)
			{
                // The form is cleared only when exactly one row was inserted.
                ObrisiPrethodniArtikalSaEkrana();
            }
        }
        catch (Exception ex)
        {
            await DisplayAlert("Greska upisa", "Proverite da li ste ispravno uneli sve podatke!!", "Ok");
        }
    }

	/// <summary>
	/// prazni parametre novog sredstva sa forme
	/// </summary>
	private void ObrisiPrethodniArtikalSaEkrana()
	{
        entKod.Text = String.Empty; 
        LbNapomena.Text = String.Empty;
        entArtikal.Text = string.Empty;
        entLokacija.Text = string.Empty;
        entMestoPopisa.Text = string.Empty;
        entJedMere.Text = string.Empty;
        entBarkod.Text = string.Empty;
        entKolicina.Text = string.Empty;
    }
}
