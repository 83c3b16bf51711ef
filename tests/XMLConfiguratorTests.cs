/*
 * Runs XMLConfigurator.exe under mono on a private copy of the Configuration.xml found beside the
 * tests. Each test then checks the printed output and exit code, or reads the copy back to see
 * what changed.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;

using Xunit;

public class XMLConfiguratorTests
{
    private readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

    public XMLConfiguratorTests()
    {
        Directory.CreateDirectory(folder);
        // xUnit builds a new instance for each test, so every test starts from an unmodified copy
        // in its own folder. The executable is started with this folder as its working directory,
        // and Configuration.xml is resolved from there.
        File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Configuration.xml"), Path.Combine(folder, "Configuration.xml"));
    }

    [Fact]
    public void AddGivesTheDeviceItsNameAndDelRemovesIt()
    {
        Assert.Equal("", Run("add COM1 printer1"));
        // This expects exactly one entry, so the copied configuration must start with no device
        // under "Custom POS Printer".
        Assert.Equal(new[] { "COM1 printer1" }, Devices());

        Assert.Equal("", Run("del COM1 printer1"));
        // Empty means the Device element itself is gone, not only its logical name.
        Assert.Empty(Devices());
    }

    [Fact]
    public void RefusedChangePrintsMessage()
    {
        // On a fresh copy COM1 does not exist, so the delete fails. The output must match exactly,
        // with no trailing line break.
        Assert.Equal("Unable to set Configuration.xml", Run("del COM1 printer1", 1));
    }

    private string Run(string arguments, int exitCode = 0)
    {
        ProcessStartInfo start = new ProcessStartInfo("mono",
            "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "XMLConfigurator.exe") + "\" " + arguments);
        start.WorkingDirectory = folder;
        start.UseShellExecute = false;
        start.RedirectStandardOutput = true;
        using (Process process = Process.Start(start))
        {
            // Reading stdout to the end before waiting keeps a full pipe from stalling the child
            // process.
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            Assert.Equal(exitCode, process.ExitCode);
            return output;
        }
    }

    // Each device of "Custom POS Printer" in the configuration, as its path and its logical names.
    private string[] Devices()
    {
        return XDocument.Load(Path.Combine(folder, "Configuration.xml")).Root.Elements("ServiceObject")
            .Where(so => (string)so.Attribute("Name") == "Custom POS Printer").Elements("Device")
            .Select(d => string.Join(" ", new[] { (string)d.Attribute("Path") }
                .Concat(d.Elements("LogicalName").Select(n => (string)n.Attribute("Name")))))
            .ToArray();
    }
}
