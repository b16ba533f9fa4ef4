// A stand-in for NETCONLib, the interop library of Windows' NetCon type library (hnetcfg.dll), which can't be had here.
// It gives one connection for each of this machine's network interfaces, and switches it with iproute2.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.NetworkInformation;

namespace NETCONLib
{
    /// <summary>
    /// Every call to EnumEveryConnection or NetConnectionProps builds new objects rather than
    /// returning cached ones. The props indexer only casts the connection it is given, so it works
    /// just on NetConnection objects from this stub, which carry both interfaces; Connect and
    /// Disconnect throw the ip tool's error text when it exits nonzero.
    /// </summary>
    public enum tagNETCON_MEDIATYPE
    {
        NCM_NONE = 0,
        NCM_LAN = 3
    }

    public interface INetConnection
    {
        void Connect();
        void Disconnect();
    }

    public interface INetConnectionProps
    {
        string DeviceName { get; }
        tagNETCON_MEDIATYPE MediaType { get; }
    }

    public interface INetSharingEveryConnectionCollection : IEnumerable
    {
    }

    public interface NetSharingManager
    {
        INetSharingEveryConnectionCollection EnumEveryConnection { get; }
        NetConnectionPropsIndexer NetConnectionProps { get; }
    }

    public class NetSharingManagerClass : NetSharingManager
    {
        public INetSharingEveryConnectionCollection EnumEveryConnection
        {
            get
            {
                NetConnectionCollection connections = new NetConnectionCollection();
                foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
                {
                    connections.Add(new NetConnection(nic));
                }
                return connections;
            }
        }

        public NetConnectionPropsIndexer NetConnectionProps
        {
            get { return new NetConnectionPropsIndexer(); }
        }
    }

    // C# declares no named indexed property, so mgr.NetConnectionProps[conn] indexes this instead.
    public class NetConnectionPropsIndexer
    {
        public INetConnectionProps this[INetConnection connection]
        {
            get { return (INetConnectionProps)connection; }
        }
    }

    class NetConnectionCollection : List<INetConnection>, INetSharingEveryConnectionCollection
    {
    }

    class NetConnection : INetConnection, INetConnectionProps
    {
        NetworkInterface nic;

        public NetConnection(NetworkInterface nic)
        {
            this.nic = nic;
        }

        public string DeviceName
        {
            get { return nic.Name; }
        }

        public tagNETCON_MEDIATYPE MediaType
        {
            get
            {
                if (nic.NetworkInterfaceType == NetworkInterfaceType.Ethernet || nic.NetworkInterfaceType == NetworkInterfaceType.Wireless80211)
                {
                    return tagNETCON_MEDIATYPE.NCM_LAN;
                }
                return tagNETCON_MEDIATYPE.NCM_NONE;
            }
        }

        public void Connect()
        {
            SetLink("up");
        }

        public void Disconnect()
        {
            SetLink("down");
        }

        void SetLink(string state)
        {
            ProcessStartInfo info = new ProcessStartInfo("ip", "link set dev " + nic.Name + " " + state);
            info.UseShellExecute = false;
            info.RedirectStandardError = true;
            using (Process ip = Process.Start(info))
            {
                string error = ip.StandardError.ReadToEnd();
                ip.WaitForExit();
                if (ip.ExitCode != 0)
                {
                    throw new Exception(error.Trim());
                }
            }
        }
    }
}
