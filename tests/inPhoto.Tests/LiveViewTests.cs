using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Mars.Common.Controls;
using Mars.inPhoto.Core;
using Mars.inPhoto.Core.Controls;
using Mars.inPhoto.Core.Processing;
using Mars.inPhoto.Core.Processors;
using Mars.inPhoto.Core.Properties;
using Mars.inPhoto.Core.UI;
using Xunit;
using WdmSettings = Mars.inPhoto.Wdm.Properties.Settings;

namespace Mars.inPhoto.Tests
{
    /// <summary>The cameras and the live view of the main window, driven as a user drives them.</summary>
    public class LiveViewTests
    {
        [Fact]
        public void LiveFramesShowWithShotSizePreviewSizeAndScaleInTheStatusBar()
        {
            using (var program = Start(TestProgram.Cameras("astronaut.jpg")))
            {
                Assert.Equal("Connected to astronaut", program.Status);
                var first = Frame(program);
                TestProgram.WaitUntil(() => Frame(program) != first);
                var view = program.Ui(() => Surface(program).Size);
                var side = Math.Min(view.Width, view.Height);
                TestProgram.WaitUntil(() => StatusSizes(program)[1].EndsWith(side + "x" + side));
                Assert.Equal(new[] { "Shot Size\n320x320", "Preview Size\n" + side + "x" + side, "Preview Scale\n" + Math.Round(side * 100 / 320.0) + "%" }, StatusSizes(program));
            }
        }

        [Fact]
        public void CameraPluggedInWhileRunningIsFoundAndConnected()
        {
            var folder = TestProgram.Cameras();
            using (var program = new TestProgram(folder))
            {
                TestProgram.WaitUntil(() => program.Status == "No camera");
                Plug(folder, "astronaut.jpg", "astronaut.jpg");
                TestProgram.WaitUntil(() => program.Status == "Connected to astronaut" && Frame(program) != null);
            }
        }

        [Fact]
        public void CameraUnpluggedIsReportedAndTheViewClearsUntilItIsPluggedInAgain()
        {
            var folder = TestProgram.Cameras("astronaut.jpg");
            using (var program = Start(folder))
            {
                File.Delete(Path.Combine(folder, "astronaut.jpg"));
                TestProgram.WaitUntil(() => program.Status == "Camera error: Camera device is disconnected" && Frame(program) == null);
                Assert.False(program.Resolve<IApplicationController>().IsCameraConnected);
                Plug(folder, "astronaut.jpg", "astronaut.jpg");
                TestProgram.WaitUntil(() => program.Status == "Connected to astronaut" && Frame(program) != null);
            }
        }

        [Fact]
        public void LostCameraStopsBeingCheckedSoTheNextCameraStaysConnected()
        {
            var interval = WdmSettings.Default.CameraCheckInterval;
            WdmSettings.Default.CameraCheckInterval = 200;
            try
            {
                var folder = TestProgram.Cameras("astronaut.jpg", "object.png");
                using (var program = Start(folder))
                {
                    File.Delete(Path.Combine(folder, "astronaut.jpg"));
                    TestProgram.WaitUntil(() => program.Status.StartsWith("Camera error"));
                    Click(program, "Camera", Resources.NextCamera);
                    TestProgram.WaitUntil(() => program.Status == "Connected to object");
                    System.Threading.Thread.Sleep(1000);
                    Assert.True(program.Resolve<IApplicationController>().IsCameraConnected);
                    Assert.Equal("Connected to object", program.Status);
                }
            }
            finally
            {
                WdmSettings.Default.CameraCheckInterval = interval;
            }
        }

        [Fact]
        public void TheSavedCameraIsChosenAmongSeveralElseTheFirst()
        {
            var saved = Settings.Default.CameraName;
            try
            {
                var folder = TestProgram.Cameras("astronaut.jpg", "object.png");
                Settings.Default.CameraName = Path.Combine(folder, "object.png");
                using (var program = Start(folder))
                {
                    Assert.Equal("Connected to object", program.Status);
                }
                Settings.Default.CameraName = Path.Combine(folder, "gone.png");
                using (var program = Start(folder))
                {
                    Assert.Equal("Connected to astronaut", program.Status);
                }
            }
            finally
            {
                Settings.Default.CameraName = saved;
            }
        }

