using System;

using System.Management;

using XMLConfigurator.ROOT.MICROSOFTPOINTOFSERVICE;

namespace XMLConfigurator
{
    class Program
    {
        /// <summary>
        /// Expects task ("add" or "del"), port and logical name as arguments; fewer than three
        /// throws before any WMI work.
        /// </summary>
        static void Main(string[] args)
        {
            // must have three arguments
            string task = args[0];
            string port = args[1];
            string service = args[2];

            // set scope of WMI
            ManagementScope scope =
                new ManagementScope("root\\microsoftpointofservice");

            // connect WMI
            scope.Connect();

            // get service object
            // service has already been installed by installer
            ServiceObject.ServiceObjectCollection soCollection =
                ServiceObject.GetInstances(scope, "");

            // find our service object
            foreach (ServiceObject so in soCollection)
            {
                if (so.Name == "Custom POS Printer")
                {
                    // if service is found, add or delete the device entry
                    bool error_so = true;
                    // Counts failed attempts; the check runs before the increment, so the eleventh
                    // failure exits, half a second after the tenth.
                    int count_so = 0;
                    while (error_so)
                    {
                        try
                        {
                            if(task == "add")
                            {
                                so.AddDevice(port);
                            }
                            else if(task == "del")
                            {
                                so.DeleteDevice(port);
                            }
                            // Reached also for a task other than "add" or "del", which then
                            // changes nothing and is treated as success.
                            error_so = false;
                            break;
                        }
                        catch
                        {
                            // wait configuration.xml is unlocked
                            if (count_so >= 10)
                            {
                                Console.Write("Unable to set Configuration.xml");
                                // Exit code 1 tells a caller that the configuration failed.
                                System.Environment.Exit(1);
                            }
                            else
                            {
                                count_so++;
                                System.Threading.Thread.Sleep(500);
                            }
                        }
                    }
                    //break because no need to iterate further
                    if (!error_so) break;
                }
            }

            // all device entries
            POSDevice.POSDeviceCollection poscol = POSDevice.GetInstances(scope, "");
            // Runs after the service object step so that, for "add", the device entry just created
            // for this port can receive the name.
            foreach (POSDevice pod in poscol)
            {
                // The device is matched by service object name and by its first path equal to the
                // given port.
                if (pod.SoName == "Custom POS Printer" && pod.Path0 == port)
                {
                    bool error_pod = true;
                    int count_pod = 0;
                    while (error_pod)
                    {
                        try
                        {
                            if(task == "add")
                            {
                                pod.AddName(service);
                            }
                            else if(task == "del")
                            {
                                pod.DeleteName(service);
                            }
                            error_pod = false;
                            break;
                        }
                        catch
                        {
                            // wait configuration.xml is unlocked
                            if (count_pod >= 10)
                            {
                                Console.Write("Unable to set Configuration.xml");
                                // Also exits with code 1 after the eleventh failed attempt.
                                System.Environment.Exit(1);
                            }
                            else
                            {
                                count_pod++;
                                System.Threading.Thread.Sleep(500);
                            }
                        }
                    }
                    //break because no need to iterate further
                    if (!error_pod) break;
                }
            }
        }
    }
}
