/*
 * Talks to the inventory server over HTTP and moves its data into and out of the local SQLite
 * store. LoginReq posts credentials and returns a bearer token. The other calls take that token
 * and either fetch data (Radnik records, count places, the asset list, a barcode lookup) or post a
 * count header, its items, or free-form articles. The header post returns the list number the
 * server assigns, and SendItemPopis needs that number as brojPopisa, so a header has to be sent
 * before its items. All calls go through one HttpClient; some set the token on its default headers
 * and others on each request, and a default header set by one call stays in place for later calls.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using CodeScanner.Pages;
using CodeScanner;
using Models;
using LoginModels;
namespace Services
{
    public class OsServices : IBarcodeServicesInterface
    {
        /// <summary>
        /// Used only by SendHeaderPopis, to push an error page when sending throws.
        /// </summary>
        private readonly INavigation _navigation;
        /// <summary>
        /// Keeps the last non-null barcode result. A failed lookup returns an empty list, never
        /// this one.
        /// </summary>
        List<OsModel> osModels;
        public OsModel osArtikal;
        public string artikalAPI;
        public string kodAPI;
        /// <summary>
        /// Default headers set on this client, Authorization and CacheControl, go with every later
        /// request made through it.
        /// </summary>
        private readonly HttpClient _httpClient = new HttpClient();
        /// <summary>
        /// Read once when the service is built, so a URL changed later only takes effect in a new
        /// OsServices.
        /// </summary>
        string ApiBaseUrl = CodeScanner.App.AppSettings.URL;
        /// <summary>
        /// Used by SendHeaderPopis. The two reload methods create their own local instance instead.
        /// </summary>
        private LocalDBservice.SqliteDBService sqliteDBService= new LocalDBservice.SqliteDBService();

        public OsServices(INavigation navigation)
        {
            _navigation = navigation;
        }

        /// <summary>
        /// Puts the token on the shared default headers, where it stays for later calls. Returns
        /// null on a non-success status, and a body of JSON null also deserializes to null.
        /// </summary>
        public async Task<RadnikRoot> GetRadniciDataAsync(string accessToken)
        {
            _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            HttpResponseMessage response = await _httpClient.GetAsync(ApiBaseUrl+"/v1/radnici-data");

            if (response.IsSuccessStatusCode)
            {
                string jsonResponse = await response.Content.ReadAsStringAsync();

                RadnikRoot root = JsonConvert.DeserializeObject<RadnikRoot>(jsonResponse);
                
                return root;
            }
             else
            {
                Console.WriteLine("Greška prilikom preuzimanja podataka.");
                return null;
            }
         }
        /// <summary>
        /// Does nothing, not even the alert, when the fetch returned null or had no Data. Otherwise
        /// it maps each DTO and reports how many rows were saved.
        /// </summary>
        public async Task UpisiRadnikeUBazuAsync(string AccessToken)
        {
            
            RadnikRoot Rad = await GetRadniciDataAsync(AccessToken);

            if (Rad != null && Rad.Data != null)
            {
                List<Models.Radnik> listaRadnika = Rad.Data.Select(radnikDTO => new Models.Radnik
                {
                    SifraRadnika = radnikDTO.SifraRadnika,
                    ImeRadnika = radnikDTO.Radnik,
                    RadnikKey = radnikDTO.RadnikKey,
                    RadnikValue = radnikDTO.RadnikValue
                }).ToList();

                LocalDBservice.SqliteDBService sqliteDBService = new LocalDBservice.SqliteDBService();
                int brojSnimljenih;
                // The insert runs only after the delete reports success. If the delete fails, the
                // alert shows 0.
                if (await sqliteDBService.ObrisiSveRadnikeAsync())
                {
                    brojSnimljenih = await sqliteDBService.InsertTblRadnici(listaRadnika);
                }
                else
                {
                    brojSnimljenih =0;
                }

                // Application.Current.MainPage must be set, because the alert is shown on it.
                await Microsoft.Maui.Controls.Application.Current.MainPage.DisplayAlert("Azuriranje radnika", $"Broj azuriranih radnika:{brojSnimljenih}", "Ok");
  
            }
        }

        /// <summary>
        /// Looks up a scanned barcode. On failure or a null body it returns an empty list, so no
        /// earlier barcode's assets are shown for this one.
        /// </summary>
        public async Task<List<OsModel>> GetOsModelsFromServerAsync(string barcode)
        {

            // This is set on the shared default headers, so every later request from this client
            // also carries no-cache.
            _httpClient.DefaultRequestHeaders.CacheControl = new System.Net.Http.Headers.CacheControlHeaderValue()
            {
                NoCache = true
            };
            // An empty list is returned only for a reply that arrives. An exception from GetAsync,
            // such as a network error, is not caught here and reaches the caller.
            HttpResponseMessage response = await _httpClient.GetAsync(ApiBaseUrl + "/ProveraOS/" + barcode);
             
            // A non-success status returns an empty list as well.
            if (response == null)
            {
                return new List<OsModel>();
            }
            if (response.IsSuccessStatusCode)
            {
                // If the response is successful, deserialize the JSON content
               string jsonResponse = await response.Content.ReadAsStringAsync();

                // Deserialize the JSON response into a list of OsModel objects
                List<OsModel> barcodes = JsonConvert.DeserializeObject<List<OsModel>>(jsonResponse);

                // Only a non-null list replaces osModels. The same list instance is both stored
                // and returned, so a caller that changes it also changes osModels.
                if (barcodes != null)
                {

                    osModels = barcodes;
                    return osModels;
                }
                else
                {
                    return new List<OsModel>();
                }

            }
            else
            {
                // If the response is not successful, handle the error
                Console.WriteLine("Došlo je do greške prilikom preuzimanja barkoda!");
                return new List<OsModel>();
            }
        }
        /// <summary>
        /// Posts the year, today's local date as dd.MM.yyyy and the category. Returns null on a
        /// non-success status or any exception. A reply without a data field yields null from
        /// .data. A body of JSON null makes the .data read throw, and the catch also turns that
        /// into null.
        /// </summary>
        public async Task<List<OsnovnaSredstva>> GetListaOsnovnihSredstavasAsync(int aGodina, string accessToken, string TipSredstva)
        {
            string formattedDate = DateTime.Now.ToString("dd.MM.yyyy");
            var fetchBody = new
            {
                godina = aGodina,
                datum = formattedDate,
                kategorija = TipSredstva
            };
            // Set before the try on the shared default headers, so the token stays in place even
            // if the post fails.
            _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);

            StringContent content = new StringContent(JsonConvert.SerializeObject(fetchBody), Encoding.UTF8, "application/json");

            try
            {
                HttpResponseMessage response = await _httpClient.PostAsync(ApiBaseUrl + "/v1/spisak-osnovnih-sredstava", content);
                if (response.IsSuccessStatusCode)
                {
                    string jsonResponse = await response.Content.ReadAsStringAsync();
                    RootOsnovnaSredstva myDeserializedData = JsonConvert.DeserializeObject<RootOsnovnaSredstva>(jsonResponse);
                    return myDeserializedData.data;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return null;
            }
           
        }

        /// <summary>
        /// Returns the reply body on success and the text "Error: " plus the status code otherwise,
        /// so callers tell the two apart by checking the string, not by catching an exception.
        /// </summary>
        public async Task<string> SendGetRequestWithBody(int aGodina,string accessToken)
        {
            Console.WriteLine("TOKEN2 primljen: " + !string.IsNullOrEmpty(accessToken));

            //Authorisation
            var request = new HttpRequestMessage(HttpMethod.Post, ApiBaseUrl + "/auth/radnik/login");

            var loginRequestBody = "{\"korisnickoIme\": \"api\", \"lozinka\":\"<API_PASSWORD>\"}";

            request.Content = new StringContent(loginRequestBody, Encoding.UTF8, "application/json");


            var response = await _httpClient.SendAsync(request);
            var responseContent = await response.Content.ReadAsStringAsync();

            // GetProperty throws when data or token is missing from the login reply, so a login
            // without a token ends in an exception rather than an error string.
            JsonDocument document = JsonDocument.Parse(responseContent);
            JsonElement root = document.RootElement;

            root = root.GetProperty("data");
            root = root.GetProperty("token");
            string token = root.GetString();
            //Kraj        

            Console.WriteLine("TOKEN2 primljen: " + !string.IsNullOrEmpty(token));
            var requestBody = "{\"godina\":2019,\"datum\":\"10.05.2024\",\"kategorija\":\"0\"}";
            var request2 = new HttpRequestMessage(HttpMethod.Get, "https://apitest.vendor.example/api/v1/spisak-osnovnih-sredstava");
            request2.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);

            request2.Content = new StringContent(requestBody, Encoding.UTF8, "application/json");


            HttpResponseMessage response2 = await _httpClient.SendAsync(request2);
            if (response2.IsSuccessStatusCode)
            {          
                return await response2.Content.ReadAsStringAsync();
            }
            else
            {
                Console.WriteLine($"Error: {response2.StatusCode}");
                return $"Error: {response2.StatusCode}";
            }           
        }

        /// <summary>
        /// Returns the token only when the status is a success and Data.Token is present and not
        /// blank. Every other case gives null, so callers treat null as a failed login.
        /// ReadFromJsonAsync uses the web JSON defaults, which match names without regard to case,
        /// so a reply field named token fills Token.
        /// </summary>
        public async Task<string> LoginReq(string korisnickoime, string lozinka)
        {

            var fetchBody = new
            {
                korisnickoIme = korisnickoime,
                lozinka = lozinka
            };
            var content = JsonContent.Create(fetchBody);
            HttpResponseMessage response = await _httpClient.PostAsync(ApiBaseUrl + "/auth/radnik/login", content);
            if (response.IsSuccessStatusCode)
            {
                
                TokenResponse responseObj = await response.Content.ReadFromJsonAsync<TokenResponse>();

                if (responseObj != null)
                {
                    if (responseObj.Data != null)
                    {
                        if (responseObj.Data.Token != null)
                        {
                            // A token of only spaces trims to an empty string and counts as
                            // missing.
                            if (responseObj.Data.Token.Trim() != "")
                            {
                                return responseObj.Data.Token;
                            }
                            else
                            {
                                return null;
                            }
                        }
                        else
                        {
                            return null;
                        }
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }
            else
            {
                
                Console.WriteLine($"Greska: {response.StatusCode}");
                return null;
            }
        }
        /// <summary>
        /// Loads the header row by id, posts it, and returns the server's brojPopisneListe. -1
        /// means the header was missing, the status was not a success, or an exception was thrown
        /// inside the try; only the exception case also pushes a MyMessage page.
        /// </summary>
        public async Task<int> SendHeaderPopis(int IdPopisa,string accessToken)
        {
            TblPopisHeader popisHeader = await sqliteDBService.GetPopisHeaderById(IdPopisa);
            if(popisHeader!=null)
            {
                // The year is inserted unquoted, so it is a JSON number; a DATUM in 2024 gives
                // "godina": 2024.
                string godina = $"{popisHeader.DATUM.Year}";
                DateTime datumIzrada = popisHeader.DATUM;
                int idMestaPopisa = popisHeader.IdMestaPopisa;
                int idLokacije = popisHeader.IdLokacije;
                string kategorijaSS    = popisHeader.kategorijaSS;
                // With OPIS "Magacin", LOKACIJA "A" and MESTOPOPISA "B", this gives "Magacin,
                // Lokacija:A, Mesto pop:B".
                string opisPopisa = popisHeader.OPIS.ToString()+", Lokacija:"+popisHeader.LOKACIJA+", Mesto pop:"+ popisHeader.MESTOPOPISA;
                // The JSON is built by hand; the category and the description (with the location
                // and place) go in as escaped JSON strings, so a quote or backslash stays text.
                var requestBody = @"{""godina"": " + godina + @",""kategorijaSS"": " + JsonConvert.ToString(kategorijaSS) + @",""datumPopisneListe"": """ + datumIzrada.ToString("dd.MM.yyyy") + @""",""datumIzradeNalogaPl"": """ + datumIzrada.ToString("dd.MM.yyyy") + @""",""idMestaPopisa"": " + idMestaPopisa + @",""idLokacije"": " + idLokacije + @",""opisPopisneListe"": " + JsonConvert.ToString(opisPopisa) + @"}";
                try
                { 
                var request = new HttpRequestMessage(HttpMethod.Post, ApiBaseUrl + "/v1/os-popisne-liste");
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
                    request.Content = new StringContent(requestBody, Encoding.UTF8, "application/json");

                var response = await _httpClient.SendAsync(request);
                Console.WriteLine("ODGOVOR: " + response.StatusCode);
                if (response.IsSuccessStatusCode)
                {
                    string responseContent = await response.Content.ReadAsStringAsync();

                    // The reply must hold data.brojPopisneListe as a JSON number. Anything else
                    // throws, and the catch returns -1 after showing the message.
                    JsonDocument document = JsonDocument.Parse(responseContent);
                    JsonElement root = document.RootElement;
                    root = root.GetProperty("data");
                    int broj = root.GetProperty("brojPopisneListe").GetInt32();
                    Console.WriteLine("BROJ POPISA: " + broj);

                    return broj;
                }
                else
                    {
                        return -1;
                    }
                }
                catch (Exception ex)
                {
                        // The modal shows the exception text, and the caller still receives -1.
                        MyMessage errorMessage = new MyMessage("Greska", ex.Message);
                        await _navigation.PushModalAsync(errorMessage);
                        return -1;
                    }
                }
                else
                {
                return -1;
            }
            
        }
        /// <summary>
        /// Posts one item under the list number from SendHeaderPopis, with the year taken from the
        /// item's GODINA. A null item or one with POSLATO 1 returns false, the same value as a
        /// failed post, so false alone does not tell which happened. There is no try block, so a
        /// send exception reaches the caller.
        /// </summary>
        public async Task<bool> SendItemPopis(TblPopisItem ItemRecord, string Godina, string mestoPopisa,int brojPopisa,string accessToken)
        {
            if (ItemRecord != null && ItemRecord.POSLATO!=1)
            {  
                // datum, dodat, manjak and visak are sent as 0 for every item.
                var requestBody = JsonConvert.SerializeObject(new
                {
                    godina = ItemRecord.GODINA,
                    kategorijaSS = ItemRecord.kategorijaSS,
                    brojPopisneListe = brojPopisa,
                    idSredstva = ItemRecord.ID_SREDSTVA,
                    kolicinaKnjigovodstvo = ItemRecord.KOLICINA,
                    kolicinaPopis = ItemRecord.KOLICINA_POPIS,
                    datum = 0,
                    dodat = 0,
                    manjak = 0,
                    visak = 0,
                    napomena = ItemRecord.NAPOMENA,
                    rashod = ItemRecord.RASHOD
                });

                var request = new HttpRequestMessage(HttpMethod.Post, ApiBaseUrl + "/v1/os-popisne-liste-stavke");
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
                request.Content = new StringContent(requestBody, Encoding.UTF8, "application/json");

                var response = await _httpClient.SendAsync(request);

                if (response.IsSuccessStatusCode)
                {

                    Console.WriteLine($"Uspesno: {response.StatusCode}");

                    return true;
                }
                else
                {
                    Console.WriteLine($"Error: {response.StatusCode}");
                    return false;
                }
            }
            else { return false; }
        }

        /// <summary>
        /// Maps each MestoPopisaDTO to a stored MestoPopisa and keeps the server id as the key. It
        /// then rebuilds the locations and reports the counts in alerts. Nothing happens when the
        /// fetch returned null.
        /// </summary>
        public async Task UpisiMestaPopisaUBazuAsync(string AccessToken)
        {

            MestaPopisaRoot mesta = await GetMestaPopisaDataAsync(AccessToken);

            if (mesta!=null)
            {

                List<MestoPopisa> listaMestaPopisa = mesta.data.Select(mesto => new MestoPopisa
                {
                    Id = mesto.id,
                    Naziv = mesto.naziv,
                    SifraLokacije=mesto.sifraLokacije,
                    NazivLokacije=mesto.nazivLokacije,
                }).ToList();

                LocalDBservice.SqliteDBService sqliteDBService = new LocalDBservice.SqliteDBService();
                int brojSnimljenihMP;
                // The old count places are deleted first; the insert only runs when that call
                // succeeds.
                if (await sqliteDBService.ObrisiSvaMestaPopisaAsync())
                {
                    brojSnimljenihMP = await sqliteDBService.InsertMestaPopisa(listaMestaPopisa);
                }
                else
                {
                    brojSnimljenihMP = 0;
                }

                //Upis Lokacije u DB sa unicim podacima po svakoj lokaciji
                if (brojSnimljenihMP > 0)
                {
                    int brojSnimljenihLokacija = await sqliteDBService.GetDistinctLokacije();
                    if (brojSnimljenihLokacija > 0)
                    {
                        await Microsoft.Maui.Controls.Application.Current.MainPage.DisplayAlert("Azuriranje Lokacija", $"Broj azuriranih lokacija:{brojSnimljenihLokacija}", "Ok");
                    }
                }
               

                await Microsoft.Maui.Controls.Application.Current.MainPage.DisplayAlert("Azuriranje mesta popisa", $"Broj azuriranih mesta popisa:{brojSnimljenihMP}", "Ok");

            }
        }

        /// <summary>
        /// Like GetRadniciDataAsync, it leaves the token on the shared default headers and returns
        /// null on a non-success status.
        /// </summary>
        public async Task<MestaPopisaRoot> GetMestaPopisaDataAsync(string accessToken)
        {
            _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            HttpResponseMessage response = await _httpClient.GetAsync(ApiBaseUrl + "/v1/os-mesta-popisa");

            if (response.IsSuccessStatusCode)
            {
                string jsonResponse = await response.Content.ReadAsStringAsync();

                MestaPopisaRoot root = JsonConvert.DeserializeObject<MestaPopisaRoot>(jsonResponse);

                return root;
            }
            else
            {
                Console.WriteLine("Greška prilikom preuzimanja podataka.");
                return null;
            }
        }
        /// <summary>
        /// Posts one free-form article. vpKolicine and vpStavke are always 1, nazivLokacijePopisa
        /// is always empty, and datum is the current local time rather than the stored Datum.
        /// Newtonsoft writes that time in ISO 8601 form. A null item, an item with Poslato 1, and a
        /// non-success status all return false.
        /// </summary>
        public async Task<bool> SendItemPopisaniArtikli(PopisaniArtikli ItemRecord, string accessToken)
        {

            if (ItemRecord != null && ItemRecord.Poslato != 1)
            {
                var requestBody = JsonConvert.SerializeObject(new
                {
                    kod = ItemRecord.Kod,
                    artikal = ItemRecord.Artikal,
                    jedMere = ItemRecord.JedMere,
                    vpKolicine = 1,
                    vpStavke = 1,
                    kolicina = ItemRecord.Kolicina,
                    napomena = ItemRecord.Napomena,
                    barkod = ItemRecord.Barkod,
                    sifraRadnika = ItemRecord.SifraRadnika,
                    datum = DateTime.Now,
                    nazivLokacijePopisa = ""
                });

                var request = new HttpRequestMessage(HttpMethod.Post, ApiBaseUrl + "/v1/os-popis-nepoznatih-sredstava");
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
                request.Content = new StringContent(requestBody, Encoding.UTF8, "application/json");


                var response = await _httpClient.SendAsync(request);

                if (response.IsSuccessStatusCode)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return false;
        }
    }
}
