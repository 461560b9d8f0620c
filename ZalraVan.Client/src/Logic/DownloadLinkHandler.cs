/*
 * Turns one pipe message into a download. The message parts are joined and checked as a download
 * link, and the project id after "?parm=" is resolved. The release whose hash equals the store
 * overview's latest hash for that project is downloaded asynchronously. On success, a message box
 * is posted to the UI thread.
 */
using System;
using System.IO;
using System.Linq;
using Avalonia.Threading;
using log4net;
using ZalraVan.Client.Assets;
using ZalraVan.Client.Events;
using ZalraVan.Client.Views;
using ZalraVan.Core.Enum;
using ZalraVan.Core.Events;
using ZalraVan.Core.Logic;
using ZalraVan.Core.Networking;
using ZalraVan.Core.Util;

namespace ZalraVan.Client.Logic;

/// <summary>
/// Handles the links that ZalraVan.Handler forwards over the pipe: downloads the newest release of
/// the linked project into the downloads folder.
/// </summary>
public static class DownloadLinkHandler
{
    private static readonly ILog Log = LogManager.GetLogger(typeof(DownloadLinkHandler));

    public static string DownloadPath => Path.Combine(PathUtil.GetEmxAppDataPath(), "Downloads");

    public static void MessageReceived(object sender, CommunicationServerMessageReceivedEvent e)
    {
        var message = string.Concat(e.Messages);

        // Both checks must pass: the action must be a download and the whole text must match the
        // link pattern.
        if (NamedPipeMessageValidation.ValidateActionType(message) != NamedPipeActionType.DownloadAction
            || !NamedPipeMessageValidation.ValidatePattern(message))
        {
            Log.Warn($"Dropped an illegal link: '{message}'");
            return;
        }

        var project = NamedPipeMessageValidation.ValidateVellaZoProjectId(message.Split("?parm=")[1]);
        var latestHash = ModStoreLoader.ModStoreContent.GetProjectOverview()
            .FirstOrDefault(x => x.Id == project?.Id)?.LatestHash;
        var release = project?.Releases.FirstOrDefault(x => x.Hash == latestHash);
        // Ends here when the project is unknown, no release carries the latest hash, or that
        // release has no artifact.
        if (release?.Artifact == null)
        {
            Log.Warn($"Dropped a link to no stored project release: '{message}'");
            return;
        }

        Directory.CreateDirectory(DownloadPath);
        // The name is the last segment of the artifact URL's path; for example,
        // .../files/berlinFireDepartment2024-2.0.0.txt gives berlinFireDepartment2024-2.0.0.txt.
        var target = Path.Combine(DownloadPath, Path.GetFileName(new Uri(release.Artifact.Href).LocalPath));
        Log.Info($"Downloading {release.Artifact.Href} to {target}");

        // The first callback ignores its arguments; the second sees the finished download.
        ModStoreConnector.DownloadReleaseForProjectAsync(release.Artifact, target, (_, _) => { }, (_, completed) =>
        {
            if (completed.Error != null)
            {
                Log.Error($"Download of {release.Artifact.Href} failed", completed.Error);
                return;
            }

            // Posting to the UI dispatcher lets the callback build the dialog from whatever thread
            // it runs on. Without a MainWindow, nothing is shown.
            Dispatcher.UIThread.Post(() => (App.GetMainWindow as MainWindow)?.ShowMessageBox(
                new MessageBoxRequestEventArgs(string.Format(Resources.MessageDownloadFinished, target))));
        });
    }
}
