using System.Text;
using System.Web.Script.Serialization;

namespace SkyLocatorTool
{
    /// <summary>
    /// Builds requests, and turns a received DiscoveryPacket into the BasePacket its JSON holds.
    /// </summary>
    public class DiscoveryPacketAdapter
    {
        public static DiscoveryPacket CreateDiscoverRequest()
        {
            return new DiscoveryPacket((int)DiscoveryPacket.OPERATION.OP_DISCOVER, (int)DiscoveryPayload.DiscoveryType.Discovery);
        }

        public static DiscoveryPacket CreateSetRequest(int operation, int type)
        {
            return new DiscoveryPacket(operation, type);
        }

        /// <summary>
        /// Null when the payload is empty or could not be decrypted.
        /// </summary>
        public static BasePacket ToBasePacket(DiscoveryPacket packet)
        {
            byte[] payload = packet.getPayload();
            if (payload == null || payload.Length == 0)
            {
                return null;
            }
            BasePacket basePacket = new JavaScriptSerializer().Deserialize<BasePacket>(Encoding.UTF8.GetString(payload));
            basePacket.clientUniqueId = packet.getDSession();
            return basePacket;
        }
    }
}
