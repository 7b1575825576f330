using System.Net;

namespace SkyLocatorTool
{
    /// <summary>
    /// One IPv4 address of one of the PC's network interfaces, as the interface list shows it.
    /// </summary>
    public class NetworkInterface
    {
        private string name;
        private IPAddress address;
        private IPAddress broadcastAddress;

        public NetworkInterface(string name, IPAddress address, IPAddress broadcastAddress)
        {
            this.name = name;
            this.address = address;
            this.broadcastAddress = broadcastAddress;
        }

        public IPAddress getAddress()
        {
            return address;
        }

        public IPAddress getBroadcastAddress()
        {
            return broadcastAddress;
        }

        public override string ToString()
        {
            return name + " - " + address;
        }
    }
}
