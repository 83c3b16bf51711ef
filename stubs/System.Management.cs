// Stand-in for System.Management and the POS for .NET WMI provider (root\microsoftpointofservice),
// which Mono does not have. It holds only what the classes ServiceObject and POSDevice call, and
// does the provider's work on Configuration.xml in the current directory: each ServiceObject
// element is a ServiceObject instance (Name), each Device element in it a POSDevice instance
// (SoName, Path) holding LogicalName elements. A query's condition is not evaluated.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace System.Management
{
    public class ManagementScope
    {
        internal readonly string ConfigurationFile = Path.Combine(Directory.GetCurrentDirectory(), "Configuration.xml");

        public ManagementScope(string path)
        {
        }

        public void Connect()
        {
            if (!File.Exists(ConfigurationFile))
                throw new FileNotFoundException("POS for .NET is not installed", ConfigurationFile);
        }
    }

    public class SelectQuery
    {
        internal readonly string ClassName;

        public SelectQuery(string className, string condition)
        {
            ClassName = className;
        }
    }

    public class ManagementObjectSearcher
    {
        private readonly ManagementScope scope;
        private readonly SelectQuery query;

        public ManagementObjectSearcher(ManagementScope scope, SelectQuery query)
        {
            this.scope = scope;
            this.query = query;
        }

        public ManagementObjectCollection Get()
        {
            ManagementObjectCollection instances = new ManagementObjectCollection();
            foreach (XElement serviceObject in XDocument.Load(scope.ConfigurationFile).Root.Elements("ServiceObject"))
            {
                string soName = (string)serviceObject.Attribute("Name");
                if (query.ClassName == "ServiceObject")
                    instances.Add(new ManagementObject(scope.ConfigurationFile, soName, null));
                else if (query.ClassName == "POSDevice")
                    foreach (XElement device in serviceObject.Elements("Device"))
                        instances.Add(new ManagementObject(scope.ConfigurationFile, soName, (string)device.Attribute("Path")));
            }
            return instances;
        }
    }

    public class ManagementObjectCollection : List<ManagementObject>
    {
    }

    public class ManagementObject
    {
        private readonly string file;
        private readonly string soName;
        private readonly string path; // null for a ServiceObject instance
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        internal ManagementObject(string file, string soName, string path)
        {
            this.file = file;
            this.soName = soName;
            this.path = path;
            if (path == null)
            {
                properties["Name"] = soName;
            }
            else
            {
                properties["SoName"] = soName;
                properties["Path"] = path;
            }
        }

        public object this[string propertyName]
        {
            get { return properties[propertyName]; }
        }

        /// <summary>
        /// AddDevice and DeleteDevice on a ServiceObject add or remove its Device of that Path; AddName
        /// and DeleteName on a POSDevice add or remove its LogicalName. Adding what is there, or
        /// deleting what is not, throws, as a failed WMI method does, and leaves the file as it was.
        /// </summary>
        public object InvokeMethod(string methodName, object[] args)
        {
            XDocument configuration = XDocument.Load(file);
            XElement target = Child(configuration.Root, "ServiceObject", "Name", soName);
            string element = "Device", attribute = "Path", value = (string)args[0];
            if (path != null)
            {
                target = Child(target, element, attribute, path);
                element = "LogicalName";
                attribute = "Name";
            }
            XElement existing = Child(target, element, attribute, value);
            if (methodName.StartsWith("Add"))
            {
                if (existing != null) throw new InvalidOperationException(element + " " + value + " is already there");
                target.Add(new XElement(element, new XAttribute(attribute, value)));
            }
            else
            {
                if (existing == null) throw new InvalidOperationException(element + " " + value + " is not there");
                existing.Remove();
            }
            configuration.Save(file);
            return null;
        }

        private static XElement Child(XElement parent, string element, string attribute, string value)
        {
            return parent.Elements(element).FirstOrDefault(e => (string)e.Attribute(attribute) == value);
        }
    }
}