        [Fact]
        public void SelectCameraConnectsTheCameraChosenInTheDialog()
        {
            using (var program = Start(TestProgram.Cameras("astronaut.jpg", "object.png")))
            {
                program.Form.BeginInvoke(new Action(() => Press(program, Keys.Control | Keys.E)));
                var dialog = TestProgram.WaitForDialog(f => f.GetType().Name == "CameraSelectForm");
                var list = dialog.Controls.OfType<ListBox>().Single();
                Assert.Equal(new[] { "astronaut", "object" }, program.Ui(() => list.Items.Cast<object>().Select(i => i.ToString()).ToArray()));
                Assert.Equal(0, program.Ui(() => list.SelectedIndex));
                program.Ui(() => list.SelectedIndex = 1);
                TestProgram.Answer(dialog, DialogResult.OK);
                TestProgram.WaitUntil(() => program.Status == "Connected to object");
            }
        }

        [Fact]
        public void ReconnectDisconnectsAndConnectsTheCameraAgain()
        {
            using (var program = Start(TestProgram.Cameras("astronaut.jpg")))
            {
                var states = new List<bool>();
                using (program.Resolve<IApplicationController>().CameraConnected.Subscribe(c => { lock (states) states.Add(c); }))
                {
                    Click(program, "Camera", Resources.Main_MenuReconnectCamera);
                    TestProgram.WaitUntil(() => { lock (states) return states.SequenceEqual(new[] { false, true }); });
                }
                TestProgram.WaitUntil(() => program.Status == "Connected to astronaut" && Frame(program) != null);
            }
        }

        [Fact]
        public void PreviousAndNextCameraWrapAroundTheList()
        {
            var folder = TestProgram.Cameras("astronaut.jpg", "object.png");
            Plug(folder, "object.png", "zz.png");
            using (var program = Start(folder))
            {
                Assert.Equal("Connected to astronaut", program.Status);
                Click(program, "Camera", Resources.PreviousCamera);
                TestProgram.WaitUntil(() => program.Status == "Connected to zz");
                Click(program, "Camera", Resources.NextCamera);
                TestProgram.WaitUntil(() => program.Status == "Connected to astronaut");
                Click(program, "Camera", Resources.NextCamera);
                TestProgram.WaitUntil(() => program.Status == "Connected to object");
                TestProgram.WaitUntil(() => program.Ui(() => program.Form.ContainsFocus));
            }
        }

        [Fact]
        public void ConnectToNextCameraStaysCheckedAcrossRestarts()
        {
            try
            {
                var folder = TestProgram.Cameras("astronaut.jpg", "object.png");
                using (var program = Start(folder))
                {
                    Assert.False(program.Menu("Camera", Resources.NextCameraAuto).Checked);
                    Click(program, "Camera", Resources.NextCameraAuto);
                }
                Settings.Default.Reload();
                using (var program = Start(folder))
                {
                    Assert.True(program.Menu("Camera", Resources.NextCameraAuto).Checked);
                }
            }
            finally
            {
                Settings.Default.NextCameraAuto = false;
                Settings.Default.Save();
            }
        }

