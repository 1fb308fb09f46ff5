/*
 * Drives the Help menu of a started program the way a user does: each test clicks an item through
 * Click, which runs the click on the UI thread, waits for the message box it opens, copies its
 * text and answers it. The update tests use CheckUpdate to point the shared UpdateAddress setting
 * at a temporary XML description, a missing file or an unreachable address, and the setting is put
 * back after each click. Other tests read the error report whose path the message names, move the
 * help page aside and back, and check the About text.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Mars.Common;
using Mars.Common.Logging;
using Mars.inPhoto.Core.Properties;
using Xunit;
using CommonSettings = Mars.Common.Properties.Settings;

namespace Mars.inPhoto.Tests
{
    public class HelpTests
    {
        [Fact]
        public void CheckForUpdatesReadsTheDescriptionShippedBesideTheProgram()
        {
            using (var program = new TestProgram(TestProgram.Cameras("astronaut.jpg")))
            {
                // UpdateAddress is left as configured here, so the answer comes from the
                // description it points to, and the test expects it to offer nothing newer.
                Assert.Contains(Resources.UpdateLatestInstalled, Click(program, Resources.Main_CheckForUpdates));
            }
        }

        [Fact]
        public void CheckForUpdatesComparesTheVersionsByNumberAndTellsWhereToGetANewerOne()
        {
            var installed = new Version(AppInfo.Version);
            var newer = new Version(installed.Major, installed.Minor, installed.Build, installed.Revision + 1);
            using (var program = new TestProgram(TestProgram.Cameras("astronaut.jpg")))
            {
                var answer = CheckUpdate(program, "<update><version>" + newer + "</version><url>http://localhost/inPhoto/</url></update>");
                Assert.Contains(newer.ToString(), answer);
                Assert.Contains("http://localhost/inPhoto/", answer);
                Assert.DoesNotContain(Resources.UpdateLatestInstalled, answer);

                // older by number, though greater as text
                Assert.Contains(Resources.UpdateLatestInstalled, CheckUpdate(program, "<update><version>0.00</version><url>x</url></update>"));
            }
        }

        [Fact]
        public void CheckForUpdatesSaysWhyItCannotAnswer()
        {
            using (var program = new TestProgram(TestProgram.Cameras("astronaut.jpg")))
            {
                // No description is written, so the random address names a file that does not
                // exist.
                Assert.Contains(Resources.UpdateLocalXmlFileNotFound, CheckUpdate(program, null));
                // This text is cut off after the version and does not parse; the next one parses
                // but has no version element.
                Assert.Contains(Resources.UpdateLocalXmlFileInvalid, CheckUpdate(program, "<update><version>1.0"));
                Assert.Contains(Resources.UpdateLocalXmlFileInvalid, CheckUpdate(program, "<update><url>x</url></update>"));
                // The address is port 1 on the loopback interface, so the check has to make a
                // request that fails instead of reading a local file.
                Assert.Contains(Resources.UpdateError, CheckUpdate(program, null, "http://127.0.0.1:1/update.xml"));
            }
        }

        [Fact]
        public void ErrorReportHoldsProductVersionSystemAndLogAndSaysWhereItIs()
        {
            // The marker is unique per run, so finding it in the report proves the report carries
            // this run's log.
            var marker = "help-test-" + Guid.NewGuid().ToString("N");
            using (var program = new TestProgram(TestProgram.Cameras("astronaut.jpg")))
            {
                Log.Info(marker);
                var answer = Click(program, Resources.Main_SendErrorReport);
                // Exactly one line of the message must be a rooted path to an existing file;
                // Single throws when there are none or several.
                var report = File.ReadAllText(answer.Split('\n').Single(line => Path.IsPathRooted(line) && File.Exists(line)));
                Assert.Contains(AppInfo.ProductName, report);
                Assert.Contains(AppInfo.Version, report);
                Assert.Contains(Environment.OSVersion.ToString(), report);
                Assert.Contains(marker, report);
            }
        }

        [Fact]
        public void HelpWithoutItsPageBesideTheProgramSaysSo()
        {
            var page = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Help", "inPhoto.html");
            var away = page + ".away";
            // The page is moved before the program starts, and the finally puts it back even when
            // an assertion fails, so later tests still find it.
            File.Move(page, away);
            try
            {
                using (var program = new TestProgram(TestProgram.Cameras("astronaut.jpg")))
                {
                    Assert.Contains(Resources.Main_HelpFileNotFound, Click(program, Resources.Main_Help));
                }
            }
            finally
            {
                File.Move(away, page);
            }
        }

        [Fact]
        public void AboutShowsProductVersionAndMaker()
        {
            using (var program = new TestProgram(TestProgram.Cameras("astronaut.jpg")))
            {
                var answer = Click(program, Resources.Main_About);
                Assert.Contains(AppInfo.ProductName, answer);
                Assert.Contains(AppInfo.Version, answer);
                Assert.Contains(Resources.UpdatePresents, answer);
            }
        }

        /// <summary>Checks for updates against a description with this text (none: no file), or against the address.</summary>
        private static string CheckUpdate(TestProgram program, string description, string address = null)
        {
            var saved = CommonSettings.Default.UpdateAddress;
            // An explicit address wins; otherwise a fresh GUID-named file under the test root is
            // used, so calls never read each other's description.
            CommonSettings.Default.UpdateAddress = address ?? Path.Combine(TestProgram.Root, Guid.NewGuid().ToString("N") + ".xml");
            try
            {
                if (description != null)
                {
                    File.WriteAllText(CommonSettings.Default.UpdateAddress, description);
                }
                return Click(program, Resources.Main_CheckForUpdates);
            }
            finally
            {
                // The setting is restored after the click has returned, so later tests see the
                // configured address.
                CommonSettings.Default.UpdateAddress = saved;
            }
        }

        /// <summary>
        /// Clicks the Help menu's item, answers the message it shows and returns the message's text once the click has
        /// returned (a program closed while the message's modal loop still runs does not end).
        /// </summary>
        private static string Click(TestProgram program, string item)
        {
            var menuItem = program.Menu(Resources.Main_Help, item);
            // PerformClick stays in the message box's modal loop until the box is answered, so the
            // UI call is made from a pool task while this thread finds and answers the box.
            var click = Task.Run(() => program.Ui(menuItem.PerformClick));
            var dialog = TestProgram.WaitForDialog();
            var text = TestProgram.TextOf(dialog);
            TestProgram.Answer(dialog, DialogResult.OK);
            // Once the box is answered, the click must return within 20 s.
            Assert.True(click.Wait(20000));
            return text;
        }
    }
}
