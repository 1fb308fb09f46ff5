/*
 * Tests the image processor in two ways: directly, by setting ImageProcessor properties on small
 * synthetic bitmaps and reading the crop, levels and manual-process decision, and through a
 * running program. In the second case Process queues ImageProcessor.InstantProcessImage on the
 * program's UI thread and hands its result back through a TaskCompletionSource. Meanwhile the test
 * thread waits for the ImageProcessorForm, sets its controls by name through Invoke or
 * BeginInvoke, and compares hashes of the preview and of the saved file. Every picture is copied
 * under a random name into TestProgram.Root, so each test overwrites only its own working file.
 * Tests that change processing settings wrap themselves in KeepingSettings, which restores and
 * saves every setting afterwards.
 */
using System;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Emgu.CV;
using Emgu.CV.Structure;
using ImageProcessorModule;
using Xunit;
using IpmSettings = ImageProcessorModule.Properties.Settings;

namespace Mars.inPhoto.Tests
{
    // A test making an ImageProcessor starts the program first: the processing types are chosen once, from AppInfo.
    public class ImageProcessingTests
    {
        [Fact]
        public void FaceIsFoundOnThePortraitAndAutoSavesItsCropOverTheWorkingFile()
        {
            WithProgram(program =>
            {
                var file = Picture("astronaut.jpg");
                using (var p = new ImageProcessor(file))
                {
                    // The detected face's centre must lie within 10 px of (141, 72) on the 320x320
                    // portrait, and its width must be 50 to 80 px.
                    var face = p.FaceRectangle;
                    Assert.Equal(ImageProcessorResult.Save, p.ProcessingResult);
                    Assert.InRange(face.X + face.Width / 2, 131, 151);
                    Assert.InRange(face.Y + face.Height / 2, 62, 82);
                    Assert.InRange(face.Width, 50, 80);
                }
                // Auto mode on the same file saves the crop over the working file, so the file is
                // then reopened with the cropped size.
                Assert.Equal(ImageProcessorResult.Save, Done(Process(program, file, ImageProcessorMode.Auto)));
                using (var saved = new Bitmap(file))
                {
                    Assert.Equal(new Size(116, 155), saved.Size);
                    Assert.Equal(System.Drawing.Imaging.ImageFormat.Jpeg, saved.RawFormat); // in the working file's own format
                }
            });
        }

        [Fact]
        public void CropRectangleFollowsZoomRatioAndOffsetsAndStaysInsideTheImage()
        {
            using (new TestProgram(TestProgram.Cameras()))
            using (var p = new ImageProcessor(new Bitmap(320, 320)) { Zoom = 50, WidthRatio = 1, HeightRatio = 2, HorizontalOffset = 50, VerticalOffset = 50 })
            {
                // At zoom 50 with ratio 1:2 and both offsets at 50, the 40x40 face centred at
                // (160, 160) gets a 40x80 crop centred on it: left 160 − 20 = 140, top 160 − 40 =
                // 120.
                p.FaceRectangle = new Rectangle(140, 140, 40, 40);
                Assert.Equal(new Rectangle(140, 120, 40, 80), p.CropRectangle);
                Assert.False(p.NotFit);

                p.HorizontalOffset = p.VerticalOffset = 25;
                // The face is assigned again so that the crop is computed with the new offsets
                // before it is read; at offsets 25 the crop moves from (140, 120) to (130, 140).
                p.FaceRectangle = p.FaceRectangle;
                Assert.Equal(new Rectangle(130, 140, 40, 80), p.CropRectangle);

                // A face in the corner would put the crop partly outside the image; it is held at
                // (0, 0), and NotFit reports that it could not be placed as asked.
                p.FaceRectangle = new Rectangle(0, 0, 40, 40);
                Assert.Equal(new Rectangle(0, 0, 40, 80), p.CropRectangle);
                Assert.True(p.NotFit);

                p.Zoom = 20;
                p.HorizontalOffset = p.VerticalOffset = 50;
                // At zoom 20 the 100x100 face asks for a crop taller than the 320 px image; the
                // height stays 320 and the 160 px width is centred on x = 150, which gives a left
                // of 70.
                p.FaceRectangle = new Rectangle(100, 100, 100, 100);
                Assert.Equal(new Rectangle(70, 0, 160, 320), p.CropRectangle);

                // With cropping off, the crop is the whole 320x320 image whatever the face.
                p.ApplyCropRectangle = false;
                p.FaceRectangle = p.FaceRectangle;
                Assert.Equal(new Rectangle(0, 0, 320, 320), p.CropRectangle);
            }
        }

