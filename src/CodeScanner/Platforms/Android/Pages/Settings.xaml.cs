/*
 * Android settings page whose buttons open other pages or start server downloads. Each download
 * handler first logs in again with App.GlobUserName and App.GlobPassword and stores the returned
 * token in AccessToken. It runs its download only when the first item of the login result is above
 * zero. While a download runs, progressDialog is shown, and the finally block hides it whether the
 * download ends, fails or is skipped.
 */
using CodeScanner.Pages;
using LocalDBservice;
using Services;
using CodeScanner.ViewModel;
using ServicesLogin;

namespace CodeScanner.Platforms.Android.Pages;

public partial class Settings : ContentPage
{
    /// <summary>
    /// Static, so every Settings instance shares one token. The constructor and each download
    /// handler overwrite it, and the list page opened later gets the most recent value.
    /// </summary>
    private static string AccessToken;

    SqliteDBService sqliteDBServices = new SqliteDBService();


    public Settings(string accessToken)
    {

        AccessToken = accessToken;
        InitializeComponent();
    }

    private async void BtBrisanje_Clicked(object sender, EventArgs e)
    {
        await Navigation.PushAsync(new DeleteAllData());
    }
    private async void BtPreuzetaSredstva_Clicked(object sender, EventArgs e)
    {
        ListaOS listaOS = new ListaOS(AccessToken);
        await Navigation.PushAsync(listaOS);
    }

    private async void BtPreuzmiOS_Clicked(object sender, EventArgs e)
    {
        // The login call sits outside the try, so only errors from the download itself reach the
        // catch below.
        LoginService login = new LoginService();
        var LoginData = await login.PronadjiRadnikaSaServera(App.GlobUserName, App.GlobPassword);
        AccessToken = LoginData.Item3;

        // When Item1 is zero or less, nothing is downloaded and no message is shown.
        int odg = LoginData.Item1;
        try
        {
            if (odg > 0)
            {
                progressDialog.IsVisible = true;  

                ListaOS_VM list = new ListaOS_VM(AccessToken);
                await list.FetchListOS(AccessToken, "O");

            }
        }
        catch
        {
            // Errors here are not reported; the dialog is only hidden, as finally also does.
            progressDialog.IsVisible = false;
        }
        finally
        {
            progressDialog.IsVisible = false;
        }
    }
    /// <summary>
    /// Follows the same pattern as the handler above, but a failure is shown in an alert with the
    /// exception message.
    /// </summary>
    private async void BtPreuzmiRadnike_Clicked(object sender, EventArgs e)
    {
        LoginService login = new LoginService();
        var LoginData = await login.PronadjiRadnikaSaServera(App.GlobUserName, App.GlobPassword);
        AccessToken = LoginData.Item3;
        int odg = LoginData.Item1;
        try
        {
            if (odg > 0)
            {
                progressDialog.IsVisible = true;

                OsServices os = new OsServices(Navigation);
                
                await os.UpisiRadnikeUBazuAsync(AccessToken);
            }
        }
        catch (Exception ex)
        {
            progressDialog.IsVisible = false;
            await DisplayAlert("Greska!!", ex.Message, "Ok");
        }
        finally
        {
            progressDialog.IsVisible = false;
        }
    }
    private async void BtPreuzmiMestaPopisa_Clicked(object sender, EventArgs e)
    {
        LoginService login = new LoginService();
        var LoginData = await login.PronadjiRadnikaSaServera(App.GlobUserName, App.GlobPassword);
        AccessToken = LoginData.Item3;
        int odg = LoginData.Item1;
        try
        {
            if (odg > 0)
            {
                progressDialog.IsVisible = true;

                OsServices os = new OsServices(Navigation);
                
                await os.UpisiMestaPopisaUBazuAsync(AccessToken);
            }
        }
        catch (Exception ex)
        {
            progressDialog.IsVisible = false;
            await DisplayAlert("Greska!!", ex.Message, "Ok");
        }
        finally
        {
            progressDialog.IsVisible = false;
        }
    }

    private async void BtPreuzmiSI_Clicked(object sender, EventArgs e)
    {
        LoginService login = new LoginService();
        var LoginData = await login.PronadjiRadnikaSaServera(App.GlobUserName, App.GlobPassword);
        AccessToken = LoginData.Item3;
        int odg = LoginData.Item1;
        try
        {
            if (odg > 0)
            {
                progressDialog.IsVisible = true;

                ListaOS_VM list = new ListaOS_VM(AccessToken);
                // Makes the same call as the handler that passes "O", differing only in the code
                // passed.
                await list.FetchListOS(AccessToken, "S");
            }
        }
        catch 
        { 
          progressDialog.IsVisible = false;
        }
        finally
        {
            progressDialog.IsVisible = false;
        }
    }
}