        [Fact]
        public void RotationTurnsTheViewAndTheShotSizeAndIsKeptAcrossRestarts()
        {
            try
            {
                var folder = TestProgram.Cameras("object.png");
                using (var program = Start(folder))
                {
                    Click(program, Resources.Main_MenuLiveView, Resources.Main_RotateRight);
                    AssertTurned(program, new Size(480, 640));
                    ClickButton(program, Resources.Main_RotateLeft);
                    AssertTurned(program, new Size(640, 480));
                    ClickButton(program, Resources.Main_RotateRight);
                    ClickButton(program, Resources.Main_RotateRight);
                    AssertTurned(program, new Size(640, 480));
                    Assert.Equal(Rotation.UpsideDown, Settings.Default.Rotation);
                    ClickButton(program, Resources.Main_RotateRight);
                    AssertTurned(program, new Size(480, 640));
                }
                Settings.Default.Reload();
                Assert.Equal(Rotation.Left, Settings.Default.Rotation);
                using (var program = Start(folder))
                {
                    AssertTurned(program, new Size(480, 640));
                    Click(program, Resources.Main_MenuLiveView, Resources.Main_ResetRotation);
                    AssertTurned(program, new Size(640, 480));
                }
            }
            finally
            {
                Settings.Default.Rotation = Rotation.None;
                Settings.Default.Save();
            }
        }

        [Fact]
        public void PreviewWindowShowsLiveFramesAndKeepsItsPlaceAndVisibility()
        {
            try
            {
                var folder = TestProgram.Cameras("astronaut.jpg");
                using (var program = Start(folder))
                {
                    Click(program, Resources.Main_MenuView, Resources.Main_PreviewWindow);
                    var preview = PreviewWindowForm(program);
                    var first = program.Ui(() => preview.Controls.OfType<LiveViewSurface>().Single().Image);
                    TestProgram.WaitUntil(() => program.Ui(() => preview.Controls.OfType<LiveViewSurface>().Single().Image) != first);
                    program.Ui(() => preview.Location = new Point(120, 80));
                }
                Settings.Default.Reload();
                using (var program = Start(folder))
                {
                    var preview = PreviewWindowForm(program);
                    Assert.Equal(new Point(120, 80), program.Ui(() => preview.Location));
                    Assert.True(program.Menu(Resources.Main_MenuView, Resources.Main_PreviewWindow).Checked);
                    Click(program, Resources.Main_MenuView, Resources.Main_PreviewWindow);
                    Assert.False(program.Ui(() => preview.Visible));
                    Assert.False(Settings.Default.PreviewWindowVisible);
                }
            }
            finally
            {
                Settings.Default.PreviewWindowVisible = false;
                Settings.Default.PreviewWindowLocation = Point.Empty;
                Settings.Default.PreviewWindowSize = Size.Empty;
                Settings.Default.Save();
            }
        }

        [Fact]
        public void CameraSettingsWindowOpensWithF3AndTheButtonAndIsShownAgainAfterARestart()
        {
            try
            {
                var folder = TestProgram.Cameras("astronaut.jpg");
                using (var program = Start(folder))
                {
                    Assert.True(Press(program, Keys.F3));
                    var window = CameraSettingsWindow(program);
                    Assert.True(program.Menu(Resources.Main_MenuView, Resources.Main_MenuCameraSettings).Checked);
                    ClickButton(program, Resources.Main_CameraSettings);
                    Assert.False(program.Ui(() => window.Visible));
                    Assert.False(Settings.Default.CameraSettingsVisible);
                    ClickButton(program, Resources.Main_CameraSettings);
                    Assert.True(program.Ui(() => window.Visible));
                    Assert.True(Settings.Default.CameraSettingsVisible);
                }
                Settings.Default.Reload();
                using (var program = Start(folder))
                {
                    CameraSettingsWindow(program);
                    Assert.True(program.Menu(Resources.Main_MenuView, Resources.Main_MenuCameraSettings).Checked);
                }
            }
            finally
            {
                Settings.Default.CameraSettingsVisible = false;
                Settings.Default.Save();
            }
        }