        [Fact]
        public void BrightnessContrastAndGammaMapTheLevels()
        {
            using (new TestProgram(TestProgram.Cameras()))
            using (var gradient = new Bitmap(256, 2))
            {
                // Row 0 becomes a grey ramp in which pixel x has level x, so column i's output
                // shows what the processing does to input level i.
                for (int x = 0; x < 256; x++)
                    gradient.SetPixel(x, 0, Color.FromArgb(x, x, x));
                using (var p = new ImageProcessor(gradient) { ApplyCropRectangle = false })
                {
                    // The face is assigned to itself so that ProcessedImage is computed before the
                    // levels are read.
                    p.FaceRectangle = p.FaceRectangle;
                    // Channel 2 of a Bgr image is red; on grey input it stands for all three
                    // channels.
                    Func<int[], int[]> levels = at => at.Select(i => (int)p.ProcessedImage.Data[0, i, 2]).ToArray();
                    p.Brightness = 50;
                    // Brightness 50 adds about 50 and clips at 255: 0 → 50, 128 → 179, 210 → 255.
                    Assert.Equal(new[] { 50, 179, 255 }, levels(new[] { 0, 128, 210 }));
                    p.Brightness = 0;
                    p.Contrast = 50;
                    // Contrast 50 spreads the levels around 128: 32 → 0, 64 → 1, 191 → 254, 200 →
                    // 255, while 128 stays.
                    Assert.Equal(new[] { 0, 1, 128, 254, 255 }, levels(new[] { 32, 64, 128, 191, 200 }));
                    p.Contrast = -50;
                    // Contrast −50 halves the distance from 128: 0 → 64 and 255 → 192.
                    Assert.Equal(new[] { 64, 128, 192 }, levels(new[] { 0, 128, 255 }));
                    p.Contrast = 0;
                    p.Gamma = 2;
                    // Gamma 2 lifts the mid-tones while the ends stay: 64 → 128.
                    Assert.Equal(new[] { 0, 128, 255 }, levels(new[] { 0, 64, 255 }));
                }
            }
        }

        [Fact]
        public void ManualProcessIsNeededAsTheModeSays()
        {
            using (new TestProgram(TestProgram.Cameras()))
            using (var p = new ImageProcessor(new Bitmap(64, 64)))
            {
                var results = new[] { ImageProcessorResult.Save, ImageProcessorResult.FaceNotFound, ImageProcessorResult.FrameNotFit };
                var modes = new[] { ImageProcessorMode.Manual, ImageProcessorMode.Configuration, ImageProcessorMode.Auto, ImageProcessorMode.SemiAuto, ImageProcessorMode.SemiAutoStrict };
                // Each mode gives one three-digit string with a digit for Save, FaceNotFound and
                // FrameNotFit in that order; 1 means a manual pass is needed.
                var need = modes.Select(mode => string.Concat(results.Select(r =>
                {
                    p.Mode = mode;
                    p.ProcessingResult = r;
                    return p.NeedManualProcess() ? 1 : 0;
                })));
                // Manual and Configuration always need the window and Auto never does; SemiAuto
                // needs it for FaceNotFound and FrameNotFit, and SemiAutoStrict only for
                // FaceNotFound.
                Assert.Equal("111 111 000 011 010", string.Join(" ", need));
            }
        }

