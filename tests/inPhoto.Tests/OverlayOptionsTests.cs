/*
 * Drives the running webcam program through its menus and dialogs to check the live view overlays,
 * exposure marking, face marks and the options pages, and also checks two helpers of Worker
 * directly. Each UI test starts a TestProgram on a folder of copied pictures and touches controls
 * only through program.Ui, so the work runs on the program's UI thread. Results are read from
 * Settings.Default or by counting pixels of one exact colour in a rendered view or a live frame.
 * Menu items that open modal dialogs are clicked with BeginInvoke, and the dialog is closed by
 * ending that invoke. Tests that change persisted settings snapshot those properties first, then
 * restore and save them in finally.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ImageProcessorModule;
using Mars.Common.Controls;
using Mars.Common.Options;
using Mars.inPhoto.Core.Options;
using Mars.inPhoto.Core.Processing;
using Mars.inPhoto.Core.Properties;
using Xunit;

namespace Mars.inPhoto.Tests
{
    public class OverlayOptionsTests
    {
        /// <summary>
        /// The colour counted as a face mark: with face detection on, a frame must hold over 100
        /// such pixels, and with it off none at all.
        /// </summary>
        private static readonly Color FaceMark = Color.LimeGreen;

        [Fact]
        public void GridAndCrosshairChosenInTheirDialogsAreDrawnOverTheLiveViewAndKeptAcrossRestarts()
        {
            // One camera folder serves both program starts, so the second start shows the same
            // picture.
            var cameras = TestProgram.Cameras("astronaut.jpg");
            // These four settings are written and saved by the test, so their values are kept here
            // and put back in finally.
            var saved = Snapshot(Settings.Default, "OverlayGridType", "OverlayGridColor", "OverlayCrossHairType", "OverlayCrossHairColor");
            try
            {
                // The Reload after this block rereads the stored values, so the assertions later
                // pass only if this first run persisted the choices, not just held them in memory.
                using (var program = new TestProgram(cameras))
                {
                    // Each Choose call selects a list index and a colour in its dialog, then
                    // confirms with OK.
                    Choose(program, OpenDialog(program, Resources.Main_MenuLiveView, Resources.Main_SetGrid), 3, Color.Magenta);
                    Choose(program, OpenDialog(program, Resources.Main_MenuLiveView, Resources.Main_SetCrossHair), 2, Color.Cyan);
                }
                Settings.Default.Reload();
                using (var program = new TestProgram(cameras))
                {
                    var surface = program.Ui(() => program.Form.MainPanel.Controls.OfType<LiveViewSurface>().Single());
                    // The overlays are checked on a rendered frame, so the test waits for the
                    // surface's first image before rendering.
                    TestProgram.WaitUntil(() => surface.Image != null);
                    var view = program.Ui(() =>
                    {
                        // DrawToBitmap renders the control as it paints itself, so lines the
                        // surface draws over the picture are captured along with it.
                        var bitmap = new Bitmap(surface.Width, surface.Height);
                        surface.DrawToBitmap(bitmap, surface.ClientRectangle);
                        return bitmap;
                    });
                    // rule of thirds: two lines across and two down; the full crosshair: one of each
                    Assert.True(Count(view, Color.Magenta) > 2 * view.Height, "grid");
                    // Two one-pixel vertical lines give exactly 2 × height pixels, so the grid's
                    // magenta count must exceed that: a 480-high view needs over 960. A single
                    // vertical crosshair line gives height pixels, so cyan must exceed that.
                    Assert.True(Count(view, Color.Cyan) > view.Height, "crosshair");
                }
            }
            finally
            {
                // Restore only sets the values in memory, and Save writes them back so later runs
                // start from the old settings.
                Restore(Settings.Default, saved);
                Settings.Default.Save();
            }
        }

        [Fact]
        public void ExposureCorrectionItemMarksTooDarkAndTooBrightPixelsWhileItIsChecked()
        {
            using (var program = new TestProgram(TestProgram.Cameras("astronaut.jpg")))
            {
                var item = program.Menu(Resources.Main_MenuLiveView, Resources.Main_ExposureControl);
                // The item toggles, so this click turns marking on and the second click turns it
                // off again.
                program.Ui(() => item.PerformClick());
                Assert.True(program.Ui(() => item.Checked));
                // PixelsInNextFrame reads the second frame after the call, so a frame marked
                // before the click cannot affect the count.
                Assert.True(PixelsInNextFrame(program, Settings.Default.ZebraUnderExpositionColor) > 1000);
                program.Ui(() => item.PerformClick());
                Assert.False(program.Ui(() => item.Checked));
                Assert.Equal(0, PixelsInNextFrame(program, Settings.Default.ZebraUnderExpositionColor));
            }
        }

        [Fact]
        public void OptionsDialogLoadsTheProcessingPage_OkSavesItAndTheFaceMarksFollow()
        {
            var saved = Snapshot(Settings.Default, "EnableImageProcessing", "EnableFaceDetection");
            // Both flags are set before the program starts, so it starts with face detection on.
            Settings.Default.EnableImageProcessing = Settings.Default.EnableFaceDetection = true;
            try
            {
                using (var program = new TestProgram(TestProgram.Cameras("astronaut.jpg")))
                {
                    Assert.True(PixelsInNextFrame(program, FaceMark) > 100);
                    var options = OpenDialog(program, Resources.Main_MenuFile, Resources.Main_MenuOptions);
                    // The checkbox is searched inside the processing page only, so a control of
                    // the same name on another page cannot match.
                    var detection = Find<CheckBox>(Find<ProcessingOptionsPage>(options.Item1, "ProcessingOptionsPage"), "cbFaceDetection");
                    Assert.True(program.Ui(() => detection.Checked));
                    program.Ui(() => detection.Checked = false);
                    Close(program, options, Resources.Common_OK);
                    // Reload drops the in-memory values, so the next assertion sees what OK
                    // actually stored.
                    Settings.Default.Reload();
                    Assert.False(Settings.Default.EnableFaceDetection);
                    // The face marks must disappear from the running live view, without a restart.
                    Assert.Equal(0, PixelsInNextFrame(program, FaceMark));
                }
            }
            finally
            {
                Restore(Settings.Default, saved);
                Settings.Default.Save();
            }
        }

        [Fact]
        public void OptionsDialogCancelKeepsTheSettingsAndDefaultResetsThePagesOnlyWhenConfirmed()
        {
            using (var program = new TestProgram(TestProgram.Cameras()))
            {
                // The value before the dialog opens, which Cancel must leave unchanged.
                var speed = Settings.Default.FaceTrackingSpeed;
                var options = OpenDialog(program, Resources.Main_MenuFile, Resources.Main_MenuOptions);
                var spin = Find<NumericUpDown>(options.Item1, "spinTrackingSpeed");
                // The reset button is found by its text alone, because a null name matches any
                // name.
                var reset = Find<Button>(options.Item1, null, Resources.Option_Reset);
                program.Ui(() => spin.Value = 50);
                // No comes first, so the spin box still shows 50 when Yes is tried. Yes then
                // resets it to 5.
                foreach (var answer in new[] { DialogResult.No, DialogResult.Yes })
                {
                    // PerformClick blocks until the confirmation closes, so it is posted with
                    // BeginInvoke and this thread stays free to answer.
                    var click = program.Form.BeginInvoke(new Action(() => reset.PerformClick()));
                    // The options dialog is also open and modal, so the match skips it to find the
                    // confirmation.
                    var question = TestProgram.WaitForDialog(f => f != options.Item1);
                    Assert.Contains(Resources.Options_ResetDefault, TestProgram.TextOf(question));
                    TestProgram.Answer(question, answer);
                    // EndInvoke waits until the reset click has finished, so the spin box is read
                    // only after any reset.
                    program.Form.EndInvoke(click);
                    Assert.Equal(answer == DialogResult.Yes ? 5 : 50, program.Ui(() => spin.Value));
                }
                // The value is changed again after the reset, so Cancel has an edit to discard.
                program.Ui(() => spin.Value = 50);
                Close(program, options, Resources.Common_Cancel);
                Assert.Equal(speed, Settings.Default.FaceTrackingSpeed);
            }
        }

        [Fact]
        public void OptionsItemIsDisabledWhileTheParametersAreLocked()
        {
            var locked = Settings.Default.LockedMode;
            // Locked mode is set before the program starts, so the main window is built in the
            // locked state.
            Settings.Default.LockedMode = true;
            try
            {
                using (var program = new TestProgram(TestProgram.Cameras()))
                {
                    // The status text is checked first, so the menu is read only after start-up
                    // has reached the no-camera state.
                    TestProgram.WaitUntil(() => program.Status == "No camera");
                    Assert.False(program.Ui(() => program.Menu(Resources.Main_MenuFile, Resources.Main_MenuOptions).Enabled));
                }
            }
            finally
            {
                Settings.Default.LockedMode = locked;
                Settings.Default.Save();
            }
        }

        [Fact]
        public void ProcessingPageKeepsTheModeAndTheAlgorithmAndResetsTheAlgorithmsSettingsOnlyWhenItChanges()
        {
            var core = Snapshot(Settings.Default, "ProcessingWindowMode");
            // The page writes to two settings stores, so both are snapshot and restored.
            var processing = Snapshot(ImageProcessorModule.Properties.Settings.Default, "ImageProcessingType", "WidthRatio", "HeightRatio", "HorizontalOffsetV2", "VerticalOffsetV2", "ZoomV2");
            try
            {
                using (var program = new TestProgram(TestProgram.Cameras()))
                {
                    var ipm = ImageProcessorModule.Properties.Settings.Default;
                    program.Ui(() =>
                    {
                        // The page is resolved from the container rather than from an open dialog,
                        // and it is used on the UI thread because it is a control.
                        var page = program.Resolve<IEnumerable<IOptionPage>>().OfType<ProcessingOptionsPage>().Single();
                        var modes = new[] { ImageProcessorMode.Always, ImageProcessorMode.Never, ImageProcessorMode.Necessary };
                        // IDImageProcessing appears on both sides of ObjectImageProcessing, so the
                        // loop loads a changed algorithm in both directions, and the last load
                        // leaves IDImageProcessing selected.
                        var algorithms = new[] { IDImageProcessing.AlgorithmName, ObjectImageProcessing.AlgorithmName, IDImageProcessing.AlgorithmName };
                        for (var i = 0; i < modes.Length; i++)
                        {
                            Settings.Default.ProcessingWindowMode = (int)modes[i];
                            ipm.ImageProcessingType = algorithms[i];
                            // A marker value for an algorithm setting: it must still be 7 after a
                            // save that keeps the algorithm.
                            ipm.WidthRatio = 7;
                            page.LoadFromSettings();
                            // Overwriting the mode with -1 means the next assertion holds only if
                            // SaveToSettings wrote the loaded mode back.
                            Settings.Default.ProcessingWindowMode = -1;
                            page.SaveToSettings();
                            Assert.Equal(modes[i], (ImageProcessorMode)Settings.Default.ProcessingWindowMode);
                            Assert.Equal(algorithms[i], ipm.ImageProcessingType);
                            Assert.Equal(7, ipm.WidthRatio);
                        }
                        // Index 1 gives ObjectImageProcessing, which differs from the loaded
                        // IDImageProcessing, so this save changes the algorithm. The width ratio
                        // then drops from 7 to 1.
                        Find<ComboBox>(page, "cmbProcessingType").SelectedIndex = 1;
                        page.SaveToSettings();
                        Assert.Equal(ObjectImageProcessing.AlgorithmName, ipm.ImageProcessingType);
                        Assert.Equal(1, ipm.WidthRatio);
                    });
                }
            }
            finally
            {
                Restore(Settings.Default, core);
                Restore(ImageProcessorModule.Properties.Settings.Default, processing);
                Settings.Default.Save();
                ImageProcessorModule.Properties.Settings.Default.Save();
            }
        }

        [Fact]
        public void ZebraMarksOnlyLightnessBelowTheMinimumAndAboveTheMaximum()
        {
            var settings = Settings.Default;
            int min = settings.ZebraMinLightness, max = settings.ZebraMaxLightness;
            // Values on each side of both limits: min-1 must get the under-exposure colour and
            // max+1 the over-exposure colour, while min, max and pure red stay as they are.
            var pixels = new[] { Grey(min - 1), Grey(min), Grey(max), Grey(max + 1), Color.FromArgb(255, 0, 0) };
            using (var image = new Bitmap(pixels.Length, 1, PixelFormat.Format24bppRgb))
            {
                for (var x = 0; x < pixels.Length; x++)
                {
                    image.SetPixel(x, 0, pixels[x]);
                }
                // MarkExposure changes the bitmap in place, so the same image is read back.
                Worker.MarkExposure(image, settings);
                var expected = new[] { settings.ZebraUnderExpositionColor, pixels[1], pixels[2], settings.ZebraOverExpositionColor, pixels[4] };
                // The colours are compared by ToArgb because Color equality also compares names,
                // and a named colour then never equals the same colour read from a pixel.
                Assert.Equal(expected.Select(c => c.ToArgb()), Enumerable.Range(0, pixels.Length).Select(x => image.GetPixel(x, 0).ToArgb()));
            }
        }

        [Fact]
        public void TrackingMovesEachSideTowardTheDetectedFaceByAtMostTheSpeed()
        {
            // Left is 30 away and moves 10 to 90, and right moves 10 to 210. Top is only 4 away,
            // so it reaches 96. Bottom already matches and stays at 200.
            var moved = Worker.Track(Rectangle.FromLTRB(100, 100, 200, 200), Rectangle.FromLTRB(70, 96, 230, 200), 10);
            Assert.Equal(Rectangle.FromLTRB(90, 96, 210, 200), moved);
        }

        private static Color Grey(int lightness)
        {
            return Color.FromArgb(lightness, lightness, lightness);
        }

        /// <summary>Clicks the menu item and returns the dialog it opens and the click, which ends when the dialog has been handled.</summary>
        private static (Form, IAsyncResult) OpenDialog(TestProgram program, params string[] menu)
        {
            var item = program.Menu(menu);
            // A click that opens a modal dialog runs until the dialog closes, so the click is
            // posted and its IAsyncResult is returned for Close to end.
            var click = program.Form.BeginInvoke(new Action(() => item.PerformClick()));
            return (TestProgram.WaitForDialog(), click);
        }

        /// <summary>Clicks the dialog's button and waits until the click that opened the dialog has ended.</summary>
        private static void Close(TestProgram program, (Form, IAsyncResult) opened, string button)
        {
            // The button click closes the modal dialog, which lets the posted menu click return.
            program.Ui(() => Find<Button>(opened.Item1, null, button).PerformClick());
            program.Form.EndInvoke(opened.Item2);
        }

        /// <summary>Picks the overlay and its colour (as Change... does) and closes the dialog with OK.</summary>
        private static void Choose(TestProgram program, (Form, IAsyncResult) opened, int index, Color color)
        {
            program.Ui(() =>
            {
                // The controls are found by their names in the dialog: the overlay list and the
                // colour panel.
                Find<ListBox>(opened.Item1, "itemList").SelectedIndex = index;
                Find<Panel>(opened.Item1, "panColor").BackColor = color;
            });
            Close(program, opened, Resources.Common_OK);
        }

        private static T Find<T>(Control root, string name, string text = null) where T : Control
        {
            // A null name or text matches anything. First throws when no control matches, so a
            // missing control fails the test right away.
            return All(root).OfType<T>().First(c => (name == null || c.Name == name) && (text == null || c.Text == text));
        }

        private static IEnumerable<Control> All(Control root)
        {
            // Collects every descendant depth-first, each parent before its own children.
            return root.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
        }

        /// <summary>Pixels of the colour in the second live view frame from now (the first may have been marked before a change).</summary>
        private static int PixelsInNextFrame(TestProgram program, Color color)
        {
            var frames = 0;
            // The count stays -1 only when no second frame arrives, and then the wait assertion
            // fails first.
            var count = -1;
            var done = new ManualResetEventSlim();
            // Leaving the using block disposes the subscription, so later frames no longer call
            // the handler.
            using (program.Resolve<Worker>().NextPreviewFrame.Subscribe(frame =>
            {
                if (++frames == 2)
                {
                    count = Count(frame, color);
                    done.Set();
                }
            }))
            {
                Assert.True(done.Wait(20000), "no live view frames");
            }
            return count;
        }

        private static int Count(Bitmap image, Color color)
        {
            var count = 0;
            for (var y = 0; y < image.Height; y++)
            {
                for (var x = 0; x < image.Width; x++)
                {
                    // Pixels match only when their ARGB value is exactly the same, alpha included.
                    // Anti-aliased pixels of a nearby colour are not counted.
                    count += image.GetPixel(x, y).ToArgb() == color.ToArgb() ? 1 : 0;
                }
            }
            return count;
        }

        private static Dictionary<string, object> Snapshot(ApplicationSettingsBase settings, params string[] names)
        {
            // The settings indexer throws for an unknown property name, and ToDictionary throws
            // when a name is repeated.
            return names.ToDictionary(name => name, name => settings[name]);
        }

        private static void Restore(ApplicationSettingsBase settings, Dictionary<string, object> values)
        {
            foreach (var value in values)
            {
                // Only the in-memory values are set, and callers call Save afterwards.
                settings[value.Key] = value.Value;
            }
        }
    }
}
