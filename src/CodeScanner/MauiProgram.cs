/*
 * Builds the app with App as its root, the Community Toolkit and two OpenSans fonts under short
 * aliases, and registers services for injection.
 */
using CodeScanner.Pages;
using CommunityToolkit.Maui;
using LocalDBservice;
using Microsoft.Extensions.Logging;


namespace CodeScanner;

public static class MauiProgram
{
	public static MauiApp CreateMauiApp()
	{
		var builder = MauiApp.CreateBuilder();
			builder
			 .UseMauiApp<App>()
			 .UseMauiCommunityToolkit()
			 .ConfigureFonts(fonts => {
					 fonts.AddFont ("OpenSans-Regular.ttf", "OpenSansRegular");
					 fonts.AddFont ("OpenSans-Semibold.ttf", "OpenSansSemibold");
			 });

			// One shared database service, while ScanPage is created fresh on each request.
			builder.Services.AddSingleton<SqliteDBService>();
			builder.Services.AddTransient<ScanPage>();

		return builder.Build();
	}
}
