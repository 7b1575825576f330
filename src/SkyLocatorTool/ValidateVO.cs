/*
 * Carries two string values, Validate and ReqNum, without logic.
 */
namespace SkyLocatorTool
{
    class ValidateVO
    {
        public string Validate
        {
            get;
            set;
        }
        public string ReqNum
        {
            get;
            set;
        }
    }
}
