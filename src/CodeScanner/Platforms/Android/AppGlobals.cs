/*
 * Holds one process-wide BarcodeReceiver, created on first read of BarcodeReceiverInstance, so
 * every later caller gets that same receiver instance.
 */
using CodeScanner.Android;

namespace CodeScanner.Platforms.Android
{
    public static class AppGlobals
    {
        private static BarcodeReceiver _barcodeReceiver;
        public static BarcodeReceiver BarcodeReceiverInstance
        {
            get
            {
                if (_barcodeReceiver == null)
                {
                    _barcodeReceiver = new BarcodeReceiver();
                }
                return _barcodeReceiver;
            }
        }
    }
}
