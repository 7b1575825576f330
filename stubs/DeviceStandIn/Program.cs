// Stand-in for the radio devices that SkyLocatorTool manages, for trying the tool without one.
// It is not a device: one UDP socket answers the tool's requests for each device
// listed in a JSON file, through the tool's own protocol classes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Web.Script.Serialization;

namespace SkyLocatorTool.DeviceStandIn
{
    class Radio
    {
        public string UserName { get; set; }
        public string Password { get; set; }
        public Device Config { get; set; }

        public string first;
        public byte[] dSession;
        public DateTime started;
        public string code;
    }

    class Program
    {
        static readonly JavaScriptSerializer serializer = new JavaScriptSerializer();
        static readonly Random random = new Random();

        static void Main(string[] args)
        {
            int port = 52619;
            string file = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--port")
                {
                    port = int.Parse(args[++i]);
                }
                else
                {
                    file = args[i];
                }
            }
            if (file == null)
            {
                Console.WriteLine("usage: DeviceStandIn.exe devices.json [--port N]");
                return;
            }
            List<Radio> radios = serializer.Deserialize<List<Radio>>(File.ReadAllText(file));
            foreach (Radio radio in radios)
            {
                radio.first = serializer.Serialize(radio.Config);
                radio.dSession = new byte[8];
                random.NextBytes(radio.dSession);
                radio.started = DateTime.Now;
            }
            UdpClient udp = new UdpClient(new IPEndPoint(IPAddress.Any, port));
            Console.WriteLine("Device stand-in: " + radios.Count + " devices on UDP port " + port);
            while (true)
            {
                IPEndPoint from = null;
                byte[] data = udp.Receive(ref from);
                DiscoveryPacket request;
                BasePacket body;
                try
                {
                    request = DiscoveryPacket.Parse(data);
                    body = DiscoveryPacketAdapter.ToBasePacket(request);
                }
                catch (Exception e)
                {
                    Console.WriteLine("Skipped a datagram from " + from + ": " + e.Message);
                    continue;
                }
                Console.WriteLine("Request from " + from + ": operation " + request.getOperation() + ", type " + request.getType());
                if (request.getOperation() == (int)DiscoveryPacket.OPERATION.OP_DISCOVER)
                {
                    foreach (Radio radio in radios)
                    {
                        TimeSpan up = DateTime.Now - radio.started;
                        radio.Config.UpTime = string.Format("{0:00}:{1:00}:{2:00}:{3:00}", up.Days, up.Hours, up.Minutes, up.Seconds);
                        Answer(udp, from, request, radio, Packet(1, null, radio.Config));
                    }
                    continue;
                }
                Radio target = radios.Find(r => r.dSession.SequenceEqual(request.getDSession()));
                if (target == null)
                {
                    Console.WriteLine("No device has that DSession: no answer");
                    continue;
                }
                Answer(udp, from, request, target, Handle(target, request, body ?? new BasePacket()));
            }
        }

        static BasePacket Handle(Radio radio, DiscoveryPacket request, BasePacket body)
        {
            UserAuth auth = body.Auth ?? new UserAuth();
            bool authorized = auth.UserName == radio.UserName && auth.Password == radio.Password;
            if (request.getOperation() == (int)DiscoveryPacket.OPERATION.OP_REBOOT)
            {
                if (!authorized)
                {
                    return Packet(2, "F001", null);
                }
                radio.started = DateTime.Now;
                return Packet(2, "S003", null);
            }
            if (request.getType() == 2)
            {
                if (!authorized)
                {
                    return Packet(2, "F001", null);
                }
                IPConfig config = serializer.ConvertToType<IPConfig>(body.ConfigData) ?? new IPConfig();
                if (!SameSubnet(config.NewAddress, config.Gateway, config.Mask))
                {
                    return Packet(2, "F002", null);
                }
                radio.Config.Address = config.NewAddress;
                radio.Config.Gateway = config.Gateway;
                radio.Config.Mask = config.Mask;
                radio.Config.SysName = config.SysName;
                return Packet(2, "S001", null);
            }
            ValidateVO validate = body.ConfigData == null ? new ValidateVO() : serializer.ConvertToType<ValidateVO>(body.ConfigData);
            if ("1".Equals(radio.Config.ResetLogic))
            {
                if (!authorized)
                {
                    return Packet(2, "F001", null);
                }
                Reset(radio);
                return Packet(2, "S002", null);
            }
            if ("2".Equals(validate.ReqNum))
            {
                if (radio.code == null || radio.code != validate.Validate)
                {
                    return Packet(2, "F003", null);
                }
                Reset(radio);
                return Packet(2, "S002", null);
            }
            radio.code = random.Next(100000, 1000000).ToString();
            ValidateVO answer = new ValidateVO();
            answer.Validate = radio.code;
            answer.ReqNum = "1";
            return Packet(3, null, answer);
        }

        static void Reset(Radio radio)
        {
            radio.Config = serializer.Deserialize<Device>(radio.first);
            radio.code = null;
        }

        static bool SameSubnet(string address, string gateway, string mask)
        {
            IPAddress a, g, m;
            if (!IPAddress.TryParse(address, out a) || !IPAddress.TryParse(gateway, out g) || !IPAddress.TryParse(mask, out m))
            {
                return false;
            }
            byte[] ab = a.GetAddressBytes(), gb = g.GetAddressBytes(), mb = m.GetAddressBytes();
            for (int i = 0; i < mb.Length; i++)
            {
                if ((ab[i] & mb[i]) != (gb[i] & mb[i]))
                {
                    return false;
                }
            }
            return true;
        }

        static BasePacket Packet(int objectType, string errorCode, object configData)
        {
            BasePacket packet = new BasePacket();
            packet.Auth = new UserAuth();
            packet.Auth.ErrorCode = errorCode;
            packet.ConfigData = configData;
            packet.ObjectType = objectType;
            return packet;
        }

        static void Answer(UdpClient udp, IPEndPoint to, DiscoveryPacket request, Radio radio, BasePacket body)
        {
            DiscoveryPacket answer = new DiscoveryPacket(request.getOperation(), request.getType());
            answer.setKSession(request.getKSession());
            answer.setDSession(radio.dSession);
            answer.setPayload(serializer.Serialize(body));
            byte[] data = answer.ToBytes();
            udp.Send(data, data.Length, to);
            Console.WriteLine("Answer to " + to + " from " + radio.Config.Address + ": ObjectType " + body.ObjectType + ", ErrorCode " + body.Auth.ErrorCode);
        }
    }
}
