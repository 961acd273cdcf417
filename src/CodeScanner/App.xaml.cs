/*
 * Loads the settings from the local SQLite database in the background and shows the login page in
 * a blue navigation bar at once. SettingsLoaded completes when loading ends, so any code reading
 * AppSettings must first await its Task. The static fields hold the signed-in worker's id,
 * credentials and token for the whole app.
 */
using System;
using System.Threading.Tasks;
using LocalDBservice;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Models;

namespace CodeScanner;

public partial class App : Application
{
    public static int SifraRadnika;
    public static string GlobUserName;
    public static string GlobPassword;
    public static string GlobAccessToken;

    public static TblSettings AppSettings { get; set; }


    public static TaskCompletionSource<bool> SettingsLoaded { get; private set; } = new TaskCompletionSource<bool>();

    public App()
    {
        // The call runs only to its first await and returns, so the page is built while the
        // settings still load.
        InitializeDatabase(); // Pokrećemo asinhroni rad
        InitializeComponent();
        MainPage = new NavigationPage(new LoginPage())
        {
            BarBackgroundColor = Colors.DodgerBlue,
            BarTextColor = Colors.White
        };
    }

    private async void InitializeDatabase()
    {
        SqliteDBService _databaseService = new SqliteDBService();
        AppSettings = await _databaseService.GetSettingsInitially();  // Učitavanje postavki
        SettingsLoaded.SetResult(true); // Obeležavanje završetka učitavanja
    }

}
