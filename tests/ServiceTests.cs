using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

using Service;
using Xunit;

public class ServiceTests
{
    [Fact]
    public void OpenRaisesOneEventPerRecordOfKnownKindAndConsumesTheFile()
    {
        string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(folder);
        string previous = Directory.GetCurrentDirectory();
        Directory.SetCurrentDirectory(folder);
        try
        {
            List<myEventsArgs> events = new List<myEventsArgs>();
            CustomPosPrinter printer = new CustomPosPrinter();
            printer.Events += delegate(object sender, myEventsArgs e) { lock (events) events.Add(e); };
            printer.Open();

            string file = Path.Combine(folder, "Events.dat");
            // records with a missing field or a non-numeric value are skipped
            Drop(file, "A\t1|C\tx|A\t1\t2\thello|B\t3\t4\t5\t6|E\t9|C\t7|D\t8|");
            // the events are raised after the file is deleted
            for (int i = 0; i < 50 && events.Count < 4; i++) Thread.Sleep(100);
            Assert.Equal(4, events.Count);
            Assert.Equal(new object[] { "A", 1, 2, 0, 0, "hello" }, Fields(events[0]));
            Assert.Equal(new object[] { "B", 3, 4, 5, 6, null }, Fields(events[1]));
            Assert.Equal(new object[] { "C", 7, 0, 0, 0, null }, Fields(events[2]));
            Assert.Equal(new object[] { "D", 8, 0, 0, 0, null }, Fields(events[3]));

            // an empty file is consumed with no event
            Drop(file, "");
            Assert.Equal(4, events.Count);
        }
        finally
        {
            Directory.SetCurrentDirectory(previous);
        }
    }

    // Writes the file under another name, renames it, and waits until the service consumed it.
    private static void Drop(string file, string contents)
    {
        File.WriteAllText(file + ".tmp", contents);
        File.Move(file + ".tmp", file);
        for (int i = 0; i < 100 && File.Exists(file); i++) Thread.Sleep(100);
        Assert.False(File.Exists(file));
    }

    private static object[] Fields(myEventsArgs e)
    {
        return new object[] { e.getType, e.gerParameterA, e.gerParameterB, e.gerParameterC, e.gerParameterD, e.getParameter };
    }
}
