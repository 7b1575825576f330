using System.Collections.Concurrent;
using System.Collections.Generic;
using Xunit;

namespace SkyLocatorTool.Tests
{
    /// <summary>
    /// Each job's requests built as its window builds them, sent through DiscoveryServer on loopback.
    /// </summary>
    public class JobTests
    {
        private static Dictionary<string, object> Announcement(string address, string mac)
        {
            // The Device fields an announcement carries; the others stay null.
            return new Dictionary<string, object> { { "Address", address }, { "Mac", mac }, { "SysName", "radio" }, { "ResetLogic", "0" } };
        }

        // As MainWindow.DataReceived turns an announcement into a row.
        private static Device ToDevice(BasePacket packet)
        {
            // ConfigData arrives as a dictionary, so it is serialized again to reach Device.
            Device d = DevicePeer.Json.Deserialize<Device>(DevicePeer.Json.Serialize(packet.ConfigData));
            // The session comes from the datagram, not from the JSON.
            d.DSession = packet.clientUniqueId;
            return d;
        }

        [Fact]
        public void ScanFindsAnnouncedDevicesAndRescansAfterReinitialize()
        {
            using (DevicePeer peer = new DevicePeer())
            {
                BlockingCollection<BasePacket> received = new BlockingCollection<BasePacket>();
                DiscoveryServer server = peer.StartServer(received);
                // StartServer already read the broadcast, so the request is rebuilt with the same
                // header.
                DevicePeer.Request discover = new DevicePeer.Request { Operation = 1, Type = 1, KSession = "tool-session" };
                // Two DSessions, so two devices answer from one peer socket.
                peer.Answer(discover, new byte[] { 1, 1 }, 1, Announcement("127.0.0.2", "02:00:00:00:00:02"));
                peer.Answer(discover, new byte[] { 2, 2 }, 1, Announcement("127.0.0.3", "02:00:00:00:00:03"));

                Device first = ToDevice(DevicePeer.Take(received));
                Device second = ToDevice(DevicePeer.Take(received));
                // Relies on the two answers reaching the callback in the order they were sent.
                Assert.Equal(new[] { "127.0.0.2", "127.0.0.3" }, new[] { first.Address, second.Address });
                Assert.Equal("02:00:00:00:00:03", second.Mac);
                Assert.Equal(new byte[] { 2, 2 }, second.DSession);

                // The old socket is closed here, so answers must reach the new one.
                server.Reinitialize(DevicePeer.Loopback());
                server.sendBroadCast();
                // Reading the new broadcast moves lastFrom to the new socket, so the answer below
                // reaches it.
                DevicePeer.Request again = peer.Receive();
                Assert.Equal(new[] { 1, 1 }, new[] { again.Operation, again.Type });
                peer.Answer(again, new byte[] { 1, 1 }, 1, Announcement("127.0.0.2", "02:00:00:00:00:02"));
                Assert.Equal("127.0.0.2", ToDevice(DevicePeer.Take(received)).Address);
            }
        }

        [Fact]
        public void ModifyRequestCarriesSessionsCredentialsAndSettings()
        {
            using (DevicePeer peer = new DevicePeer())
            {
                DiscoveryServer server = peer.StartServer(new BlockingCollection<BasePacket>());
                // As ModifySettings.OnClickApply builds it.
                IPConfig config = new IPConfig { NewAddress = "127.0.0.9", Gateway = "127.0.0.1", Mask = "255.0.0.0", SysName = "roof" };
                BasePacket body = new BasePacket { Auth = new UserAuth { UserName = "admin", Password = "secret", ErrorCode = "" }, ConfigData = config };
                DiscoveryPacket packet = DiscoveryPacketAdapter.CreateSetRequest((int)DiscoveryPacket.OPERATION.OP_SET, 2);
                packet.setPayload(DevicePeer.Json.Serialize(body));
                // Set after the payload; the order does not matter, since ToBytes reads both only
                // when sending.
                packet.setDSession(new byte[] { 7, 8 });
                server.SendUnicast("127.0.0.2", packet);

                DevicePeer.Request request = peer.Receive();
                Assert.Equal(new[] { 2, 2 }, new[] { request.Operation, request.Type });
                Assert.Equal("tool-session", request.KSession);
                Assert.Equal(new byte[] { 7, 8 }, request.DSession);
                // The password travels inside the encrypted JSON and can be read here only after
                // decryption.
                Assert.Equal("secret", request.Part("Auth")["Password"]);
                Assert.Equal("127.0.0.9", request.Part("ConfigData")["NewAddress"]);
            }
            using (IPChangeForm form = new IPChangeForm())
            {
                // Also checks that the password box masks its input.
                Assert.NotEqual('\0', ((System.Windows.Forms.TextBox)form.Controls["password"]).PasswordChar);
            }
        }

