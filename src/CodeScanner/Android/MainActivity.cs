/*
 * Main MAUI activity that receives barcode broadcasts while it is in the foreground. OnCreate
 * waits for settings to load, builds an intent filter from the configured action and category, and
 * registers the shared receiver from AppGlobals. OnResume and OnPause register and unregister that
 * same receiver. The registrovan flag keeps these calls paired, so the receiver is never
 * registered twice or unregistered while not registered.
 */
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using CodeScanner.Platforms.Android;
using Microsoft.Maui;

namespace CodeScanner.Android
{
    [Activity(Theme = "@style/Maui.SplashTheme", MainLauncher = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize | ConfigChanges.Density)]
    public class MainActivity : MauiAppCompatActivity
    {
        private BarcodeReceiver receiver;
        private IntentFilter intentFilter;
        // Registered once: OnCreate registers when settings load late, else OnResume does.
        private bool registrovan;

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Čeka dok se postavke ne učitaju prije nego što nastavi
            await App.SettingsLoaded.Task;
            
            // If settings are null, receiver and intentFilter stay null, so neither this method
            // nor OnResume ever registers anything.
            if (App.AppSettings != null)
            {
                var BarcodeBroadcast = App.AppSettings.barcodeBC;
                var BarcodeCategory =
                    App.AppSettings.barcodeCategory;
                receiver = AppGlobals.BarcodeReceiverInstance;
                intentFilter = new IntentFilter(BarcodeBroadcast);
                intentFilter.AddCategory(BarcodeCategory);
                intentFilter.Priority = 1000; // Postavite prioritet

                if (receiver != null && intentFilter != null && !registrovan)
                {
                    RegisterReceiver(receiver, intentFilter);
                    registrovan = true;
                }
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            // OnResume can run before the awaited part of OnCreate finishes; receiver is then
            // still null, and OnCreate does the first registration instead.
            if (receiver != null && !registrovan)
            {
                RegisterReceiver(receiver, intentFilter);
                registrovan = true;
            }
        }

        protected override void OnPause()
        {
            if (receiver != null && registrovan)
            {
                UnregisterReceiver(receiver);
                registrovan = false;
            }

            base.OnPause();
        }
    }
}
