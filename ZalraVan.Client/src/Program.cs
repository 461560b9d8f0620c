using System;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.ReactiveUI;
using log4net;
using log4net.Config;
using ZalraVan.Client.Logic;
using ZalraVan.Core.Logic;
using ZalraVan.Core.NamedPipeConnection;
using ZalraVan.Core.OperatingSystems;

namespace ZalraVan.Client;

internal class Program
{
    private static readonly ILog Log = LogManager.GetLogger(typeof(Program));

    // Kept here so that the pipe server lives as long as the app.
    private static CommunicationServer _communicationServer;

    [STAThread]
    public static void Main(string[] args)
    {
        BasicConfigurator.Configure(LogManager.GetRepository(typeof(Program).Assembly));

        // The window opens without a store when it can't be loaded.
        Task.Run(() =>
        {
            try
            {
                ModStoreLoader.ModStoreContent.Load();
            }
            catch (Exception e)
            {
                Log.Error("Could not load the mod store", e);
            }
        });

        // The pipe server refuses other systems.
        if (Platform.IsWindows)
        {
            _communicationServer = new CommunicationServer(NamedPipeSettings.MAIN_PIPE_NAME);
            _communicationServer.MessageReceivedHandler = DownloadLinkHandler.MessageReceived;
            _communicationServer.RunClientAsync();
        }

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
