/*
 * Modal page that shows a title and message until its close button is pressed.
 */
namespace CodeScanner.Pages;

public partial class MyMessage : ContentPage
{
    public MyMessage(string title, string message)
	{
		InitializeComponent();
        AlertTitle.Text = title;
        AlertMessage.Text = message;
	}

    private async void CloseButton_Clicked(object sender, EventArgs e)
    {
        // Pops the top modal page, so this page must have been pushed modally.
        await Navigation.PopModalAsync();
    }
}
