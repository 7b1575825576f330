namespace SkyLocatorTool
{
    public class Device
    {
        public string Address { get; set; }
        public string Mac { get; set; }
        public string SysName { get; set; }
        public string Firmware { get; set; }
        public string UpTime { get; set; }
        public string ModelNum { get; set; }
        public string RadioMode { get; set; }
        public string LinkType { get; set; }
        public string Gateway { get; set; }
        public string Mask { get; set; }
        public string ResetLogic { get; set; }
        public byte[] DSession { get; set; }

        /// <summary>
        /// One CSV row of the grid's eight columns, in the grid's order, ending in a line break.
        /// </summary>
        public string GetCSV()
        {
            return string.Join(",", Address, Mac, SysName, Firmware, UpTime, ModelNum, RadioMode, LinkType) + "\n";
        }
    }
}