        [Fact]
        public void SemiAutoOpensTheWindowOnlyWhenTheFaceIsNotFound()
        {
            WithProgram(program =>
            {
                // The portrait's face is found, so SemiAuto finishes without a window; the object
                // picture has no face, so the window opens and has to be answered.
                Assert.Equal(ImageProcessorResult.Save, Done(Process(program, Picture("astronaut.jpg"), ImageProcessorMode.SemiAuto)));
                var noFace = Process(program, Picture("object.png"), ImageProcessorMode.SemiAuto);
                Click(Window(), "btnSkip");
                Assert.Equal(ImageProcessorResult.Skip, Done(noFace));
            });
        }

        [Fact]
        public void EveryControlAndKeyOfTheWindowChangesThePreviewAndSaveKeepsIt()
        {
            WithProgram(program =>
            {
                var file = Captured("astronaut.jpg");
                var result = Process(program, file, ImageProcessorMode.Manual);
                var form = Window();
                // The changes run in this order, and each is compared with the preview left by the
                // one before, so a step that undoes the previous one, as CCW after CW does, still
                // counts as a change.
                foreach (var change in new Action[]
                {
                    () => Press(form, Keys.Left),
                    () => Press(form, Keys.Up),
                    () => Press(form, Keys.Add, Keys.Add, Keys.Add),
                    () => Press(form, Keys.Subtract, Keys.Subtract, Keys.Subtract),
                    () => Find<Button>(form, "btnRotateCW").PerformClick(),
                    () => Find<Button>(form, "btnRotateCCW").PerformClick(),
                    () => Find<TrackBar>(form, "trackZoom").Value = 60,
                    () => Find<NumericUpDown>(form, "numWidthRatio").Value = 4,
                    () => Find<NumericUpDown>(form, "numHeightRatio").Value = 5,
                    () => Find<NumericUpDown>(form, "numHOffset").Value = 40,
                    () => Find<NumericUpDown>(form, "numVOffset").Value = 30,
                    () => Find<ComboBox>(form, "cbFrameEffect").SelectedIndex = 1,
                    () => Find<TrackBar>(form, "trackBrightness").Value = 20,
                    () => Find<TrackBar>(form, "trackContrast").Value = 20,
                    () => Find<TrackBar>(form, "trackGamma").Value = 15,
                    () => Find<TrackBar>(form, "trackSharpness").Value = 2,
                    () => Find<CheckBox>(form, "chkGrayscale").Checked = true,
                    () => Find<CheckBox>(form, "chkCropFrame").Checked = false,
                })
                {
                    var before = Preview(form);
                    // The change runs on the form's UI thread through Invoke, so the control's
                    // handlers have run before the preview is hashed again.
                    form.Invoke(change);
                    Assert.NotEqual(before, Preview(form));
                }
                var shown = Preview(form);
                Click(form, "btnSave");
                Assert.Equal(ImageProcessorResult.Save, Done(result));
                using (var bitmap = new Bitmap(file))
                using (var saved = new Image<Bgr, byte>(bitmap))
                {
                    // The hash of the file read back must equal that of the last preview shown, so
                    // the preview is exactly what is saved, pixel for pixel.
                    Assert.Equal(shown, Hash(saved));
                }
            });
        }

        [Fact]
        public void ButtonsGiveTheirResultsAndSetAsDefaultSavesTheSettings()
        {
            WithProgram(program =>
            {
                // Each button gets its own processing run and window, since every one of them
                // closes the window.
                foreach (var button in new[] { Tuple.Create("btnSkip", ImageProcessorResult.Skip), Tuple.Create("btnCancel", ImageProcessorResult.Cancel), Tuple.Create("btnClose", ImageProcessorResult.CloseApp) })
                {
                    var result = Process(program, Picture("astronaut.jpg"), ImageProcessorMode.Manual);
                    Click(Window(), button.Item1);
                    Assert.Equal(button.Item2, Done(result));
                }
                KeepingSettings(() =>
                {
                    var result = Process(program, Picture("astronaut.jpg"), ImageProcessorMode.Manual);
                    var form = Window();
                    On(form, () => Find<TrackBar>(form, "trackBrightness").Value = 20);
                    // Set as default is clicked before Save, so the window is still open; the
                    // brightness of 20 is expected to reach the stored settings, which
                    // KeepingSettings then puts back.
                    Click(form, "btnSetAsDefault");
                    Click(form, "btnSave");
                    Assert.Equal(ImageProcessorResult.Save, Done(result));
                    Assert.Equal(20, IpmSettings.Default.Brightness);
                });
            });
        }

