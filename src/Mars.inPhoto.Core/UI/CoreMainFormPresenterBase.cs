/*
 * Base presenter shared by the device programs' main windows. SetMainForm wires everything in a
 * fixed order: the UI scheduler and command-line options, the form events, the subclass's main
 * panel, the menu, the command buttons, the tray, the settings and TWAIN listening. Subclasses
 * supply the panel, menu, buttons and image capture. They hook into the form's life through
 * virtual Starting/Start/Started, window-state, compact-mode and capture callbacks. The window's
 * place is stored on closing and restored on load through Settings.Default, and minimizing can
 * hide the window to the tray. The camera connector is made on first connect and reused for
 * reconnects.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Linq.Expressions;
using System.Reactive.Concurrency;
using System.Reactive.Subjects;
using System.Windows.Forms;
using ImageProcessorModule;
using Mars.Common;
using Mars.Common.Controls;
using Mars.inPhoto.Core.Properties;
using Mars.inPhoto.Core.Services;
using Mars.inPhoto.Core.UI.HotKeys;

namespace Mars.inPhoto.Core.UI
{
    /// <summary>
    /// The main window's presenter as every device program shares it: window, menu, command buttons, tray, start and close.
    /// </summary>
    public abstract partial class CoreMainFormPresenterBase : IMainFormPresenter
    {
        /// <summary>
        /// Visibility refreshers for setting-driven buttons; ApplySettings reruns all of them.
        /// </summary>
        private readonly List<Action> dynamicButtons = new List<Action>();
        private IImageSourceConnector connector;
        private Control mainPanel;
        private FormWindowState lastWindowState;
        private string source;

        protected IMainForm mainForm;
        protected CommandsPanel commandsPanel;
        /// <summary>
        /// A BehaviorSubject starting at false; the constructor copies every value into
        /// isCapturingLatest so code can read the state synchronously.
        /// </summary>
        protected ISubject<bool> isCapturing = new BehaviorSubject<bool>(false);
        protected List<MenuItemAdapter> menuItems;
        protected MenuItemAdapter miOptions;
        protected MenuItemAdapter miProcessingSettings;
        protected MenuItemAdapter miWindowMode;
        protected MenuItemAdapter miCompactMode;
        protected MenuItemAdapter miCaptureToTwain;
        protected MenuItemAdapter miCaptureToFile;
        protected MenuItemAdapter miCaptureToClipboard;
        protected MenuItemAdapter miAdminLockSettings;
        protected MenuItemAdapter miLockOnExit;
        protected MenuItemAdapter miAdminPassword;
        protected MenuItemAdapter miNewProfile;
        protected MenuItemAdapter miUpdateProfile;
        protected MenuItemAdapter miProfileManager;
        protected CommandLink btnCaptureToTwain;
        protected CommandLink btnCaptureToFile;
        protected CommandLink btnCaptureToClipboard;
        protected CommandLink btnProcessingSettings;
        protected CommandLink btnSelectProfile;
        protected CommandLink btnClose;
        /// <summary>
        /// The form's size minus the main panel's size, kept current on each panel resize; for
        /// example, a 800x600 form with a 640x480 panel gives 160x120.
        /// </summary>
        protected Size sizeWithoutMainPanel;
        protected bool isAutoCaptureMode;
        protected bool isCapturingLatest;
        protected bool isCompactMode;

        protected CoreMainFormPresenterBase()
        {
            // Subscribed in the constructor so isCapturingLatest is correct from the first value.
            isCapturing.Subscribe(capturing => isCapturingLatest = capturing);
        }

        #region Dependencies

        public CommandLineOptions CommandLine { get; set; }
        public CameraConnectorFactory CameraConnectorFactory { get; set; }
        public Icon AppIcon { get; set; }
        public IMessagingService MessagingService { get; set; }
        public IHotKeyManager HotKeyManager { get; set; }
        public IAuthService AuthService { get; set; }
        public IBusyIndicator BusyIndicator { get; set; }
        public IVoiceService VoiceService { get; set; }
        public Func<IHelpService> HelpServiceFactory { get; set; }
        public Func<IUpdaterService> UpdaterServiceFactory { get; set; }
        public Func<IAboutService> AboutServiceFactory { get; set; }
        public Func<IOptionsService> OptionsServiceFactory { get; set; }

        #endregion

        /// <summary>
        /// Null until SetMainForm runs.
        /// </summary>
        protected IScheduler UIScheduler { get; private set; }

        /// <summary>
        /// A minimized window counts as not visible even though Visible is true.
        /// </summary>
        protected bool IsMainFormVisible
        {
            get { return mainForm.Visible && mainForm.WindowState != FormWindowState.Minimized; }
        }

        /// <summary>
        /// Subclasses override this to block Capture; the base always allows it.
        /// </summary>
        protected virtual bool IsCaptureEnabled
        {
            get { return true; }
        }

        public void SetMainForm(IMainForm form)
        {
            mainForm = form;
            // ControlScheduler posts work to the form's thread, which requires that the form is a
            // Control.
            UIScheduler = new ControlScheduler((Control)form);
            // CommandLine must be injected before this call.
            isAutoCaptureMode = CommandLine.AutoCapture;
            source = CommandLine.Source;
            mainForm.Text = AppInfo.ProductName;
            mainForm.Icon = AppIcon;

            SubscribeToMainFormEvents();
            InitMainPanel();
            // Must run before ApplySettings, because ApplyLockedMode and ApplySettings write to
            // miAdminLockSettings and miLockOnExit, which the menu build is expected to set.
            BuildMainMenu();
            CreateButtons();
            InitTray();
            ApplySettings();
            ListenForTwainSources();
        }

        #region Overridables

        protected abstract Control CreateMainPanel();
        protected abstract void BuildMainMenu();
        protected abstract List<ButtonInfo> GetButtons();
        protected abstract void CaptureImage(Processing.ICaptureDestination destination);

        protected virtual void SubscribeToMainFormEvents()
        {
            // Load runs Starting; Shown later runs Start and then Started.
            mainForm.Load += (s, e) => Starting();
            mainForm.Shown += (s, e) =>
            {
                Start();
                Started();
            };
            mainForm.SizeChanged += OnFormSizeChanged;
            mainForm.FormClosing += OnFormClosing;
            mainForm.FormClosed += OnFormClosed;
            mainForm.VisibleChanged += OnFormVisibleChanged;
        }

        protected virtual void InitMainPanel()
        {
            mainPanel = CreateMainPanel();
            mainForm.MainPanel.Controls.Add(mainPanel);
            // The casts to Form require the IMainForm implementation to be a Form.
            mainPanel.SizeChanged += (s, e) => sizeWithoutMainPanel = ((Form)mainForm).Size - mainPanel.Size;
            sizeWithoutMainPanel = ((Form)mainForm).Size - mainPanel.Size;
        }

        /// <summary>
        /// Re-reads the settings into the UI; it also runs after a profile is applied or reset.
        /// </summary>
        protected virtual void ApplySettings()
        {
            isCompactMode = Settings.Default.CompactMode;
            mainForm.SetCompactMode(isCompactMode);
            CompactModeChanged();
            ApplyLockedMode();
            miLockOnExit.Checked = Settings.Default.LockOnExit;
            // Reevaluates each setting-driven button against the current settings.
            dynamicButtons.ForEach(update => update());
        }

        /// <summary>The form is loading: the window takes its saved place.</summary>
        protected virtual void Starting()
        {
            RestoreWindowProperties();
            UpdateInterface(true);
        }

        /// <summary>The form is shown.</summary>
        protected virtual void Start()
        {
        }

        protected virtual void Started()
        {
        }

        protected virtual void OnFormClosed(object sender, FormClosedEventArgs e)
        {
            // Hides the tray icon and saves all settings after the window has closed.
            mainForm.TrayIcon.Visible = false;
            Settings.Default.Save();
        }

        protected virtual void OnFormVisibleChanged(object sender, EventArgs e)
        {
        }

        protected virtual void WindowStateChanged(FormWindowState state)
        {
        }

        protected virtual void UpdateInterface(bool enable)
        {
        }

        protected virtual void CompactModeChanged()
        {
        }

        protected virtual void OnOptionsClick(object sender, EventArgs e)
        {
            // The factory makes a new options service on each click.
            OptionsServiceFactory.Invoke().Show();
        }

        protected virtual void OnCaptureBefore()
        {
        }

        protected virtual void OnCaptureAfter()
        {
        }

        #endregion

        #region Main window

        private void CreateButtons()
        {
            commandsPanel = new CommandsPanel();
            mainForm.RightPanel.Controls.Add(commandsPanel);
            // Buttons are added in the order GetButtons returns them.
            GetButtons().ForEach(commandsPanel.Add);
        }

        /// <summary>Shows the button only while the setting says so.</summary>
        protected void ConfigureDynamicButton(CommandLink button, Expression<Func<Settings, bool>> visibilitySetting)
        {
            // The expression is compiled once per button; the resulting delegate is evaluated
            // against Settings.Default on each refresh.
            var isVisible = visibilitySetting.Compile();
            Action update = () => button.Visible = isVisible(Settings.Default);
            dynamicButtons.Add(update);
            // Applied immediately and then again on every ApplySettings.
            update();
        }

        /// <summary>
        /// Unlike ApplySettings, this also saves the setting and updates both menu checks, which
        /// stay mutually exclusive.
        /// </summary>
        protected void SetCompactMode(bool compact)
        {
            isCompactMode = compact;
            Settings.Default.CompactMode = compact;
            Settings.Default.Save();
            miWindowMode.Checked = !compact;
            miCompactMode.Checked = compact;
            mainForm.SetCompactMode(compact);
            CompactModeChanged();
        }

        protected void ShowProcessingSettings()
        {
            ImageProcessor.Configure();
        }

        protected void OnExitClick(object sender, EventArgs e)
        {
            CloseMainForm();
        }

        protected void CloseMainForm()
        {
            mainForm.Close();
        }

        private void OnFormClosing(object sender, FormClosingEventArgs e)
        {
            // The window's place is stored before the lock-on-exit flag is set.
            StoreWindowProperties();
            if (Settings.Default.LockOnExit)
            {
                LockOnExit();
            }
        }

        private void OnFormSizeChanged(object sender, EventArgs e)
        {
            // SizeChanged fires on every resize; only a change of WindowState gets past this
            // check. lastWindowState starts as Normal, the enum's default value.
            var state = mainForm.WindowState;
            if (state == lastWindowState)
            {
                return;
            }
            lastWindowState = state;
            // With HideToTray on, a minimized window is hidden and the tray icon shown;
            // RestoreFromTray reverses both steps.
            if (state == FormWindowState.Minimized && Settings.Default.HideToTray)
            {
                mainForm.TrayIcon.Visible = true;
                mainForm.Hide();
            }
            WindowStateChanged(state);
        }

        private void InitTray()
        {
            // The tray icon stays hidden until the window is minimized to the tray.
            mainForm.TrayIcon.Visible = false;
            mainForm.TrayIcon.Icon = AppIcon;
            mainForm.TrayIcon.Text = AppInfo.ProductName;
            mainForm.TrayIcon.DoubleClick += (s, e) => RestoreFromTray();
            mainForm.TrayMenu.Items.Add(Resources.Tray_Restore, null, (s, e) => RestoreFromTray());
            mainForm.TrayMenu.Items.Add(Resources.Tray_Close, null, (s, e) => CloseMainForm());
        }

        private void RestoreFromTray()
        {
            mainForm.TrayIcon.Visible = false;
            // Shown first, then set back to Normal from its minimized state.
            mainForm.Show();
            mainForm.WindowState = FormWindowState.Normal;
        }

        protected void StoreWindowProperties()
        {
            var state = mainForm.WindowState;
            // A minimized state is not stored, so the previous saved place is kept.
            if (state == FormWindowState.Minimized)
            {
                return;
            }
            Settings.Default.MainFormWindowState = state;
            // Bounds are stored only in the Normal state; a maximized window saves Maximized and
            // keeps its last normal location and size.
            if (state == FormWindowState.Normal)
            {
                Settings.Default.MainFormLocation = ((Form)mainForm).Location;
                Settings.Default.MainFormSize = ((Form)mainForm).Size;
            }
            Settings.Default.Save();
        }

        private void RestoreWindowProperties()
        {
            var form = (Form)mainForm;
            // An empty saved size means nothing was stored yet, so the form keeps its default
            // placement.
            if (!Settings.Default.MainFormSize.IsEmpty)
            {
                form.StartPosition = FormStartPosition.Manual;
                form.Location = Settings.Default.MainFormLocation;
                form.Size = Settings.Default.MainFormSize;
            }
            if (Settings.Default.MainFormWindowState == FormWindowState.Maximized)
            {
                form.WindowState = FormWindowState.Maximized;
            }
        }

        #endregion

        #region Camera source

        protected void ConnectToSource()
        {
            // Uses the auto-capture flag and source name read from the command line in
            // SetMainForm.
            connector = CameraConnectorFactory.Create(isAutoCaptureMode, source);
            connector.Connect();
        }

        protected void ReconnectToSource()
        {
            // The first call connects; later calls reuse the existing connector.
            if (connector == null)
            {
                ConnectToSource();
                return;
            }
            connector.Reconnect();
        }

        #endregion
    }
}
