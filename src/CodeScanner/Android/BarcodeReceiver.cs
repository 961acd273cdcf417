/*
 * Listens for Android broadcasts and, when the action equals the configured barcode action, reads
 * the configured string extra into the public barcode field. It then raises ScannedBarcode with
 * that value for any subscribers.
 */
using Android.Content;
using System;

namespace CodeScanner.Android
{
    [BroadcastReceiver(Enabled = true, Exported = true, DirectBootAware = true)]
    public class BarcodeReceiver : BroadcastReceiver
    {
        public string barcode;
        public event EventHandler<string> ScannedBarcode;

        public override void OnReceive(Context context, Intent intent)
        {
            if (intent.Action == App.AppSettings.barcodeBC)
            {
                barcode = intent.GetStringExtra(App.AppSettings.barcodeData);
                Console.WriteLine("Barcode received 1: " + barcode);
                // With no subscribers the barcode is still stored in the field, but no event is
                // raised.
                if (ScannedBarcode != null)
                {
                    Console.WriteLine("Barcode received 2: " + barcode);
                    ScannedBarcode.Invoke(this, barcode);
                }
            }
        }
    }
}