        [Fact]
        public void RoundedCornersAndResultSizeDialogsChangeTheResult()
        {
            WithProgram(program =>
            {
                var file = Captured("astronaut.jpg");
                var result = Process(program, file, ImageProcessorMode.Manual);
                var form = Window();
                On(form, () => Find<ComboBox>(form, "cbFrameEffect").SelectedIndex = 1);
                Click(form, "btnFrameEffectSettings");
                // The rounded-corners effect, index 1, has just been chosen, so its settings
                // button opens a RoundCornersForm, and the radius is set to 100.
                var corners = TestProgram.WaitForDialog(f => f is RoundCornersForm);
                On(corners, () => Find<TrackBar>(corners, "trackRadius").Value = 100);
                TestProgram.Answer(corners, DialogResult.OK);

                Click(form, "btnSetResultSize");
                var resizing = (ResizingOptionsForm)TestProgram.WaitForDialog(f => f is ResizingOptionsForm);
                On(resizing, () =>
                {
                    resizing.ResizingEnabled = true;
                    resizing.ResultSize = new Size(100, 100);
                });
                TestProgram.Answer(resizing, DialogResult.OK);
                // The result size asked for is 100x100, but the label must show 75 x 100 before
                // saving, and the saved file has that size too.
                TestProgram.WaitUntil(() => Text(form, "lblResultSize").StartsWith("75 x 100"));
                Click(form, "btnSave");
                Done(result);
                using (var saved = new Bitmap(file))
                {
                    Assert.Equal(new Size(75, 100), saved.Size);
                    // The corner pixel is white from the rounded corners, while the centre pixel
                    // keeps the picture.
                    Assert.Equal(Color.White.ToArgb(), saved.GetPixel(1, 1).ToArgb());
                    Assert.NotEqual(Color.White.ToArgb(), saved.GetPixel(37, 50).ToArgb());
                }
            });
        }

        [Fact]
        public void ProcessingSettingsOpensTheTestImageAndOkSavesTheSettings()
        {
            WithProgram(program => KeepingSettings(() =>
            {
                var item = program.Menu("File", "Processing settings...");
                program.Form.BeginInvoke(new Action(item.PerformClick));
                var form = Window();
                // Opened from the settings menu, the window shows OK in place of Save.
                Assert.True(On(form, () => Find<Button>(form, "btnOK").Visible && !Find<Button>(form, "btnSave").Visible));
                Assert.Equal("320 x 320", Text(form, "lblSourceSize"));
                var face = Found(form);
                // The face on the test image must contain (140, 70) and be narrower than 120 px.
                Assert.True(face.Contains(140, 70) && face.Width < 120, face.ToString()); // the portrait's face
                Press(form, Keys.F2); // the hidden Save does not close the window
                On(form, () =>
                {
                    Find<TrackBar>(form, "trackZoom").Value = 60;
                    form.Location = new Point(57, 83);
                });
                Click(form, "btnOK");
                TestProgram.WaitUntil(() => form.IsDisposed);
                // OK has stored the zoom of 60; the window position set beside it is checked when
                // the window is reopened.
                Assert.Equal(60, IpmSettings.Default.ZoomV2);

                // object mode: the object's picture and its bounding box, in the window where it was left
                IpmSettings.Default.ImageProcessingType = ObjectImageProcessing.AlgorithmName;
                program.Form.BeginInvoke(new Action(item.PerformClick));
                form = Window();
                // Reopened in object mode, the window comes back where the first one was left.
                Assert.Equal(new Point(57, 83), On(form, () => form.Location));
                var box = Found(form);
                // Each edge of the box must be within 4 px of (210, 130)–(441, 330) on the object
                // picture.
                Assert.True(new[] { box.Left - 210, box.Top - 130, box.Right - 441, box.Bottom - 330 }.All(d => Math.Abs(d) <= 4), box.ToString());
                Click(form, "btnCancel");
                TestProgram.WaitUntil(() => form.IsDisposed);
            }));
        }