        [Fact]
        public void CameraSettingsShowTheDevicePropertiesAndRestartTheCameraInTheChosenFormat()
        {
            try
            {
                var folder = TestProgram.Cameras("astronaut.jpg");
                using (var program = Start(folder))
                {
                    Press(program, Keys.F3);
                    var window = CameraSettingsWindow(program);
                    var buttons = program.Ui(() => window.Controls.OfType<Button>().ToArray());
                    window.BeginInvoke(new Action(() => buttons[0].PerformClick()));
                    var properties = TestProgram.WaitForDialog();
                    Assert.Contains("Resolution: 320x320", TestProgram.TextOf(properties));
                    TestProgram.Answer(properties, DialogResult.OK);

                    window.BeginInvoke(new Action(() => buttons[1].PerformClick()));
                    var format = TestProgram.WaitForDialog();
                    var list = format.Controls.OfType<ListBox>().Single();
                    Assert.Equal(new[] { "320x320", "160x160" }, program.Ui(() => list.Items.Cast<object>().Select(i => i.ToString()).ToArray()));
                    program.Ui(() => list.SelectedIndex = 1);
                    TestProgram.Answer(format, DialogResult.OK);
                    TestProgram.WaitUntil(() => StatusSizes(program)[0] == "Shot Size\n160x160");
                    TestProgram.WaitUntil(() => FullFrameSize(program) == new Size(160, 160));
                }
                Settings.Default.Reload();
                WdmSettings.Default.Reload();
                using (var program = Start(folder))
                {
                    TestProgram.WaitUntil(() => StatusSizes(program)[0] == "Shot Size\n160x160");
                }
            }
            finally
            {
                WdmSettings.Default.FrameSize = Size.Empty;
                WdmSettings.Default.Save();
                Settings.Default.CameraSettingsVisible = false;
                Settings.Default.Save();
            }
        }

        [Fact]
        public void CompactModeHidesMenuAndStatusBarAndMakesTheMenuTheLiveViewsContextMenu()
        {
            try
            {
                using (var program = Start(TestProgram.Cameras("astronaut.jpg")))
                {
                    Click(program, Resources.Main_MenuView, Resources.Main_CompactMode);
                    var statusBar = program.Form.Controls.OfType<StatusStrip>().Single();
                    Assert.False(program.Ui(() => program.Form.MainMenu.Visible || statusBar.Visible || Button(program, Resources.Main_RotateLeft).Visible));
                    var menu = program.Ui(() => Surface(program).ContextMenu);
                    var view = program.Ui(() => menu.MenuItems.Cast<MenuItem>().Single(i => i.Text == Resources.Main_MenuView));
                    Assert.Equal(new[] { "File", "View", "Camera", Resources.Main_MenuLiveView, "Administrator mode", "-", "Help" }, program.Ui(() => menu.MenuItems.Cast<MenuItem>().Select(i => i.Text).ToArray()));
                    program.Ui(() => view.MenuItems.Cast<MenuItem>().Single(i => i.Text == Resources.Main_WindowMode).PerformClick());
                    Assert.True(program.Ui(() => program.Form.MainMenu.Visible && statusBar.Visible && Button(program, Resources.Main_RotateLeft).Visible));
                    Assert.Null(program.Ui(() => Surface(program).ContextMenu));
                    Assert.False(Settings.Default.CompactMode);
                }
            }
            finally
            {
                Settings.Default.CompactMode = false;
                Settings.Default.Save();
            }
        }

        [Fact]
        public void ViewSizesTheWindowSoTheLiveViewHasThatScale()
        {
            using (var program = Start(TestProgram.Cameras("astronaut.jpg")))
            {
                foreach (var percent in new[] { 10, 25, 33, 50, 75, 100, 150, 200, 250, 300, 400 })
                {
                    Click(program, Resources.Main_MenuView, percent == 100 ? Resources.Main_MenuActualSize : percent + "%");
                    var side = (int)Math.Round(320 * percent / 100.0);
                    Assert.Equal(new Size(side, side), program.Ui(() => Surface(program).Size));
                    TestProgram.WaitUntil(() => StatusSizes(program)[2] == "Preview Scale\n" + percent + "%");
                }
            }
        }

