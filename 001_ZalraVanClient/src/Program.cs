using System;
using Avalonia;
using Avalonia.ReactiveUI;
using log4net;
using log4net.Config;

namespace ZalraVan.Client;

internal class Program
{
    [STAThread]
    public static void Main(string[] args)
    {
        BasicConfigurator.Configure(LogManager.GetRepository(typeof(Program).Assembly));
        BuildAvaloniaApp().StartWithClassicDesktopLifetime(args);
    }

    public static AppBuilder BuildAvaloniaApp()
    {
        return AppBuilder.Configure<App>()
                         .UsePlatformDetect()
                         .WithInterFont()
                         .UseReactiveUI();
    }
}
