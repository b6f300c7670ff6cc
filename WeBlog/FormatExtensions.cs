/*
 * Formats a byte count as a readable size, trying GB, MB, KB and Bytes from the largest unit down.
 */
using System;

public static class FormatExtensions
{
    public static string FormatBytes(this long bytes)
    {
        string[] suffix = { "GB", "MB", "KB", "Bytes" };
        long unitSize = (long)Math.Pow(1024, suffix.Length - 1);

        foreach (string unit in suffix)
        {
            // The first unit the value reaches wins, so 1536 skips GB and MB, meets KB at 1024 and
            // prints "1.5 KB".
            if (bytes >= unitSize) 
                return string.Format("{0:##.##} {1}", decimal.Divide(bytes, unitSize), unit);

            unitSize = unitSize / 1024;
        }

        // Reached only when bytes is below 1, such as zero or a negative count.
        return "0 Bytes";
    }
}