        [Fact]
        public void ObjectsBoundingBoxIsFoundAndObjectProcessingCropsToIt()
        {
            WithProgram(program => KeepingSettings(() =>
            {
                var file = Picture("object.png");
                using (var bitmap = new Bitmap(file))
                using (var image = new Image<Bgr, byte>(bitmap))
                {
                    var box = BoundingBox.FindObject(image);
                    Assert.True(new[] { box.Left - 210, box.Top - 130, box.Right - 441, box.Bottom - 330 }.All(d => Math.Abs(d) <= 4), box.ToString());
                }
                // What the options page does when "object" is chosen.
                IpmSettings.Default.ImageProcessingType = ObjectImageProcessing.AlgorithmName;
                // ResetSettings gives the object mode its own settings before Auto runs.
                new ObjectImageProcessing().ResetSettings();
                Assert.Equal(ImageProcessorResult.Save, Done(Process(program, file, ImageProcessorMode.Auto)));
                using (var saved = new Bitmap(file))
                {
                    // The object crop is square and 250 to 270 px wide; its corner is bright
                    // background and its centre the dark object.
                    Assert.Equal(saved.Width, saved.Height);
                    Assert.InRange(saved.Width, 250, 270);
                    Assert.True(saved.GetPixel(3, 3).GetBrightness() > 0.8);
                    Assert.True(saved.GetPixel(saved.Width / 2, saved.Height / 2).GetBrightness() < 0.3);
                }
            }));
        }

        // A dialog a failing test leaves open is answered, so that the next program can start.
        private static void WithProgram(Action<TestProgram> test)
        {
            using (var program = new TestProgram(TestProgram.Cameras()))
            {
                try
                {
                    test(program);
                }
                finally
                {
                    // Dialogs still open when the test ends, passed or failed, are cancelled
                    // before the program is disposed.
                    foreach (var dialog in TestProgram.OpenDialogs())
                        TestProgram.Answer(dialog, DialogResult.Cancel);
                }
            }
        }

        private static string Picture(string name)
        {
            // The copy keeps the shared picture's extension under a GUID name, so the shared file
            // is never changed.
            var file = Path.Combine(TestProgram.Root, Guid.NewGuid().ToString("N") + Path.GetExtension(name));
            File.Copy(Path.Combine(TestProgram.Shared, name), file);
            return file;
        }

        // The working file as a capture writes it: the frame saved as PNG under a random name.
        private static string Captured(string name)
        {
            // GetRandomFileName also gives a random three-letter extension, so the name does not
            // say PNG.
            var file = Path.Combine(TestProgram.Root, Path.GetRandomFileName());
            using (var frame = new Bitmap(Path.Combine(TestProgram.Shared, name)))
                frame.Save(file, System.Drawing.Imaging.ImageFormat.Png);
            return file;
        }

        // On the program's UI thread, as a capture does.
        private static Task<ImageProcessorResult> Process(TestProgram program, string file, ImageProcessorMode mode)
        {
            var done = new TaskCompletionSource<ImageProcessorResult>();
            program.Form.BeginInvoke(new Action(() =>
            {
                // An exception thrown by the processing reaches the test through the task, so Done
                // rethrows it instead of timing out.
                try { done.SetResult(ImageProcessor.InstantProcessImage(file, null, mode, true)); }
                catch (Exception e) { done.SetException(e); }
            }));
            return done.Task;
        }