        [Fact]
        public void FunctionKeysReachTheirCommandsThroughTheMainWindow()
        {
            try
            {
                using (var program = Start(TestProgram.Cameras("astronaut.jpg")))
                {
                    // the keys reach the main window once the camera has started and its busy message is gone
                    TestProgram.WaitUntil(() => program.Ui(() => program.Form.ContainsFocus));
                    Assert.True(Press(program, Keys.F3));
                    var window = CameraSettingsWindow(program);
                    Assert.True(Press(program, Keys.F3));
                    Assert.False(program.Ui(() => window.Visible));
                }
                using (var program = new TestProgram(TestProgram.Cameras()))
                {
                    // without a camera the capture commands do nothing, but the keys are theirs
                    foreach (var key in new[] { Keys.F4, Keys.F5, Keys.F6 })
                    {
                        Assert.True(Press(program, key));
                    }
                    Assert.Empty(TestProgram.OpenDialogs());
                }
            }
            finally
            {
                Settings.Default.CameraSettingsVisible = false;
                Settings.Default.Save();
            }
        }

        [Fact]
        public void UpdateIsoAvTvLeavesTheWebcamAsItIs()
        {
            using (var program = Start(TestProgram.Cameras("astronaut.jpg")))
            {
                Click(program, "Camera", Resources.Main_UpdateAeAf);
                ClickButton(program, Resources.Main_UpdateAeAf);
                Assert.True(Press(program, Keys.F2));
                Assert.True(program.Ui(() => Button(program, Resources.Main_UpdateAeAf).Enabled && program.Menu("Camera", Resources.Main_CaptureToFile).Enabled));
                Assert.Equal("Connected to astronaut", program.Status);
                Assert.Empty(TestProgram.OpenDialogs());
            }
        }

        [Fact]
        public void TrayMenuRestoresTheHiddenWindowOrCloses()
        {
            using (var program = Start(TestProgram.Cameras("astronaut.jpg")))
            {
                // Xvfb has no window manager to minimise the window: it is hidden to the tray as minimising does
                program.Ui(() => { program.Form.TrayIcon.Visible = true; program.Form.Hide(); });
                program.Ui(() => program.Form.TrayMenu.Items.Cast<ToolStripItem>().Single(i => i.Text == Resources.Tray_Restore).PerformClick());
                Assert.True(program.Ui(() => program.Form.Visible && !program.Form.TrayIcon.Visible && program.Form.WindowState == FormWindowState.Normal));
                program.Form.BeginInvoke(new Action(() => program.Form.TrayMenu.Items.Cast<ToolStripItem>().Single(i => i.Text == Resources.Tray_Close).PerformClick()));
                TestProgram.WaitUntil(() => program.Ended);
            }
        }

        [Fact]
        public void ExitAndTheCloseButtonEndTheProgram()
        {
            try
            {
                using (var program = Start(TestProgram.Cameras("astronaut.jpg")))
                {
                    program.Form.BeginInvoke(new Action(() => program.Menu("File", "Exit").PerformClick()));
                    TestProgram.WaitUntil(() => program.Ended);
                }
                Settings.Default.ShowCloseButton = true;
                using (var program = Start(TestProgram.Cameras("astronaut.jpg")))
                {
                    program.Form.BeginInvoke(new Action(() => Button(program, Resources.Main_Close).PerformClick()));
                    TestProgram.WaitUntil(() => program.Ended);
                }
            }
            finally
            {
                Settings.Default.ShowCloseButton = false;
                Settings.Default.Save();
            }
        }

        [Fact]
        public void WindowPositionAndSizeAreKeptAcrossRestarts()
        {
            var location = Settings.Default.MainFormLocation;
            var size = Settings.Default.MainFormSize;
            try
            {
                var folder = TestProgram.Cameras("astronaut.jpg");
                using (var program = Start(folder))
                {
                    program.Ui(() => { program.Form.Location = new Point(40, 50); program.Form.Size = new Size(900, 700); });
                    TestProgram.WaitUntil(() => program.Ui(() => program.Form.Bounds) == new Rectangle(40, 50, 900, 700));
                }
                Settings.Default.Reload();
                using (var program = Start(folder))
                {
                    Assert.Equal(new Rectangle(40, 50, 900, 700), program.Ui(() => program.Form.Bounds));
                }
            }
            finally
            {
                Settings.Default.MainFormLocation = location;
                Settings.Default.MainFormSize = size;
                Settings.Default.MainFormWindowState = FormWindowState.Normal;
                Settings.Default.Save();
            }
        }

