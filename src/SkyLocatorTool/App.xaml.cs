using System.Windows;

namespace SkyLocatorTool
{
    public partial class App : Application
    {
    }
}
