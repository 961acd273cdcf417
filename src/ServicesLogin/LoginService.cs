/*
 * Logs a worker in against a remote server. GetUserInfo reads the base URL from the local settings
 * row, posts the user name and password as JSON to the login endpoint, and returns the token
 * response wrapped in a one-element list, or null on any failure. PronadjiRadnikaSaServera calls
 * it on a fresh instance, stores the worker's ID in App.SifraRadnika and returns the ID, name and
 * token. Each instance creates its own SqliteDBService, whose constructor runs table creation.
 */
using Models;
using LocalDBservice;
using LoginModels;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace ServicesLogin
{
    public class LoginService : ILoginServices
    {
        private SqliteDBService sqliteDBService = new SqliteDBService();
        private string ApiBaseUrl = "";
        // One client for every instance, so repeated logins reuse its connections.
        private static readonly HttpClient _httpClient = new HttpClient();

        public LoginService()
        {
            
        }

        public async Task<List<TokenResponse>> GetUserInfo(string user, string pass)
        {

            TblSettings Settings = await sqliteDBService.GetSettingsAsync();
            // Settings is null when no settings row exists; then, as without a URL, nothing is
            // posted.
            if (Settings?.URL != null)
                ApiBaseUrl = Settings.URL;
            else
            {
                new CodeScanner.Pages.MyMessage("Greska logovanja!", "Podaci konekcije nisu podeseni!!");
                return null;
            }
            // The anonymous object is serialized as JSON with the properties username and
            // password.
            var httpContent = JsonContent.Create(new {username = user, password = pass});
            try
            {
                var response = await _httpClient.PostAsync(ApiBaseUrl + "/auth/radnik/login", content: httpContent);

                if (response.IsSuccessStatusCode)
                {
                    var result = await response.Content.ReadFromJsonAsync<TokenResponse>();
                    // A response whose token is missing, empty or only whitespace counts as a
                    // failed login and yields null.
                    if (result != null && result.Data != null && result.Data.Token != null && result.Data.Token.Trim() != "")
                    {
                        return new List<TokenResponse>() { result };
                    }
                    else
                        return null;
                }
                else
                {
                    new CodeScanner.Pages.MyMessage("Greska logovanja!", $"Error:{response.StatusCode}");
                    return null;
                }
            }
            catch (Exception ex)
            {
                new CodeScanner.Pages.MyMessage("Greska logovanja!", ex.Message ?? "");
                return null;
            }

        }

        /// <summary>
        /// Returns (ID, name, token) when the server sends a worker with a positive ID; (-1, "",
        /// "") when GetUserInfo yields null or anything throws; and (0, "", "") when a token came
        /// back without a usable worker.
        /// </summary>
        public async Task<Tuple<int, string, string>> PronadjiRadnikaSaServera(string aUserName, string aPassword)
        {
            try
            {
                // A new instance is used, so it opens its own database connection.
                LoginService login = new LoginService();
                var userInfo = await login.GetUserInfo(aUserName, aPassword);
                if (userInfo != null)
                {
                    string token = userInfo.FirstOrDefault().Data.Token;
                    LoginModels.Radnik jsonRadnik = userInfo.FirstOrDefault().Data.Radnik;
                    var RadnikIme = userInfo.FirstOrDefault().Data.Radnik?.ImePrezime;
                    var RadnikID = jsonRadnik?.Id;
                    if ((jsonRadnik != null) && (RadnikID > 0))
                    {
                        // Stored in a static app-wide field, so the worker number stays set after
                        // this call returns.
                        CodeScanner.App.SifraRadnika = (int)RadnikID;
                        return new Tuple<int, string, string>((int)RadnikID, RadnikIme, token);
                    }
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Greska logovanja!!", "Na serveru ne postoji zaposleni za unetim podacima", "Ok");
                    return new Tuple<int, string, string>(-1, "", "");
                }
            }
            catch (Exception ex)
            {
                await Application.Current.MainPage.DisplayAlert("Greska logovanja!!", ex.Message, "Ok");
                return new Tuple<int, string, string>(-1, "", "");
            }
            return new Tuple<int, string, string>(0, "", "");
        }
    }
}