        private static ImageProcessorResult Done(Task<ImageProcessorResult> result)
        {
            // After 20 s without a result the test fails with this message; Result also rethrows a
            // processing exception.
            Assert.True(result.Wait(20000), "the processing did not end");
            return result.Result;
        }

        // The processing window, once it shows its result and has the focus.
        private static Form Window()
        {
            var form = TestProgram.WaitForDialog(f => f is ImageProcessorForm);
            // The window counts as ready only once a control has the focus and the result box
            // holds an image, so key presses and preview hashes have something to act on.
            TestProgram.WaitUntil(() => On(form, () => form.ActiveControl != null && Find<Emgu.CV.UI.ImageBox>(form, "imgResult").Image != null));
            return form;
        }

        // The face (or object) the window's processor found, in the picture's pixels.
        private static Rectangle Found(Form form)
        {
            // The processor is read from the form's private imageProcessor field by reflection, on
            // the UI thread.
            return On(form, () => ((ImageProcessor)typeof(ImageProcessorForm).GetField("imageProcessor", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(form)).FaceRectangle);
        }

        private static T Find<T>(Form form, string name) where T : Control
        {
            // The search includes nested controls; Single throws when the name matches none or
            // several.
            return (T)form.Controls.Find(name, true).Single();
        }

        private static void On(Form form, Action action)
        {
            form.Invoke(action);
        }

        private static T On<T>(Form form, Func<T> function)
        {
            return (T)form.Invoke(function);
        }

        private static string Text(Form form, string label)
        {
            return On(form, () => Find<Label>(form, label).Text);
        }

        // Without waiting: the click may open a modal dialog.
        private static void Click(Form form, string button)
        {
            // BeginInvoke returns at once, so a click that opens a modal dialog does not block
            // this thread.
            form.BeginInvoke(new Action(() => Find<Button>(form, button).PerformClick()));
        }

        // Keys to the focused control as the message loop hands them on (dialog keys first).
        private static void Press(Form form, params Keys[] keys)
        {
            On(form, () =>
            {
                foreach (var key in keys)
                {
                    // The focused control is found by following ActiveControl down through nested
                    // containers.
                    Control focused = form;
                    while (focused is ContainerControl && ((ContainerControl)focused).ActiveControl != null)
                        focused = ((ContainerControl)focused).ActiveControl;
                    // 0x100 is WM_KEYDOWN; PreProcessControlMessage gives dialog-key and
                    // command-key handling the first turn, and only a message it did not process
                    // goes on to the control's window procedure.
                    var message = Message.Create(focused.Handle, 0x100, (IntPtr)key, IntPtr.Zero);
                    if (focused.PreProcessControlMessage(ref message) != PreProcessControlState.MessageProcessed)
                        focused.WindowTarget.OnMessage(ref message);
                }
            });
        }

        private static long Preview(Form form)
        {
            return On(form, () => Hash((Image<Bgr, byte>)Find<Emgu.CV.UI.ImageBox>(form, "imgResult").Image));
        }

        private static long Hash(Image<Bgr, byte> image)
        {
            // The width and height are folded in first, so same bytes in another shape give
            // another hash; the long arithmetic wraps on overflow.
            long hash = image.Width * 7919 + image.Height;
            // The pixel bytes are taken flat in Data order, leaving out every byte whose flat
            // index i has i % 4 == 3.
            foreach (var p in image.Data.Cast<byte>().Where((b, i) => i % 4 != 3))
                hash = hash * 31 + p;
            return hash;
        }

        private static void KeepingSettings(Action action)
        {
            var settings = IpmSettings.Default;
            // Every IpmSettings property is copied by name before the action runs.
            var saved = settings.Properties.Cast<SettingsProperty>().ToDictionary(p => p.Name, p => settings[p.Name]);
            try
            {
                action();
            }
            finally
            {
                foreach (var setting in saved)
                    settings[setting.Key] = setting.Value;
                // The values are written back and saved even when the action fails, so the next
                // test starts from the same settings.
                settings.Save();
            }
        }
    }
}
