/*
 * Shows a message in a toolkit popup whose OK button closes it; the message is set when it is
 * built.
 */
using CommunityToolkit.Maui.Views;

namespace CodeScanner.Pages
{
    public partial class MessagePopup : Popup
    {
        public MessagePopup(string message)
        {
            InitializeComponent();
            MessageLabel.Text = message;
        }

        private void OnOkButtonClicked(object sender, EventArgs e)
        {
            Close();
        }
        public async Task ShowMessageAsync(string message)
        {
            // Builds and shows a new popup with the given text, not the instance this is called
            // on.
            var popup = new MessagePopup(message);

            await Application.Current.MainPage.ShowPopupAsync(popup);
        }
    }

}
