namespace SkyLocatorTool
{
    public class DiscoveryPayload
    {
        public enum DiscoveryType
        {
            DiscoveryositionType = 1
        }
    }
}
