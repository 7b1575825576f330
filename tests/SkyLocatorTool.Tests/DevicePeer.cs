using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Web.Script.Serialization;
using Xunit;

namespace SkyLocatorTool.Tests
{
    /// <summary>
    /// A device's side of the protocol on loopback: reads requests byte by byte as DiscoveryPacket
    /// lays them out, and answers them.
    /// </summary>
    class DevicePeer : IDisposable
    {
        public static readonly JavaScriptSerializer Json = new JavaScriptSerializer();
        /// <summary>
        /// Port 0 picks any free port. Port reads it back so the server can send there.
        /// </summary>
        private readonly UdpClient udp = new UdpClient(new IPEndPoint(IPAddress.Any, 0));
        private IPEndPoint lastFrom;

        public DevicePeer()
        {
            // Five seconds, so a request that never comes fails the test instead of hanging it.
            udp.Client.ReceiveTimeout = 5000;
        }

        public int Port
        {
            get { return ((IPEndPoint)udp.Client.LocalEndPoint).Port; }
        }

        public Request Receive()
        {
            // lastFrom keeps the sender, so that Answer and Send reply to the server's current
            // socket.
            byte[] data = udp.Receive(ref lastFrom);
            Request request = new Request();
            request.Operation = data[0];
            request.Type = data[1];
            // Parsed by hand, not with DiscoveryPacket.Parse, so the test checks the bytes ToBytes
            // writes. With "tool-session", the count 12 is at byte 2, the text at 3 to 14, and the
            // DSession count at 15.
            request.KSession = Encoding.ASCII.GetString(data, 3, data[2]);
            int index = 3 + data[2];
            request.DSession = data.Skip(index + 1).Take(data[index]).ToArray();
            request.Payload = data.Skip(index + 1 + data[index]).ToArray();
            // An empty payload means no body, as in the discover broadcast.
            if (request.Payload.Length > 0)
            {
                // DeserializeObject gives nested dictionaries, which Part reads.
                request.Body = (Dictionary<string, object>)Json.DeserializeObject(Encoding.UTF8.GetString(AES256CBC.Decrypt(request.Payload, AES256CBC.KWN_PASSWORD)));
            }
            return request;
        }

        public void Answer(Request request, byte[] dsession, int objectType, object configData)
        {
            BasePacket body = new BasePacket();
            body.Auth = new UserAuth();
            body.ObjectType = objectType;
            body.ConfigData = configData;
            DiscoveryPacket answer = new DiscoveryPacket(request.Operation, request.Type);
            answer.setKSession(request.KSession);
            // This reaches the server's callback as clientUniqueId.
            answer.setDSession(dsession);
            answer.setPayload(Json.Serialize(body));
            Send(answer.ToBytes());
        }

        public void Send(byte[] data)
        {
            udp.Send(data, data.Length, lastFrom);
        }

        public void Dispose()
        {
            udp.Close();
        }

        /// <summary>
        /// A DiscoveryServer on the loopback entry of the interface list, pointed at this peer,
        /// started, and its discovery broadcast read.
        /// </summary>
        public DiscoveryServer StartServer(BlockingCollection<BasePacket> received)
        {
            DiscoveryServer server = new DiscoveryServer(Loopback(), Port, "tool-session");
            // Add runs on the server's receiver thread; the collection lets the test wait for it.
            server.setCallBack(received.Add);
            server.start();
            Request discover = Receive();
            Assert.Equal(new[] { 1, 1 }, new[] { discover.Operation, discover.Type });
            Assert.Equal("tool-session", discover.KSession);
            Assert.Empty(discover.DSession);
            Assert.Empty(discover.Payload);
            return server;
        }

        public static NetworkInterface Loopback()
        {
            // Needs an IPv4 loopback entry, and First throws when there is none.
            return NetworkInterfaceList.ShowNetworkInterfaces().Cast<NetworkInterface>()
                .First(ni => ni.getBroadcastAddress().Equals(IPAddress.Parse("127.255.255.255")));
        }

        public static BasePacket Take(BlockingCollection<BasePacket> received)
        {
            BasePacket packet;
            // Waits five seconds, the same as the socket timeout.
            Assert.True(received.TryTake(out packet, 5000), "no packet reached the callback");
            return packet;
        }

        public class Request
        {
            public int Operation;
            public int Type;
            public string KSession;
            public byte[] DSession;
            public byte[] Payload;
            public Dictionary<string, object> Body;

            public Dictionary<string, object> Part(string name)
            {
                return (Dictionary<string, object>)Body[name];
            }
        }
    }
}
