/*
 * Checks the state right after startup: the login screen comes first, the URL comes from stored
 * settings, and the barcode receiver is registered with a filter matching intent action "bc" and
 * category "cat".
 */
using Android.Content;
using CodeScanner.Platforms.Android;
using Xunit;

namespace CodeScanner.Tests
{
    public class StartTests : AppTest
    {
        public StartTests(StartedApp app) : base(app)
        {
        }

        [Fact]
        public void Job1_StartShowsLoginWithStoredSettingsAndScannerRegistered()
        {
            Assert.StartsWith("=== Ulogujte se", App.StartScreen);
            Assert.Contains("Button Login", App.StartScreen);
            Assert.Equal(App.Url, CodeScanner.App.AppSettings.URL);
            var filter = Context.RegisteredReceivers[AppGlobals.BarcodeReceiverInstance];
            Assert.True(filter.Matches(new Intent("bc").AddCategory("cat")));
        }
    }
}
