using System.Collections.Concurrent;
using System.Text;
using Xunit;

namespace SkyLocatorTool.Tests
{
    public class ProtocolTests
    {
        [Fact]
        public void AesRoundTripsAndRefusesShortOrUnprefixedData()
        {
            byte[] plain = Encoding.UTF8.GetBytes("{\"ObjectType\":2,\"Auth\":{\"ErrorCode\":\"S001\"}}");
            byte[] encrypted = AES256CBC.Encrypt(plain, AES256CBC.KWN_PASSWORD);
            Assert.Equal("Salted__", Encoding.ASCII.GetString(encrypted, 0, 8));
            Assert.Equal(plain, AES256CBC.Decrypt(encrypted, AES256CBC.KWN_PASSWORD));
            string longPassword = new string('p', 41);
            Assert.Equal(plain, AES256CBC.Decrypt(AES256CBC.Encrypt(plain, longPassword), longPassword));

            encrypted[0] = (byte)'X';
            Assert.Null(AES256CBC.Decrypt(encrypted, AES256CBC.KWN_PASSWORD));
            Assert.Null(AES256CBC.Decrypt(new byte[31], AES256CBC.KWN_PASSWORD));
        }

        [Fact]
        public void EmptyPayloadTravelsAsNoBytes()
        {
            using (DevicePeer peer = new DevicePeer())
            {
                DiscoveryServer server = peer.StartServer(new BlockingCollection<BasePacket>());
                // As MainWindow.Send_Click sends it.
                DiscoveryPacket packet = DiscoveryPacketAdapter.CreateSetRequest((int)DiscoveryPacket.OPERATION.OP_SET, 3);
                packet.setPayload(new byte[0]);
                packet.setDSession(new byte[] { 7, 8 });
                server.SendUnicast("127.0.0.2", packet);

                DevicePeer.Request request = peer.Receive();
                Assert.Equal(new byte[] { 7, 8 }, request.DSession);
                Assert.Empty(request.Payload);
            }
        }

        [Fact]
        public void ReceiverSkipsDatagramsThatAreNoAnswerAndKeepsListening()
        {
            using (DevicePeer peer = new DevicePeer())
            {
                BlockingCollection<BasePacket> received = new BlockingCollection<BasePacket>();
                peer.StartServer(received);
                DevicePeer.Request discover = new DevicePeer.Request { Operation = 1, Type = 1, KSession = "tool-session" };
                peer.Send(new byte[] { 1 });
                peer.Send(new byte[] { 1, 1, 0, 0 });
                peer.Send(new byte[] { 1, 1, 0, 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22, 23, 24, 25, 26, 27, 28, 29, 30, 31, 32 });
                peer.Answer(discover, new byte[] { 5 }, 2, null);

                BasePacket answer = DevicePeer.Take(received);
                Assert.Equal(new byte[] { 5 }, answer.clientUniqueId);
                Assert.Empty(received);
            }
        }
    }
}
