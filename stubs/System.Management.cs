// A stand-in for System.Management (WMI), a Windows service that can't be had here.
// It answers the program's Win32_NetworkAdapter query from this machine's network interfaces:
// Name is the interface's name, MACAddress its hardware address as WMI writes it, null where it has none.
using System.Collections.Generic;
using System.Net.NetworkInformation;

namespace System.Management
{
    public class ManagementObjectSearcher
    {
        /// <summary>
        /// The query is ignored, so Get lists every interface, where WMI would run the given WQL
        /// query.
        /// </summary>
        public ManagementObjectSearcher(string queryString)
        {
        }

        public ManagementObjectCollection Get()
        {
            ManagementObjectCollection collection = new ManagementObjectCollection();
            foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                byte[] address = nic.GetPhysicalAddress().GetAddressBytes();
                string mac = null;
                if (address.Length > 0)
                {
                    mac = BitConverter.ToString(address).Replace('-', ':');
                }
                ManagementObject obj = new ManagementObject();
                obj.Properties["Name"] = nic.Name;
                obj.Properties["MACAddress"] = mac;
                collection.Add(obj);
            }
            return collection;
        }
    }

    public class ManagementObjectCollection : List<ManagementObject>
    {
    }

    public class ManagementObject
    {
        internal Dictionary<string, object> Properties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public object this[string propertyName]
        {
            get { return Properties[propertyName]; }
        }
    }
}
