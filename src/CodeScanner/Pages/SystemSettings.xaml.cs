/*
 * Settings page that loads stored settings from SQLite into entry fields when it appears, checks
 * and saves them when the user taps save, and can refill the fields from an INI file. Saving
 * checks the fields in a fixed order and stops at the first bad one with an alert. It then clears
 * the settings table, inserts one row, copies the values to the INI file and reloads
 * App.AppSettings from the database. The defaults button only fills the fields; nothing is stored
 * until save is tapped.
 */
using System;
using LocalDBservice;
using Models;

namespace CodeScanner.Pages;

public partial class SystemSettings : ContentPage
{
    /// <summary>
    /// Reused across saves; each successful save overwrites all seven fields before the insert, so
    /// no value from an earlier save carries over.
    /// </summary>
    TblSettings settingsTable = new TblSettings();
    SqliteDBService sqliteDBService = new SqliteDBService();

    public SystemSettings()
	{
		InitializeComponent();
	}
    protected override async void OnAppearing()
    {
        base.OnAppearing();

        // A null result means no settings row is stored; the entries then keep whatever text they
        // already hold.
        Models.TblSettings settings = await sqliteDBService.GetSettingsAsync();

        if (settings != null)
        {
            entUrl.Text = settings.URL;
            entPort.Text = settings.PORT;
            entBarcodeData.Text = settings.barcodeData;
            entBarcodeBC.Text = settings.barcodeBC;
            entBarcodeItent.Text = settings.barcodeItent;
            entBarcodeCategory.Text = settings.barcodeCategory;
            entGodinaPopisa.Text = settings.Godina.ToString();
        }
        
    }
    /// <summary>
    /// Handles the save button. If any Text is null, Trim throws, and the catch below shows the
    /// generic error instead of the field-specific alert.
    /// </summary>
    private async void Clicked_btnSnimiListu(object sender, EventArgs e)
    {
        if (string.IsNullOrWhiteSpace(entUrl.Text))
        {
            await DisplayAlert("Greska!!", "Unesite ispravan url!", "Ok");
            return;
        }
        try
        {
                settingsTable.URL = entUrl.Text.Trim();
                // int.TryParse accepts surrounding whitespace, so " 2024 " is stored as 2024,
                // while "abc" or an empty field stops the save.
                if (int.TryParse(entGodinaPopisa.Text, out int godinaInt)) // parsing
                {
                    settingsTable.Godina = godinaInt; // smešta u tabelu
                }
                else
                {
                    await DisplayAlert("Greska!!", "Godina je obavezan podatak!", "Ok");
                    return;
                }
        // Whitespace-only input trims to "" and is rejected like an empty field.
        if (entPort.Text.Trim() != "")
                {
                    settingsTable.PORT = entPort.Text.Trim();
                }
                else
                {
                    await DisplayAlert("Greska!!", "Unesite PORT!", "Ok");
                    return;
                }
                if (entBarcodeData.Text.Trim() != "")
                {
                    settingsTable.barcodeData = entBarcodeData.Text.Trim();
                }
                else
                {
                    await DisplayAlert("Greska!!", "Unesite barcode Data!", "Ok");
                    return;
                }
                if (entBarcodeBC.Text.Trim() != "")
                {
                    settingsTable.barcodeBC = entBarcodeBC.Text.Trim();
                }
                else
                {
                    await DisplayAlert("Greska!!", "Unesite BarcodeBC!", "Ok");
                    return;
                }
                if (entBarcodeItent.Text.Trim() != "")
                {
                    settingsTable.barcodeItent = entBarcodeItent.Text.Trim();
                }
                else
                {
                    await DisplayAlert("Greska!!", "Unesite Intent!", "Ok");
                    return;
                }
                if (entBarcodeCategory.Text.Trim() != "")
                {
                    settingsTable.barcodeCategory = entBarcodeCategory.Text.Trim();
                }
                else
                {
                    await DisplayAlert("Greska!!", "Unesite Category!", "Ok");
                    return;
                }



                // The table is emptied first so that it holds a single settings row after the
                // insert.
                await sqliteDBService.DeleteAllSettingsAsync();
                // The insert runs only if the count is 0; if rows remain after the delete, nothing
                // is written and no alert is shown.
                int broj = await sqliteDBService.CountRecordsSettings();
                if (broj == 0)
                {

                    await sqliteDBService.InsertTblSettings(settingsTable);
                    IniFileHelper ini = new IniFileHelper();
                    // The INI copy stores the raw entry text, not the trimmed values written to
                    // the database.
                    ini.SaveData("Settings", "Url", entUrl.Text);
                    ini.SaveData("Settings", "Port", entPort.Text);
                    ini.SaveData("Settings", "Data", entBarcodeData.Text);
                    ini.SaveData("Settings", "BC", entBarcodeBC.Text);
                    ini.SaveData("Settings", "Itent", entBarcodeItent.Text);
                    ini.SaveData("Settings", "Category", entBarcodeCategory.Text);
                    ini.SaveData("Settings", "Year", entGodinaPopisa.Text);
                    // The rest of the app reads the settings from App.AppSettings.
                    App.AppSettings = await sqliteDBService.GetSettingsAsync();

                    await DisplayAlert("Snimanje!!", "Podaci su snimljeni!", "Ok");
                }
                
            }
        catch
        {
            // Any exception from the checks, the database calls or the INI writes ends here with
            // one generic message, and no later step runs.
            await DisplayAlert("Greska upisa", "Proverite da li ste ispravno uneli sve podatke!!", "Ok");

        }
    }

    /// <summary>
    /// Fills each field from the INI file, then replaces every value that is null or blank with a
    /// fixed fallback.
    /// </summary>
    private void BtnDefault_Clicked(object sender, EventArgs e)
    {
        IniFileHelper ini=new IniFileHelper();
        

        entUrl.Text= ini.GetData("Settings", "Url");
        entPort.Text= ini.GetData("Settings", "Port");
        entBarcodeData.Text= ini.GetData("Settings", "Data");
        entBarcodeBC.Text= ini.GetData("Settings", "BC");
        entBarcodeItent.Text= ini.GetData("Settings", "Itent");
        entBarcodeCategory.Text= ini.GetData("Settings", "Category");
        entGodinaPopisa.Text = ini.GetData("Settings", "Year");

        // The Trim comparison also treats whitespace-only INI values as missing.
        if(entUrl.Text==null|| entUrl.Text?.Trim()=="")
        {
            entUrl.Text = "http://apitest.example/api";
        }
        if (entPort.Text == null || entPort.Text?.Trim() == "")
        {
            entPort.Text = "54000";
        }
        if (entBarcodeData.Text == null || entBarcodeData.Text?.Trim() == "")
        {
            entBarcodeData.Text = "data";
        }
        if (entBarcodeBC.Text == null || entBarcodeBC.Text?.Trim() == "")
        {
            entBarcodeBC.Text = "bc";
        }
        if (entBarcodeItent.Text == null || entBarcodeItent.Text?.Trim() == "")
        {
            entBarcodeItent.Text = "bc";
        }
        if (entBarcodeCategory.Text == null || entBarcodeCategory.Text?.Trim() == "")
        {
            entBarcodeCategory.Text = "cat";
        }
        if (entGodinaPopisa.Text == null || entGodinaPopisa.Text?.Trim() == "")
        {
            // With no stored year, the fallback is the current calendar year.
            entGodinaPopisa.Text = DateTime.Now.Year.ToString();
        }
    }
}
