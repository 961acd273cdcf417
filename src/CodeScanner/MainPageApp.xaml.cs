/*
 * Menu page that keeps the access token passed to its constructor and hands it to each page it
 * pushes onto the navigation stack: ListaPopisa or Settings.
 */
using System;
using CodeScanner.Platforms.Android;
using CodeScanner.Platforms.Android.Pages;
using Microsoft.Maui.Controls;

namespace CodeScanner;

public partial class MainPageApp : ContentPage
{
    string AccessToken;
    public MainPageApp(string tokenAccess)
	{
		InitializeComponent();
        AccessToken = tokenAccess;
    }
    private async void BtPopisneListe_Clicked(object sender, EventArgs e)
    {
        await Navigation.PushAsync(new ListaPopisa(AccessToken));
    }

    private async void BtSettingsClick(object sender, EventArgs e)
    {
        await Navigation.PushAsync(new Settings(AccessToken));
    }
}
