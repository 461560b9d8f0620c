/*
 * Computes content fingerprints for files and directory trees. The directory routine walks
 * subdirectories recursively, adding up file lengths and XOR-combining the 64-bit xxHash of every
 * file's bytes. The result therefore depends on file contents but not on file names or enumeration
 * order. The two SHA-512 routines open a file for shared read and return its digest as a lowercase
 * hex string.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Threading.Tasks;
using ZalraVan.Core.Annotations;
using ZalraVan.Core.Util;
using log4net;
using Standart.Hash.xxHash;

namespace ZalraVan.Core.Logic;

public class ContentIdentification
{
    private static readonly ILog Log = LogManager.GetLogger(typeof(ContentIdentification));

    /// <summary>
    /// Subdirectory results are folded in the same way as files, so a tree's totals are the sum and
    /// XOR over all files beneath it; an empty directory yields (0, 0).
    /// </summary>
    public static (long Size, ulong checkSumValue) CreateContentHashForDirectory(DirectoryInfo directory)
    {
        long  size     = 0;
        ulong checkSum = 0;

        foreach (var subDir in directory.EnumerateDirectories())
        {
            var (subDirSize, subDirCheckSum) = CreateContentHashForDirectory(subDir);
            size += subDirSize;
            checkSum ^= subDirCheckSum;
        }

        foreach (var info in directory.EnumerateFiles())
        {
            size  += info.Length;
            using var stream = info.OpenRead();
            checkSum ^= xxHash64.ComputeHash(stream);
        }

        return (size, checkSum);
    }

    public static async Task<string> GetSha512Async([NotNull] string file)
    {
        if (file == null)
        {
            throw new ArgumentNullException(nameof(file));
        }

        // Only the disposal is awaited; the digest itself is computed synchronously on the calling
        // thread.
        await using var fileStream =
            File.Open(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
        using var sha512    = SHA512.Create();
        var       arrResult = Hash.ByteArrayToString(sha512.ComputeHash(fileStream));
        fileStream.Close();

        // ByteArrayToString emits uppercase pairs, so lowering gives 128 lowercase hex characters
        // for the 64-byte digest.
        return arrResult.ToLower();
    }

    public static string GetSha512([NotNull] string file)
    {
        if (file == null)
        {
            throw new ArgumentNullException(nameof(file));
        }

        using (var fileStream =
               File.Open(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
        using (var sha512 = SHA512.Create())
        {
            var arrResult = Hash.ByteArrayToString(sha512.ComputeHash(fileStream));
            fileStream.Close();

            return arrResult.ToLower();
        }
    }
}
