/*
 * Implements a borderless Windows Forms dialog that edits a discovered device's system name, IPv4
 * address, subnet mask and gateway, and sends the change to the device. The two-argument
 * constructor fills the text boxes from the Device. Apply validates every field, asks for
 * confirmation, and wraps the settings and credentials in a BasePacket serialized to JSON. That
 * JSON goes into a set request carrying the device's session and is sent unicast through the
 * DiscoveryServer, after which the form disposes itself. Cancel disposes the form without sending,
 * and the drawn title bar's X button closes it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Web.Script.Serialization;

namespace SkyLocatorTool
{
    public class IPChangeForm : Form
    {
        /// <summary>
        /// Set only by the two-argument constructor, and send_Click dereferences both.
        /// </summary>
        private DiscoveryServer server;
        private Device dev;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Line thickness for the title bar's left, top and right edges; its bottom edge gets no
        /// line.
        /// </summary>
        private const int borderWidth = 1;
        private Panel panelTitleBar;
        private PictureBox iconPictureBox;
        private Label labelTitle;
        private Button btnClose;
        private Label configTitle;
        private Label sysLabel;
        private TextBox sysName;
        private Label ipLabel;
        private TextBox ipAddress;
        private Label maskLabel;
        private TextBox mask;
        private Label gwLabel;
        private TextBox gateway;
        private Label authsubTitle;
        private Label userLabel;
        private TextBox userName;
        private Label pwdLabel;
        private TextBox password;
        private Button apply;
        private Button cancel;

        public IPChangeForm()
        {
            InitializeComponent();
            InitializeCustomComponents();
        }

        /// <summary>
        /// Chaining to this() builds the controls first, so the text boxes exist before their Text
        /// is assigned.
        /// </summary>
        public IPChangeForm(DiscoveryServer ser, Device device) : this()
        {
            server = ser;
            dev = device;
            sysName.Text = dev.SysName;
            ipAddress.Text = dev.Address;
            gateway.Text = dev.Gateway;
            mask.Text = dev.Mask;
        }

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

            return System.Linq.Enumerable.All(octets, r => byte.TryParse(r, out byte tempForParsing));
        }

        /// <summary>
        /// Rejects null, empty or whitespace-only names and any name containing a space or single
        /// quote; all other characters are accepted.
        /// </summary>
        private bool ValidateSysName(string sysname)
        {
            if (string.IsNullOrWhiteSpace(sysname))
            {
                return false;
            }

            // Also check for whitespace only strings.
            if (sysname.Trim().Length == 0)
            {
                return false;
            }

            // Check for spaces or quotes
            if (sysname.Contains(" ") || sysname.Contains("'"))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The non-short-circuit &amp; evaluates every check, and any failure, including an empty
        /// user name or password, shows the same error box.
        /// </summary>
        private void send_Click(object sender, EventArgs e)
        {
            // Username/Password
            string pwd = password.Text.Trim();
            string user = userName.Text.Trim();

            // IP addresses.
            string newIpAddress = ipAddress.Text.Trim();
            string newGW = gateway.Text.Trim();
            string newMask = mask.Text.Trim();
            bool ipValid = ValidateIPv4(newIpAddress);
            bool gwValid = ValidateIPv4(newGW);
            bool maskValid = ValidateIPv4(newMask);

            // System name
            bool sysValid = ValidateSysName(sysName.Text.Trim());

            // Credentials only need to be non-empty after trimming; the device decides whether
            // they are accepted.
            if ((pwd.Length != 0 && user.Length != 0) & sysValid & ipValid & gwValid & maskValid)
            {
                if (MessageBox.Show("Apply changes to device?", "Modify", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    // Config
                    IPConfig ipChange = new IPConfig();
                    ipChange.NewAddress = newIpAddress;
                    ipChange.Gateway = newGW;
                    ipChange.Mask = newMask;
                    ipChange.SysName = sysName.Text.Trim();

                    // Auth
                    UserAuth newAuth = new UserAuth();
                    newAuth.UserName = user;
                    newAuth.Password = pwd;
                    newAuth.ErrorCode = "";

                    BasePacket basePacket = new BasePacket();
                    basePacket.Auth = newAuth;
                    basePacket.ConfigData = ipChange;
                    JavaScriptSerializer jSerializer = new JavaScriptSerializer();
                    // The JSON is built from BasePacket's public properties, so renaming them
                    // changes what the device receives.
                    string jsonString = jSerializer.Serialize(basePacket);
                    DiscoveryPacket packet = DiscoveryPacketAdapter.CreateSetRequest((int)DiscoveryPacket.OPERATION.OP_SET, 2);
                    packet.setPayload(jsonString);
                    // The device's session is attached so the request matches the discovery
                    // session that found it.
                    packet.setDSession(dev.DSession);
                    // The target is the address the device has now, because the new one is not in
                    // effect until the device applies it.
                    server.SendUnicast(dev.Address, packet);
                    // Runs only after a Yes; a No leaves the form open with the input intact.
                    Dispose(true);
                }
            } 
            else
            {
                MessageBox.Show("1.System name does not accept special characters - space, single quote\n2.IP address should be in a valid format\n", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void cancel_Click(object sender, EventArgs e)
        {
            Dispose(true);
        }

        /// <summary>
        /// Disposes the designer container only on an explicit dispose, then lets the base Form
        /// release its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out every control at fixed pixel positions, and its Paint handlers draw gray
        /// borders because the form has no system border.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelTitleBar = new System.Windows.Forms.Panel();
            this.btnClose = new System.Windows.Forms.Button();
            this.labelTitle = new System.Windows.Forms.Label();
            this.iconPictureBox = new System.Windows.Forms.PictureBox();
            this.configTitle = new System.Windows.Forms.Label();
            this.sysLabel = new System.Windows.Forms.Label();
            this.sysName = new System.Windows.Forms.TextBox();
            this.ipLabel = new System.Windows.Forms.Label();
            this.ipAddress = new System.Windows.Forms.TextBox();
            this.maskLabel = new System.Windows.Forms.Label();
            this.mask = new System.Windows.Forms.TextBox();
            this.gwLabel = new System.Windows.Forms.Label();
            this.gateway = new System.Windows.Forms.TextBox();
            this.authsubTitle = new System.Windows.Forms.Label();
            this.userLabel = new System.Windows.Forms.Label();
            this.userName = new System.Windows.Forms.TextBox();
            this.pwdLabel = new System.Windows.Forms.Label();
            this.password = new System.Windows.Forms.TextBox();
            this.apply = new System.Windows.Forms.Button();
            this.cancel = new System.Windows.Forms.Button();
            this.panelTitleBar.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.iconPictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // panelTitleBar
            // 
            this.panelTitleBar.AutoSize = true;
            this.panelTitleBar.BackColor = System.Drawing.Color.FromArgb(243, 243, 243);
            this.panelTitleBar.Controls.Add(this.btnClose);
            this.panelTitleBar.Controls.Add(this.labelTitle);
            this.panelTitleBar.Controls.Add(this.iconPictureBox);
            this.panelTitleBar.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelTitleBar.Location = new System.Drawing.Point(0, 0);
            this.panelTitleBar.Name = "panelTitleBar";
            this.panelTitleBar.Size = new System.Drawing.Size(380, 30);
            this.panelTitleBar.TabIndex = 0;
            this.panelTitleBar.Paint += (sender, e) =>
            {
                ControlPaint.DrawBorder(e.Graphics, new Rectangle(0, 0, this.Width, this.Height - 1), Color.Gray, borderWidth, ButtonBorderStyle.Solid, Color.Gray, borderWidth, ButtonBorderStyle.Solid, Color.Gray, borderWidth, ButtonBorderStyle.Solid, Color.Gray, 0, ButtonBorderStyle.None);
            };
            // 
            // btnClose
            // 
            this.btnClose.AutoSize = true;
            this.btnClose.FlatAppearance.BorderSize = 0;
            this.btnClose.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnClose.Font = new System.Drawing.Font("Segoe UI", 11F);
            this.btnClose.ForeColor = System.Drawing.Color.Black;
            this.btnClose.Location = new System.Drawing.Point(357, 2);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(20, 20);
            this.btnClose.TabIndex = 3;
            this.btnClose.Text = "X";
            this.btnClose.UseVisualStyleBackColor = true;
            //
            // labelTitle
            //
            this.labelTitle.AutoSize = true;
            this.labelTitle.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular);
            this.labelTitle.ForeColor = System.Drawing.Color.Black;
            this.labelTitle.Location = new System.Drawing.Point(27, 5);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new System.Drawing.Size(100, 20);
            this.labelTitle.Padding = new Padding(0, 5, 0, 0);
            this.labelTitle.TabIndex = 2;
            this.labelTitle.Text = "Modify Settings";
            // 
            // iconPictureBox
            // 
            this.iconPictureBox.Image = global::SkyLocatorTool.Properties.Resources.modify_titleicon;
            this.iconPictureBox.Location = new System.Drawing.Point(5, 10);
            this.iconPictureBox.Name = "iconPictureBox";
            this.iconPictureBox.Size = new System.Drawing.Size(20, 20);
            this.iconPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.iconPictureBox.TabIndex = 1;
            this.iconPictureBox.TabStop = false;
            // 
            // configTitle
            // 
            this.configTitle.AutoSize = true;
            this.configTitle.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.configTitle.ForeColor = System.Drawing.Color.Black;
            this.configTitle.Location = new System.Drawing.Point(20, 50);
            this.configTitle.Name = "labelsubTitle";
            this.configTitle.Size = new System.Drawing.Size(95, 20);
            this.configTitle.TabIndex = 4;
            this.configTitle.Text = "Configuration";
            // 
            // labelSysName
            // 
            this.sysLabel.AutoSize = true;
            this.sysLabel.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.sysLabel.ForeColor = System.Drawing.Color.Black;
            this.sysLabel.Location = new System.Drawing.Point(20, 90);
            this.sysLabel.Name = "labelSysName";
            this.sysLabel.Size = new System.Drawing.Size(90, 18);
            this.sysLabel.TabIndex = 5;
            this.sysLabel.Text = "System Name";
            // 
            // sysName
            // 
            this.sysName.AutoSize = true;
            this.sysName.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.sysName.Location = new System.Drawing.Point(140, 90);
            this.sysName.Name = "sysname";
            this.sysName.Size = new System.Drawing.Size(184, 24);
            this.sysName.TabIndex = 6;
            this.sysName.Paint += (sender, e) =>
            {
                ControlPaint.DrawBorder(e.Graphics, ((Control)sender).ClientRectangle, Color.Gray, ButtonBorderStyle.Solid);
            };
            // 
            // labelIPAddress
            // 
            this.ipLabel.AutoSize = true;
            this.ipLabel.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.ipLabel.ForeColor = System.Drawing.Color.Black;
            this.ipLabel.Location = new System.Drawing.Point(20, 130);
            this.ipLabel.Name = "ipLabel";
            this.ipLabel.Size = new System.Drawing.Size(90, 18);
            this.ipLabel.TabIndex = 7;
            this.ipLabel.Text = "IP Address";
            //
            // IP address
            // 
            this.ipAddress.AutoSize = true;
            this.ipAddress.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.ipAddress.Location = new System.Drawing.Point(140, 130);
            this.ipAddress.Name = "ipAddress";
            this.ipAddress.Size = new System.Drawing.Size(184, 24);
            this.ipAddress.TabIndex = 8;
            this.ipAddress.Paint += (sender, e) =>
            {
                ControlPaint.DrawBorder(e.Graphics, ((Control)sender).ClientRectangle, Color.Gray, ButtonBorderStyle.Solid);
            };
            // 
            // labelMask
            // 
            this.maskLabel.AutoSize = true;
            this.maskLabel.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.maskLabel.ForeColor = System.Drawing.Color.Black;
            this.maskLabel.Location = new System.Drawing.Point(20, 170);
            this.maskLabel.Name = "maskLabel";
            this.maskLabel.Size = new System.Drawing.Size(90, 18);
            this.maskLabel.TabIndex = 9;
            this.maskLabel.Text = "Subnet Mask";
            // 
            // mask
            // 
            this.mask.AutoSize = true;
            this.mask.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.mask.Location = new System.Drawing.Point(140, 170);
            this.mask.Name = "mask";
            this.mask.Size = new System.Drawing.Size(184, 24);
            this.mask.TabIndex = 9;
            this.mask.Paint += (sender, e) =>
            {
                ControlPaint.DrawBorder(e.Graphics, ((Control)sender).ClientRectangle, Color.Gray, ButtonBorderStyle.Solid);
            };
            // 
            // gatewaylabel
            // 
            this.gwLabel.AutoSize = true;
            this.gwLabel.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.gwLabel.ForeColor = System.Drawing.Color.Black;
            this.gwLabel.Location = new System.Drawing.Point(20, 210);
            this.gwLabel.Name = "gwLabel";
            this.gwLabel.Size = new System.Drawing.Size(90, 18);
            this.gwLabel.TabIndex = 10;
            this.gwLabel.Text = "Gateway";
            // 
            // gateway
            // 
            this.gateway.AutoSize = true;
            this.gateway.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.gateway.Location = new System.Drawing.Point(140, 210);
            this.gateway.Name = "gateway";
            this.gateway.Size = new System.Drawing.Size(184, 24);
            this.gateway.TabIndex = 11;
            this.gateway.Paint += (sender, e) =>
            {
                ControlPaint.DrawBorder(e.Graphics, ((Control)sender).ClientRectangle, Color.Gray, ButtonBorderStyle.Solid);
            };
            //
            // authsubTitle
            // 
            this.authsubTitle.AutoSize = true;
            this.authsubTitle.Font = new System.Drawing.Font("Segoe UI", 12F);
            this.authsubTitle.ForeColor = System.Drawing.Color.Black;
            this.authsubTitle.Location = new System.Drawing.Point(20, 250);
            this.authsubTitle.Name = "authsubTitle";
            this.authsubTitle.Size = new System.Drawing.Size(95, 20);
            this.authsubTitle.TabIndex = 12;
            this.authsubTitle.Text = "Authenticate";
            // 
            // labelUserName
            // 
            this.userLabel.AutoSize = true;
            this.userLabel.Font = new System.Drawing.Font("Segoe UI", 10F);
            this.userLabel.ForeColor = System.Drawing.Color.Black;
            this.userLabel.Location = new System.Drawing.Point(20, 290);
            this.userLabel.Name = "userLabel";
            this.userLabel.Size = new System.Drawing.Size(90, 18);
            this.userLabel.TabIndex = 13;
            this.userLabel.Text = "User Name";
            // 
            // userName
            // 
            this.userName.AutoSize = true;
            this.userName.Font = new System.Drawing.Font("Segoe UI", 10F);
            this.userName.Location = new System.Drawing.Point(140, 290);
            this.userName.Name = "userName";
            this.userName.Size = new System.Drawing.Size(184, 24);
            this.userName.TabIndex = 14;
            this.userName.Paint += (sender, e) =>
            {
                ControlPaint.DrawBorder(e.Graphics, ((Control)sender).ClientRectangle, Color.Gray, ButtonBorderStyle.Solid);
            };
            //
            // labelPassWord
            // 
            this.pwdLabel.AutoSize = true;
            this.pwdLabel.Font = new System.Drawing.Font("Segoe UI", 10F);
            this.pwdLabel.ForeColor = System.Drawing.Color.Black;
            this.pwdLabel.Location = new System.Drawing.Point(20, 330);
            this.pwdLabel.Name = "pwdLabel";
            this.pwdLabel.Size = new System.Drawing.Size(90, 18);
            this.pwdLabel.TabIndex = 15;
            this.pwdLabel.Text = "Password";
            // 
            // password
            // 
            this.password.AutoSize = true;
            this.password.Font = new System.Drawing.Font("Segoe UI", 10F);
            this.password.Location = new System.Drawing.Point(140, 330);
            this.password.Name = "password";
            this.password.Size = new System.Drawing.Size(184, 24);
            this.password.TabIndex = 16;
            this.password.UseSystemPasswordChar = true;
            this.password.Paint += (sender, e) =>
            {
                ControlPaint.DrawBorder(e.Graphics, ((Control)sender).ClientRectangle, Color.Gray, ButtonBorderStyle.Solid);
            };
            // 
            // apply
            // 
            this.apply.AutoSize = true;
            this.apply.Location = new System.Drawing.Point(240, 380);
            this.apply.Name = "Send";
            this.apply.Size = new System.Drawing.Size(80, 26);
            this.apply.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Regular);
            this.apply.BackColor = System.Drawing.Color.Transparent;
            this.apply.TabIndex = 17;
            this.apply.Text = "Apply";
            this.apply.UseVisualStyleBackColor = true;
            this.apply.BackColor = Color.FromArgb(138, 205, 255);
            this.apply.Click += send_Click;
            this.apply.FlatAppearance.BorderSize = 1;
            this.apply.FlatStyle = FlatStyle.Flat;
            this.apply.Paint += (sender, e) =>
            {
                ControlPaint.DrawBorder(e.Graphics, ((Control)sender).ClientRectangle, Color.Gray, ButtonBorderStyle.Solid);
            };
            // 
            // cancel
            // 
            this.cancel.AutoSize = true;
            this.cancel.Location = new System.Drawing.Point(140, 380);
            this.cancel.Name = "Cancel";
            this.cancel.Size = new System.Drawing.Size(76, 26);
            this.cancel.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Regular);
            this.cancel.BackColor = System.Drawing.Color.Transparent;
            this.cancel.TabIndex = 10;
            this.cancel.Text = "Cancel";
            this.cancel.UseVisualStyleBackColor = true;
            this.cancel.Click += cancel_Click;
            this.cancel.FlatAppearance.BorderSize = 1;
            this.cancel.FlatStyle = FlatStyle.Flat;
            this.cancel.Paint += (sender, e) =>
            {
                ControlPaint.DrawBorder(e.Graphics, ((Control)sender).ClientRectangle, Color.Gray, ButtonBorderStyle.Solid);
            };
            //
            // IPChangeForm
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(380, 440);
            this.Controls.Add(this.panelTitleBar);
            this.Controls.Add(this.configTitle);
            this.Controls.Add(this.sysLabel);
            this.Controls.Add(this.sysName);
            this.Controls.Add(this.ipLabel);
            this.Controls.Add(this.ipAddress);
            this.Controls.Add(this.maskLabel);
            this.Controls.Add(this.mask);
            this.Controls.Add(this.gwLabel);
            this.Controls.Add(this.gateway);
            this.Controls.Add(this.authsubTitle);
            this.Controls.Add(this.userLabel);
            this.Controls.Add(this.userName);
            this.Controls.Add(this.pwdLabel);
            this.Controls.Add(this.password);
            this.Controls.Add(this.apply);
            this.Controls.Add(this.cancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "IPChangeForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Modify Settings";
            this.Paint += (sender, e) =>
            {
                ControlPaint.DrawBorder(e.Graphics, this.ClientRectangle, Color.Gray, ButtonBorderStyle.Solid);
            };
            this.panelTitleBar.ResumeLayout(false);
            this.panelTitleBar.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.iconPictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Must run after InitializeComponent, since btnClose is created there.
        /// </summary>
        private void InitializeCustomComponents()
        {
            btnClose.Click += (sender, e) => { Close(); };
        }
    }
}
