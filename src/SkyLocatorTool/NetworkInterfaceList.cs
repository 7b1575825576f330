using System;
using System.Collections;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace SkyLocatorTool
{
    public class NetworkInterfaceList
    {
        /// <summary>
        /// One entry for each IPv4 address of each interface that is not down, with the broadcast
        /// address worked out from the address and its mask.
        /// </summary>
        public static ArrayList ShowNetworkInterfaces()
        {
            ArrayList list = new ArrayList();
            foreach (System.Net.NetworkInformation.NetworkInterface nic in System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces())
            {
                // Only Down is skipped, so interfaces in states such as Unknown are still listed.
                if (nic.OperationalStatus == OperationalStatus.Down)
                {
                    continue;
                }
                foreach (UnicastIPAddressInformation info in nic.GetIPProperties().UnicastAddresses)
                {
                    // IPv6 is skipped because the broadcast calculation below needs 4-byte
                    // addresses and an IPv4 mask.
                    if (info.Address.AddressFamily != AddressFamily.InterNetwork)
                    {
                        continue;
                    }
                    byte[] address = info.Address.GetAddressBytes();
                    byte[] mask = info.IPv4Mask.GetAddressBytes();
                    byte[] broadcast = new byte[4];
                    for (int i = 0; i < 4; i++)
                    {
                        broadcast[i] = (byte)(address[i] | ~mask[i]);
                    }
                    list.Add(new NetworkInterface(nic.Name, info.Address, new IPAddress(broadcast)));
                }
            }
            return list;
        }

        public static string generateKSession()
        {
            // 32 hex digits without dashes, so it is ASCII and fits the KSession's one-byte count.
            return Guid.NewGuid().ToString("N");
        }
    }
}