        [Fact]
        public void RebootRequestCarriesSessionsAndCredentials()
        {
            using (DevicePeer peer = new DevicePeer())
            {
                DiscoveryServer server = peer.StartServer(new BlockingCollection<BasePacket>());
                // As RebootForm.OnClickReboot builds it in reboot mode.
                BasePacket body = new BasePacket { Auth = new UserAuth { UserName = "admin", Password = "secret", ErrorCode = "" } };
                // A reboot sends the discover type, 1, as its type.
                DiscoveryPacket packet = DiscoveryPacketAdapter.CreateSetRequest((int)DiscoveryPacket.OPERATION.OP_REBOOT, (int)DiscoveryPayload.DiscoveryType.Discovery);
                packet.setDSession(new byte[] { 7, 8 });
                packet.setPayload(DevicePeer.Json.Serialize(body));
                server.SendUnicast("127.0.0.2", packet);

                DevicePeer.Request request = peer.Receive();
                Assert.Equal(new[] { 3, 1 }, new[] { request.Operation, request.Type });
                Assert.Equal("tool-session", request.KSession);
                Assert.Equal(new byte[] { 7, 8 }, request.DSession);
                Assert.Equal("admin", request.Part("Auth")["UserName"]);
                // JavaScriptSerializer writes null properties too, so the key is present with a
                // null value.
                Assert.Null(request.Body["ConfigData"]);
            }
        }

        [Fact]
        public void ResetFirstStepBringsBackTheDevicesCodeForItsRow()
        {
            using (DevicePeer peer = new DevicePeer())
            {
                BlockingCollection<BasePacket> received = new BlockingCollection<BasePacket>();
                DiscoveryServer server = peer.StartServer(received);
                // As MainWindow.OnResetClick builds it.
                BasePacket body = new BasePacket { Auth = new UserAuth(), ConfigData = new ValidateVO { Validate = "", ReqNum = "1" } };
                DiscoveryPacket packet = DiscoveryPacketAdapter.CreateSetRequest((int)DiscoveryPacket.OPERATION.OP_SET, 3);
                packet.setDSession(new byte[] { 7, 8 });
                packet.setPayload(DevicePeer.Json.Serialize(body));
                server.SendUnicast("127.0.0.2", packet);

                DevicePeer.Request request = peer.Receive();
                Assert.Equal(new[] { 2, 3 }, new[] { request.Operation, request.Type });
                Assert.Equal("1", request.Part("ConfigData")["ReqNum"]);
                // ObjectType 3 marks the answer that carries the code.
                peer.Answer(request, new byte[] { 7, 8 }, 3, new ValidateVO { Validate = "482913", ReqNum = "1" });

                // As MainWindow.ShowResetValidateDialog reads it.
                BasePacket answer = DevicePeer.Take(received);
                Assert.Equal(3, answer.ObjectType);
                Assert.Equal(new byte[] { 7, 8 }, answer.clientUniqueId);
                // Serialized again because ConfigData comes back as a dictionary.
                ValidateVO code = DevicePeer.Json.Deserialize<ValidateVO>(DevicePeer.Json.Serialize(answer.ConfigData));
                Assert.Equal("482913", code.Validate);
            }
        }

        [Fact]
        public void CsvRowHoldsTheGridColumnsInOrder()
        {
            Device d = new Device { Address = "127.0.0.2", Mac = "02:00:00:00:00:02", SysName = "roof", Firmware = "2.1", UpTime = "00:01:02:03", ModelNum = "SL-200", RadioMode = "AP", LinkType = "PtMP", Gateway = "127.0.0.1" };
            // Gateway is set but left out: the row holds only the eight grid columns.
            Assert.Equal("127.0.0.2,02:00:00:00:00:02,roof,2.1,00:01:02:03,SL-200,AP,PtMP\n", d.GetCSV());
        }
    }
}
