/*
 * Checks the program's start-up: the main window and its top-level menus with no camera present,
 * the container's wiring of the webcam presenter, controller and main form, and how an unknown
 * command-line option is handled. Each test starts a TestProgram on an empty camera folder, so no
 * camera is found.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Mars.inPhoto.Tests
{
    public class StartTests
    {
        [Fact]
        public void MainWindowOpensWithItsMenusAndSaysNoCameraWithoutOne()
        {
            using (var program = new TestProgram(TestProgram.Cameras()))
            {
                // The status must say "No camera" before the menus are read, which shows start-up
                // has finished.
                TestProgram.WaitUntil(() => program.Status == "No camera");
                var menus = program.Ui(() => program.Form.MainMenu.Items.OfType<ToolStripMenuItem>().Select(i => i.Text).ToArray());
                // The texts and their order must match exactly.
                Assert.Equal(new[] { "File", "View", "Camera", "Show live view in window", "Administrator mode", "Help" }, menus);
            }
        }
    
        [Fact]
        public void ContainerJoinsTheWebcamPresenterToTheMainWindow()
        {
            using (var program = new TestProgram(TestProgram.Cameras()))
            {
                Assert.IsType<Wdm.MainFormPresenter>(program.Resolve<Core.UI.IMainFormPresenter>());
                // The container must hand out the same main window instance that the program
                // shows.
                Assert.Same(program.Form, program.Resolve<Core.UI.IMainForm>());
                Assert.IsType<Wdm.ApplicationController>(program.Resolve<Core.IApplicationController>());
            }
        }

        [Fact]
        public void UnknownCommandLineOptionIsReportedAndTheProgramEnds()
        {
            using (var program = new TestProgram(TestProgram.Cameras(), "-bogus"))
            {
                // The error message appears in place of a main window, so the test waits for a
                // dialog.
                var message = TestProgram.WaitForDialog();
                Assert.Contains(Core.Properties.Resources.InvalidCommandLine, TestProgram.TextOf(message));
                TestProgram.Answer(message, DialogResult.OK);
                TestProgram.WaitUntil(() => program.Ended);
                // The main window must have no window handle, either because it never got one or
                // because it has released it.
                Assert.False(program.Form.IsHandleCreated);
            }
        }
    }
}
