/*
 * Wraps WMI ServiceObject instances without compile-time types. GetInstances runs a SelectQuery
 * for class ServiceObject in the given scope and wraps each object found. Name reads a property by
 * its string key, and AddDevice and DeleteDevice invoke the WMI method of the same name with the
 * device path.
 */
using System.Collections;
using System.Linq;
using System.Management;

namespace XMLConfigurator.ROOT.MICROSOFTPOINTOFSERVICE
{
    /// <summary>
    /// The WMI class ServiceObject, as Visual Studio's "Generate Managed Class" wraps it; only the
    /// members Program uses.
    /// </summary>
    public class ServiceObject
    {
        private ManagementObject PrivateLateBoundObject;

        public ServiceObject(ManagementObject theObject)
        {
            PrivateLateBoundObject = theObject;
        }

        public string Name
        {
            get { return (string)PrivateLateBoundObject["Name"]; }
        }

        public void AddDevice(string Path)
        {
            // The path is passed as the method's only positional argument. The return value is
            // dropped, so a refused change reaches the caller only as an exception.
            PrivateLateBoundObject.InvokeMethod("AddDevice", new object[] { Path });
        }

        public void DeleteDevice(string Path)
        {
            PrivateLateBoundObject.InvokeMethod("DeleteDevice", new object[] { Path });
        }

        public static ServiceObjectCollection GetInstances(ManagementScope mgmtScope, string condition)
        {
            // The query runs once, at Get(). The collection then only wraps those results.
            return new ServiceObjectCollection(new ManagementObjectSearcher(mgmtScope, new SelectQuery("ServiceObject", condition)).Get());
        }

        public class ServiceObjectCollection : IEnumerable
        {
            private ManagementObjectCollection privColObj;

            public ServiceObjectCollection(ManagementObjectCollection objCollection)
            {
                privColObj = objCollection;
            }

            public IEnumerator GetEnumerator()
            {
                // Each enumeration creates new ServiceObject wrappers. The enumerator is
                // non-generic, so a foreach needs a typed loop variable to get ServiceObject back.
                return privColObj.Cast<ManagementObject>().Select(obj => new ServiceObject(obj)).GetEnumerator();
            }
        }
    }
}
