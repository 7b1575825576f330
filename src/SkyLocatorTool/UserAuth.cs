namespace SkyLocatorTool
{
    public class UserAuth
    {
        public string UserName { get; set; }
        public string Password { get; set; }
        /// <summary>
        /// Filled by the device in answers. Requests send it empty or null.
        /// </summary>
        public string ErrorCode { get; set; }
    }
}
