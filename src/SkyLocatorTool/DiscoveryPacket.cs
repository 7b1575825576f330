using System;
using System.IO;
using System.Text;

namespace SkyLocatorTool
{
    /// <summary>
    /// One datagram: operation, type, KSession and DSession (each a count byte then its bytes),
    /// then the payload, which travels encrypted with AES256CBC unless it is empty.
    /// </summary>
    public class DiscoveryPacket
    {
        public enum OPERATION
        {
            OP_DISCOVER = 1,
            OP_SET = 2,
            OP_REBOOT = 3
        }

        private byte operation;
        private byte type;
        private byte[] kSession = new byte[0];
        private byte[] dSession = new byte[0];
        private byte[] payload = new byte[0];

        public DiscoveryPacket(int operation, int type)
        {
            // Only the low byte of each is kept, so 257 would go out as 1.
            this.operation = (byte)operation;
            this.type = (byte)type;
        }

        public int getOperation()
        {
            return operation;
        }

        public int getType()
        {
            return type;
        }

        public void setKSession(string ksession)
        {
            // Characters outside ASCII are sent as '?', so a KSession should stay ASCII.
            kSession = Encoding.ASCII.GetBytes(ksession);
        }

        public string getKSession()
        {
            return Encoding.ASCII.GetString(kSession);
        }

        public void setDSession(byte[] dsession)
        {
            // Keeps the caller's array, not a copy. It must not be null, because ToBytes reads its
            // Length.
            dSession = dsession;
        }

        public byte[] getDSession()
        {
            return dSession;
        }

        public void setPayload(string payload)
        {
            setPayload(Encoding.UTF8.GetBytes(payload));
        }

        public void setPayload(byte[] payload)
        {
            this.payload = payload;
        }

        public byte[] getPayload()
        {
            return payload;
        }

        public byte[] ToBytes()
        {
            MemoryStream stream = new MemoryStream();
            stream.WriteByte(operation);
            stream.WriteByte(type);
            // Each count is one byte, so a session field holds at most 255 bytes. A 32-character
            // KSession writes 0x20 and then 32 bytes.
            stream.WriteByte((byte)kSession.Length);
            stream.Write(kSession, 0, kSession.Length);
            stream.WriteByte((byte)dSession.Length);
            stream.Write(dSession, 0, dSession.Length);
            // An empty payload adds no bytes at all, which Parse reads back as an empty remainder,
            // that is, as no payload.
            if (payload.Length > 0)
            {
                byte[] encrypted = AES256CBC.Encrypt(payload, AES256CBC.KWN_PASSWORD);
                stream.Write(encrypted, 0, encrypted.Length);
            }
            return stream.ToArray();
        }

        /// <summary>
        /// Reads a datagram; the payload comes back decrypted, or null when it cannot be.
        /// </summary>
        public static DiscoveryPacket Parse(byte[] data)
        {
            // Fields are read in the order ToBytes writes them. A datagram shorter than its counts
            // claim throws here.
            DiscoveryPacket packet = new DiscoveryPacket(data[0], data[1]);
            int index = 2;
            packet.kSession = ReadField(data, ref index);
            packet.dSession = ReadField(data, ref index);
            byte[] rest = new byte[data.Length - index];
            Array.Copy(data, index, rest, 0, rest.Length);
            packet.payload = rest.Length > 0 ? AES256CBC.Decrypt(rest, AES256CBC.KWN_PASSWORD) : rest;
            return packet;
        }

        /// <summary>
        /// One count byte and then that many bytes; index ends just past them. For example, at
        /// index 2 with count 3 the field is bytes 3 to 5 and index becomes 6.
        /// </summary>
        private static byte[] ReadField(byte[] data, ref int index)
        {
            byte[] field = new byte[data[index]];
            Array.Copy(data, index + 1, field, 0, field.Length);
            index += 1 + field.Length;
            return field;
        }
    }
}
