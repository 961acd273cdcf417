using System;
using CodeScanner.Pages;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using ServicesLogin;
using SqlDbRadnici;


namespace CodeScanner;

public partial class LoginPage : ContentPage
{
    LoginService loginService = new LoginService();
    public LoginPage()
	{
		InitializeComponent();
	}

    private async void BtnLogin_Clicked(object sender, EventArgs e)
    {
        SqlDbRadnici.SqlDbRadnici sqlRadnici = new SqlDbRadnici.SqlDbRadnici();
        // Stays "00000" on local login; only a server login replaces it.
        string lToken = "00000";
        int cnt = await sqlRadnici.BrojRadnika();
        int lSifraRadnika = -1;
        App.GlobUserName = entUserName.Text;
        App.GlobPassword = entPassword.Text;
        // Negative cnt means the count failed; then the search error is shown once and the login
        // ends.
        if (cnt > 0) 
        {
            // pronadji sifru radnika u lokalnoj bazi na osnovu unetog imena i lozinke
            lSifraRadnika = await sqlRadnici.PronadjiSifruRadnikaAsync(App.GlobUserName, App.GlobPassword);
        }
        else if (cnt == 0) 
        { // bez ijednog radnika -> Prijavljivanje se preko servera (potrebno je da je prznata baza)
            // The server is asked only when the local employee store is empty.
            var (sifra, puno_ime, token) = await loginService.PronadjiRadnikaSaServera(App.GlobUserName, App.GlobPassword);
            
            lSifraRadnika = sifra;
            lToken = token;
            App.GlobAccessToken = lToken;

        }
        else 
        {
            await DisplayAlert("Greska logovanja!!", "Došlo je do greške prilikom pretrage", "Ok");
            return;
        }

        // Ako je pronađena šifra radnika, pređi na MainPageApp stranicu
        if (lSifraRadnika > 0)
        {
            // MainPage is replaced, not pushed, so the back button cannot return to login.
            if(Application.Current != null && Application.Current.MainPage != null)
            { 
                Application.Current.MainPage = new NavigationPage(new MainPageApp(lToken))
                {
                    BarBackgroundColor = Colors.DodgerBlue,
                    BarTextColor = Colors.White
                };
            }

            // AppSettings is null until SettingsLoaded completes, so a login at the start waits
            // for it.
            await App.SettingsLoaded.Task;
            App.AppSettings.Id = lSifraRadnika;
            App.SifraRadnika = lSifraRadnika;
        }
        else if (lSifraRadnika == 0) 
        {
            await DisplayAlert("Greska logovanja!!", "Ne postoji zaposleni za unetim podacima", "Ok");
        }
        else
        {
            await DisplayAlert("Greska logovanja!!", "Došlo je do greške prilikom pretrage", "Ok");
        }
    }

    private async void BtSystemSettings_Clicked(object sender, EventArgs e)
    {
        await Navigation.PushAsync(new Pages.SystemSettings());
    }
}
