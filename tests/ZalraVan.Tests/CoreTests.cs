/*
 * Tests of core helpers: directory content hashing and file SHA-512, pipe link validation, and
 * cutting file names to 30 characters. They also check that the pipe server is refused off
 * Windows, that an empty REST URL is refused, and that settings survive a round trip through the
 * file.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Xunit;
using ZalraVan.Core.Enum;
using ZalraVan.Core.Logic;
using ZalraVan.Core.Logic.Settings;
using ZalraVan.Core.NamedPipeConnection;
using ZalraVan.Core.Networking;
using ZalraVan.Core.Util;

namespace ZalraVan.Tests;

public class CoreTests
{
    [Fact]
    public async Task ContentIdentification_HashesFoldersAndFiles()
    {
        var root = Directory.CreateTempSubdirectory();
        File.WriteAllText(Path.Combine(root.FullName, "a.txt"), "alpha");
        var sub = root.CreateSubdirectory("sub");
        File.WriteAllText(Path.Combine(sub.FullName, "b.txt"), "bravo!");

        // Sizes are byte totals that include subfolders: the root holds "alpha" (5) plus "bravo!"
        // (6), giving 11, and sub alone gives 6.
        var (size, checkSum) = ContentIdentification.CreateContentHashForDirectory(root);
        var (subSize, subCheckSum) = ContentIdentification.CreateContentHashForDirectory(sub);
        Assert.Equal(11, size);
        Assert.Equal(6, subSize);
        Assert.NotEqual(0UL, checkSum);
        Assert.NotEqual(subCheckSum, checkSum);

        // A second identical file cancels the first one out.
        File.WriteAllText(Path.Combine(sub.FullName, "c.txt"), "bravo!");
        // Size grows to 6 + 6 = 12, while the checksum returns to 0.
        Assert.Equal((12L, 0UL), ContentIdentification.CreateContentHashForDirectory(sub));

        var file = Path.Combine(root.FullName, "a.txt");
        var sha = ContentIdentification.GetSha512(file);
        Assert.Equal(sha, await ContentIdentification.GetSha512Async(file));
        // 512 bits give 128 hex digits, all lowercase.
        Assert.Matches("^[0-9a-f]{128}$", sha);
        // The expected value is computed independently, as SHA-512 over the UTF-8 bytes of
        // "alpha".
        Assert.Equal(
            Convert.ToHexStringLower(System.Security.Cryptography.SHA512.HashData("alpha"u8)), sha);
    }

    /// <summary>
    /// The action type is checked separately from the pattern. The 5-letter id and the id with an
    /// underscore fail the pattern, yet still count as DownloadAction, and an unknown host gives
    /// None.
    /// </summary>
    [Theory]
    [InlineData("zalravan://downloadAction/?parm=abcdefghij0123456789", true, NamedPipeActionType.DownloadAction)]
    [InlineData("zalravan://downloadAction/?parm=short", false, NamedPipeActionType.DownloadAction)]
    [InlineData("zalravan://downloadAction/?parm=abcdefghij01234567_9", false, NamedPipeActionType.DownloadAction)]
    [InlineData("zalravan://other/?parm=abcdefghij0123456789", false, NamedPipeActionType.None)]
    public void NamedPipeMessageValidation_ChecksPatternAndActionType(string message, bool valid, NamedPipeActionType type)
    {
        Assert.Equal(valid, NamedPipeMessageValidation.ValidatePattern(message));
        Assert.Equal(type, NamedPipeMessageValidation.ValidateActionType(message));
    }

    [Fact]
    public void PathUtil_KeepsLast30Chars()
    {
        // A null name gives an empty string rather than an exception.
        Assert.Equal(string.Empty, PathUtil.GetLast30CharsOfFileName(null));
        Assert.Equal("short.zip", PathUtil.GetLast30CharsOfFileName("short.zip"));
        // A 42-character name loses its first 12 characters, keeping the 30 b's.
        Assert.Equal(new string('b', 30), PathUtil.GetLast30CharsOfFileName(new string('a', 12) + new string('b', 30)));
    }

    [Fact]
    public void CommunicationServer_RefusesNonWindows()
    {
        // The expectation holds on a non-Windows host, where the constructor throws.
        Assert.Throws<NotSupportedException>(() => new CommunicationServer(NamedPipeSettings.MAIN_PIPE_NAME));
        // The refused server's finalizer must not end the process.
        GC.Collect();
        GC.WaitForPendingFinalizers();
    }

    [Fact]
    public void RestConnectionProvider_RefusesEmptyUrl()
    {
        // An empty URL counts like a missing one and raises ArgumentNullException.
        Assert.Throws<ArgumentNullException>(() => RestConnectionProvider.GetRestClient(string.Empty));
    }

    [Fact]
    public void Settings_SavedAndReadBack()
    {
        // This changes the process-wide AppSettings instance, which later tests in the same run
        // also see.
        Settings.AppSettings.Emergency4ManualPath = "/games/em4";
        Settings.AppSettings.SkipLauncher = true;
        Settings.AppSettings.Save();

        var stored = TestEnvironment.ReadStoredSettings();
        Assert.Equal("/games/em4", stored.Emergency4ManualPath);
        Assert.True(stored.SkipLauncher);
    }
}
