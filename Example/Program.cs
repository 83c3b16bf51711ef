// Example host: does the part of the POS application and of POS for .NET. It creates the service
// object, prints each event it raises on one line, opens it and waits for Enter.
using System;

using Service;

namespace Example
{
    class Program
    {
        static void Main(string[] args)
        {
            CustomPosPrinter printer = new CustomPosPrinter();
            printer.Events += delegate(object sender, myEventsArgs e)
            {
                Console.WriteLine("{0} {1} {2} {3} {4} {5}", e.getType, e.gerParameterA, e.gerParameterB,
                    e.gerParameterC, e.gerParameterD, e.getParameter);
            };
            printer.Open();
            Console.WriteLine("Watching for Events.dat; press Enter to stop.");
            Console.ReadLine();
        }
    }
}
