using System.Web.Script.Serialization;

namespace SkyLocatorTool
{
    public class BasePacket
    {
        public UserAuth Auth { get; set; }
        public object ConfigData { get; set; }
        public int ObjectType { get; set; }

        /// <summary>
        /// The DSession of the packet this one was read from; it does not travel in the JSON.
        /// </summary>
        [ScriptIgnore]
        public byte[] clientUniqueId { get; set; }
    }
}
