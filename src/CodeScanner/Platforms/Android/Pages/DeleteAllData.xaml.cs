/*
 * Confirmation page: one button deletes the local SQLite database and leaves, the other just
 * returns to the previous page.
 */
using LocalDBservice;
using Microsoft.Maui.Controls;
using System;

namespace CodeScanner.Platforms.Android.Pages;

public partial class DeleteAllData : ContentPage
{
	public DeleteAllData()
	{
		InitializeComponent();
	}

    private void BtBrisanjePodataka_Clicked(object sender, EventArgs e)
    {
		SqliteDBService sqliteDBService = new SqliteDBService();
		// Runs before navigating back, so the page closes only after the deletion call returns.
		sqliteDBService.DeleteDatabase();
        Navigation.PopAsync();
    }

    private async void BtOdustani_Clicked(object sender, EventArgs e)
    {
        await Navigation.PopAsync();
    }
}
