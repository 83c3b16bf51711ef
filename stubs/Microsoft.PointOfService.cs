// Stand-in for the POS for .NET SDK (Microsoft.PointOfService), which no package registry serves.
// It holds only what the service object uses: the attribute by which POS for .NET finds it.
using System;

namespace Microsoft.PointOfService
{
    public enum DeviceType { PosPrinter }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceObjectAttribute : Attribute
    {
        public ServiceObjectAttribute(DeviceType type, string name, string description, int major, int minor)
        {
        }
    }
}
