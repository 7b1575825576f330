using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace SkyLocatorTool
{
    public partial class ModifySettings : Window
    {
        private DiscoveryServer server;
        private Device device;

        public ModifySettings()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Fills the fields with the device's current settings so the user edits existing values.
        /// </summary>
        public ModifySettings(DiscoveryServer server, Device dev) : this()
        {
            this.server = server;
            device = dev;
            sysName.Text = dev.SysName;
            ipAddress.Text = dev.Address;
            gateway.Text = dev.Gateway;
            mask.Text = dev.Mask;
        }

        /// <summary>
        /// Accepts four dot-separated parts that each parse as 0-255. byte.TryParse also allows
        /// surrounding whitespace and leading zeros, so "10. 0.0.001" passes.
        /// </summary>
        private bool ValidateIPv4(string ipString)
        {
            if (string.IsNullOrWhiteSpace(ipString))
            {
                return false;
            }

            string[] octets = ipString.Split('.');
            if (octets.Length != 4)
            {
                return false;
            }

            byte tempForParsing;

            return octets.All(r => byte.TryParse(r, out tempForParsing));
        }

        private bool ValidateSysName(string sysname)
        {
            if (string.IsNullOrWhiteSpace(sysname))
            {
                return false;
            }
            if (sysname.Trim().Length == 0)
            {
                return false;
            }
            // Quotes are rejected because the name is sent inside a JSON payload to the device.
            if (sysname.Contains("\"") || sysname.Contains("'"))  // reject ' and "
            { return false; }
            return true;
        }

        private void DraggableArea_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void CloseButtonClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void CloseButton_MouseEnter(object sender, RoutedEventArgs e)
        {
            if (sender is Button button)
            {
                button.Background = Brushes.Red;
            }
        }

        private void CloseButton_MouseLeave(object sender, RoutedEventArgs e)
        {
            if (sender is Button button)
            {
                button.Background = Brushes.Transparent;
            }
        }

        private void UserName_TextChanged(object sender, TextChangedEventArgs e)
        {
            UpdateApplyButtonAndBorderBackground();
        }

        private void Password_TextChanged(object sender, RoutedEventArgs e)
        {
            UpdateApplyButtonAndBorderBackground();
        }

        /// <summary>
        /// Apply is enabled only when both username and password hold non-whitespace text. Border
        /// and button share one colour to show that state.
        /// </summary>
        private void UpdateApplyButtonAndBorderBackground()
        {
            bool userNameAndPasswordIsNotEmpty = !string.IsNullOrWhiteSpace(userName.Text) && !string.IsNullOrWhiteSpace(password.Password);
            ApplyBorder.Background = userNameAndPasswordIsNotEmpty ? new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF8ACDFF")) : new SolidColorBrush((Color)ColorConverter.ConvertFromString("#D7DADB"));
            ApplyBorder.BorderBrush = userNameAndPasswordIsNotEmpty ? new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF8ACDFF")) : new SolidColorBrush((Color)ColorConverter.ConvertFromString("#D7DADB"));
            ApplyButton.Background = userNameAndPasswordIsNotEmpty ? new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF8ACDFF")) : new SolidColorBrush((Color)ColorConverter.ConvertFromString("#D7DADB"));
            ApplyButton.IsEnabled = userNameAndPasswordIsNotEmpty;
        }

        private void OnClickApply(object sender, System.EventArgs e)
        {
            string strPassword = password.Password.Trim();
            string strUsername = userName.Text.Trim();

            string strIp = ipAddress.Text.Trim();
            string strGateway = gateway.Text.Trim();
            string strMask = mask.Text.Trim();

            bool ipValid = ValidateIPv4(strIp);
            bool gatewayValid = ValidateIPv4(strGateway);
            bool maskValid = ValidateIPv4(strMask);
            // The name is trimmed before checking, so leading and trailing spaces are dropped
            // rather than rejected.
            bool sysNameValid = ValidateSysName(sysName.Text.Trim());

            // Checks again after trimming because the enable rule uses IsNullOrWhiteSpace and does
            // not cover the address fields.
            if (strPassword.Length > 0 && strUsername.Length > 0 && sysNameValid && ipValid && gatewayValid && maskValid)
            {
                if (System.Windows.Forms.MessageBox.Show("Apply changes to device?", "Modify", System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
                {
                    IPConfig config = new IPConfig();
                    config.NewAddress = strIp;
                    config.Gateway = strGateway;
                    config.Mask = strMask;
                    config.SysName = sysName.Text.Trim();

                    UserAuth auth = new UserAuth();
                    auth.UserName = strUsername;
                    auth.Password = strPassword;
                    auth.ErrorCode = "";

                    var packetJson = new BasePacket();
                    packetJson.Auth = auth;
                    packetJson.ConfigData = config;

                    var ser = new System.Web.Script.Serialization.JavaScriptSerializer();
                    string payloadStr = ser.Serialize(packetJson);

                    // The request goes to the device's current address with its DSession, not to
                    // the new address being set.
                    DiscoveryPacket packet = DiscoveryPacketAdapter.CreateSetRequest((int)DiscoveryPacket.OPERATION.OP_SET, 2);
                    packet.setPayload(payloadStr);
                    packet.setDSession(device.DSession);
                    server.SendUnicast(device.Address, packet);
                }
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("1.System name does not accept special characters - space, single quote\n2.IP address should be in a valid format\n", "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }
    }
}
