/*
 * Runs MftScanner.HandleCommandLine on a temporary tree and checks that --scan writes size, tab,
 * path lines largest first, gives empty output for a missing directory, and returns false for
 * other argument sets.
 */
using System.IO;
using TopFiles;
using Xunit;

public class ScanTests
{
    [Fact]
    public void ScanWritesLargestFirstAndOnlyForScan()
    {
        var dir = Directory.CreateTempSubdirectory().FullName;
        var sub = Directory.CreateDirectory(Path.Combine(dir, "sub"));
        var big = Path.Combine(sub.FullName, "big file.bin");
        var small = Path.Combine(dir, "small.txt");
        var hidden = Path.Combine(dir, ".hidden");
        File.WriteAllBytes(big, new byte[300]);
        File.WriteAllBytes(small, new byte[10]);
        File.WriteAllBytes(hidden, new byte[20]);
        File.SetAttributes(hidden, FileAttributes.Hidden);
        // The link points back at the root, so the three expected lines hold only if the scan does
        // not follow it and list files twice.
        Directory.CreateSymbolicLink(Path.Combine(sub.FullName, "loop"), dir);
        var output = Path.GetTempFileName();

        Assert.True(MftScanner.HandleCommandLine(new[] { "--scan", dir, output }));
        Assert.Equal(new[] { "300\t" + big, "20\t" + hidden, "10\t" + small }, File.ReadAllLines(output));

        Assert.True(MftScanner.HandleCommandLine(new[] { "--scan", Path.Combine(dir, "missing"), output }));
        Assert.Empty(File.ReadAllLines(output));

        Assert.False(MftScanner.HandleCommandLine(new[] { "--mft", "--scan", dir }));
        Assert.False(MftScanner.HandleCommandLine(new string[0]));
    }
}
