using System;
using System.Collections.ObjectModel;
using LocalDBservice;
using Models;
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Maui.Controls;
using Services;


namespace CodeScanner.ViewModel
{
    public class ListaOS_VM: ObservableObject
    {
       public ObservableCollection<OsnovnaSredstva> Assets { get; set; } = new ObservableCollection<OsnovnaSredstva>();
               
        public ListaOS_VM(string accessToken)
        {

        }
        private readonly string itemId; 


        /// <summary>
        /// Replaces the local copy for this asset type with the server list and returns that list,
        /// or null on any exception, which is shown in an alert.
        /// </summary>
        public async Task<List<OsnovnaSredstva>> FetchListOS(string accessToken, string TipSredstva)
        {
            try
            {
                var service = new OsServices(null);
                var dataOS = await service.GetListaOsnovnihSredstavasAsync(App.AppSettings.Godina, accessToken, TipSredstva);
                
                int brojAzuriranihOS = 0;

                if (dataOS != null)
                {
                    // Local data is cleared only when the server returned a list, so a failed
                    // download keeps the old copy.
                    var sqliteService = new SqliteDBService();
                    
                        // Obriši lokalne podatke pre nego što preuzmeš nove
                        bool uspesno = await sqliteService.ObrisiSvaSredstvaAsync(TipSredstva);

                        // If clearing fails, nothing is saved and the alert reports 0.
                        if (uspesno)
                        {
                            // Preuzeti podaci se sada čuvaju u lokalnoj bazi
                            foreach (var os in dataOS)
                            {
                                // Assets is never cleared here, so a second fetch saves earlier
                                // rows again along with the new ones.
                                Assets.Add(os);
                            }
                            brojAzuriranihOS = sqliteService.SaveDataToLocalDatabase(Assets);
                        }

                }
                // Shown even when the download returned null, with a count of 0.
                await Application.Current.MainPage.DisplayAlert($"Azuriranje sredstava", $"Broj azuriranih sredstava:{brojAzuriranihOS}", "Ok");

                return dataOS;
            }
            catch (Exception ex)
            {
                await Application.Current.MainPage.DisplayAlert("Greska!!", ex.Message, "Ok");
                return null;
            }
        }



    }
}
