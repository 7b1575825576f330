using System.Drawing;

namespace SkyLocatorTool.Properties
{
    internal class Resources
    {
        internal static Bitmap modify_titleicon
        {
            // Each read builds a new Bitmap, which the caller owns.
            get { return new Bitmap(typeof(Resources).Assembly.GetManifestResourceStream("modify_titleicon.png")); }
        }
    }
}
