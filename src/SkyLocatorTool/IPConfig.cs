/*
 * Holds the new address, gateway, mask and system name that send_Click serializes as ConfigData.
 */
namespace SkyLocatorTool {
    class IPConfig
    {
        public string NewAddress
        {
            get;
            set;
        }

        public string Gateway
        {
            get;
            set;
        }

        public string Mask
        {
            get;
            set;
        }

        public string SysName
        {
            get;
            set;
        }
    }
}
