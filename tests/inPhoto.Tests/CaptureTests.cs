/*
 * Exercises the program's capture commands end to end, from the Camera menu to the files,
 * clipboard, TWAIN pipe and capture results they produce. Each test starts a TestProgram through
 * Start, which waits until capture is enabled and the worker holds a result. The nested
 * CoreSettings changes Core settings for one test and puts them back when disposed. Menu items are
 * clicked directly with Click when they open no dialog, or posted with ClickLater when a dialog
 * must be answered from the test thread through Answer or TestProgram.WaitForDialog.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using ImageProcessorModule;
using Mars.inPhoto.Core;
using Mars.inPhoto.Core.Processing;
using Mars.inPhoto.Core.Properties;
using Mars.inPhoto.Core.Protection;
using Mars.inPhoto.Core.Tlc;
using Xunit;

namespace Mars.inPhoto.Tests
{
    public class CaptureTests
    {
        /// <summary>
        /// Cast to int like the other setting values passed through CoreSettings' object pairs.
        /// </summary>
        private const int Never = (int)ImageProcessorMode.Never;
        /// <summary>
        /// Texts of the Camera menu items for capturing to a file and to TWAIN, as the program's
        /// resources hold them.
        /// </summary>
        private static readonly string ToFile = Resources.Main_CaptureToFile, ToTwain = Resources.Main_CaptureToTwain;

        [Fact]
        public void ToFileSavesTheProcessedPortraitWithPrefixCounterAndFormat()
        {
            var folder = NewFolder();
            // Format 3 gives a PNG file. With counter 7 and prefix id_, the name is id_0007.png,
            // with the counter padded to four digits, and the counter then reads 8; mode Never
            // opens no processing window.
            using (new CoreSettings("ImageFolder", folder, "ProcessingWindowMode", Never, "ImagePrefix", "id_", "ImageCounter", 7, "DestinationFormat", 3))
            using (var program = Start())
            {
                Click(program, ToFile);
                Assert.Equal(new[] { Path.Combine(folder, "id_0007.png") }, Directory.GetFiles(folder));
                using (var image = Image.FromFile(Path.Combine(folder, "id_0007.png")))
                {
                    Assert.Equal(ImageFormat.Png, image.RawFormat);
                    Assert.True(image.Width < image.Height, "a portrait cropped from the square frame");
                }
                Assert.Equal(8, Settings.Default.ImageCounter);
            }
        }

        [Fact]
        public void NamesSkipTakenCountersGoIntoDateFoldersAndOverwriteOnlyWhenSet()
        {
            var folder = NewFolder();
            // With SeparateYear, SeparateMonth and SeparateDay set, files are expected in year,
            // month and day folders for today.
            var day = Path.Combine(folder, DateTime.Now.ToString("yyyy"), DateTime.Now.ToString("MM"), DateTime.Now.ToString("dd"));
            var taken = Path.Combine(day, "0003.jpg");
            Directory.CreateDirectory(day);
            File.WriteAllText(taken, "taken");
            // A file named 0003.jpg already takes counter 3.
            using (var settings = new CoreSettings("ImageFolder", folder, "EnableImageProcessing", false, "SeparateYear", true, "SeparateMonth", true, "SeparateDay", true, "ImageCounter", 3))
            using (var program = Start())
            {
                Click(program, ToFile);
                // The capture skips the taken 0003 and writes 0004; the counter moves past the
                // number used, to 5, and the existing file is left as it was.
                Assert.True(File.Exists(Path.Combine(day, "0004.jpg")));
                Assert.Equal("taken", File.ReadAllText(taken));
                Assert.Equal(5, Settings.Default.ImageCounter);

                // With overwrite on and the counter reset to 3, the capture writes over 0003.jpg
                // and the counter becomes 4.
                settings.Set("ImageCounter", 3, "OverwriteExistingImage", true);
                Click(program, ToFile);
                Assert.NotEqual("taken", File.ReadAllText(taken));
                Assert.Equal(4, Settings.Default.ImageCounter);

                // Without the counter, two captures with prefix p still give two different files,
                // so the second doesn't overwrite the first.
                settings.Set("UseImageCounter", false, "OverwriteExistingImage", false, "ImagePrefix", "p");
                Click(program, ToFile);
                Click(program, ToFile);
                Assert.Equal(2, Directory.GetFiles(day, "p*.jpg").Length);

                var results = Results(program);
                // An ImageFolder that is a file can't hold pictures: the capture shows
                // SavePathError and reports CaptureResult.Failed.
                settings.Set("ImageFolder", taken);
                ClickLater(program, ToFile);
                Answer(Resources.SavePathError);
                TestProgram.WaitUntil(() => results.Contains(CaptureResult.Failed));
            }
        }

        [Fact]
        public void FormatQualityAndSizeLimitShapeTheSavedFile()
        {
            var folder = NewFolder();
            // Format 4 gives TIFF, and ImageResolution 200 must appear in the saved file.
            using (var settings = new CoreSettings("ImageFolder", folder, "EnableImageProcessing", false, "DestinationFormat", 4, "SetImageResolution", true, "ImageResolution", 200))
            using (var program = Start())
            {
                // capture returns the single file one capture added to the folder, found by
                // comparing with the files present before.
                Func<string> capture = () =>
                {
                    var before = Directory.Exists(folder) ? Directory.GetFiles(folder) : new string[0];
                    Click(program, ToFile);
                    return Directory.GetFiles(folder).Except(before).Single();
                };
                Func<long> length = () => new FileInfo(capture()).Length;
                // Mono writes EXIF tags into TIFF files only
                using (var tiff = Image.FromFile(capture()))
                {
                    Assert.Equal(ImageFormat.Tiff, tiff.RawFormat);
                    // One property item must hold 200 as a 32-bit unsigned integer, the other the
                    // text inPhoto with its terminating zero byte.
                    Assert.Equal(200u, BitConverter.ToUInt32(tiff.GetPropertyItem(0x011A).Value, 0));
                    Assert.Equal("inPhoto\0", Encoding.ASCII.GetString(tiff.GetPropertyItem(0x0131).Value));
                }
                // Format 0 also writes PNG.
                settings.Set("DestinationFormat", 0);
                Assert.EndsWith(".png", capture());

                // In format 2, a compression of 80 must give a smaller file than the one saved
                // before ImageCompression was set.
                settings.Set("DestinationFormat", 2);
                var best = length();
                settings.Set("ImageCompression", 80);
                var small = length();
                Assert.True(small < best);
                // With no compression but a size limit halfway between the two sizes, the file can
                // be no smaller than the compression-80 file and no bigger than the limit.
                // Example: with best 100000 and small 60000 the limit is 80000, so the file must
                // lie between 60000 and 80000.
                settings.Set("ImageCompression", 0, "LimitImageSize", true, "ImageSizeLimit", (int)(small + best) / 2);
                Assert.InRange(length(), small, (small + best) / 2);
                // A one-byte limit can't be met, so compression stops at MaxImageCompression 50; a
                // size equal to plain compression 50 shows the cap was applied.
                settings.Set("ImageSizeLimit", 1, "MaxImageCompression", 50);
                var capped = length();
                settings.Set("LimitImageSize", false, "ImageCompression", 50);
                Assert.Equal(length(), capped);
            }
        }

        [Fact]
        public void ProcessingWindowAnswersBecomeTheCaptureResult()
        {
            var folder = NewFolder();
            // Always opens the image processor window on each capture.
            using (new CoreSettings("ImageFolder", folder, "ProcessingWindowMode", (int)ImageProcessorMode.Always))
            using (var program = Start())
            {
                var results = Results(program);
                // One button per capture, in order: the window must turn Skip, Cancel, Save and
                // Close into Skipped, Cancelled, Success and CloseApp.
                var answers = new[] { "btnSkip", "btnCancel", "btnSave", "btnClose" };
                for (var i = 0; i < answers.Length; i++)
                {
                    // Posted because the window is modal; the result picture is awaited before a
                    // button is clicked.
                    ClickLater(program, ToFile);
                    var window = TestProgram.WaitForDialog(f => f is ImageProcessorForm);
                    Func<string, Control> find = name => window.Controls.Find(name, true).Single();
                    TestProgram.WaitUntil(() => (bool)window.Invoke(new Func<bool>(() => ((PictureBox)find("imgResult")).Image != null)));
                    window.Invoke(new Action(() => ((Button)find(answers[i])).PerformClick()));
                    // Waiting for one more result ties each answer to its own capture.
                    TestProgram.WaitUntil(() => results.Count > i);
                }
                Assert.Equal(new[] { CaptureResult.Skipped, CaptureResult.Cancelled, CaptureResult.Success, CaptureResult.CloseApp }, results.ToArray());
                // Only Save writes a file, and Close ends the program.
                Assert.Single(Directory.GetFiles(folder));
                TestProgram.WaitUntil(() => program.Ended);
            }
        }

        [Fact]
        public void ToClipboardPutsTheImageOnTheClipboard()
        {
            using (new CoreSettings("ProcessingWindowMode", Never))
            using (var program = Start())
            {
                // The clipboard is cleared first, so an image found afterwards comes from this
                // capture.
                program.Ui(() => Clipboard.Clear());
                Click(program, Resources.Main_CaptureToClipboard);
                // Mono's X11 clipboard does not hand the image back to the process that set it
                Assert.True(program.Ui(() => Clipboard.ContainsImage()));
            }
        }

        [Fact]
        public void ToTwainIsOfferedWhileASourceWaitsReportsOneGoneAndHandsTheImageOver()
        {
            // A unique name under the test root, where the second source copies the image it is
            // handed.
            var copy = Path.Combine(TestProgram.Root, Guid.NewGuid().ToString("N") + ".png");
            using (new CoreSettings("ProcessingWindowMode", Never))
            using (var program = Start())
            {
                // To TWAIN is offered only while a source is connected and waiting; TwainSource
                // connects to the inPhoto pipe and sends ACQUIRE.
                Assert.False(IsEnabled(program, ToTwain));
                using (var source = StartTwainSource(null))
                {
                    TestProgram.WaitUntil(() => IsEnabled(program, ToTwain));
                    // Killing the waiting source makes the program report UnexpectedTwainEnd and
                    // withdraw the item.
                    source.Kill();
                    Answer(Resources.UnexpectedTwainEnd);
                }
                Assert.False(IsEnabled(program, ToTwain));

                using (var source = StartTwainSource(copy))
                {
                    TestProgram.WaitUntil(() => IsEnabled(program, ToTwain));
                    // The capture hands the processed image's path over the pipe; TwainSource
                    // copies the file to copy and exits with 0, and the program then ends.
                    Click(program, ToTwain);
                    Assert.True(source.WaitForExit(10000));
                    Assert.Equal(0, source.ExitCode);
                }
                using (var image = Image.FromFile(copy))
                {
                    Assert.True(image.Width < image.Height, "the processed portrait");
                }
                TestProgram.WaitUntil(() => program.Ended);
            }
        }

        [Fact]
        public void TimerCountsDownInTheStatusBarBeforeTheCapture()
        {
            var folder = NewFolder();
            using (new CoreSettings("ImageFolder", folder, "EnableImageProcessing", false))
            using (var program = Start())
            {
                // The Timer submenu's custom item opens a dialog whose NumericUpDown sets the
                // delay, here 2 seconds, and the item is then checked.
                var custom = new[] { Resources.Main_Timer, Resources.Main_TimerCustom };
                ClickLater(program, custom);
                var dialog = TestProgram.WaitForDialog();
                dialog.Invoke(new Action(() => dialog.Controls.OfType<NumericUpDown>().Single().Value = 2));
                TestProgram.Answer(dialog, DialogResult.OK);
                TestProgram.WaitUntil(() => program.Ui(() => program.Menu(new[] { Resources.Main_MenuCamera }.Concat(custom).ToArray()).Checked));

                var started = DateTime.Now;
                ClickLater(program, ToFile);
                // During the countdown the status bar shows 'Timer: 1', and no folder has been
                // created yet.
                TestProgram.WaitUntil(() => program.Status == Resources.Main_Timer + ": 1");
                Assert.False(Directory.Exists(folder));
                TestProgram.WaitUntil(() => Directory.Exists(folder) && Directory.GetFiles(folder).Any());
                // The file appears no sooner than the full 2 seconds after the click.
                Assert.True(DateTime.Now - started >= TimeSpan.FromSeconds(2));
            }
        }

        [Fact]
        public void TimeLapseCapturesEveryIntervalUntilStopped()
        {
            var folder = NewFolder();
            // Captures one picture per second with image processing off.
            using (new CoreSettings("ImageFolder", folder, "EnableImageProcessing", false, "TlcInterval", 1))
            using (var program = Start())
            {
                // The time-lapse window holds a single button that both starts and stops.
                Click(program, Resources.Main_TimeLapseCapture);
                var startStop = program.Ui(() => Application.OpenForms.OfType<TimeLapseCaptureForm>().Single().Controls.OfType<Button>().Single());
                var started = DateTime.Now;
                program.Ui(() => startStop.PerformClick());
                TestProgram.WaitUntil(() => Directory.Exists(folder) && Directory.GetFiles(folder).Length == 2);
                program.Ui(() => startStop.PerformClick());
                // Two files existing only after at least 2 seconds means the first capture waits
                // one full interval instead of firing at the start.
                Assert.True(DateTime.Now - started >= TimeSpan.FromSeconds(2));
                // Waiting longer than one interval after stopping shows that no further capture
                // follows.
                Thread.Sleep(1500);
                Assert.Equal(2, Directory.GetFiles(folder).Length);
            }
        }

        [Fact]
        public void AutoCaptureSavesOnePictureOfTheSourceAndCloses()
        {
            var folder = NewFolder();
            // Two cameras; the -source argument picks object.png, whose landscape picture tells it
            // apart from the square astronaut frame.
            var cameras = TestProgram.Cameras("astronaut.jpg", "object.png");
            using (new CoreSettings("ImageFolder", folder, "EnableImageProcessing", false))
            using (var program = new TestProgram(cameras, "-autocapture", "-source", Path.Combine(cameras, "object.png")))
            {
                // With -autocapture the program saves one picture and ends on its own.
                TestProgram.WaitUntil(() => program.Ended);
                using (var image = Image.FromFile(Directory.GetFiles(folder).Single()))
                {
                    Assert.True(image.Width > image.Height, "the object camera's 4:3 picture");
                }
            }
        }

        [Fact]
        public void NextCameraIsConnectedAfterASuccessfulCaptureWhenChecked()
        {
            // NextCameraAuto starts off and the menu click turns it on; after a successful
            // capture, another camera becomes current.
            using (new CoreSettings("ImageFolder", NewFolder(), "EnableImageProcessing", false, "NextCameraAuto", false))
            using (var program = Start(TestProgram.Cameras("astronaut.jpg", "object.png")))
            {
                var controller = program.Resolve<IApplicationController>();
                var first = controller.CurrentCameraID;
                Click(program, Resources.NextCameraAuto);
                Click(program, ToFile);
                TestProgram.WaitUntil(() => controller.CurrentCameraID != null && controller.CurrentCameraID != first);
            }
        }

        [Fact]
        public void LicenceCheckRefusesTheCaptureWhenAKeyIsPresent()
        {
            var folder = NewFolder();
            using (new CoreSettings("ImageFolder", folder, "EnableImageProcessing", false))
            using (var program = Start())
            {
                // Any non-null key object makes the capture refuse with a message about the
                // licence key; it is reset in finally so later tests capture normally.
                ProtectionStatus.GuardantKey = new object();
                try
                {
                    ClickLater(program, ToFile);
                    Answer("licence key");
                }
                finally
                {
                    ProtectionStatus.GuardantKey = null;
                }
                // Nothing was saved, and To file is enabled again afterwards.
                Assert.False(Directory.Exists(folder));
                TestProgram.WaitUntil(() => IsEnabled(program, ToFile));
            }
        }

        /// <summary>
        /// Defaults to the single astronaut camera; returns only once To file is enabled and the
        /// worker has a result, so that a capture has a frame to use.
        /// </summary>
        private static TestProgram Start(string cameras = null)
        {
            var program = new TestProgram(cameras ?? TestProgram.Cameras("astronaut.jpg"));
            TestProgram.WaitUntil(() => IsEnabled(program, ToFile) && !program.Resolve<Worker>().GetLastResult().IsNothing);
            return program;
        }

        private static string NewFolder()
        {
            // A fresh folder name under the test root, not created here, so tests can check
            // whether a capture creates it.
            return Path.Combine(TestProgram.Root, "pictures-" + Guid.NewGuid().ToString("N"));
        }

        private static bool IsEnabled(TestProgram program, string cameraItem)
        {
            // Reads Enabled on the UI thread.
            return program.Ui(() => program.Menu(Resources.Main_MenuCamera, cameraItem).Enabled);
        }

        /// <summary>
        /// cameraItem is a path of item texts under the Camera menu. Callers check results right
        /// after it returns, so it is kept for clicks that open no modal dialog.
        /// </summary>
        private static void Click(TestProgram program, params string[] cameraItem)
        {
            program.Ui(() => program.Menu(new[] { Resources.Main_MenuCamera }.Concat(cameraItem).ToArray()).PerformClick());
        }

        private static void ClickLater(TestProgram program, params string[] cameraItem)
        {
            // Posted to the main form so the test thread can answer the dialog or window the click
            // opens.
            program.Form.BeginInvoke(new Action(() => Click(program, cameraItem)));
        }

        private static void Answer(string text)
        {
            // Takes the next dialog, checks that its text contains the expected part and closes it
            // with OK.
            var message = TestProgram.WaitForDialog();
            Assert.Contains(text, TestProgram.TextOf(message));
            TestProgram.Answer(message, DialogResult.OK);
        }

        private static List<CaptureResult> Results(TestProgram program)
        {
            // Collects, in order, every CaptureResult the controller publishes from now on.
            var results = new List<CaptureResult>();
            program.Resolve<IApplicationController>().CaptureCompleted.Subscribe(results.Add);
            return results;
        }

        private static Process StartTwainSource(string copyTo)
        {
            // Runs the TwainSource assembly under mono, quoting its path and, when given, the copy
            // path as its first argument.
            var arguments = "\"" + typeof(TwainSource.Program).Assembly.Location + "\"" + (copyTo == null ? "" : " \"" + copyTo + "\"");
            return Process.Start(new ProcessStartInfo("mono", arguments) { UseShellExecute = false });
        }

        /// <summary>Sets Core settings for one test, then puts them and the image counter back.</summary>
        private sealed class CoreSettings : IDisposable
        {
            /// <summary>
            /// ImageCounter is saved from the start because captures advance it even when a test
            /// doesn't set it.
            /// </summary>
            private readonly Dictionary<string, object> saved = new Dictionary<string, object> { { "ImageCounter", Settings.Default.ImageCounter } };

            public CoreSettings(params object[] namesAndValues)
            {
                Set(namesAndValues);
            }

            /// <summary>
            /// Takes name, value pairs. Only the first value seen for a name is kept, so Dispose
            /// restores the value from before the test even after several Set calls for that name.
            /// </summary>
            public void Set(params object[] namesAndValues)
            {
                for (var i = 0; i < namesAndValues.Length; i += 2)
                {
                    var name = (string)namesAndValues[i];
                    if (!saved.ContainsKey(name))
                    {
                        saved[name] = Settings.Default[name];
                    }
                    Settings.Default[name] = namesAndValues[i + 1];
                }
            }

            public void Dispose()
            {
                // Writes back every saved value and saves, so the next test sees the original
                // settings on disk as well.
                foreach (var setting in saved)
                {
                    Settings.Default[setting.Key] = setting.Value;
                }
                Settings.Default.Save();
            }
        }
    }
}
