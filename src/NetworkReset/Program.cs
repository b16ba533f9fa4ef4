/*
 * Resets, disables or enables wired network connections from the command line. WMI's
 * Win32_NetworkAdapter list supplies adapter names and MAC addresses, and the NETCON sharing
 * manager supplies the connection objects that are disconnected and reconnected. Main reads a verb
 * from args[0]; for the MAC-based verbs, GetNetworkName first turns the MAC into an adapter name,
 * which is then matched against each LAN connection's device name. Both lookups run once at
 * startup, and every branch uses them.
 */
using System;
using System.Management;
using NETCONLib;
namespace NetworkReset
{
    class Program
    {
        static void Main(string[] args)
        {
            string QuerySqlText = "SELECT * From Win32_NetworkAdapter";
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(QuerySqlText);
            // Runs the WMI query here, before any argument check, so even the usage path pays for
            // both lookups.
            ManagementObjectCollection collection = searcher.Get();
            NetSharingManager mgr = new NetSharingManagerClass();
            // Every connection known to the sharing manager; each branch filters it down to LAN
            // connections itself.
            INetSharingEveryConnectionCollection Connections = mgr.EnumEveryConnection;
            // With no arguments, prints the usage text, beeps, waits for a key and returns before
            // the try block, so the completion message is not printed.
            if(args.Length==0)
            {
                Console.WriteLine("错误，没有指定参数");
                Console.WriteLine("可用参数为:");
                Console.WriteLine("list-列出所有有效的网卡名和MAC地址");
                Console.WriteLine("mac-重置指定MAC地址的网卡,MAC格式：XX:XX:XX:XX:XX:XX");
                Console.WriteLine("name-重置指定名称的网卡");
                Console.Beep(4000, 300);
                Console.WriteLine("按任意键退出...");
                Console.ReadKey();
                return;
            }
            try
            {
                // Lowercasing makes the verb case-insensitive; a verb that matches no case leaves
                // the switch untouched and only the completion message is printed.
                string cmd = args[0].ToLower();
                switch (cmd)
                {
                    case "list":
                        foreach (ManagementObject obj in collection)
                        {
                            // Adapters whose MAC is null are skipped, so only adapters that report
                            // an address are listed.
                            if (obj["macaddress"] != null)
                            {
                                Console.WriteLine("NetworkAdapter:");
                                Console.WriteLine("Name:" + obj["Name"].ToString());
                                Console.WriteLine("MAC:" + obj["macaddress"].ToString());
                            }
                        }
                        // Only this branch pauses for a key before the completion message.
                        Console.ReadKey();
                        break;
                    case "mac":
                        if (args.Length < 2)
                        {
                            // The catch block below handles this exception: it prints the message
                            // and then falls through to the completion line.
                            throw new Exception("参数错误");
                        }
                        string name = GetNetworkName(args[1], collection);
                        // Returning here skips the completion message that the other paths print.
                        if(name==null)
                        {
                            Console.WriteLine("未找到对应的MAC地址网卡");
                            return;
                        }
                        foreach (INetConnection conn in Connections)
                        {
                            INetConnectionProps prop = mgr.NetConnectionProps[conn];
                            // Only NCM_LAN connections qualify, and the WMI adapter name is
                            // compared to DeviceName case-insensitively by uppercasing both. Every
                            // matching connection is handled, not just the first.
                            if (prop.MediaType == tagNETCON_MEDIATYPE.NCM_LAN && prop.DeviceName.ToUpper() == name.ToUpper())
                            {
                                Console.WriteLine("正在重置:" + name);
                                // Disconnect followed by Connect is what makes this a reset rather
                                // than a plain stop or start.
                                conn.Disconnect();
                                conn.Connect();
                            }
                        }
                        break;
                    case "name":
                        if (args.Length < 2)
                        {
                            throw new Exception("参数错误");
                        }
                        foreach (INetConnection conn in Connections)
                        {
                            INetConnectionProps prop = mgr.NetConnectionProps[conn];
                            // The name verbs match args[1] directly against DeviceName, with no
                            // WMI lookup.
                            if (prop.MediaType == tagNETCON_MEDIATYPE.NCM_LAN && prop.DeviceName.ToUpper() == args[1].ToUpper())
                            {
                                Console.WriteLine("正在重置:" + args[1]);
                                conn.Disconnect();
                                conn.Connect();
                            }
                        }
                        break;
                    // Same lookup as "mac", but it only disconnects, so the adapter stays down.
                    case "dismac":
                        if (args.Length < 2)
                        {
                            throw new Exception("参数错误");
                        }
                        name = GetNetworkName(args[1], collection);
                        if (name == null)
                        {
                            Console.WriteLine("未找到对应的MAC地址网卡");
                            return;
                        }
                        foreach (INetConnection conn in Connections)
                        {
                            INetConnectionProps prop = mgr.NetConnectionProps[conn];
                            if (prop.MediaType == tagNETCON_MEDIATYPE.NCM_LAN && prop.DeviceName.ToUpper() == name.ToUpper())
                            {
                                Console.WriteLine("正在停止:" + name);
                                conn.Disconnect();
                            }
                        }
                        break;
                    case "disname":
                        if (args.Length < 2)
                        {
                            throw new Exception("参数错误");
                        }
                        foreach (INetConnection conn in Connections)
                        {
                            INetConnectionProps prop = mgr.NetConnectionProps[conn];
                            if (prop.MediaType == tagNETCON_MEDIATYPE.NCM_LAN && prop.DeviceName.ToUpper() == args[1].ToUpper())
                            {
                                Console.WriteLine("正在停止:" + args[1]);
                                conn.Disconnect();
                            }
                        }
                        break;
                    // Same lookup as "mac", but it only connects, bringing up an adapter that was
                    // stopped.
                    case "enmac":
                        if (args.Length < 2)
                        {
                            throw new Exception("参数错误");
                        }
                        name = GetNetworkName(args[1], collection);
                        if (name == null)
                        {
                            Console.WriteLine("未找到对应的MAC地址网卡");
                            return;
                        }
                        foreach (INetConnection conn in Connections)
                        {
                            INetConnectionProps prop = mgr.NetConnectionProps[conn];
                            if (prop.MediaType == tagNETCON_MEDIATYPE.NCM_LAN && prop.DeviceName.ToUpper() == name.ToUpper())
                            {
                                Console.WriteLine("正在启用:" + name);
                                conn.Connect();
                            }
                        }
                        break;
                    case "enname":
                        if (args.Length < 2)
                        {
                            throw new Exception("参数错误");
                        }
                        foreach (INetConnection conn in Connections)
                        {
                            INetConnectionProps prop = mgr.NetConnectionProps[conn];
                            if (prop.MediaType == tagNETCON_MEDIATYPE.NCM_LAN && prop.DeviceName.ToUpper() == args[1].ToUpper())
                            {
                                Console.WriteLine("正在启用:" + args[1]);
                                conn.Connect();
                            }
                        }
                        break;
                }
            }
            catch(Exception ex)
            {
                // Catches any failure inside the switch, including the argument checks and errors
                // raised by Connect or Disconnect. It reports only the message, and execution then
                // continues to the completion line.
                Console.WriteLine("执行时发生了错误:" + ex.Message);
            }
            Console.WriteLine("操作已完成");
        }
        /// <summary>
        /// Returns the WMI Name of the first adapter whose MAC equals the given one, or null when
        /// none matches.
        /// </summary>
        public static string GetNetworkName(string mac,ManagementObjectCollection collection)
        {
            foreach (ManagementObject obj in collection)
            {
                // This is exact string equality after uppercasing only the input. For example,
                // "aa:bb:cc:dd:ee:ff" becomes "AA:BB:CC:DD:EE:FF" and matches WMI's
                // colon-separated form, while "AA-BB-CC-DD-EE-FF" matches nothing.
                if (obj["macaddress"] != null && obj["macaddress"].ToString() == mac.ToUpper())
                {
                    return obj["Name"].ToString();
                }
            }
            return null;
        }
    }
}
