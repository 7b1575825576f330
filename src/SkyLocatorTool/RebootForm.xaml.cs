/*
 * A borderless WPF dialog that gathers a user name and password and asks one discovered device to
 * reboot or, in reset mode, to reset. The constructor stores the server, device and mode that
 * OnClickReboot reads later. The text-change handlers keep the apply button enabled only while
 * both fields hold non-whitespace text. On confirmation the credentials are wrapped in a
 * BasePacket, serialized to JSON and sent as one unicast discovery packet carrying the device's
 * session. No reply is read and the window is not closed after sending.
 */
using System;
using System.Web.Script.Serialization;
using System.Windows;
using System.Windows.Input;
using WinForms = System.Windows.Forms;

namespace SkyLocatorTool
{
    /// <summary>
    /// Interaction logic for RebootForm.xaml
    /// </summary>
    public partial class RebootForm : Window
    {
        /// <summary>
        /// These are set only by the constructor. The server sends the request, the device supplies
        /// the target address and session, and resetMode chooses between the reboot and reset
        /// requests.
        /// </summary>
        private DiscoveryServer server;
        private Device device;
        private bool resetMode;
        public RebootForm(DiscoveryServer server, Device dev, bool resetMode)
        {
            InitializeComponent();
            this.server = server;
            this.device = dev;
            this.resetMode = resetMode;

        }
        public void OnClickReboot(object sender, EventArgs e)
        {
            // Nothing is read or sent unless the user confirms; choosing No leaves the dialog open
            // with its fields unchanged. In reset mode the device is reset, not rebooted.
            string action = resetMode ? "Reset" : "Reboot";
            WinForms.DialogResult r = WinForms.MessageBox.Show(action + " " + device.Address, action, WinForms.MessageBoxButtons.YesNo, WinForms.MessageBoxIcon.Question);

            if (r == WinForms.DialogResult.Yes)
            {
                string pass =passwd.Password.Trim();
                string name = usrname.Text.Trim();

                // Both values are trimmed first, so a whitespace-only field fails this check.
                // Surrounding spaces in the password are also dropped before sending, so " abc "
                // goes out as "abc".
                if (pass.Length != 0 && name.Length != 0)
                {

                    UserAuth loginData = new UserAuth();
                    loginData.UserName = name;
                    loginData.Password = pass;
                    loginData.ErrorCode = "";
                    BasePacket authPacket = new BasePacket();
                    authPacket.Auth = loginData;
                    if (resetMode)
                    {
                        ValidateVO validateVO = new ValidateVO();
                        validateVO.Validate = "";
                        validateVO.ReqNum = "1";
                        authPacket.ConfigData = validateVO;
                    }
                    JavaScriptSerializer ser = new JavaScriptSerializer();
                    // The credentials travel as the JSON form of BasePacket: Auth, and in reset
                    // mode the first reset step as ConfigData.
                    String serJson = ser.Serialize(authPacket);
                    // A reboot goes out as OP_REBOOT, a reset as the set request of type 3, with
                    // the payload sent as JSON text.
                    DiscoveryPacket request = resetMode ? DiscoveryPacketAdapter.CreateSetRequest((int)DiscoveryPacket.OPERATION.OP_SET, 3) : DiscoveryPacketAdapter.CreateSetRequest((int)DiscoveryPacket.OPERATION.OP_REBOOT, (int)DiscoveryPayload.DiscoveryType.Discovery);
                    request.setDSession(device.DSession);
                    request.setPayload(serJson);
                    // The packet goes to this one device address. No response is awaited, so
                    // clicking Apply again sends another request.
                    server.SendUnicast(device.Address, request);
                }
                else { WinForms.MessageBox.Show("Please provide valid data","Warning", WinForms.MessageBoxButtons.OK, WinForms.MessageBoxIcon.Stop); }
               

            }
        }

        private void DraggableArea_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove is only valid while the left button is held down. This check keeps it from
            // being called in any other state.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }
        private void UserName_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            UpdateApplyButtonAndBorderBackground();
        }

        private void Password_TextChanged(object sender, RoutedEventArgs e)
        {
            UpdateApplyButtonAndBorderBackground();
        }

        /// <summary>
        /// The enabled state uses the same whitespace rule as the trimmed check in OnClickReboot.
        /// For example, name "admin" with password "  " greys out and disables the button, and
        /// "admin" with "pw" turns it blue and enables it.
        /// </summary>
        private void UpdateApplyButtonAndBorderBackground()
        {
            bool hitApply;
            if (!string.IsNullOrWhiteSpace(usrname.Text) && !string.IsNullOrWhiteSpace(passwd.Password))
            {
                ApplyBorder.Background = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF8ACDFF"));
                ApplyButton.Background = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF8ACDFF"));
                hitApply = true;
            }
            else
            {
                ApplyBorder.Background = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#D7DADB"));
                ApplyButton.Background = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#D7DADB"));
                hitApply = false;
            }
            // Setting IsEnabled on every keystroke keeps the button in step with the colour chosen
            // above.
            ApplyButton.IsEnabled = hitApply;
        }
        private void CloseButtonClick(object sender, RoutedEventArgs e)
        {
           this.Close();
        }

        private void CloseButton_MouseEnter(object sender, RoutedEventArgs e)
        {
            // The pattern match ignores any sender that is not a Button. The hover highlight
            // therefore only touches button controls, and MouseLeave restores them to transparent.
            if (sender is System.Windows.Controls.Button button)
            {
                button.Background = System.Windows.Media.Brushes.Red;
            }
        }

        private void CloseButton_MouseLeave(object sender, RoutedEventArgs e)
        {
            if (sender is System.Windows.Controls.Button button)
            {
                button.Background = System.Windows.Media.Brushes.Transparent;
            }
        }
    }
}
