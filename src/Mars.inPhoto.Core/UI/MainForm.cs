/*
 * Main application window, holding the menu, status strip, tray icon and a set of layout panels.
 * It picks the menu renderer and background images from a theme setting, which is seeded once from
 * the OS version and then saved. Other code reaches the controls, window state and form events
 * through IMainForm, ISaveableForm and IInfoBarControls. Key presses go to an injected hot key
 * manager before normal command-key handling.
 */
namespace Mars.inPhoto.Core.UI
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    using Mars.Common;
    using Mars.Common.Controls;
    using Mars.Common.FormState;
    using Mars.Common.Tools;
    using Mars.inPhoto.Core.Properties;
    using Mars.inPhoto.Core.UI.HotKeys;
    using Mars.inPhoto.Core.UI.InfoBar;

    public class MainForm : Form, IMainForm, ISaveableForm, IInfoBarControls
    {
        private readonly IHotKeyManager hotKeyManager;
        private bool compactModeOn;

        /// <summary>
        /// Used on its own, this constructor leaves hotKeyManager null, so ProcessCmdKey skips
        /// hot-key handling.
        /// </summary>
        public MainForm()
        {
            this.InitializeComponent();

            // Runs only until the flag is saved. Later launches keep whatever UseWindows10Theme
            // holds instead of resetting it from the OS version.
            if (!Settings.Default.Windows10Checked)
            {
                Settings.Default.Windows10Checked = true;
                Settings.Default.UseWindows10Theme = OSVersionUtils.IsWin10;
                Settings.Default.Save();
            }

            // With the theme off, the menu uses the blue Vista-style renderer. Otherwise it uses a
            // flat gray renderer with glow and gloss turned off, small corner radii and a gray
            // status-strip image. The gradient panel gets the same image in both branches.
            if (!Properties.Settings.Default.UseWindows10Theme)
            {
                this.mainMenu.Renderer = new WindowsVistaRenderer() { ColorTable = new BlueColorTable() };
                this.gradientPanel.BackgroundImage = new Bitmap(typeof(WindowsVistaRenderer), "Images.vertical_gradient.png");
                this.statusStrip.BackgroundImage = new Bitmap(typeof(WindowsVistaRenderer), "Images.status_image.png");
            }
            else
            {
                this.mainMenu.Renderer = new WindowsVistaRenderer() { ColorTable = new GrayColorTable(), BackgroundGlow = false, GlossyEffect = false, ButtonGlossyEffect = false, ButtonGlowEffect = false, ButtonRadius = 1, ToolStripRadius = 1, MenuHighlightRadius = 0 };
                this.gradientPanel.BackgroundImage = new Bitmap(typeof(WindowsVistaRenderer), "Images.vertical_gradient.png");
                this.statusStrip.BackgroundImage = new Bitmap(typeof(WindowsVistaRenderer), "Images.status_image_gray.png");
            }


            // These lines override designer values: the bottom panel's 120-pixel height is
            // collapsed to 0, and the Wheat, Linen and LemonChiffon backgrounds become white.
            this.bottomPanel.Height = 0;
            this.middlePanel.BackColor = Color.White;
            this.mainPanel.BackColor = Color.White;
            this.rightPanel.BackColor = Color.White;
            this.bottomPanel.BackColor = Color.White;
        }

        /// <summary>
        /// Chains to the parameterless constructor, so the designer setup and theme choice finish
        /// before the hot key manager is stored.
        /// </summary>
        public MainForm(IHotKeyManager hotKeyManager) : this()
        {
            this.hotKeyManager = hotKeyManager;
        }

        public ToolStripItem ShotSizeStatus
        {
            get { return shotSizeStatusLabel; }
        }

        public ToolStripItem PreviewSizeStatus
        {
            get { return previewSizeStatusLabel; }
        }

        public ToolStripItem PreviewScaleStatus
        {
            get { return previewScaleStatusLabel; }
        }

        /// <summary>
        /// Returns the 48-pixel label at the right end of the status strip.
        /// </summary>
        public ToolStripItem BatteryLevelStatus
        {
            get { return previewRateStatusLabel; }
        }

        public void UpdateStatus(string status)
        {
            this.statusLabel.Text = status;
        }

        /// <summary>
        /// Compact mode hides both the menu bar and the status strip, leaving only the panels
        /// visible.
        /// </summary>
        public void SetCompactMode(bool compactModeOn)
        {
            this.mainMenu.Visible = !compactModeOn;
            this.statusStrip.Visible = !compactModeOn;
            this.compactModeOn = compactModeOn;
        }

        public void ResetWaitCursor()
        {
            this.UseWaitCursor = false;
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Locking fixes the border and removes the sizing grip and the maximize and minimize
        /// boxes, so the user cannot resize the window. Unlocking restores all of these.
        /// </summary>
        public void SetLocked(bool locked)
        {
            this.FormBorderStyle = locked ? FormBorderStyle.FixedSingle : FormBorderStyle.Sizable;
            this.statusStrip.SizingGrip = !locked;
            this.MaximizeBox = !locked;
            this.MinimizeBox = !locked;
        }

        public MenuStrip MainMenu
        {
            get { return this.mainMenu; }
        }

        public NotifyIcon TrayIcon
        {
            get { return this.trayIcon; }
        }

        public ContextMenuStrip TrayMenu
        {
            get { return this.trayMenu; }
        }

        public Panel MainPanel
        {
            get { return this.mainPanel; }
        }

        public Panel RightPanel
        {
            get { return this.rightPanel; }
        }

        public Panel MiddlePanel
        {
            get { return this.middlePanel; }
        }

        public Panel BottomPanel
        {
            get { return bottomPanel; }
        }

        /// <summary>
        /// The hot key manager gets the first chance at each key. If it returns true, the key is
        /// consumed and base processing, including menu shortcuts, never sees it.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (this.hotKeyManager != null && this.hotKeyManager.ProcessKey(keyData))
            {
                return true;
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// These explicit interface members forward to the Form's own members, so callers holding
        /// IMainForm read and write the real window state.
        /// </summary>
        bool IMainForm.Visible
        {
            get { return this.Visible; }
        }

        bool IMainForm.IsHandleCreated
        {
            get { return this.IsHandleCreated; }
        }

        Icon IMainForm.Icon
        {
            get { return this.Icon; }
            set { this.Icon = value; }
        }

        bool IMainForm.UseWaitCursor
        {
            get { return this.UseWaitCursor; }
            set { this.UseWaitCursor = value; }
        }

        /// <summary>
        /// Each accessor adds or removes the handler on the Form's own event, so handlers attached
        /// through IMainForm fire on the real form events.
        /// </summary>
        event EventHandler IMainForm.Load
        {
            add { this.Load += value; }
            remove { this.Load -= value; }
        }

        event EventHandler IMainForm.Shown
        {
            add { this.Shown += value; }
            remove { this.Shown -= value; }
        }

        event FormClosingEventHandler IMainForm.FormClosing
        {
            add { this.FormClosing += value; }
            remove { this.FormClosing -= value; }
        }

        event FormClosedEventHandler IMainForm.FormClosed
        {
            add { this.FormClosed += value; }
            remove { this.FormClosed -= value; }
        }

        event EventHandler IMainForm.VisibleChanged
        {
            add { this.VisibleChanged += value; }
            remove { this.VisibleChanged -= value; }
        }

        event EventHandler IMainForm.SizeChanged
        {
            add { this.SizeChanged += value; }
            remove { this.SizeChanged -= value; }
        }

        event EventHandler IMainForm.ResizeBegin
        {
            add { this.ResizeBegin += value; }
            remove { this.ResizeBegin -= value; }
        }

        event EventHandler IMainForm.Resize
        {
            add { this.Resize += value; }
            remove { this.Resize -= value; }
        }

        event EventHandler IMainForm.ResizeEnd
        {
            add { this.ResizeEnd += value; }
            remove { this.ResizeEnd -= value; }
        }

        void IMainForm.Show()
        {
            base.Show();
        }

        void IMainForm.Hide()
        {
            // This calls Control.Hide rather than recursing, because an explicit interface member
            // cannot be reached by simple name lookup on this.
            this.Hide();
        }

        void IMainForm.Close()
        {
            this.Close();
        }

        /// <summary>
        /// Window state, location and size are exposed so form-state code can save them and restore
        /// them later.
        /// </summary>
        FormWindowState ISaveableForm.WindowState
        {
            get { return this.WindowState; }
            set { this.WindowState = value; }
        }

        Point ISaveableForm.Location
        {
            get { return this.Location; }
            set { this.Location = value; }
        }

        Size ISaveableForm.Size
        {
            get { return this.Size; }
            set { this.Size = value; }
        }

        /// <summary>
        /// The components container owns trayMenu and trayIcon, both created with it in
        /// InitializeComponent, so disposing it releases them together with the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Designer layout for an 842×563 client area: a 35-pixel menu at the top, a 37-pixel
        /// status strip at 526 and a 120-pixel bottom panel, so the middle panel fills the
        /// remaining 35 + 371 + 120 + 37 = 563. Inside it sit a 650-wide main panel, an 8-wide
        /// gradient strip at 653 and a 178-wide right panel at 664, all anchored so they stretch
        /// with the window.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.statusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.shotSizeStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.previewSizeStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.previewScaleStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.previewRateStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.mainMenu = new System.Windows.Forms.MenuStrip();
            this.trayMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.trayIcon = new System.Windows.Forms.NotifyIcon(this.components);
            this.bottomPanel = new System.Windows.Forms.Panel();
            this.middlePanel = new System.Windows.Forms.Panel();
            this.gradientPanel = new System.Windows.Forms.Panel();
            this.rightPanel = new System.Windows.Forms.Panel();
            this.mainPanel = new System.Windows.Forms.Panel();
            this.statusStrip.SuspendLayout();
            this.middlePanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // statusStrip
            // 
            this.statusStrip.AutoSize = false;
            this.statusStrip.BackColor = System.Drawing.SystemColors.Control;
            this.statusStrip.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.statusLabel,
            this.shotSizeStatusLabel,
            this.previewSizeStatusLabel,
            this.previewScaleStatusLabel,
            this.previewRateStatusLabel});
            this.statusStrip.Location = new System.Drawing.Point(0, 526);
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.ShowItemToolTips = true;
            this.statusStrip.Size = new System.Drawing.Size(842, 37);
            this.statusStrip.TabIndex = 7;
            // 
            // statusLabel
            // 
            this.statusLabel.AutoToolTip = true;
            this.statusLabel.BackColor = System.Drawing.Color.Transparent;
            this.statusLabel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.statusLabel.Margin = new System.Windows.Forms.Padding(2, 3, 0, 2);
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new System.Drawing.Size(410, 32);
            this.statusLabel.Spring = true;
            this.statusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // shotSizeStatusLabel
            // 
            this.shotSizeStatusLabel.AutoSize = false;
            this.shotSizeStatusLabel.BackColor = System.Drawing.Color.Transparent;
            this.shotSizeStatusLabel.BorderSides = ((System.Windows.Forms.ToolStripStatusLabelBorderSides)((System.Windows.Forms.ToolStripStatusLabelBorderSides.Left)));
            this.shotSizeStatusLabel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.shotSizeStatusLabel.Name = "shotSizeStatusLabel";
            this.shotSizeStatusLabel.Size = new System.Drawing.Size(150, 32);
            // 
            // previewSizeStatusLabel
            // 
            this.previewSizeStatusLabel.AutoSize = false;
            this.previewSizeStatusLabel.BackColor = System.Drawing.Color.Transparent;
            this.previewSizeStatusLabel.BorderSides = ((System.Windows.Forms.ToolStripStatusLabelBorderSides)((System.Windows.Forms.ToolStripStatusLabelBorderSides.Left)));
            this.previewSizeStatusLabel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.previewSizeStatusLabel.Name = "previewSizeStatusLabel";
            this.previewSizeStatusLabel.Size = new System.Drawing.Size(120, 32);
            // 
            // previewScaleStatusLabel
            // 
            this.previewScaleStatusLabel.AutoSize = false;
            this.previewScaleStatusLabel.BackColor = System.Drawing.Color.Transparent;
            this.previewScaleStatusLabel.BorderSides = ((System.Windows.Forms.ToolStripStatusLabelBorderSides)((System.Windows.Forms.ToolStripStatusLabelBorderSides.Left)));
            this.previewScaleStatusLabel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.previewScaleStatusLabel.Name = "previewScaleStatusLabel";
            this.previewScaleStatusLabel.Size = new System.Drawing.Size(97, 32);
            // 
            // previewRateStatusLabel
            // 
            this.previewRateStatusLabel.AutoSize = false;
            this.previewRateStatusLabel.BackColor = System.Drawing.Color.Transparent;
            this.previewRateStatusLabel.BorderSides = ((System.Windows.Forms.ToolStripStatusLabelBorderSides)((System.Windows.Forms.ToolStripStatusLabelBorderSides.Left)));
            this.previewRateStatusLabel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.previewRateStatusLabel.Name = "previewRateStatusLabel";
            this.previewRateStatusLabel.Size = new System.Drawing.Size(48, 32);
            // 
            // mainMenu
            // 
            this.mainMenu.AutoSize = false;
            this.mainMenu.Location = new System.Drawing.Point(0, 0);
            this.mainMenu.Name = "mainMenu";
            this.mainMenu.Size = new System.Drawing.Size(842, 35);
            this.mainMenu.TabIndex = 1;
            // 
            // trayMenu
            // 
            this.trayMenu.Name = "trayMenu";
            this.trayMenu.Size = new System.Drawing.Size(61, 4);
            // 
            // trayIcon
            // 
            this.trayIcon.ContextMenuStrip = this.trayMenu;
            this.trayIcon.Visible = true;
            // 
            // bottomPanel
            // 
            this.bottomPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.bottomPanel.Location = new System.Drawing.Point(0, 406);
            this.bottomPanel.Name = "bottomPanel";
            this.bottomPanel.Size = new System.Drawing.Size(842, 120);
            this.bottomPanel.TabIndex = 11;
            // 
            // middlePanel
            // 
            this.middlePanel.BackColor = System.Drawing.Color.Wheat;
            this.middlePanel.Controls.Add(this.gradientPanel);
            this.middlePanel.Controls.Add(this.rightPanel);
            this.middlePanel.Controls.Add(this.mainPanel);
            this.middlePanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.middlePanel.Location = new System.Drawing.Point(0, 35);
            this.middlePanel.Margin = new System.Windows.Forms.Padding(0);
            this.middlePanel.Name = "middlePanel";
            this.middlePanel.Size = new System.Drawing.Size(842, 371);
            this.middlePanel.TabIndex = 0;
            // 
            // gradientPanel
            // 
            this.gradientPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gradientPanel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.gradientPanel.Location = new System.Drawing.Point(653, 10);
            this.gradientPanel.Margin = new System.Windows.Forms.Padding(0, 10, 0, 10);
            this.gradientPanel.Name = "gradientPanel";
            this.gradientPanel.Size = new System.Drawing.Size(8, 351);
            this.gradientPanel.TabIndex = 13;
            // 
            // rightPanel
            // 
            this.rightPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rightPanel.BackColor = System.Drawing.Color.Linen;
            this.rightPanel.Location = new System.Drawing.Point(664, 0);
            this.rightPanel.Name = "rightPanel";
            this.rightPanel.Padding = new System.Windows.Forms.Padding(0, 0, 0, 8);
            this.rightPanel.Size = new System.Drawing.Size(178, 371);
            this.rightPanel.TabIndex = 12;
            // 
            // mainPanel
            // 
            this.mainPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.mainPanel.BackColor = System.Drawing.Color.LemonChiffon;
            this.mainPanel.Location = new System.Drawing.Point(0, 0);
            this.mainPanel.Name = "mainPanel";
            this.mainPanel.Padding = new System.Windows.Forms.Padding(5);
            this.mainPanel.Size = new System.Drawing.Size(650, 371);
            this.mainPanel.TabIndex = 11;
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(842, 563);
            this.Controls.Add(this.middlePanel);
            this.Controls.Add(this.bottomPanel);
            this.Controls.Add(this.statusStrip);
            this.Controls.Add(this.mainMenu);
            this.MainMenuStrip = this.mainMenu;
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "MainForm";
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.middlePanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.StatusStrip statusStrip;
        private System.Windows.Forms.ToolStripStatusLabel statusLabel;
        private System.Windows.Forms.ToolStripStatusLabel shotSizeStatusLabel;
        private System.Windows.Forms.ToolStripStatusLabel previewSizeStatusLabel;
        private System.Windows.Forms.ToolStripStatusLabel previewScaleStatusLabel;
        /// <summary>
        /// This is the label that BatteryLevelStatus hands out.
        /// </summary>
        private System.Windows.Forms.ToolStripStatusLabel previewRateStatusLabel;
        private MenuStrip mainMenu;
        private ContextMenuStrip trayMenu;
        private System.Windows.Forms.NotifyIcon trayIcon;
        private Panel bottomPanel;
        private Panel middlePanel;
        private Panel gradientPanel;
        private Panel rightPanel;
        private Panel mainPanel;

        private System.ComponentModel.IContainer components;

        #endregion
    }
}
