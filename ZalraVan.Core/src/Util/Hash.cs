namespace ZalraVan.Core.Util;

using System.Text;

public class Hash
{
    /// <summary>
    /// ByteArrayToString converts an array of bytes to a string
    /// </summary>
    /// <param name="arrInput">array of bytes which we want to convert</param>
    /// <returns>converted string</returns>
    public static string ByteArrayToString(byte[] arrInput)
    {
        int i;
        // The capacity is only a starting size; each byte adds two chars.
        StringBuilder sOutput = new StringBuilder(arrInput.Length);

        for (i = 0; i < arrInput.Length; i++)
        {
            // "X2" writes two uppercase hex digits per byte, so {0x0A, 0xFF} becomes "0AFF".
            sOutput.Append(arrInput[i].ToString("X2"));
        }

        return sOutput.ToString();
    }
}
