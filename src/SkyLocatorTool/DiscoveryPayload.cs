namespace SkyLocatorTool
{
    public class DiscoveryPayload
    {
        public enum DiscoveryType
        {
            /// <summary>
            /// The type byte of a discover request; a reboot request sends it too.
            /// </summary>
            Discovery = 1
        }
    }
}
