/*
 * Starts the program on a folder of pictures that stand as cameras, named after their files, and
 * drives the main window, its menus, command links and keys on the UI thread through TestProgram.
 * Cameras are plugged in and out by copying and deleting files. Tests that change stored settings
 * snapshot them with Restoring, and AcrossRestart runs one program, reloads the saved settings and
 * runs a second one to check what was kept. Most checks poll with WaitUntil, because frames,
 * status text and camera changes arrive asynchronously.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Mars.Common.Controls;
using Mars.inPhoto.Core;
using Mars.inPhoto.Core.Controls;
using Mars.inPhoto.Core.Processing;
using Mars.inPhoto.Core.Properties;
using Mars.inPhoto.Core.UI;
using Xunit;
using static Mars.inPhoto.Tests.TestProgram;
using R = Mars.inPhoto.Core.Properties.Resources;
using WdmSettings = Mars.inPhoto.Wdm.Properties.Settings;

namespace Mars.inPhoto.Tests
{
    /// <summary>The cameras and the live view of the main window, driven as a user drives them.</summary>
    public class LiveViewTests
    {
        [Fact]
        public void LiveFramesShowWithShotSizePreviewSizeAndScale()
        {
            using (var p = Start(Cameras("astronaut.jpg")))
            {
                Assert.Equal("Connected to astronaut", p.Status);
                var first = Frame(p);
                // A frame different from the first proves that the view is live and not a single
                // still.
                WaitUntil(() => Frame(p) != first);
                // The shot is square, so the preview takes the surface's shorter side, and the
                // scale is that side over 320: a side of 480 gives Math.Round(150) = 150%.
                var side = p.Ui(() => Math.Min(Surface(p).Width, Surface(p).Height));
                WaitUntil(() => Sizes(p)[1].EndsWith(side + "x" + side));
                Assert.Equal(new[] { "Shot Size\n320x320", "Preview Size\n" + side + "x" + side, "Scale\n" + Math.Round(side / 3.2) + "%" }, Sizes(p));
            }
        }

        [Fact]
        public void CameraPluggedInIsConnected()
        {
            var folder = Cameras();
            using (var p = new TestProgram(folder))
            {
                WaitUntil(() => p.Status == "No camera");
                Thread.Sleep(1000); // the window has looked for a camera: the list's polling has to find this one
                Plug(folder, "astronaut.jpg", "astronaut.jpg");
                WaitUntil(() => p.Status == "Connected to astronaut" && Frame(p) != null);
            }
        }

        [Fact]
        public void CameraUnpluggedIsReportedAndTheNextStaysConnected()
        {
            var folder = Cameras("astronaut.jpg", "object.png");
            using (Restoring())
            {
                // Checking cameras every 200 ms makes the unplugging visible quickly; Restoring
                // puts the interval back.
                WdmSettings.Default.CameraCheckInterval = 200;
                using (var p = Start(folder))
                {
                    // Deleting the picture unplugs that camera.
                    File.Delete(Path.Combine(folder, "astronaut.jpg"));
                    WaitUntil(() => p.Status == "Camera error: Camera device is disconnected" && Frame(p) == null);
                    Assert.False(p.Ui(() => p.Menu("Camera", R.NextCamera).Enabled)); // one camera left: nothing to switch to
                    Click(p, "Camera", R.Main_MenuReconnectCamera);
                    WaitUntil(() => p.Status == "Connected to object");
                    Thread.Sleep(1000); // the lost camera is checked no more: it does not drop this one
                    Assert.True(p.Resolve<IApplicationController>().IsCameraConnected);
                    Assert.Equal("Connected to object", p.Status);
                    // every camera gone: previous and next are off and their keys end nothing; plugged back, they come back
                    File.Delete(Path.Combine(folder, "object.png"));
                    WaitUntil(() => p.Status == "Camera error: Camera device is disconnected" && Frame(p) == null);
                    Press(p, Keys.Control | Keys.PageUp);
                    Press(p, Keys.Control | Keys.PageDown);
                    Assert.False(p.Ui(() => p.Menu("Camera", R.PreviousCamera).Enabled || p.Menu("Camera", R.NextCamera).Enabled));
                    Thread.Sleep(2500); // the list's polling (every 2 s) sees the folder empty before a camera comes back
                    // With astronaut plugged back first, the program reconnects to it, and once
                    // object is back too, there is again a camera to switch to in each direction.
                    Plug(folder, "astronaut.jpg", "astronaut.jpg");
                    WaitUntil(() => p.Status == "Connected to astronaut");
                    Plug(folder, "object.png", "object.png");
                    WaitUntil(() => p.Ui(() => p.Menu("Camera", R.PreviousCamera).Enabled && p.Menu("Camera", R.NextCamera).Enabled));
                }
            }
        }

        [Fact]
        public void SelectedCameraIsReconnectedAndChosenAtTheNextStart()
        {
            AcrossRestart(Cameras("astronaut.jpg", "object.png"), p =>
            {
                // Ctrl+E is pressed through BeginInvoke because it opens the modal
                // CameraSelectForm, which would block a waiting UI call.
                p.Form.BeginInvoke(new Action(() => Press(p, Keys.Control | Keys.E)));
                var dialog = WaitForDialog(f => f.GetType().Name == "CameraSelectForm");
                var list = dialog.Controls.OfType<ListBox>().Single();
                // Both cameras are listed, and the connected one, astronaut, is selected.
                Assert.Equal("astronaut,object|0", p.Ui(() => string.Join(",", list.Items.Cast<object>()) + "|" + list.SelectedIndex));
                p.Ui(() => list.SelectedIndex = 1);
                Answer(dialog, DialogResult.OK);
                WaitUntil(() => p.Status == "Connected to object");
                var states = new List<bool>();
                // Connection changes are recorded under a lock, since they may arrive on another
                // thread; reconnecting must report a drop, then a connection.
                using (p.Resolve<IApplicationController>().CameraConnected.Subscribe(c => { lock (states) states.Add(c); }))
                {
                    Click(p, "Camera", R.Main_MenuReconnectCamera);
                    WaitUntil(() => { lock (states) return states.SequenceEqual(new[] { false, true }); });
                }
            }, p => Assert.Equal("Connected to object", p.Status));
        }

        [Fact]
        public void PreviousAndNextCameraWrapAndConnectToNextIsKept()
        {
            var folder = Cameras("astronaut.jpg", "object.png");
            // A third camera, zz, makes the order astronaut, object, zz, so previous from
            // astronaut wraps to zz and next from zz wraps to astronaut.
            Plug(folder, "object.png", "zz.png");
            AcrossRestart(folder, p =>
            {
                foreach (var step in new[] { R.PreviousCamera + ">zz", R.NextCamera + ">astronaut", R.NextCamera + ">object" })
                {
                    Click(p, "Camera", step.Split('>')[0]);
                    WaitUntil(() => p.Status == "Connected to " + step.Split('>')[1]);
                }
                // This toggles the automatic next-camera item; the second start must show it
                // checked, and Restoring puts the setting back.
                Click(p, "Camera", R.NextCameraAuto);
            }, p => Assert.True(p.Menu("Camera", R.NextCameraAuto).Checked), "NextCameraAuto");
        }

        [Fact]
        public void RotationTurnsViewAndShotSizeAndIsKept()
        {
            AcrossRestart(Cameras("object.png"), p =>
            {
                Click(p, R.Main_MenuLiveView, R.Main_RotateRight);
                AssertTurned(p, true);
                // Right then left leaves the view unturned, two more rights make a half turn,
                // which is again unturned, and a third right makes a quarter turn.
                ClickButton(p, R.Main_RotateLeft);
                AssertTurned(p, false);
                ClickButton(p, R.Main_RotateRight);
                ClickButton(p, R.Main_RotateRight);
                AssertTurned(p, false);
                ClickButton(p, R.Main_RotateRight);
                AssertTurned(p, true);
            }, p =>
            {
                // The quarter turn is kept across the restart until Reset rotation clears it.
                AssertTurned(p, true);
                Click(p, R.Main_MenuLiveView, R.Main_ResetRotation);
                AssertTurned(p, false);
            }, "Rotation");
        }

        [Fact]
        public void PreviewWindowShowsFramesAndKeepsPlaceAndVisibility()
        {
            AcrossRestart(Cameras("astronaut.jpg"), p =>
            {
                Click(p, R.Main_MenuView, R.Main_PreviewWindow);
                var preview = PreviewForm(p);
                Func<Bitmap> frame = () => p.Ui(() => preview.Controls.OfType<LiveViewSurface>().Single().Image);
                var first = frame();
                WaitUntil(() => frame() != first);
                // The preview window is moved to check that its position is kept across the
                // restart.
                p.Ui(() => preview.Location = new Point(120, 80));
            }, p =>
            {
                var preview = PreviewForm(p);
                Assert.Equal(new Point(120, 80), p.Ui(() => preview.Location));
                Click(p, R.Main_MenuView, R.Main_PreviewWindow);
                // Clicking the menu item hides the window and clears the stored setting.
                Assert.False(p.Ui(() => preview.Visible) || Settings.Default.PreviewWindowVisible);
            }, "PreviewWindowVisible", "PreviewWindowLocation", "PreviewWindowSize");
        }

        [Fact]
        public void CameraSettingsShowPropertiesChangeFormatAndAreKept()
        {
            AcrossRestart(Cameras("astronaut.jpg"), p =>
            {
                // F3 is handled by the main window and shows the camera settings window; the
                // button then hides and shows it again, and the setting follows.
                Assert.True(Press(p, Keys.F3));
                var window = CameraSettingsWindow(p);
                ClickButton(p, R.Main_CameraSettings);
                Assert.False(p.Ui(() => window.Visible) || Settings.Default.CameraSettingsVisible);
                ClickButton(p, R.Main_CameraSettings);
                Assert.True(p.Ui(() => window.Visible) && Settings.Default.CameraSettingsVisible);

                var buttons = p.Ui(() => window.Controls.OfType<Button>().ToArray());
                // The first button opens the properties box, and the second the format list, each
                // through BeginInvoke because both are modal.
                window.BeginInvoke(new Action(() => buttons[0].PerformClick()));
                var properties = WaitForDialog();
                Assert.Contains("Resolution: 320x320", TextOf(properties));
                Answer(properties, DialogResult.OK);

                window.BeginInvoke(new Action(() => buttons[1].PerformClick()));
                var format = WaitForDialog();
                var list = format.Controls.OfType<ListBox>().Single();
                Assert.Equal("320x320,160x160", p.Ui(() => string.Join(",", list.Items.Cast<object>())));
                p.Ui(() => list.SelectedIndex = 1);
                Answer(format, DialogResult.OK);
                // The choice of 160x160 must reach both the status bar and the frames the worker
                // produces.
                WaitUntil(() => Sizes(p)[0] == "Shot Size\n160x160" && FullFrameSize(p) == new Size(160, 160));
            }, p =>
            {
                CameraSettingsWindow(p);
                Assert.True(p.Menu(R.Main_MenuView, R.Main_MenuCameraSettings).Checked);
                // The window, the checked menu item and the smaller format come back at the second
                // start.
                WaitUntil(() => Sizes(p)[0] == "Shot Size\n160x160");
            }, "CameraSettingsVisible");
        }

        [Fact]
        public void CompactModeMakesTheMenuTheLiveViewsContextMenu()
        {
            using (Restoring("CompactMode"))
            using (var p = Start(Cameras("astronaut.jpg")))
            {
                var statusBar = p.Form.Controls.OfType<StatusStrip>().Single();
                Click(p, R.Main_MenuView, R.Main_CompactMode);
                Assert.False(p.Ui(() => p.Form.MainMenu.Visible || statusBar.Visible || Button(p, R.Main_RotateLeft).Visible));
                var menu = p.Ui(() => Surface(p).ContextMenu.MenuItems.Cast<MenuItem>().ToArray());
                // The live view's context menu holds the main menu's items, with a separator
                // before Help.
                Assert.Equal(new[] { "File", "View", "Camera", R.Main_MenuLiveView, "Administrator mode", "-", "Help" }, menu.Select(i => i.Text));
                p.Ui(() => menu[1].MenuItems.Cast<MenuItem>().Single(i => i.Text == R.Main_WindowMode).PerformClick());
                Assert.True(p.Ui(() => p.Form.MainMenu.Visible && statusBar.Visible && Button(p, R.Main_RotateLeft).Visible && Surface(p).ContextMenu == null));
                // Leaving compact mode through the context menu restores the main menu, the status
                // bar and the buttons, removes the context menu and clears the setting.
                Assert.False(Settings.Default.CompactMode);
            }
        }

        [Fact]
        public void ViewSizesGiveTheLiveViewThatScale()
        {
            using (Restoring("MainFormLocation", "MainFormSize"))
            using (var p = Start(Cameras("astronaut.jpg")))
            {
                foreach (var percent in new[] { 10, 25, 33, 50, 75, 100, 150, 200, 250, 300, 400 })
                {
                    Click(p, R.Main_MenuView, percent == 100 ? R.Main_MenuActualSize : percent + "%");
                    // The 320 px shot at the chosen percentage gives the surface's side: 33% gives
                    // 105.6, rounded to 106.
                    var side = (int)Math.Round(3.2 * percent);
                    Assert.Equal(new Size(side, side), p.Ui(() => Surface(p).Size));
                    WaitUntil(() => Sizes(p)[2] == "Scale\n" + percent + "%");
                }
            }
        }

        [Fact]
        public void FunctionKeysReachTheirCommandsAndUpdateIsoAvTvDoesNothing()
        {
            using (var p = Start(Cameras("astronaut.jpg")))
            {
                // the keyboard stays with the main window once the camera has started (its busy message gone)
                WaitUntil(() => p.Ui(() => p.Form.ContainsFocus));
                // F2 is handled, and the auto-exposure and autofocus update from the menu and from
                // the button leaves both controls enabled and the camera connected.
                Assert.True(Press(p, Keys.F2));
                Click(p, "Camera", R.Main_UpdateAeAf);
                ClickButton(p, R.Main_UpdateAeAf);
                Assert.True(p.Ui(() => Button(p, R.Main_UpdateAeAf).Enabled && p.Menu("Camera", R.Main_CaptureToFile).Enabled));
                Assert.Equal("Connected to astronaut", p.Status);
            }
            using (var p = new TestProgram(Cameras()))
            {
                // (F3: see the camera settings) without a camera the captures do nothing, but the keys are theirs
                Assert.True(new[] { Keys.F4, Keys.F5, Keys.F6 }.All(key => Press(p, key)));
                Assert.Empty(OpenDialogs());
            }
        }

        [Fact]
        public void TrayMenuRestoresOrClosesAndExitAndCloseButtonEndTheProgram()
        {
            using (Restoring("ShowCloseButton"))
            {
                Settings.Default.ShowCloseButton = true;
                // Each of the three ways to end gets a fresh program, since the using sits inside
                // the loop.
                foreach (var end in new Action<TestProgram>[] { p => TrayItem(p, R.Tray_Close).PerformClick(), p => p.Menu("File", "Exit").PerformClick(), p => Button(p, R.Main_Close).PerformClick() })
                using (var p = Start(Cameras("astronaut.jpg")))
                {
                    // no window manager minimises under Xvfb: the window goes to the tray as minimising takes it there
                    p.Ui(() => { p.Form.TrayIcon.Visible = true; p.Form.Hide(); });
                    // Restore brings the window back in the normal state and hides the tray icon.
                    p.Ui(() => TrayItem(p, R.Tray_Restore).PerformClick());
                    Assert.True(p.Ui(() => p.Form.Visible && !p.Form.TrayIcon.Visible && p.Form.WindowState == FormWindowState.Normal));
                    // The ending is queued with BeginInvoke, so the UI call does not wait on the
                    // program it closes; Ended then reports that it has stopped.
                    p.Form.BeginInvoke(new Action(() => end(p)));
                    WaitUntil(() => p.Ended);
                }
            }
        }

        [Fact]
        public void WindowPositionAndSizeAreKeptAcrossRestarts()
        {
            var bounds = new Rectangle(40, 50, 900, 700);
            AcrossRestart(Cameras("astronaut.jpg"), p =>
            {
                p.Ui(() => { p.Form.Location = bounds.Location; p.Form.Size = bounds.Size; });
                // The bounds are read back until the window has applied them, so the first run
                // ends with them in place.
                WaitUntil(() => p.Ui(() => p.Form.Bounds) == bounds);
            }, p => Assert.Equal(bounds, p.Ui(() => p.Form.Bounds)), "MainFormLocation", "MainFormSize");
        }

        /// <summary>Runs the first part, ends the program, reads the settings back as a new start does and runs the second part.</summary>
        private static void AcrossRestart(string cameras, Action<TestProgram> first, Action<TestProgram> then, params string[] settings)
        {
            using (Restoring(settings))
            {
                using (var p = Start(cameras))
                {
                    first(p);
                }
                // Reloading reads the saved settings again, as a new process would, so the second
                // program sees only what the first one saved.
                Settings.Default.Reload();
                WdmSettings.Default.Reload();
                using (var p = Start(cameras))
                {
                    then(p);
                }
            }
        }

        /// <summary>Puts the named settings, and the webcam ones, back as they were when disposed.</summary>
        private static IDisposable Restoring(params string[] settings)
        {
            // The named settings are captured when Restoring is called; the webcam frame size and
            // check interval are always captured as well.
            var saved = settings.Select(name => Settings.Default[name]).ToArray();
            var frameSize = WdmSettings.Default.FrameSize;
            var interval = WdmSettings.Default.CameraCheckInterval;
            return System.Reactive.Disposables.Disposable.Create(() =>
            {
                for (var i = 0; i < settings.Length; i++)
                {
                    Settings.Default[settings[i]] = saved[i];
                }
                // Both settings stores are saved after restoring, so the values on disk are put
                // back too, not only those in memory.
                Settings.Default.Save();
                WdmSettings.Default.FrameSize = frameSize;
                WdmSettings.Default.CameraCheckInterval = interval;
                WdmSettings.Default.Save();
            });
        }

        private static TestProgram Start(string cameras)
        {
            var p = new TestProgram(cameras);
            try
            {
                // The program counts as started only once it is connected and showing a frame; if
                // that wait fails, the program is disposed before the exception goes on.
                WaitUntil(() => p.Status.StartsWith("Connected to") && Frame(p) != null);
                return p;
            }
            catch
            {
                p.Dispose();
                throw;
            }
        }

        private static void Plug(string folder, string picture, string name)
        {
            // The picture is copied under a .tmp name and then renamed, so the camera's name
            // appears only once the file is complete.
            File.Copy(Path.Combine(Shared, picture), Path.Combine(folder, name + ".tmp"));
            File.Move(Path.Combine(folder, name + ".tmp"), Path.Combine(folder, name));
        }

        private static LiveViewSurface Surface(TestProgram p)
        {
            return p.Ui(() => p.Form.MainPanel.Controls.OfType<LiveViewSurface>().Single());
        }

        private static Bitmap Frame(TestProgram p)
        {
            return p.Ui(() => Surface(p).Image);
        }

        private static string[] Sizes(TestProgram p)
        {
            // The three texts are the shot size, the preview size and the scale, in that order.
            return p.Ui(() => new[] { p.Form.ShotSizeStatus.Text, p.Form.PreviewSizeStatus.Text, p.Form.PreviewScaleStatus.Text });
        }

        private static void Click(TestProgram p, params string[] menu)
        {
            var item = p.Menu(menu);
            p.Ui(() => item.PerformClick());
        }

        private static CommandLink Button(TestProgram p, string text)
        {
            // The command links sit in the right panel's first control; Single throws if no link
            // or several links have the text.
            return p.Ui(() => p.Form.RightPanel.Controls[0].Controls.OfType<CommandLink>().Single(b => b.Text == text));
        }

        private static void ClickButton(TestProgram p, string text)
        {
            p.Ui(() => Button(p, text).PerformClick());
        }

        private static ToolStripItem TrayItem(TestProgram p, string text)
        {
            // The tray menu is read without a UI call, so callers run this inside p.Ui.
            return p.Form.TrayMenu.Items.Cast<ToolStripItem>().Single(i => i.Text == text);
        }

        /// <summary>The key as the main window takes it (MainForm.ProcessCmdKey); true when it was handled.</summary>
        private static bool Press(TestProgram p, Keys keys)
        {
            // The message carries only the key code, with the modifiers masked off, while the full
            // keys, Control included, go in as keyData to the main window's private ProcessCmdKey,
            // which is called by reflection.
            var message = Message.Create(p.Form.Handle, 0x100, (IntPtr)(keys & Keys.KeyCode), IntPtr.Zero);
            return p.Ui(() => (bool)typeof(MainForm).GetMethod("ProcessCmdKey", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(p.Form, new object[] { message, keys }));
        }

        private static Form CameraSettingsWindow(TestProgram p)
        {
            // The settings window is taken from the program's registered ICameraSettingsUI and
            // used as a Form.
            var window = (Form)p.Resolve<ICameraSettingsUI>();
            WaitUntil(() => p.Ui(() => window.Visible));
            return window;
        }

        private static PreviewWindowForm PreviewForm(TestProgram p)
        {
            PreviewWindowForm window = null;
            // Only a visible preview window owned by the main window counts; it is assigned inside
            // the lambda so it can be returned once the wait ends.
            WaitUntil(() => p.Ui(() => (window = Application.OpenForms.OfType<PreviewWindowForm>().FirstOrDefault(f => f.Owner == p.Form && f.Visible)) != null));
            return window;
        }

        private static Size FullFrameSize(TestProgram p)
        {
            // The worker's last frame is disposed once its size has been read.
            using (var frame = p.Resolve<Worker>().GetLastResult().Value)
            {
                return frame.Size;
            }
        }

        /// <summary>The 640x480 camera's shot size in the status bar, the live frame and the frame a capture takes follow the rotation.</summary>
        private static void AssertTurned(TestProgram p, bool quarter)
        {
            // The shot size swaps its sides on a quarter turn: 640x480 becomes 480x640.
            var shot = quarter ? new Size(480, 640) : new Size(640, 480);
            WaitUntil(() => Sizes(p)[0] == "Shot Size\n" + shot.Width + "x" + shot.Height);
            // A frame replaced and disposed between the two reads makes System.Drawing throw
            // ArgumentException; that counts as not yet turned, and the wait tries again.
            WaitUntil(() => p.Ui(() => { try { return Frame(p).Width < Frame(p).Height == quarter; } catch (ArgumentException) { return false; } }));
            Assert.Equal(shot, FullFrameSize(p));
        }
    }
}
