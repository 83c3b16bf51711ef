/*
 * Wraps a WMI POSDevice instance so callers can read its service object name and path, and can
 * call AddName or DeleteName on the late-bound object by name. GetInstances runs a select query
 * for the POSDevice class in the given scope. It returns a collection whose enumerator wraps each
 * result in a new POSDevice.
 */
using System.Collections;
using System.Linq;
using System.Management;

namespace XMLConfigurator.ROOT.MICROSOFTPOINTOFSERVICE
{
    /// <summary>
    /// The WMI class POSDevice, as Visual Studio's "Generate Managed Class" wraps it; only the
    /// members Program uses. Path0 is the WMI property Path, renamed since Path names the object's
    /// own path.
    /// </summary>
    public class POSDevice
    {
        /// <summary>
        /// Every property read and method call goes through this object. The constructor stores it
        /// as given, without checking it.
        /// </summary>
        private ManagementObject PrivateLateBoundObject;

        public POSDevice(ManagementObject theObject)
        {
            PrivateLateBoundObject = theObject;
        }

        public string SoName
        {
            // A null property value casts to null, but a non-string value throws
            // InvalidCastException.
            get { return (string)PrivateLateBoundObject["SoName"]; }
        }

        public string Path0
        {
            get { return (string)PrivateLateBoundObject["Path"]; }
        }

        public void AddName(string Name)
        {
            // Any failure surfaces as an exception, which Program's retry loop catches.
            PrivateLateBoundObject.InvokeMethod("AddName", new object[] { Name });
        }

        public void DeleteName(string Name)
        {
            PrivateLateBoundObject.InvokeMethod("DeleteName", new object[] { Name });
        }

        public static POSDeviceCollection GetInstances(ManagementScope mgmtScope, string condition)
        {
            return new POSDeviceCollection(new ManagementObjectSearcher(mgmtScope, new SelectQuery("POSDevice", condition)).Get());
        }

        public class POSDeviceCollection : IEnumerable
        {
            private ManagementObjectCollection privColObj;

            public POSDeviceCollection(ManagementObjectCollection objCollection)
            {
                privColObj = objCollection;
            }

            public IEnumerator GetEnumerator()
            {
                // Each POSDevice is created only when enumeration reaches it. The enumerator is
                // non-generic, so foreach casts each item back to POSDevice.
                return privColObj.Cast<ManagementObject>().Select(obj => new POSDevice(obj)).GetEnumerator();
            }
        }
    }
}
