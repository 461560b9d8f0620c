/*
 * Passes the first command-line argument over a named pipe to a process named ZalraVan.Client. It
 * refuses to run as an administrator. If the client is not running, it starts the executable found
 * beside this one and polls until that process appears. It then connects, checks the argument with
 * NamedPipeMessageValidation, sends it as a string and disconnects, printing a console message
 * when a step fails.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Principal;
using System.Threading;
using ZalraVan.Core.Logic;
using ZalraVan.Core.NamedPipeConnection;

internal class Program
{
    private static void Main(string[] args)
    {
        // Only args[0] is used; any further arguments are ignored.
        if (args.Length == 0)
        {
            Console.WriteLine("Started without parameters - exiting.");
            return;
        }

        using var identity = WindowsIdentity.GetCurrent();
        if (new WindowsPrincipal(identity).IsInRole(WindowsBuiltInRole.Administrator))
        {
            Console.WriteLine("Please do not run this application as admin.");
            return;
        }

        var backgroundProcess = Process.GetProcesses().SingleOrDefault(x => x.ProcessName == "ZalraVan.Client");
        // Stays true only if the client was already running, which later decides whether the
        // 5-second wait happens.
        var running = true;

        if (backgroundProcess == null)
        {
            running = false;

            // If no directory can be read, the path falls back to the bare file name
            // "ZalraVan.Client.exe".
            var appLocation =
                Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly()!.Location) ?? string.Empty,
                    "ZalraVan.Client.exe");
            Process.Start(new ProcessStartInfo(appLocation) { UseShellExecute = true });

            // Polls every 1.5 seconds, at most 20 times (30 seconds), for the client to appear.
            var attempts = 0;
            do
            {
                Thread.Sleep(1500);
                backgroundProcess = Process.GetProcesses().SingleOrDefault(x => x.ProcessName == "ZalraVan.Client");
            } while (backgroundProcess == null && ++attempts < 20);

            if (backgroundProcess == null)
            {
                Console.WriteLine("Failed to start Emergency Explorer. Please contact support or try again.");
                return;
            }
        }

        Console.WriteLine("Connecting to Emergency Explorer application.");
        var communicationClient = new CommunicationClient(NamedPipeSettings.MAIN_PIPE_NAME);
        communicationClient.Connect();

        if (!communicationClient.IsConnected())
        {
            Console.WriteLine("Failed to connect to Emergency Explorer. Please contact support or try again.");
            communicationClient.Disconnect();
            return;
        }

        var message = args[0];
        try
        {
            if (!NamedPipeMessageValidation.ValidatePattern(message))
            {
                Console.WriteLine("Illegal URL! Abort.");
                communicationClient.Disconnect();
                return;
            }

            // Only a client started by this run gets the extra 5-second pause before the send; one
            // that was already running receives the message at once.
            if (!running) Thread.Sleep(5000);
            communicationClient.SendString(message);
            communicationClient.Disconnect();
            return;
        }
        catch (Exception e)
        {
            // Exceptions from validation or sending are shown in full, and the window stays open
            // until a key is pressed.
            Console.WriteLine(e);
            Console.Write("Please note this error message. Press any key to end..");
            Console.ReadKey();
        }
    }
}
