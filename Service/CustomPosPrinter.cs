using System.Threading;

using Microsoft.PointOfService;

namespace Service
{
    /// <summary>
    /// The service object that POS for .NET creates for "Custom POS Printer". Open starts
    /// EventsThread on a background thread, and each event it raises is handed on through Events.
    /// </summary>
    [ServiceObject(DeviceType.PosPrinter, "Custom POS Printer", "Custom POS Printer", 1, 0)]
    public class CustomPosPrinter
    {
        public event OnEvents Events;

        public void Open()
        {
            EventsThread eventsThread = new EventsThread();
            eventsThread.Events += new OnEvents(OnFileEvents);
            Thread thread = new Thread(new ThreadStart(eventsThread.FileEvents));
            thread.IsBackground = true;
            thread.Start();
        }

        private void OnFileEvents(object sender, myEventsArgs e)
        {
            if (Events != null) Events(this, e);
        }
    }
}
