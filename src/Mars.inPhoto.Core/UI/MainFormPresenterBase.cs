/*
 * Drives the main capture window. It builds the menus, command buttons and hot keys, and puts a
 * black live view surface in the main panel. It subscribes to ApplicationController and CameraList
 * streams, moving them onto the UI scheduler, to show frames and captured images and to react to
 * connects, disconnects and capture requests. UpdateInterface is the single place that sets which
 * buttons and menu items are enabled, from the enable flag, the connection state, Twain mode and
 * locked mode. Hiding, minimizing or resizing the window pauses the controller, and showing or
 * restoring it resumes. The visibility of the camera settings and preview windows is saved to
 * Settings while a camera is connected.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reactive.Linq;
using System.Windows.Forms;
using Mars.Common.Controls;
using Mars.Common.Tools;
using Mars.inPhoto.Core.Overlay;
using Mars.inPhoto.Core.Processing;
using Mars.inPhoto.Core.Properties;
using Mars.inPhoto.Core.Services;
using Mars.inPhoto.Core.Tlc;

namespace Mars.inPhoto.Core.UI
{
    public abstract partial class MainFormPresenterBase : CoreMainFormPresenterBase, IPreviewContainer, IHasOverlay, IUICommandsHandler, ICaptureCommandsHandler
    {
        /// <summary>
        /// Called last in UpdateInterface with the same enable flag and the derived camera flag, so
        /// derived presenters can set the state of their own controls in step with the base ones.
        /// </summary>
        protected abstract void UpdateInterfaceInternal(bool enable, bool allowCameraOperations);

        #region Fields

        protected MenuItemAdapter menuView;
        protected MenuItemAdapter menuCamera;
        protected MenuItemAdapter miLiveViewExposureControl;
        protected MenuItemAdapter miUpdateAeAf;
        protected MenuItemAdapter miReconnect;
        protected MenuItemAdapter miRotateRight;
        protected MenuItemAdapter miRotateLeft;
        protected MenuItemAdapter miRotationReset;
        protected MenuItemAdapter miCameraSettings;
        protected MenuItemAdapter miPreviewWindow;
        protected MenuItemAdapter miSelectCamera;
        protected MenuItemAdapter miSetGrid;
        protected MenuItemAdapter miSetCrossHair;
        protected MenuItemAdapter miTimer;
        /// <summary>
        /// These and miTimer and miTimeLapseCapture are assigned only by the Add* methods, which
        /// return early when AppInfo.IsCapture is false. Otherwise they remain null.
        /// </summary>
        protected MenuItemAdapter miPrevCamera;
        protected MenuItemAdapter miNextCamera;
        protected MenuItemAdapter miNextCameraAuto;
        protected MenuItemAdapter miTimeLapseCapture;
        /// <summary>
        /// The CommandLink fields are filled by the callbacks in GetButtons once the buttons exist.
        /// UpdateInterface and CompactModeChanged dereference them.
        /// </summary>
        protected CommandLink btnRotateRight;
        protected CommandLink btnRotateLeft;
        protected CommandLink btnUpdateAeAf;
        protected CommandLink btnCameraSettings;
        private LiveViewSurface liveViewSurface;
        private OverlayController overlayController;
        /// <summary>
        /// These two subscriptions are kept so that OnFormClosed can dispose them.
        /// </summary>
        private IDisposable cameraSettingsUIstate;
        /// <summary>
        /// The initializing indicator is shown in CameraConnected(true) and disposed in
        /// PreviewStarted or on disconnect. The capturing indicator is shown in CaptureImage and
        /// disposed in OnCaptureAfter or on disconnect.
        /// </summary>
        private IDisposable initializingCameraIndicator;
        private IDisposable capturingIndicator;
        private IDisposable previewWindowVisible;

        #endregion

        #region Construction

        protected MainFormPresenterBase()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Capture is allowed exactly while the controller reports a connected camera.
        /// </summary>
        protected override bool IsCaptureEnabled
        {
            get { return IsCameraConnected; }
        }

        protected bool IsCameraConnected
        {
            get { return ApplicationController.IsCameraConnected; }
        }

        public Size PreviewFrameSize
        {
            get { return ApplicationController.PreviewFrameSize; }
        }

        /// <summary>
        /// Reads the surface created in CreateMainPanel, so it is valid only after the main panel
        /// exists.
        /// </summary>
        public Size LiveViewSize
        {
            get { return liveViewSurface.Size; }
        }

        #endregion

        #region Dependencies

        /// <summary>
        /// These dependencies are set from outside through properties and must be assigned before
        /// Starting runs, since the handlers call them directly.
        /// </summary>
        public IApplicationController ApplicationController { get; set; }
        public ICameraList CameraList { get; set; }
        public IStatusService StatusService { get; set; }
        public Lazy<InfoBar.CommonInfoUpdater> InfoBarUpdater { get; set; }
        public IPreviewWindow PreviewWindow { get; set; }
        public ICameraSettingsUI CameraSettingsUI { get; set; }
        public ITimeLapseCaptureUI TimeLapseCaptureUI { get; set; }
        /// <summary>
        /// A factory: each call yields an options object. ShowBackgroundCorrectionSettings shows
        /// that object and hands it the apply callback.
        /// </summary>
        public Func<Processors.IBackgroundCorrectionOptions> BackgroundCorrectionOptions { get; set; }
        public ITimerService TimerService { get; set; }
        public ICameraSelector CameraSelector { get; set; }
        public Worker Worker { get; set; }

        #endregion

        #region Subscribe

        /// <summary>
        /// The resize hooks pause the controller while the user drags the border and resume it when
        /// the drag ends.
        /// </summary>
        protected override void SubscribeToMainFormEvents()
        {
            base.SubscribeToMainFormEvents();
            mainForm.ResizeBegin += OnResizeBegin;
            mainForm.Resize += OnResize;
            mainForm.ResizeEnd += OnResizeEnd;
        }

        #endregion

        #region Initialization

        protected override void InitMainPanel()
        {
            base.InitMainPanel();
            // Created after the base panel setup. The Grid and CrossHair menu items call into this
            // controller, and it receives the presenter as its IHasOverlay target.
            overlayController = new OverlayController(this);
        }

        protected override Control CreateMainPanel()
        {
            liveViewSurface = new LiveViewSurface
                              {
                                  IsAutoresizable = false,
                                  BackColor = Color.Black,
                                  ForeColor = Color.Black,
                                  Dock = DockStyle.Fill
                              };
            return liveViewSurface;
        }

        protected override void BuildMainMenu()
        {
            // The base items must exist first, because the Add* methods append to menuCamera and
            // insert into menuItems[0].
            CreateMainMenuItems();

            AddCameraSwitchCommands();
            AddTimerCommands();
            AddTlcCommands();

            // The adapters are turned into ToolStrip items only after every optional command has
            // been added.
            mainForm.MainMenu.Items.AddRange(menuItems.Select(x => x.GetToolStripItem()).ToArray());

            // F2 to F6 are also bound through HotKeyManager, besides the ShortcutKeys on the
            // matching menu items.
            RegisterStandardHotKeys();
        }

        /// <summary>
        /// Opportunity to alter the menu in derived presenters
        /// </summary>
        protected virtual void CreateMainMenuItems()
        {
            var menuFile = new MenuItemAdapter(Resources.Main_MenuFile);
            var items = menuFile.Items;
            items.Add(miOptions = new MenuItemAdapter(Resources.Main_MenuOptions, null, OnOptionsClick) { ShortcutKeys = Keys.O | Keys.Alt, });
            menuFile.Items.Add(miProcessingSettings = new MenuItemAdapter(Resources.Main_MenuProcessingSettings, null, (s, e) => ShowProcessingSettings()));
            menuFile.Items.Add(new MenuItemSeparator());
            menuFile.Items.Add(new MenuItemAdapter(Resources.Main_MenuExit, null, OnExitClick) { ShortcutKeys = Keys.X | Keys.Alt });

            menuView = new MenuItemAdapter(Resources.Main_MenuView);
            var viewItems = menuView.Items;
            viewItems.Add(miCameraSettings = new MenuItemAdapter(Resources.Main_MenuCameraSettings, null, (s, e) => ToggleCameraSettings()) { ShortcutKeys = Keys.F3 });
            // The check mark starts from the saved setting. OnPreviewWindowStateChanged keeps it
            // in line with the real window afterwards.
            viewItems.Add(miPreviewWindow = new MenuItemAdapter(Resources.Main_PreviewWindow, null, (s, e) => TogglePreviewWindow()) { Checked = Settings.Default.PreviewWindowVisible });
            menuView.Items.Add(new MenuItemSeparator());
            // Window and Compact form a pair: both route to SetCompactMode and start with opposite
            // checks from the CompactMode setting.
            viewItems.Add(miWindowMode = new MenuItemAdapter(Resources.Main_WindowMode, null, (s, e) => SetCompactMode(false)) { Checked = !Settings.Default.CompactMode });
            viewItems.Add(miCompactMode = new MenuItemAdapter(Resources.Main_CompactMode, null, (s, e) => SetCompactMode(true)) { Checked = Settings.Default.CompactMode });
            menuView.Items.Add(new MenuItemSeparator());
            // Each size item passes a percentage to SetPreviewSize, which resizes the window so
            // the live view shows the preview frame at that scale. 100% uses Alt+* instead of a
            // digit key.
            menuView.Items.Add(new MenuItemAdapter("10%", null, (s, e) => SetPreviewSize(10)) { ShortcutKeys = Keys.D1 | Keys.Alt });
            menuView.Items.Add(new MenuItemAdapter("25%", null, (s, e) => SetPreviewSize(25)) { ShortcutKeys = Keys.D2 | Keys.Alt });
            menuView.Items.Add(new MenuItemAdapter("33%", null, (s, e) => SetPreviewSize(33)) { ShortcutKeys = Keys.D3 | Keys.Alt });
            menuView.Items.Add(new MenuItemAdapter("50%", null, (s, e) => SetPreviewSize(50)) { ShortcutKeys = Keys.D4 | Keys.Alt });
            menuView.Items.Add(new MenuItemAdapter("75%", null, (s, e) => SetPreviewSize(75)) { ShortcutKeys = Keys.D5 | Keys.Alt });
            menuView.Items.Add(new MenuItemAdapter(Resources.Main_MenuActualSize, null, (s, e) => SetPreviewSize(100)) { ShortcutKeys = Keys.Multiply | Keys.Alt, ShortcutKeyDisplayString = "Alt+*" });
            menuView.Items.Add(new MenuItemAdapter("150%", null, (s, e) => SetPreviewSize(150)) { ShortcutKeys = Keys.D6 | Keys.Alt });
            menuView.Items.Add(new MenuItemAdapter("200%", null, (s, e) => SetPreviewSize(200)) { ShortcutKeys = Keys.D7 | Keys.Alt });
            menuView.Items.Add(new MenuItemAdapter("250%", null, (s, e) => SetPreviewSize(250)) { ShortcutKeys = Keys.D8 | Keys.Alt });
            menuView.Items.Add(new MenuItemAdapter("300%", null, (s, e) => SetPreviewSize(300)) { ShortcutKeys = Keys.D9 | Keys.Alt });
            menuView.Items.Add(new MenuItemAdapter("400%", null, (s, e) => SetPreviewSize(400)) { ShortcutKeys = Keys.D0 | Keys.Alt });

            menuCamera = new MenuItemAdapter(Resources.Main_MenuCamera);
            var cameraItems = menuCamera.Items;
            cameraItems.Add(miUpdateAeAf = new MenuItemAdapter(Resources.Main_UpdateAeAf, null, (s, e) => UpdateAeAf()) { ShortcutKeys = Keys.F2, });
            cameraItems.Add(miCaptureToTwain = new MenuItemAdapter(Resources.Main_CaptureToTwain, null, (s, e) => CaptureToTwain()) { ShortcutKeys = Keys.F4 });
            cameraItems.Add(miCaptureToFile = new MenuItemAdapter(Resources.Main_CaptureToFile, null, (s, e) => CaptureToFile()) { ShortcutKeys = Keys.F5 });
            cameraItems.Add(miCaptureToClipboard = new MenuItemAdapter(Resources.Main_CaptureToClipboard, null, (s, e) => CaptureToClipboard()) { ShortcutKeys = Keys.F6 });
            menuCamera.Items.Add(new MenuItemSeparator());
            cameraItems.Add(miSelectCamera = new MenuItemAdapter(Resources.Main_MenuSelectCamera, null, (s, e) => SelectCamera()) { ShortcutKeys = Keys.Control | Keys.E });
            menuCamera.Items.Add(miReconnect = new MenuItemAdapter(Resources.Main_MenuReconnectCamera, null, (s, e) => ReconnectCamera()));

            var liveViewItems = new MenuItemAdapter(Resources.Main_MenuLiveView);
            liveViewItems.Items.Add(miRotateRight = new MenuItemAdapter(Resources.Main_RotateRight, null, (s, e) => ApplicationController.RotateRight()));
            liveViewItems.Items.Add(miRotateLeft = new MenuItemAdapter(Resources.Main_RotateLeft, null, (s, e) => ApplicationController.RotateLeft()));
            liveViewItems.Items.Add(miRotationReset = new MenuItemAdapter(Resources.Main_ResetRotation, null, (s, e) => ApplicationController.RotationReset()));
            liveViewItems.Items.Add(new MenuItemSeparator());
            liveViewItems.Items.Add(miSetGrid = new MenuItemAdapter(Resources.Main_SetGrid, null, (s, e) => overlayController.SelectGrid()));
            liveViewItems.Items.Add(miSetCrossHair = new MenuItemAdapter(Resources.Main_SetCrossHair, null, (s, e) => overlayController.SelectCrossHair()));
            // The handler flips the check first and then sends the new state to the controller, so
            // the menu mark is the only record of whether exposure control is on.
            liveViewItems.Items.Add(miLiveViewExposureControl = new MenuItemAdapter(Resources.Main_ExposureControl, null, (s, e) =>
            {
                miLiveViewExposureControl.Checked = !miLiveViewExposureControl.Checked;
                ApplicationController.EnableExposureControl(miLiveViewExposureControl.Checked);
            }));

            // The Admin menu, the separator and the Help menu are right aligned, so they sit at
            // the far end of the menu bar.
            var adminMenu = new MenuItemAdapter(Resources.Main_MenuAdmin) { Alignment = ToolStripItemAlignment.Right };
            adminMenu.Items.Add(miAdminLockSettings = new MenuItemAdapter(Resources.Main_BlockParameters, null, (s, e) => ToggleLockedMode()));
            adminMenu.Items.Add(miLockOnExit = new MenuItemAdapter(Resources.Main_BlockOnExit, null, (s, e) => ToggleBlockOnExit()));
            adminMenu.Items.Add(miAdminPassword = new MenuItemAdapter(Resources.Main_Password, Resources.AdminPasswordImage, (s, e) => ChangePassword()));
            adminMenu.Items.Add(new MenuItemSeparator());
            adminMenu.Items.Add(miNewProfile = new MenuItemAdapter(Resources.Main_MenuNewProfile, null, (s, e) => NewProfile()));
            adminMenu.Items.Add(miUpdateProfile = new MenuItemAdapter(Resources.Main_MenuUpdateProfile, null, (s, e) => UpdateProfile()));
            adminMenu.Items.Add(miProfileManager = new MenuItemAdapter(Resources.ProfileManager, null, (s, e) => ShowProfileManager()));

            var helpMenu = new MenuItemAdapter(Resources.HelpImage) { ContextMenuText = Resources.Main_Help, Alignment = ToolStripItemAlignment.Right, ImageAlign = ContentAlignment.MiddleCenter, TextImageRelation = TextImageRelation.TextBeforeImage };
            helpMenu.Items.Add(new MenuItemAdapter(Resources.Main_Help, null, (s, e) => HelpServiceFactory.Invoke().ShowHelpContent()) { ShortcutKeys = Keys.F1 });
            helpMenu.Items.Add(new MenuItemAdapter(Resources.Main_SendErrorReport, null, (s, e) => HelpServiceFactory.Invoke().SendErrorReport()));
            helpMenu.Items.Add(new MenuItemSeparator());
            helpMenu.Items.Add(new MenuItemAdapter(Resources.Main_CheckForUpdates, null, (s, e) => UpdaterServiceFactory.Invoke().CheckUpdate(false)));
            helpMenu.Items.Add(new MenuItemAdapter(Resources.Main_About, null, (s, e) => AboutServiceFactory.Invoke().Show()));

            // List order is the menu bar order. Index 0 must remain the File menu, because
            // AddBackgroundCorrectionOptionsItem inserts into menuItems[0] next to
            // miProcessingSettings.
            menuItems = new List<MenuItemAdapter>
                            {
                                        menuFile,
                                        menuView,
                                        menuCamera,
                                        liveViewItems,
                                        adminMenu,
                                        new MenuItemSeparator { Alignment = ToolStripItemAlignment.Right },
                                        helpMenu,
                            };
        }

        protected override List<ButtonInfo> GetButtons()
        {
            // The third ButtonInfo argument receives the created CommandLink. The callbacks store
            // it in a field, and most also pass ConfigureDynamicButton a selector for the matching
            // Show... setting. Rotate and processing settings get no selector; they are the
            // buttons CompactModeChanged hides and shows.
            var list = new List<ButtonInfo>()
                           {
                               new ButtonInfo(Resources.Main_CaptureToTwain, (s, e) => CaptureToTwain(), x =>
                                                                                         {
                                                                                             btnCaptureToTwain = x;
                                                                                             ConfigureDynamicButton(btnCaptureToTwain, s => s.ShowCaptureToTwainButton);
                                                                                         }),
                               new ButtonInfo(Resources.Main_CaptureToFile, (s, e) => CaptureToFile(), x =>
                                                                                   {
                                                                                       btnCaptureToFile = x;
                                                                                       ConfigureDynamicButton(btnCaptureToFile, s => s.ShowCaptureToFileButton);
                                                                                   }),
                               new ButtonInfo(Resources.Main_CaptureToClipboard, (s, e) => CaptureToClipboard(), x =>
                                                                                               {
                                                                                                   btnCaptureToClipboard = x;
                                                                                                   ConfigureDynamicButton(btnCaptureToClipboard, s => s.ShowCaptureToClipboardButton);
                                                                                               }),
                               new ButtonInfo(Resources.Main_RotateRight, (s, e) => ApplicationController.RotateRight(), x => btnRotateRight = x),
                               new ButtonInfo(Resources.Main_RotateLeft, (s, e) => ApplicationController.RotateLeft(), x => btnRotateLeft = x),
                               new ButtonInfo(Resources.Main_UpdateAeAf, (s, e) => UpdateAeAf(), x =>
                                                                                               {
                                                                                                   btnUpdateAeAf = x;
                                                                                                   ConfigureDynamicButton(btnUpdateAeAf, s => s.ShowUpdateAeAfButton);
                                                                                               }),
                               new ButtonInfo(Resources.Main_CameraSettings, (s, e) => ToggleCameraSettings(), x =>
                                                                                               {
                                                                                                   btnCameraSettings = x;
                                                                                                   ConfigureDynamicButton(btnCameraSettings, s => s.ShowCameraSettingsButton);
                                                                                               }),
                               new ButtonInfo(Resources.Main_ProcessingSettings, (s, e) => ShowProcessingSettings(), x => btnProcessingSettings = x),
                               new ButtonInfo(Resources.Main_Profile, (s, e) => ShowSelectProfileMenu(), x =>
                                                                                               {
                                                                                                   btnSelectProfile = x;
                                                                                                   ConfigureDynamicButton(btnSelectProfile, s => s.ShowProfileButton);
                                                                                               }),
                               new ButtonInfo(Resources.Main_Close, (s, e) => CloseMainForm(), x =>
                                                                                               {
                                                                                                   btnClose = x;
                                                                                                   ConfigureDynamicButton(btnClose, s => s.ShowCloseButton);
                                                                                               })
                           };
            return list;
        }

        private void RegisterStandardHotKeys()
        {
            HotKeyManager.RegisterHotKey(Keys.F2, _ => UpdateAeAf());
            HotKeyManager.RegisterHotKey(Keys.F3, _ => ToggleCameraSettings());
            HotKeyManager.RegisterHotKey(Keys.F4, _ => CaptureToTwain());
            HotKeyManager.RegisterHotKey(Keys.F5, _ => CaptureToFile());
            HotKeyManager.RegisterHotKey(Keys.F6, _ => CaptureToClipboard());
        }

        protected override void ApplySettings()
        {
            // Base settings are applied first, then the controller re-reads its rotation and face
            // detection settings.
            base.ApplySettings();
            ApplicationController.ApplyRotationSettings();
            ApplicationController.ApplyFaceDetectionSettings();
        }

        #endregion

        #region Start/Finish

        protected override void Starting()
        {
            base.Starting();

            // The status reads "no camera" until CameraList reports a found or ready camera.
            StatusService.Update(Resources.Status_NoCamera);
            InfoBarUpdater.Value.Update();

            // Every controller stream is moved onto UIScheduler before it reaches a handler that
            // touches controls. These subscriptions are made before
            // ApplicationController.Initialize is called.
            this.ApplicationController.PreviewStarted.ObserveOn(UIScheduler).Subscribe(_ => this.PreviewStarted());
            // Frames that arrive while no camera is reported connected are dropped before they
            // reach the surface.
            this.ApplicationController.NextPreviewFrame.ObserveOn(UIScheduler).Where(_ => IsCameraConnected).Subscribe(this.OnNextPreviewFrame);
            this.ApplicationController.ImageCaptured.ObserveOn(UIScheduler).Subscribe(this.OnImageCaptured);
            this.ApplicationController.CaptureCompleted.ObserveOn(UIScheduler).Subscribe(this.OnCaptureCompleted);
            this.ApplicationController.CameraConnected.ObserveOn(UIScheduler).Subscribe(this.CameraConnected);
            this.ApplicationController.ReconnectRequested.ObserveOn(UIScheduler).Subscribe(_ => this.ReconnectToSource());
            this.ApplicationController.ImageCaptureRequested.ObserveOn(UIScheduler).Subscribe(_ => this.CaptureInCurrentMode());
            ApplicationController.Initialize();

            // These two subscriptions have no ObserveOn. Their handles are kept for disposal in
            // OnFormClosed.
            this.cameraSettingsUIstate = this.CameraSettingsUI.FormVisible.Subscribe(this.OnCameraSettingsUIState);
            this.previewWindowVisible = this.PreviewWindow.IsVisible.Subscribe(this.OnPreviewWindowStateChanged);
            var cameraFound = this.CameraList.CameraFound.ObserveOn(UIScheduler);
            // CameraFound carries whether the found camera is supported. True updates the status
            // line; false shows an information message.
            cameraFound.Where(supported => supported).Subscribe(_ => StatusService.Update(Resources.Main_CameraFound));
            cameraFound.Where(supported => !supported).Subscribe(_ => MessagingService.Info(Resources.Main_UnsupportedCameraConnected));
            var cameraReady = CameraList.CameraReady.ObserveOn(UIScheduler);
            // A ready camera triggers a connection only if none is connected yet. If one is
            // already connected, the status line is cleared instead.
            cameraReady.Where(_ => !IsCameraConnected).Subscribe(_ => ConnectToSource());
            cameraReady.Where(_ => IsCameraConnected).Subscribe(_ => StatusService.Update(string.Empty));
        }

        protected override void Start()
        {
            base.Start();
            // The first connection attempt is made once the base start sequence has run.
            this.ConnectToSource();
        }

        protected override void Started()
        {
            base.Started();
        }

        /// <summary>
        /// Teardown errors are swallowed, so base.OnFormClosed still runs if disposing, stopping
        /// the controller or disposing the worker throws.
        /// </summary>
        protected override void OnFormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
                this.cameraSettingsUIstate.Dispose();
                this.previewWindowVisible.Dispose();
                this.ApplicationController.Stop();
                this.Worker.Dispose();
            }
            catch
            { 
            }

            base.OnFormClosed(sender, e);
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Hiding the form pauses the controller and showing it resumes it. The camera settings
        /// window is reopened only if it was saved as visible and a camera is connected. The
        /// preview window is shown only when all three conditions hold: form visible, setting on,
        /// camera connected.
        /// </summary>
        protected override void OnFormVisibleChanged(object sender, EventArgs e)
        {
            base.OnFormVisibleChanged(sender, e);
            if (!mainForm.Visible)
            {
                ApplicationController.Pause();
            }
            else
            {
                ApplicationController.Resume();

                if
                (
                   Settings.Default.CameraSettingsVisible &&
                   IsCameraConnected
                )
                {
                    CameraSettingsUI.Show();
                }
            }

            CameraSettingsUI.SetVisible(mainForm.Visible);

            var isVisible = mainForm.Visible
                            && Settings.Default.PreviewWindowVisible
                            && IsCameraConnected;
            PreviewWindow.SetVisible(isVisible);
        }

        /// <summary>
        /// Minimizing works like hiding: the controller pauses and the preview window is hidden.
        /// Any other state resumes and restores the camera settings window under the same
        /// saved-visibility and connection rule.
        /// </summary>
        protected override void WindowStateChanged(FormWindowState state)
        {
            if (state == FormWindowState.Minimized)
            {
                ApplicationController.Pause();
            }
            else
            {
                ApplicationController.Resume();

                if
                (
                    Settings.Default.CameraSettingsVisible &&
                    IsCameraConnected
                )
                {
                    CameraSettingsUI.Show();
                    CameraSettingsUI.SetVisible(mainForm.Visible);
                }
            }

            bool isVisible = mainForm.Visible
                             && state != FormWindowState.Minimized
                             && Settings.Default.PreviewWindowVisible
                             && IsCameraConnected;
            PreviewWindow.SetVisible(isVisible);
        }

        /// <summary>
        /// Together with OnResizeEnd, this brackets a border drag: pause at the start; resume and
        /// save window properties at the end. The virtual hooks run between those steps.
        /// </summary>
        private void OnResizeBegin(object sender, EventArgs e)
        {
            ApplicationController.Pause();
            ResizeBegin();
        }

        protected virtual void ResizeBegin()
        {
        }

        private void OnResize(object sender, EventArgs e)
        {
            Resizing();
            InfoBarUpdater.Value.Update();
        }

        protected virtual void Resizing()
        {
        }

        private void OnResizeEnd(object sender, EventArgs e)
        {
            ApplicationController.Resume();
            ResizeEnd();
            StoreWindowProperties();
        }

        protected virtual void ResizeEnd()
        {
        }

        #endregion

        #region Scale
        private void SetPreviewSize(int scalePercents)
        {
            // The percentage becomes a factor, for example 50 gives 0.5, and that factor is
            // applied to the controller's preview frame size.
            double scale = scalePercents / 100.0;
            Size size = ApplicationController.PreviewFrameSize.Scale(scale);
            PreviewSizeChanged(size);
        }

        private void PreviewSizeChanged(Size newSize)
        {
            // The maximized state is left first so that the new size applies to a normal window.
            if (mainForm.WindowState == FormWindowState.Maximized)
            {
                mainForm.WindowState = FormWindowState.Normal;
            }
            // The window size is the fixed frame and chrome around the main panel plus the desired
            // panel size, so the live view ends up exactly newSize.
            mainForm.Size = sizeWithoutMainPanel + newSize;
        }
        #endregion

        #region Camera Settings
        /// <summary>
        /// The branch is chosen by the menu check, not by asking the window.
        /// OnCameraSettingsUIState corrects the check whenever the window reports its real
        /// visibility.
        /// </summary>
        public virtual void ToggleCameraSettings()
        {
            if (!miCameraSettings.Checked) // Camera settings window hidden
            {
                CameraSettingsUI.Show();
                miCameraSettings.Checked = true;
            }
            else
            {
                CameraSettingsUI.Close();
                miCameraSettings.Checked = false;
            }
        }

        /// <summary>
        /// The setting is written only while a camera is connected. When CameraConnected(false)
        /// closes the settings window, the reported false leaves the saved preference unchanged. A
        /// Save happens only when the value actually changes.
        /// </summary>
        private void OnCameraSettingsUIState(bool visible)
        {
            miCameraSettings.Checked = visible;
            if (IsCameraConnected)
            {
                if (Settings.Default.CameraSettingsVisible != visible)
                {
                    Settings.Default.CameraSettingsVisible = visible;
                    Settings.Default.Save();
                }
            }
        }
        #endregion

        #region Preview Window
        /// <summary>
        /// Only the check and the window are changed here. Persisting happens in
        /// OnPreviewWindowStateChanged when the window reports its new state.
        /// </summary>
        private void TogglePreviewWindow()
        {
            miPreviewWindow.Checked = !miPreviewWindow.Checked;
            PreviewWindow.SetVisible(miPreviewWindow.Checked);
        }

        /// <summary>
        /// As with the camera settings window, the preference is saved only while connected. Hiding
        /// the window on disconnect therefore does not clear PreviewWindowVisible.
        /// </summary>
        private void OnPreviewWindowStateChanged(bool visible)
        {
            this.miPreviewWindow.Checked = visible;
            if (!this.IsCameraConnected)
            {
                return;
            }

            if (Settings.Default.PreviewWindowVisible != visible)
            {
                Settings.Default.PreviewWindowVisible = visible;
                Settings.Default.Save();
            }
        }
        #endregion

        #region Options
        protected override void OnOptionsClick(object sender, EventArgs e)
        {
            // Face detection settings are reapplied only when the options dialog's Show returns
            // true.
            if (OptionsServiceFactory.Invoke().Show())
            {
                ApplicationController.ApplyFaceDetectionSettings();
            }
        }
        #endregion

        #region Compact Mode
        /// <summary>
        /// Compact mode hides the rotate and processing settings buttons and attaches the whole
        /// menu bar to the live view as a context menu. Leaving compact mode shows the buttons
        /// again and removes that menu.
        /// </summary>
        protected override void CompactModeChanged()
        {
            var compactModeButtons = new[]
                                     {
                                         btnRotateLeft,
                                         btnRotateRight,
                                         btnProcessingSettings
                                     };
            if (isCompactMode)
            {
                commandsPanel.HideButtons(compactModeButtons);
                liveViewSurface.ContextMenu = new ContextMenu(menuItems.Select(x => x.GetMenuItem()).ToArray());
            }
            else
            {
                commandsPanel.ShowButtons(compactModeButtons);
                liveViewSurface.ContextMenu = null;
            }
        }
        #endregion

        #region Camera Selector
        private void SelectCamera()
        {
            CameraSelector.SelectCamera();
        }

        #endregion

        #region Camera State

        protected override void UpdateInterface(bool enable)
        {
            // Camera operations need both the enable flag and a connection. Locked mode further
            // disables anything that changes settings. Example: enable true, connected, locked
            // gives capture and AE/AF enabled, while rotate and camera settings are disabled.
            bool allowCameraOperations = enable && IsCameraConnected;

            // Twain capture also requires Twain mode, so it stays disabled in other modes even
            // with a camera connected.
            btnCaptureToTwain.Enabled = miCaptureToTwain.Enabled = allowCameraOperations && IsTwainMode;
            btnCaptureToFile.Enabled = miCaptureToFile.Enabled = allowCameraOperations;
            btnCaptureToClipboard.Enabled = miCaptureToClipboard.Enabled = allowCameraOperations;
            btnRotateRight.Enabled = miRotateRight.Enabled = allowCameraOperations && !AuthService.LockedMode;
            btnRotateLeft.Enabled = miRotateLeft.Enabled = allowCameraOperations && !AuthService.LockedMode;
            miRotationReset.Enabled = allowCameraOperations && !AuthService.LockedMode;
            btnUpdateAeAf.Enabled = miUpdateAeAf.Enabled = allowCameraOperations;
            btnCameraSettings.Enabled = miCameraSettings.Enabled = allowCameraOperations && !AuthService.LockedMode;
            // Profile selection and camera selection depend only on enable, so they remain usable
            // with no camera connected.
            btnSelectProfile.Enabled = enable;
            btnProcessingSettings.Enabled = miProcessingSettings.Enabled = enable && !AuthService.LockedMode;
            miSelectCamera.Enabled = enable;
            miOptions.Enabled = enable && !AuthService.LockedMode;
            miWindowMode.Enabled = miCompactMode.Enabled = enable && !AuthService.LockedMode;
            UpdateInterfaceInternal(enable, allowCameraOperations);

            InfoBarUpdater.Value.Update();

            // The camera settings UI is locked whenever camera operations are not allowed,
            // including during capture and AE/AF updates, which call UpdateInterface(false).
            CameraSettingsUI.SetLocked(!allowCameraOperations);
        }

        /// <summary>
        /// On connect, the initializing indicator stays up until PreviewStarted disposes it, and
        /// the preview window opens if the setting is on and the main form is visible. On
        /// disconnect, the capture state is cleared, both indicators are disposed, the live image
        /// is removed, and both secondary windows are closed.
        /// </summary>
        protected virtual void CameraConnected(bool connected)
        {
            UpdateInterface(true);
            if (connected)
            {
                initializingCameraIndicator = BusyIndicator.Show(Resources.Main_InitializingCamera);
                if (Settings.Default.PreviewWindowVisible && IsMainFormVisible)
                {
                    PreviewWindow.SetVisible(true);
                }
            }
            else
            {
                isCapturing.OnNext(false);
                if (capturingIndicator != null)
                {
                    capturingIndicator.Dispose();
                }
                if (initializingCameraIndicator != null)
                {
                    initializingCameraIndicator.Dispose();
                }
                liveViewSurface.Image = null;
                PreviewWindow.SetVisible(false);
                CameraSettingsUI.Close();
            }
        }

        /// <summary>
        /// Expects CameraConnected(true) to have shown the initializing indicator. In auto-capture
        /// mode, the first started preview triggers a capture in the current mode.
        /// </summary>
        private void PreviewStarted()
        {
            initializingCameraIndicator.Dispose();

            if (isAutoCaptureMode)
            {
                CaptureInCurrentMode();
            }
        }

        /// <summary>
        /// Stop previewing, disconnect and execute specified action.
        /// </summary>
        /// <param name="action"></param>
        protected void DisconnectThenExecute(Action action)
        {
            // With no camera connected, the action runs immediately and synchronously.
            if (!IsCameraConnected)
            {
                action.Invoke();
                return;
            }
            // Otherwise the subscription is set up before Stop is called, so the disconnect
            // notification caused by Stop is seen. Take(1) runs the action once, on the UI thread,
            // and then ends the subscription.
            this.ApplicationController.CameraConnected.ObserveOn(this.UIScheduler).Where(connected => !connected).Take(1).Subscribe(_ => action.Invoke());
            this.ApplicationController.Stop();
        }

        protected void ReconnectCamera()
        {
            DisconnectThenExecute(ReconnectToSource);
        }

        private void OnNextPreviewFrame(Bitmap frame)
        {
            // Every frame goes to the live view. The preview window gets frames only while
            // isCapturingLatest is false, so an image shown by OnImageCaptured is not replaced by
            // live frames in the meantime.
            liveViewSurface.Image = frame;
            if (!isCapturingLatest)
            {
                PreviewWindow.ShowImage(frame);
            }
        }

        private void OnImageCaptured(Bitmap image)
        {
            PreviewWindow.ShowImage(image);
        }

        public virtual void UpdateAeAf()
        {
            // Controls are disabled for the duration of the controller's AE/AF update. The finally
            // block re-enables them even if the update throws.
            try
            {
                UpdateInterface(false);
                ApplicationController.UpdateAeAf();
            }
            finally
            {
                UpdateInterface(true);
            }
        }

        /// <summary>
        /// Mirrors the button's enabled state, which UpdateInterface sets from the connection state
        /// and the enable flag.
        /// </summary>
        public bool IsUpdateAeAfEnabled
        {
            get { return btnUpdateAeAf.Enabled; }
        }
        #endregion

        #region Capture
        protected override void CaptureImage(Processing.ICaptureDestination destination)
        {
            // The flag starts true, so an exception in OnCaptureBefore or in showing the indicator
            // still runs OnCaptureAfter. Only a false return from
            // ApplicationController.CaptureImage skips the cleanup here.
            bool captureStarted = true;
            try
            {
                OnCaptureBefore();
                capturingIndicator = BusyIndicator.Show(Resources.Main_Capturing);
                captureStarted = ApplicationController.CaptureImage(destination);
            }
            finally
            {
                if (captureStarted)
                {
                    OnCaptureAfter();
                }
            }
        }

        /// <summary>
        /// Marks capturing, disables the UI, starts the timer service and runs the voice informant,
        /// in that order. OnCaptureAfter undoes these steps in roughly reverse order.
        /// </summary>
        protected override void OnCaptureBefore()
        {
            isCapturing.OnNext(true);
            UpdateInterface(false);
            TimerService.Start();
            VoiceService.RunInformant();
        }

        protected override void OnCaptureAfter()
        {
            // The indicator may be null if no capture has shown it yet. Disposing removes the busy
            // display before the UI is re-enabled.
            if (capturingIndicator != null)
            {
                capturingIndicator.Dispose();
            }
            StatusService.Update(string.Empty);
            VoiceService.ResetInformant();
            UpdateInterface(true);
            isCapturing.OnNext(false);
        }
        #endregion

        #region IHasOverlay Members
        /// <summary>
        /// The overlay drawing callback is handed straight to the live view surface.
        /// </summary>
        public void SetOverlay(DrawOverlay overlay)
        {
            liveViewSurface.SetOverlay(overlay);
        }

        #endregion
    }
}
