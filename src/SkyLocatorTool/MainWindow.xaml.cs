/*
 * Lists the devices found on a chosen network interface and sends commands to the device picked in
 * the grid. The first scan creates a DiscoveryServer and later scans reuse it, clearing the grid
 * and broadcasting again. Replies come back through DataReceived, and packets without Auth are
 * dropped. Type 1 packets become Device rows, deduplicated by MAC; type 3 packets open a ResetForm
 * for the row whose session matches; any other type is shown as a success or warning message from
 * the error-code table. The toolbar actions all work on devicelist's rows through the same server
 * and the ksession made once at startup, while dataAvailable and the grid selection decide which
 * toolbar images are enabled, shown or greyed.
 */
using SkyLocatorTool;
using System;
using System.CodeDom;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Text;
using MessageBox = System.Windows.MessageBox;
using System.Web.Script.Serialization;
using System.Diagnostics;

namespace SkyLocatorTool
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Null until the first scan, then kept and reused by every later scan and handed to
        /// ResetForm, RebootForm and ModifySettings.
        /// </summary>
        private DiscoveryServer server;
        /// <summary>
        /// Maps reply codes to messages; GetErrorCodeType treats any key starting with "S" as a
        /// success and everything else as a warning.
        /// </summary>
        private Dictionary<string,string> errorCodes;
        /// <summary>
        /// False until the first type 1 packet after a scan arrives; the scan handlers reset it so
        /// the next device re-enables the toolbar exactly once.
        /// </summary>
        private bool dataAvailable;
        /// <summary>
        /// Generated once in the constructor and passed to every DiscoveryServer, so all scans from
        /// this window share one session value.
        /// </summary>
        string ksession;
        public MainWindow()
        {
            InitializeComponent();
            errorCodes = new Dictionary<string, string>();
            errorCodes.Add("S001", "Configuration applied successfully.\nClick on rescan to update the list.");
            errorCodes.Add("S002", "Reset Triggered Successfully.");
            errorCodes.Add("S003", "Device rebooting.");
            errorCodes.Add("F001", "Authentication Failed.");
            errorCodes.Add("F002", "Failed to apply configuration, please check for below:\n1.System name does not accept special characters - single/double quote\n2.If device IP type is dynamic\n3.IP address and Gateway should belong to same subnet");
            errorCodes.Add("F003", "Reset Triggering Failed");
            errorCodes.Add("F005", "Reset request pending from another app.");
            errorCodes.Add("F006", "Please rescan after some time");
            errorCodes.Add("F007", "Request pending from another SkyLocator session.");

            // The four arrays are parallel and indexed together: entry 4 gives header "Uptime",
            // binding UpTime, the dd:hh:mm:ss tooltip and width 100; the loop runs to
            // mapping.Length, so a shorter sibling array would throw.
            string[] headers = { "IP Address", "MAC Address", "SysName", "Firmware", "Uptime", "Model", "Mode", "Link Type" };
            string[] mapping = { "Address", "Mac", "SysName", "Firmware", "UpTime", "ModelNum", "RadioMode", "LinkType" };
            string[] tooltips = { "IP Address", "MAC Address", "System Name", "Firmware", "UpTime (dd:hh:mm:ss)", "Model", "Radio Mode", "Link Type" };
            int[] widths = { 120, 120, 137, 110, 100, 100, 90, 105 };
             
            for (int i = 0; i < mapping.Length; i++)
            {
                Style style = new Style();
                DataGridBoundColumn column = new DataGridTextColumn();
                style.Setters.Add(new Setter(TextBlock.TextAlignmentProperty, System.Windows.TextAlignment.Left));
                style.Setters.Add(new Setter(ToolTipService.ToolTipProperty, tooltips[i]));
                column.Header = headers[i];
                column.CellStyle = style;
                // The binding path is a Device property name, so renaming a Device property
                // silently empties its column.
                column.Binding = new System.Windows.Data.Binding(mapping[i]);
                column.Width = widths[i];
                devicelist.Columns.Add(column);
            }
            this.SetButtonIconAndBackground(reload, "");
            this.loadInterfaces();
            // Made after the interfaces load and before any scan can run, since the scan handlers
            // read it when creating the server.
            this.ksession = NetworkInterfaceList.generateKSession();
            // dataAvailable still has its default false here, so the window opens with the device
            // icons disabled and the no-data view shown.
            EnableIcons(dataAvailable);
            HideNoData(dataAvailable);
        }
        /// <summary>
        /// Passing true means data exists: it hides the nodata placeholder, shows the active export
        /// image and paints the export icon light blue; false reverses all of that.
        /// </summary>
        private void HideNoData(bool enable)
        {
            SolidColorBrush lightBlueColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#E2F0FC"));
            SolidColorBrush greyColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#EEEEEE"));
            if (enable)
            {
                nodata.Visibility = Visibility.Hidden;
                exportImg.Visibility = Visibility.Visible;
                nodataexportedImg.Visibility = Visibility.Hidden;
                exportIcon.Background = lightBlueColor;
            }
            else
            {
                nodata.Visibility = Visibility.Visible;
                exportImg.Visibility = Visibility.Hidden;
                nodataexportedImg.Visibility = Visibility.Visible;
                exportIcon.Background = greyColor;
            }
        }
        /// <summary>
        /// Toggles IsEnabled only; visibility of these images is handled separately by HideNoData
        /// and devicelist_SelectionChanged.
        /// </summary>
        private void EnableIcons(bool enable)
        {
              resetImg.IsEnabled = enable;
              exportImg.IsEnabled = enable;
              rebootImg.IsEnabled = enable;
              modifyImg.IsEnabled = enable;
              openWebImg.IsEnabled = enable;
        }
        private void SetButtonIconAndBackground(Button button, string icon)
        {
        }
        private void DataReceived(BasePacket dev)
        {
            // A packet with a null Auth is ignored whatever its ObjectType.
            UserAuth userAuth = dev.Auth; 

            if (userAuth != null)
            {
                switch (dev.ObjectType)
                {
                    case 1:
                        // Dispatcher.Invoke runs the block synchronously on the window's thread,
                        // where devicelist and the toolbar controls can be changed.
                        this.Dispatcher.Invoke(() =>
                        {
                            // ConfigData is converted to a typed Device by writing it to JSON and
                            // reading that JSON back, so fields map by matching property names.
                            JavaScriptSerializer serializer = new JavaScriptSerializer();
                            string devJson = serializer.Serialize(dev.ConfigData);
                            Device d = serializer.Deserialize<Device>(devJson);
                            ItemCollection items = devicelist.Items;
                            bool isExists = false;
                            if (items.Count > 0)
                            {
                                foreach (Device item in items)
                                {
                                    // isExists is overwritten on each row but the loop breaks on
                                    // the first match, so it ends true only when some row has the
                                    // same MAC.
                                    isExists = isSameClient(item.Mac, d.Mac);
                                    if (isExists)
                                    {
                                        break;
                                    }
                                }
                            }
                            if (!isExists)
                            {
                                // The session is stored only for a new row; a later reply from an
                                // already listed MAC does not replace the session kept from the
                                // first reply.
                                d.DSession = dev.clientUniqueId;
                            devicelist.Items.Add(d);
                            }
                    // This runs even for a duplicate reply, but the flag is only false right after
                    // a scan, so the icons are enabled and the placeholder hidden once per scan.
                    if (!this.dataAvailable)
                    {
                        dataAvailable = true;
                        EnableIcons(dataAvailable);
                                HideNoData(dataAvailable);
                    }
                        });
                        break;
                    case 3:
                        // The reset dialog is modal, so Invoke holds the calling thread until the
                        // dialog closes.
                        this.Dispatcher.Invoke(() =>
                        {
                            ShowResetValidateDialog(dev);
                        });
                        break;
                    default:
                        ShowResponseDialog(userAuth);
                        break;
                }
            }
        }
        /// <summary>
        /// Case-sensitive, ordinal comparison: "aa:bb" and "AA:BB" differ, and a null on either
        /// side gives false, so two devices without a MAC are both added.
        /// </summary>
        private bool isSameClient(String client1, string client2)
        {
            if (client1 != null && client2 != null && client2.Equals(client1))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Element-by-element comparison: arrays of different lengths or a null side give false,
        /// and two empty arrays give true.
        /// </summary>
        private bool isSameClient(byte[] client1, byte[] client2)
        {
            if (client1 != null && client2 != null && client2.Length == client1.Length)
            {
                bool isSame = true;
                for (int i = 0; i < client1.Length; i++)
                {
                    if (client1[i] != client2[i])
                    {
                        isSame = false;
                        break;
                    }
                }
                return isSame;
            }
            return false;
        }
        /// <summary>
        /// Reads the packet's ConfigData as a ValidateVO through the same JSON round trip used for
        /// devices, then finds the row that the packet belongs to.
        /// </summary>
        private void ShowResetValidateDialog(BasePacket dev)
        {
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            string json = serializer.Serialize(dev.ConfigData);
            var validateVo = serializer.Deserialize<ValidateVO>(json);

            ItemCollection items = devicelist.Items;
            Device d = null;
            if (items.Count > 0)
            {
                foreach (Device item in items)
                {
                    // Rows are matched by the session stored from their first reply, not by MAC or
                    // address.
                    if (isSameClient(item.DSession, dev.clientUniqueId))
                    {
                        d = item;
                        break;
                    }
                }
            }
            // If no row carries the packet's session, d stays null and ResetForm receives null as
            // its device.
            ResetForm resetForm = new ResetForm(validateVo.Validate, d, server);
            // Setting Owner keeps the modal form tied to this window.
            resetForm.Owner = this;
            resetForm.ShowDialog();
        }
        private void ShowResponseDialog(UserAuth auth)
        {
            // A null or empty ErrorCode shows nothing.
            if (auth.ErrorCode != null && auth.ErrorCode.Length > 0)
            {
                // GetErrorCodeType only returns 1 or 0, so one of the two cases always runs:
                // "S002" shows "Reset Triggered Successfully." as a success, and "F001" shows
                // "Authentication Failed." as a warning.
                int code = GetErrorCodeType(auth.ErrorCode);
                string message = GetErrorMessage(auth.ErrorCode);
                switch (code)
                {
                    case 1:
                        ShowSuccess(message);
                        break;
                    case 0:
                        ShowError(message);
                        break;
                }
            }
        }

        /// <summary>
        /// A code that the table has no message for is shown as the code itself.
        /// </summary>
        private string GetErrorMessage(string errorCode)
        {
            string message;
            return this.errorCodes.TryGetValue(errorCode, out message) ? message : errorCode;
        }

        private int GetErrorCodeType(string errorCode)
        {
            // Case-sensitive prefix check, so "s001" counts as a failure.
            if (errorCode.StartsWith("S"))
            {
                return 1;
            }
            return 0;
        }

        private void ShowError(String message)
        {
            // Null or empty messages are not shown.
            if (message != null && message.Length > 0)
            {
                MessageBox.Show(message, "Warning", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }

        private void ShowSuccess(String message)
        {
            MessageBox.Show(message, "Success", MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }
        /// <summary>
        /// The first call creates and starts the server; later calls reuse it, clear the grid and
        /// broadcast on the selected interface's broadcast address.
        /// </summary>
        private void discoverDevices(object sender, RoutedEventArgs e)
        {
            NetworkInterface ni = (NetworkInterface)interfaceCombo.SelectedItem;
            Console.WriteLine(ni.ToString());
           

            if (this.server == null)
            {

                // The server takes the interface chosen at creation time; later calls in this
                // method pass the interface explicitly to sendBroadCast.
                server = new DiscoveryServer(ni, 52619, this.ksession);
                // The callback is registered before start() so DataReceived is in place when the
                // server begins running.
                this.server.setCallBack(new WorkCompletedCallBack(this.DataReceived));
                this.server.start();
                dataAvailable = false;
            }
            else {
                // The grid is cleared and dataAvailable reset before broadcasting, so replies to
                // this broadcast rebuild the list and re-enable the toolbar.
                this.devicelist.Items.Clear();
                dataAvailable = false;
                EnableIcons(false);
                HideNoData(false);
                this.server.sendBroadCast(ni,ni.getBroadcastAddress());
            }
            System.Windows.Forms.MessageBox.Show("Initiated discovery on " + ni.getAddress());
        }
        private void loadInterfaces()
        {
            ArrayList interfacelist = NetworkInterfaceList.ShowNetworkInterfaces();
            if (interfacelist == null || interfacelist.Count == 0)
            {
                // With no interfaces, a "--" string fills the combo and both the combo and the
                // scan image are disabled, so no scan can start from them.
                this.interfaceCombo.Items.Add("--");
                this.interfaceCombo.SelectedIndex = 0;
                this.interfaceCombo.IsDropDownOpen = false;
                this.interfaceCombo.IsEnabled = false;
                scanImg.IsEnabled = false;
                return;
            }
            // Only reached with at least one interface; the scan border is coloured to show
            // scanning is available.
            scanImg.IsEnabled = true;
            SolidColorBrush brush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1E9EFF"));
            scanBorder.Background = brush;
            this.loadNetworkInterfaces(interfacelist);
        }
        private void loadNetworkInterfaces(ArrayList interfacelist)
        {
            // Each entry is cast to the project's NetworkInterface type, so the list must hold
            // only those objects.
            foreach (NetworkInterface ifl in interfacelist)
            {
                this.interfaceCombo.Items.Add(ifl);

            }
            // Selecting index 0 gives the scan handlers a current interface without user action.
            if (interfacelist.Count > 0)
                this.interfaceCombo.SelectedIndex = 0;
        }
        /// <summary>
        /// Shown by the toolbar actions when no grid row is selected.
        /// </summary>
        private void ShowError()
        {
            MessageBox.Show("Please select a value",
               "Error",
                MessageBoxButton.OK,
                MessageBoxImage.Hand);
        }
        private void ShowInterfaceError()
        {
            MessageBox.Show("No Interface Found",
               "Error",
                MessageBoxButton.OK,
                MessageBoxImage.Hand);
        }
        private void Send_Click(object sender, EventArgs e)
        {
            {
                Device d = (Device)devicelist.SelectedItem;
                if (d != null)
                {
                    // The request goes out with an empty payload, so only the operation arguments
                    // and the device session are sent.
                    byte[] payLoad = new byte[0];

                    DiscoveryPacket packet = DiscoveryPacketAdapter.CreateSetRequest((int)DiscoveryPacket.OPERATION.OP_SET, 3);
                    packet.setPayload(payLoad);
                    // The session stored in the row from the device's first reply is sent back, so
                    // a request reaches the same device session that was listed.
                    packet.setDSession(d.DSession);
                    server.SendUnicast(d.Address, packet);
                }
            }
        }
        private void Export_Click(object sender, RoutedEventArgs e)
        {
            String path = "";
            System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            saveFileDialog.DefaultExt = "csv";
            saveFileDialog.Filter = "CSV files (*.csv)|*.CSV|All files (*.*)|*.*";
            if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                path = saveFileDialog.FileName;
            }
            ItemCollection items = devicelist.Items;
            // Cancelling the dialog leaves path empty, so nothing is written; an empty grid also
            // writes nothing.
            if (items.Count > 0 && path.Length > 0)
            {
                StringBuilder headerString = new StringBuilder();
                // This header uses Device property names, unlike OnExportClick, which uses the
                // grid's display names.
                headerString.Append("Address ,");
                headerString.Append("Mac ,");
                headerString.Append("SysName,");
                headerString.Append("Firmware ,");
                headerString.Append("UpTime ,");
                headerString.Append("ModelNum ,");
                headerString.Append("RadioMode ,");
                headerString.Append("LinkType\n");
                // Rows are appended exactly as GetCSV returns them with no separator added, so
                // each row's line break must come from GetCSV.
                foreach (var item in items)
                {
                    String data= ((Device)item).GetCSV();
                    headerString.Append(data);
                }
                // WriteAllText replaces any existing file at the chosen path.
                File.WriteAllText(path, headerString.ToString());
            }
        }
        private void OnScanMove(object sender, MouseEventArgs e) {
        }
        private void OnResetEnter(object sender, MouseEventArgs e)
        {
            // Enter and leave both load the same relative image from the Images folder; only the
            // tooltip is set on enter.
            resetImg.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"Images/reset.png", UriKind.Relative));
            resetImg.ToolTip = "Reset";
        }
        private void OnResetLeave(object sender, MouseEventArgs e)
        {
            resetImg.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"Images/reset.png", UriKind.Relative));
        }
        private void OnRebootEnter(object sender, MouseEventArgs e)
        {
            rebootImg.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"Images/reboot.png", UriKind.Relative));
            rebootImg.ToolTip = "Reboot";
        }
        private void OnModifyEnter(object sender, MouseEventArgs e)
        {
            modifyImg.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"Images/modify.png", UriKind.Relative));
            modifyImg.ToolTip = "Modify Settings";
        }
        private void OnExportEnter(object sender, MouseEventArgs e)
        {
            exportImg.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"Images/export.png", UriKind.Relative));
            exportImg.ToolTip = "Export to CSV";
        }
        private void OnExportLeave(object sender, MouseEventArgs e)
        {
            exportImg.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"Images/export.png", UriKind.Relative));
        }
        private void OnModifyLeave(object sender, MouseEventArgs e)
        {
            modifyImg.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"Images/modify.png", UriKind.Relative));
        }
        private void OnRebootLeave(object sender, MouseEventArgs e)
        {
            rebootImg.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"Images/reboot.png", UriKind.Relative));
        }
        /// <summary>
        /// Like discoverDevices, but an existing server is re-pointed at the currently selected
        /// interface before it broadcasts, so changing the combo between scans takes effect.
        /// </summary>
        private void OnScanClick(object sender, MouseButtonEventArgs e)
        {
            // A non-empty combo is enough to proceed; the selected item is cast straight to
            // NetworkInterface.
            if (this.interfaceCombo.Items.Count != 0) {
                NetworkInterface ni = (NetworkInterface)interfaceCombo.SelectedItem;
                if (this.server == null)
                {
                    server = new DiscoveryServer(ni, 52619, ksession);
                    this.server.setCallBack(new WorkCompletedCallBack(this.DataReceived));
                    this.server.start();
                    dataAvailable = false;
                }
                else {
                    // If a row was selected, clearing the grid raises devicelist_SelectionChanged,
                    // which paints the export icon light blue; HideNoData(false) runs afterwards,
                    // so the icon ends grey.
                    this.devicelist.Items.Clear();
                    dataAvailable = false;
                    EnableIcons(false);
                    HideNoData(false);
                    // Reinitialize runs before the parameterless broadcast so the broadcast uses
                    // the interface just selected.
                    this.server.Reinitialize(ni);
                    this.server.sendBroadCast();

                }
                // Built after either branch with the window's progress bar; the instance is not
                // stored.
                new Searching(progressBar);
            }
            else
            {
                this.ShowInterfaceError();
            }
        }
        private void OnResetClick(object sender, MouseButtonEventArgs e)
        {
            Device d = (Device)devicelist.SelectedItem;
            if (d != null)
            {
                // A ResetLogic of "1" hands the reset to RebootForm with true as its third
                // argument; any other value, null included, uses the confirm-and-send path below.
                if ("1".Equals(d.ResetLogic))
                {
                    RebootForm rebootForm = new RebootForm(this.server, d, true);
                    rebootForm.ShowDialog();
                }
                else {
                    // Nothing is sent unless the user answers Yes.
                    if (System.Windows.Forms.MessageBox.Show("Reset " + d.Address, "Reset", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
                    {
                        BasePacket resetRequest = new BasePacket();
                        // The request carries an empty UserAuth and a ValidateVO with ReqNum "1"
                        // and Validate set to an empty string.
                        resetRequest.Auth = new UserAuth();
                        ValidateVO validateVO = new ValidateVO();
                        validateVO.Validate = "";
                        validateVO.ReqNum = "1";
                        resetRequest.ConfigData = validateVO;


                        JavaScriptSerializer serializer = new JavaScriptSerializer();
                        // The whole BasePacket, Auth and ConfigData included, becomes the JSON
                        // text sent as the payload.
                        String jsonConfig = serializer.Serialize(resetRequest);
                        // This uses the same CreateSetRequest(OP_SET, 3) arguments as Send_Click; what
                        // the reset means is carried only in the JSON payload.
                        DiscoveryPacket packet = DiscoveryPacketAdapter.CreateSetRequest((int)DiscoveryPacket.OPERATION.OP_SET, 3);
                        packet.setDSession(d.DSession);
                        packet.setPayload(jsonConfig);
                        this.server.SendUnicast(d.Address, packet);
                    }
                }
            }
            else
            {
                this.ShowError();
            }
        }
        private void OnRebootClick(object sender, MouseButtonEventArgs e)
        {
            Device d = (Device)devicelist.SelectedItem;
            if (d != null)
            {
                // Same form as the ResetLogic "1" reset path, but with false as the third
                // argument.
                RebootForm rebootForm = new RebootForm(this.server, d, false);
                rebootForm.ShowDialog();
            }
            else
            {
                this.ShowError();
            }
        }
        private void OnModifyClick(object sender, MouseButtonEventArgs e)
        {
            Device d = (Device)devicelist.SelectedItem;
            if (d != null)
            {
                // The shared server is passed so the settings form sends through the same
                // DiscoveryServer and session.
                ModifySettings modifySettings = new ModifySettings(this.server, d);
                modifySettings.ShowDialog();
            }
            else
            {
                this.ShowError();
            }
        }
        private void OnExportClick(object sender, MouseButtonEventArgs e)
        {
            // An empty grid is reported through the Success dialog, and the method returns before
            // any save dialog opens.
            if (devicelist.Items.Count == 0)
            {
                ShowSuccess("No data found");
                return;
            }
            String path = "";
            System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            saveFileDialog.DefaultExt = "csv";
            saveFileDialog.Filter = "CSV files (*.csv)|*.CSV|All files (*.*)|*.*";
            if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                path = saveFileDialog.FileName;
                ItemCollection items = devicelist.Items;

                if (items.Count > 0)
                {
                    StringBuilder headerString = new StringBuilder();
                    // Uses the grid's display names for the header, so the file's first line
                    // matches the visible column titles.
                    headerString.Append("IP Address ,");
                    headerString.Append("MAC Address ,");
                    headerString.Append("SysName,");
                    headerString.Append("Firmware ,");
                    headerString.Append("Uptime ,");
                    headerString.Append("Model ,");
                    headerString.Append("Mode ,");
                    headerString.Append("Link Type\n");
                    foreach (var item in items)
                    {
                        String data = ((Device)item).GetCSV();
                        headerString.Append(data);
                    }
                    File.WriteAllText(path, headerString.ToString());
                }
            }
        }
        private void OnScanMouseMove(object sender, MouseEventArgs e)
        {
            // Sets the tooltips again on every mouse move over each toolbar image.
            scanImg.ToolTip = "Scan";
        }

        private void OnResetMouseMove(object sender, MouseEventArgs e)
        {
            resetImg.ToolTip = "Reset";
        }

        private void OnRebootMouseMove(object sender, MouseEventArgs e)
        {
            rebootImg.ToolTip = "Reboot";
        }

        private void OnModifyMouseMove(object sender, MouseEventArgs e)
        {
            modifyImg.ToolTip = "Modify Settings";
        }

        private void OnExportMouseMove(object sender, MouseEventArgs e)
        {
            exportImg.ToolTip = "Export to CSV";
        }
        private void OnAboutEnter(object sender, MouseEventArgs e)
        {
            aboutImg.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"Images/about.png", UriKind.Relative));
            aboutImg.ToolTip = "About SkyLocator";
        }
        private void OnAboutLeave(object sender, MouseEventArgs e)
        {
            aboutImg.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"Images/about.png", UriKind.Relative));
        }
        private void OnAboutClick(object sender, MouseButtonEventArgs e)
        {

            // Shown modally, so the main window waits until the about box closes.
            AboutBoxForm aboutForm = new AboutBoxForm();
            aboutForm.ShowDialog();

        }
        private void OnOpenWebEnter(object sender, MouseEventArgs e)
        {

            openWebImg.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"Images/web.png", UriKind.Relative));
            openWebImg.ToolTip = "Open Web";
        }
        private void OnOpenWebLeave(object sender, MouseEventArgs e)
        {

            openWebImg.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"Images/web.png", UriKind.Relative));
        }
        private void OnOpenWebClick(object sender, MouseButtonEventArgs e)
        {
            Device d = (Device)devicelist.SelectedItem;
            if (d != null)
            {
                Process.Start("http://" + d.Address);
            }
            else
            {
                this.ShowError();
            }
        }
        private void OnConsoleClick(object sender, MouseButtonEventArgs e)
        {
        }

        private void CloseButtonClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void CloseButton_MouseEnter(object sender, RoutedEventArgs e)
        {
            // Only a Button sender is recoloured; any other sender is ignored, and MouseLeave
            // below restores the transparent background.
            var item = sender as Button;
            if (item != null)
            {
                item.Background = Brushes.Red;
            }
        }

        private void interfaceCombo_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            // Any selection change resets the combo background to white.
            SolidColorBrush whiteColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFFFF"));
            interfaceCombo.Background = whiteColor;
        }

        private void CloseButton_MouseLeave(object sender, RoutedEventArgs e)
        {
            var item = sender as Button;
            if (item != null)
            {
                item.Background = Brushes.Transparent;
            }
        }

        private void devicelist_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Brushes are built per call; the colours match those used in HideNoData.
            SolidColorBrush lightBlueColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#E2F0FC"));
            SolidColorBrush greyColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#EEEEEE"));

            // A selected row swaps each action's greyed image for its active one and turns its
            // background light blue; no selection swaps them back.
            if (devicelist.SelectedItem != null) //if item not equals null
            {
                modifyImg.Visibility = Visibility.Visible;
                rebootImg.Visibility = Visibility.Visible;
                resetImg.Visibility = Visibility.Visible;
                openWebImg.Visibility = Visibility.Visible;
                modifyUnselectedImg.Visibility = Visibility.Hidden;
                rebootUnselectedImg.Visibility = Visibility.Hidden;
                resetUnselectedImg.Visibility = Visibility.Hidden;
                openWebUnselectedImg.Visibility = Visibility.Hidden;
                modifyIcon.Background = lightBlueColor;
                rebootIcon.Background = lightBlueColor;
                resetIcon.Background = lightBlueColor;
                openWebIcon.Background = lightBlueColor;

            }
            else
            {
                modifyImg.Visibility = Visibility.Hidden;
                rebootImg.Visibility = Visibility.Hidden;
                resetImg.Visibility = Visibility.Hidden;
                openWebImg.Visibility = Visibility.Hidden;
                modifyUnselectedImg.Visibility = Visibility.Visible;
                rebootUnselectedImg.Visibility = Visibility.Visible;
                resetUnselectedImg.Visibility = Visibility.Visible;
                openWebUnselectedImg.Visibility = Visibility.Visible;
                modifyIcon.Background = greyColor;
                rebootIcon.Background = greyColor;
                resetIcon.Background = greyColor;
                openWebIcon.Background = greyColor;
            }
            // The export background turns light blue on every selection change, including when the
            // selection becomes empty.
            exportIcon.Background = lightBlueColor;

        }

        private void DraggableArea_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is down, hence the check before calling it.
            if (e.LeftButton == MouseButtonState.Pressed)
                DragMove();
        }
    }
}