        /// <summary>The program started on the cameras of the folder, once its live view shows frames.</summary>
        private static TestProgram Start(string cameras)
        {
            var program = new TestProgram(cameras);
            try
            {
                TestProgram.WaitUntil(() => program.Status.StartsWith("Connected to") && Frame(program) != null);
                return program;
            }
            catch
            {
                program.Dispose();
                throw;
            }
        }

        private static void Plug(string folder, string picture, string name)
        {
            File.Copy(Path.Combine(TestProgram.Shared, picture), Path.Combine(folder, name + ".tmp"));
            File.Move(Path.Combine(folder, name + ".tmp"), Path.Combine(folder, name));
        }

        private static LiveViewSurface Surface(TestProgram program)
        {
            return program.Ui(() => program.Form.MainPanel.Controls.OfType<LiveViewSurface>().Single());
        }

        private static Bitmap Frame(TestProgram program)
        {
            return program.Ui(() => Surface(program).Image);
        }

        private static string[] StatusSizes(TestProgram program)
        {
            return program.Ui(() => new[] { program.Form.ShotSizeStatus.Text, program.Form.PreviewSizeStatus.Text, program.Form.PreviewScaleStatus.Text });
        }

        private static void Click(TestProgram program, params string[] menu)
        {
            var item = program.Menu(menu);
            program.Ui(() => item.PerformClick());
        }

        private static CommandLink Button(TestProgram program, string text)
        {
            return program.Ui(() => program.Form.RightPanel.Controls[0].Controls.OfType<CommandLink>().Single(b => b.Text == text));
        }

        private static void ClickButton(TestProgram program, string text)
        {
            program.Ui(() => Button(program, text).PerformClick());
        }

        /// <summary>The key as the main window takes it (MainForm.ProcessCmdKey); true when it was handled.</summary>
        private static bool Press(TestProgram program, Keys keys)
        {
            return program.Ui(() => (bool)typeof(MainForm).GetMethod("ProcessCmdKey", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(program.Form, new object[] { Message.Create(program.Form.Handle, 0x100, (IntPtr)(keys & Keys.KeyCode), IntPtr.Zero), keys }));
        }

        private static Form CameraSettingsWindow(TestProgram program)
        {
            var window = (Form)program.Resolve<ICameraSettingsUI>();
            TestProgram.WaitUntil(() => program.Ui(() => window.Visible));
            return window;
        }

        private static PreviewWindowForm PreviewWindowForm(TestProgram program)
        {
            PreviewWindowForm window = null;
            TestProgram.WaitUntil(() => program.Ui(() => (window = Application.OpenForms.OfType<PreviewWindowForm>().FirstOrDefault(f => f.Owner == program.Form && f.Visible)) != null));
            return window;
        }

        /// <summary>The size of the frame a capture takes.</summary>
        private static Size FullFrameSize(TestProgram program)
        {
            using (var frame = program.Resolve<Worker>().GetLastResult().Value)
            {
                return frame.Size;
            }
        }

        /// <summary>The shot size in the status bar, the live frame's proportions and the full-size frame follow the rotation.</summary>
        private static void AssertTurned(TestProgram program, Size shot)
        {
            TestProgram.WaitUntil(() => StatusSizes(program)[0] == "Shot Size\n" + shot.Width + "x" + shot.Height);
            TestProgram.WaitUntil(() => program.Ui(() => { try { return (Frame(program).Width > Frame(program).Height) == (shot.Width > shot.Height); } catch (ArgumentException) { return false; } }));
            Assert.Equal(shot, FullFrameSize(program));
        }
    }
}
