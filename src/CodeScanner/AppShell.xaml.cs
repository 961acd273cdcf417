/*
 * Shell whose layout comes entirely from its XAML.
 */
using CodeScanner.Pages;
using Microsoft.Maui.Controls;


namespace CodeScanner;

public partial class AppShell : Shell
{
    public AppShell()
    {
        InitializeComponent();
    }
}
