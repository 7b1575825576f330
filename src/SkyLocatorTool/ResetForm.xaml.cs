using System;
using System.Web.Script.Serialization;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace SkyLocatorTool
{
    /// <summary>
    /// Second step of a reset: the user types the code that the device sent back.
    /// </summary>
    public partial class ResetForm : Window
    {
        private DiscoveryServer server;
        private Device device;

        /// <summary>
        /// validate is the code the device sent back. A null device only shows it, and Apply then
        /// sends nothing.
        /// </summary>
        public ResetForm(string validate, Device d, DiscoveryServer server)
        {
            InitializeComponent();
            this.server = server;
            this.device = d;
            code.Text = validate;
            if (d != null)
            {
                address.Text = d.Address;
            }
        }

        private void OnClickApply(object sender, EventArgs e)
        {
            if (device != null)
            {
                BasePacket packet = new BasePacket();
                packet.Auth = new UserAuth();
                ValidateVO validateVO = new ValidateVO();
                // Trimmed so that spaces typed around the code are not sent.
                validateVO.Validate = validate.Text.Trim();
                // ReqNum "2" marks the second step; the first step sends "1" and gets the code
                // back.
                validateVO.ReqNum = "2";
                packet.ConfigData = validateVO;
                // Type 3 is the reset job, the same type as the first step's request.
                DiscoveryPacket request = DiscoveryPacketAdapter.CreateSetRequest((int)DiscoveryPacket.OPERATION.OP_SET, 3);
                // The device's DSession from its announcement addresses the request to that
                // device.
                request.setDSession(device.DSession);
                request.setPayload(new JavaScriptSerializer().Serialize(packet));
                server.SendUnicast(device.Address, request);
            }
            // Closes whether or not anything was sent; no answer is awaited here.
            this.Close();
        }

        private void Validate_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            bool hitApply = !string.IsNullOrWhiteSpace(validate.Text);
            Brush brush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(hitApply ? "#FF8ACDFF" : "#D7DADB"));
            ApplyBorder.Background = brush;
            ApplyButton.Background = brush;
            ApplyButton.IsEnabled = hitApply;
        }

        private void DraggableArea_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is down, hence the check.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void CloseButtonClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
