using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace SkyLocatorTool
{
    public delegate void WorkCompletedCallBack(BasePacket packet);

    /// <summary>
    /// One UDP socket on the chosen interface: it broadcasts discovery requests, sends requests to
    /// single devices, and hands each answer to the callback from a background thread.
    /// </summary>
    public class DiscoveryServer
    {
        private NetworkInterface networkInterface;
        private int port;
        private string ksession;
        private UdpClient client;
        private WorkCompletedCallBack callBack;

        public DiscoveryServer(NetworkInterface ni, int port, string ksession)
        {
            this.networkInterface = ni;
            this.port = port;
            this.ksession = ksession;
        }

        public void setCallBack(WorkCompletedCallBack callBack)
        {
            this.callBack = callBack;
        }

        public void start()
        {
            Bind();
            sendBroadCast();
        }

        /// <summary>
        /// Moves to another interface; the receiver of the old socket ends when it is closed.
        /// </summary>
        public void Reinitialize(NetworkInterface ni)
        {
            client.Close();
            networkInterface = ni;
            Bind();
        }

        private void Bind()
        {
            client = new UdpClient(new IPEndPoint(networkInterface.getAddress(), 0));
            client.EnableBroadcast = true;
            Thread receiver = new Thread(Receive);
            receiver.IsBackground = true;
            receiver.Start(client);
        }

        public void sendBroadCast()
        {
            sendBroadCast(networkInterface, networkInterface.getBroadcastAddress());
        }

        public void sendBroadCast(NetworkInterface ni, IPAddress broadcastAddress)
        {
            Send(new IPEndPoint(broadcastAddress, port), DiscoveryPacketAdapter.CreateDiscoverRequest());
        }

        public void SendUnicast(string address, DiscoveryPacket packet)
        {
            Send(new IPEndPoint(IPAddress.Parse(address), port), packet);
        }

        private void Send(IPEndPoint endPoint, DiscoveryPacket packet)
        {
            packet.setKSession(ksession);
            byte[] data = packet.ToBytes();
            client.Send(data, data.Length, endPoint);
        }

        /// <summary>
        /// Runs until its socket is closed; a datagram that is no packet of the protocol is skipped.
        /// </summary>
        private void Receive(object socket)
        {
            UdpClient udp = (UdpClient)socket;
            while (true)
            {
                byte[] data;
                try
                {
                    IPEndPoint from = null;
                    data = udp.Receive(ref from);
                }
                catch (Exception)
                {
                    return;
                }
                BasePacket packet = null;
                try
                {
                    packet = DiscoveryPacketAdapter.ToBasePacket(DiscoveryPacket.Parse(data));
                }
                catch (Exception)
                {
                }
                if (packet != null && callBack != null)
                {
                    callBack(packet);
                }
            }
        }
    }
}
