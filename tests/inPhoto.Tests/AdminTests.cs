/*
 * Drives the running program through its Admin menu, profile manager and profile button, and
 * checks what reaches the settings classes, the profile folder and the auth service. Each test
 * goes through Run, which starts a TestProgram and, whatever the outcome, restores every module's
 * profile settings, the lock flags and the password hash, and deletes the profile folder. Menu
 * clicks that open modal dialogs are posted with BeginInvoke. The test thread then finds those
 * dialogs through Dialog, Enter and Message, which share the answered set so that a form once
 * handled is not picked again.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ImageProcessorModule;
using Mars.Common;
using Mars.Common.Controls;
using Mars.Common.Profiles;
using Mars.inPhoto.Core.Processing;
using Mars.inPhoto.Core.Processors;
using Mars.inPhoto.Core.Profiles;
using Mars.inPhoto.Core.Services;
using Mars.inPhoto.Core.UI;
using Mars.inPhoto.Voice;
using Xunit;
using CommonSettings = Mars.Common.Properties.Settings;
using CoreSettings = Mars.inPhoto.Core.Properties.Settings;
using IpmSettings = ImageProcessorModule.Properties.Settings;
using R = Mars.inPhoto.Core.Properties.Resources;

namespace Mars.inPhoto.Tests
{
    public class AdminTests
    {
        /// <summary>
        /// Holds the forms Dialog has already returned, so that each Enter or Message call waits
        /// for a form not yet handled instead of finding one answered earlier.
        /// </summary>
        private readonly HashSet<Form> answered = new HashSet<Form>();

        [Fact]
        public void BlockParametersLocksTheWindowAndTheCameraSettingsAndOnlyThePasswordUnblocks()
        {
            Run(program =>
            {
                // Setting the password through the service skips the Password dialog, which the
                // password test covers; the lock is taken only once the camera reports connected.
                program.Resolve<IAuthService>().SetPassword("secret");
                TestProgram.WaitUntil(() => program.Resolve<Core.IApplicationController>().IsCameraConnected);
                var item = program.Menu(R.Main_MenuAdmin, R.Main_BlockParameters);
                var cameraSettings = (Form)program.Resolve<ICameraSettingsUI>();
                // all(x) is true when every button on the camera settings window has Enabled equal
                // to x, read on the UI thread through program.Ui.
                Func<bool, bool> all = enabled => program.Ui(() => cameraSettings.Controls.OfType<Button>().All(b => b.Enabled == enabled));
                // Locking shows no dialog, so the click runs at once; unlocking below asks for the
                // password and is posted with Click instead.
                program.Ui(item.PerformClick);
                // The lock must reach both the Core setting and the image processor module's
                // static flag.
                Assert.True(CoreSettings.Default.LockedMode);
                Assert.True(ImageProcessor.LockedMode);
                Assert.Equal(R.Main_UnblockParameters, item.Text);
                Assert.False(program.Menu(R.Main_MenuFile, R.Main_MenuOptions).Enabled);
                Assert.False(program.Ui(() => program.Form.MaximizeBox));
                Assert.True(all(false));

                // A password differing only in case is refused with a message and leaves the lock
                // in place, so the check is case-sensitive.
                Click(program, item);
                Enter("Secret");
                Assert.Contains(R.Main_PasswordIncorrect, Message());
                Assert.True(CoreSettings.Default.LockedMode);

                Click(program, item);
                Enter("secret");
                // The unlock is polled for, since the click was posted and runs apart from the
                // test thread.
                TestProgram.WaitUntil(() => !CoreSettings.Default.LockedMode);
                Assert.Equal(R.Main_BlockParameters, program.Ui(() => item.Text));
                Assert.True(program.Menu(R.Main_MenuFile, R.Main_MenuOptions).Enabled);
                Assert.True(all(true));
            }, "astronaut.jpg");
        }

        [Fact]
        public void BlockOnExitLocksTheProgramAsItClosesAndTheLockIsKeptAtTheNextStart()
        {
            Run(first =>
            {
                // Block on exit only checks the item; LockedMode stays false while the program
                // runs.
                var item = first.Menu(R.Main_MenuAdmin, R.Main_BlockOnExit);
                first.Ui(item.PerformClick);
                Assert.True(first.Ui(() => item.Checked));
                Assert.False(CoreSettings.Default.LockedMode);
                // Disposing the first program closes it, and Reload then reads the saved settings,
                // showing that closing wrote LockedMode true.
                first.Dispose();
                CoreSettings.Default.Reload();
                Assert.True(CoreSettings.Default.LockedMode);
                // A second program with no cameras starts already locked: the Admin menu offers
                // Unblock, and the Options and Profile manager items are disabled.
                using (var program = new TestProgram(TestProgram.Cameras()))
                {
                    TestProgram.WaitUntil(() => program.Status == R.Status_NoCamera);
                    Assert.NotNull(program.Menu(R.Main_MenuAdmin, R.Main_UnblockParameters));
                    Assert.False(program.Menu(R.Main_MenuFile, R.Main_MenuOptions).Enabled);
                    Assert.False(program.Menu(R.Main_MenuAdmin, R.ProfileManager).Enabled);
                }
            });
        }

        [Fact]
        public void PasswordIsKeptAsAHashAndIsChangedOnlyWithTheOldOne()
        {
            Run(program =>
            {
                var auth = program.Resolve<IAuthService>();
                var item = program.Menu(R.Main_MenuAdmin, R.Main_Password);
                // With no password set, the dialog asks for a single entry, and an empty one is
                // refused.
                Click(program, item);
                Enter("");
                Assert.Contains(R.Password_IsEmpty, Message());
                Assert.False(auth.HasPassword);

                Click(program, item);
                Enter("secret");
                TestProgram.WaitUntil(() => auth.HasPassword);
                // The stored value must not contain the plain password, and Reload shows it was
                // saved. UpdateAddress still at its default shows that saving the hash left that
                // other common setting unchanged.
                var hash = CommonSettings.Default.AdminPasswordHash;
                Assert.DoesNotContain("secret", hash);
                CommonSettings.Default.Reload();
                Assert.Equal(hash, CommonSettings.Default.AdminPasswordHash);
                Assert.Equal(CommonSettings.Default.Properties["UpdateAddress"].DefaultValue, CommonSettings.Default.UpdateAddress);
                // CheckPassword is case-sensitive and returns false for an empty string.
                Assert.True(auth.CheckPassword("secret"));
                Assert.False(auth.CheckPassword("Secret"));
                Assert.False(auth.CheckPassword(""));

                // With a password set, the dialog first asks for the current one; a wrong one is
                // refused and the stored hash stays as it was.
                Click(program, item);
                Enter("wrong");
                Assert.Contains(R.Password_WrongPassword, Message());
                Assert.Equal(hash, CommonSettings.Default.AdminPasswordHash);

                // The right current password is followed by a second dialog for the new one, which
                // then replaces the old.
                Click(program, item);
                Enter("secret");
                Enter("other");
                TestProgram.WaitUntil(() => auth.CheckPassword("other"));
                Assert.False(auth.CheckPassword("secret"));
            });
        }

        [Fact]
        public void NewProfileRefusesInvalidAndTakenNamesAndBecomesTheCurrentOneThatUpdateRewrites()
        {
            // Records the order of the module settings' profile events; the handlers are static
            // and are removed after Run.
            var events = new List<string>();
            EventHandler saving = (s, e) => events.Add("saving");
            EventHandler<Common.Tools.EventArgs<string>> updated = (s, e) => events.Add("updated " + e.Data);
            IMPModuleAppSettings.ProfileSaving += saving;
            IMPModuleAppSettings.ProfileUpdated += updated;
            Run(program =>
            {
                var update = program.Menu(R.Main_MenuAdmin, R.Main_MenuUpdateProfile);
                // Update profile stays disabled while no profile is current.
                Assert.False(update.Enabled);
                var item = program.Menu(R.Main_MenuAdmin, R.Main_MenuNewProfile);
                Click(program, item);
                // The refusal lists each invalid character of the name separated by spaces, here
                // '/' and ':', and a fresh name dialog follows.
                Enter("a/b:c");
                Assert.Contains(string.Format(R.ProfileNameHasInvalidChars, "/ :"), Message());
                // Surrounding spaces are trimmed: ' Studio ' becomes the current profile 'Studio',
                // saved as the only file Studio.profile.xml in the profile folder.
                Enter(" Studio ");
                TestProgram.WaitUntil(() => CoreSettings.Default.Profile == "Studio");
                Assert.Equal(new[] { "Studio.profile.xml" }, Directory.GetFiles(ProfileStore.Folder).Select(Path.GetFileName));
                Assert.True(program.Ui(() => update.Enabled));

                Click(program, item);
                // A taken name is refused in the same way, and cancelling the dialog that follows
                // ends the attempt.
                Enter("Studio");
                Assert.Contains(R.ProfilesService_ProfileAlreadyExists, Message());
                Enter("Studio", DialogResult.Cancel);

                // Update profile raises ProfileSaving before ProfileUpdated with the profile's
                // name, and writes the changed ImagePrefix into the profile file.
                events.Clear();
                CoreSettings.Default.ImagePrefix = "updated";
                program.Ui(update.PerformClick);
                Assert.Equal(new[] { "saving", "updated Studio" }, events);
                Assert.Contains(">updated<", File.ReadAllText(Directory.GetFiles(ProfileStore.Folder).Single()));
            });
            IMPModuleAppSettings.ProfileSaving -= saving;
            IMPModuleAppSettings.ProfileUpdated -= updated;
        }

        [Fact]
        public void ProfileManagerAppliesExactlyTheProfilesValuesInEveryModuleRenamesAndDeletesOnDisk()
        {
            // Collects the names ProfileChanged reports; after Apply it must hold exactly one
            // entry.
            var changed = new List<string>();
            EventHandler<Common.Tools.EventArgs<string>> onChanged = (s, e) => changed.Add(e.Data);
            IMPModuleAppSettings.ProfileChanged += onChanged;
            Run(program =>
            {
                // Two profiles with different values in the Core, image processor and voice
                // settings; the snapshot of the Studio values is what applying Studio must bring
                // back exactly.
                SetValues("studio", Rotation.Right, 3.5m, Color.Red, "studio.wav");
                var studio = Snapshot();
                var store = new ProfileStore(AppInfo.Information.ModulesSettings);
                store.Save("Studio");
                SetValues("", Rotation.UpsideDown, 1m, Color.Blue, "");
                store.Save("Other");

                Click(program, program.Menu(R.Main_MenuAdmin, R.ProfileManager));
                // The manager is a modal dialog found like the others; its list shows both
                // profiles in name order, not in save order.
                var manager = Dialog(f => f is ProfilesManagerForm);
                var list = manager.Controls.OfType<ListBox>().Single();
                Func<string[]> listed = () => program.Ui(() => list.Items.Cast<string>().ToArray());
                Assert.Equal(new[] { "Other", "Studio" }, listed());
                // command selects a profile and clicks a button by its text. It is posted with
                // BeginInvoke because each button here leads to a message box or input dialog that
                // the test must answer meanwhile.
                Action<string, string> command = (name, text) => manager.BeginInvoke(new Action(() =>
                {
                    list.SelectedItem = name;
                    manager.Controls.OfType<Button>().Single(b => b.Text == text).PerformClick();
                }));

                command("Studio", "Apply");
                Assert.Contains(R.ProfileWasAppliedSuccessfully, Message());
                Assert.Equal(studio, Snapshot());
                Assert.Equal(new[] { "Studio" }, changed);
                Assert.Equal("Studio", CoreSettings.Default.Profile);
                // Reload proves the applied WidthRatio was also saved, not only set in memory.
                IpmSettings.Default.Reload();
                Assert.Equal(3.5m, IpmSettings.Default.WidthRatio);

                // Renaming to a taken name is refused; the accepted rename carries the current
                // profile name along with it.
                command("Studio", "Rename...");
                Enter("Other");
                Assert.Contains(R.ProfilesService_ProfileAlreadyExists, Message());
                Enter("Portrait");
                Assert.Contains(R.ProfileHasBeenSuccessfullyRenamed, Message());
                Assert.Equal("Portrait", CoreSettings.Default.Profile);
                Assert.Equal(new[] { "Other", "Portrait" }, store.GetNames());
                TestProgram.WaitUntil(() => listed().Contains("Portrait"));

                // Answering No to the confirmation keeps the profile, so Delete is clicked again
                // and confirmed with Yes; deleting the current profile clears the current name.
                command("Portrait", "Delete");
                Assert.Contains(R.ProfilesManagerForm_ConfirmDeleteProfile, Message(DialogResult.No));
                command("Portrait", "Delete");
                Message(DialogResult.Yes);
                Assert.Contains(R.ProfileHasBeenDeletedSuccessfully, Message());
                Assert.Equal(new[] { "Other" }, store.GetNames());
                Assert.Equal("", CoreSettings.Default.Profile);
                TestProgram.WaitUntil(() => listed().SequenceEqual(new[] { "Other" }));
                // The manager is closed by cancelling it.
                TestProgram.Answer(manager, DialogResult.Cancel);
            });
            IMPModuleAppSettings.ProfileChanged -= onChanged;
        }

        [Fact]
        public void ProfileButtonOffersTheSavedProfilesAppliesOneAndResetsToTheDefaults()
        {
            Run(program =>
            {
                // Finds the profile CommandLink anywhere in the main form's control tree.
                var button = program.Ui(() => All(program.Form).OfType<CommandLink>().Single(b => b.Text == R.Main_Profile));
                // open clicks the button and describes its context menu: each item's text, '*'
                // when checked and '-' when disabled. With no profiles it reads the disabled
                // placeholder, a separator with empty text and the reset item.
                Func<string[]> open = () => program.Ui(() =>
                {
                    button.PerformClick();
                    return button.ContextMenuStrip.Items.Cast<ToolStripItem>().Select(i => i.Text + ((i as ToolStripMenuItem)?.Checked == true ? "*" : "") + (i.Enabled ? "" : "-")).ToArray();
                });
                Assert.Equal(new[] { R.ProfileSelection_NoProfiles + "-", "", R.ProfileSelection_ResetProfile }, open());

                // Evening is saved with face detection off; ImagePrefix is then changed so that
                // applying must bring 'evening' back.
                SetValues("evening", Rotation.Left, 2m, Color.Green, "evening.wav");
                CoreSettings.Default.EnableFaceDetection = false;
                new ProfileStore(AppInfo.Information.ModulesSettings).Save("Evening");
                CoreSettings.Default.ImagePrefix = "changed";
                Assert.Equal(new[] { "Evening", "", R.ProfileSelection_ResetProfile }, open());
                // Posted because applying the profile shows a message box.
                program.Form.BeginInvoke(new Action(() => button.ContextMenuStrip.Items[0].PerformClick()));
                Assert.Contains(R.ProfileWasAppliedSuccessfully, Message());
                Assert.Equal("evening", CoreSettings.Default.ImagePrefix);
                Assert.False(program.Resolve<Worker>().FaceDetection); // the live view takes the profile's face settings up at once
                Assert.Equal("Evening*", open()[0]);

                // Reset shows no message, so it runs at once; afterwards no profile is current and
                // Evening loses its checked mark.
                program.Ui(() => button.ContextMenuStrip.Items[2].PerformClick());
                Assert.Equal("", CoreSettings.Default.Profile);
                Assert.Equal(Rotation.None, CoreSettings.Default.Rotation);
                Assert.Equal(Color.White, IpmSettings.Default.RoundedCornerBackground);
                Assert.Equal("", VoiceSettings.Default.InformantSoundFile);
                Assert.True(program.Resolve<Worker>().FaceTracking);
                Assert.Equal("Evening", open()[0]);
            });
        }

        /// <summary>Runs the test on the started program, then puts back the profile settings, the lock and the password and removes the profiles.</summary>
        private static void Run(Action<TestProgram> test, params string[] cameras)
        {
            using (var program = new TestProgram(TestProgram.Cameras(cameras)))
            {
                // The snapshot is taken after the program has started, so the values restored are
                // the ones it started with.
                var saved = Snapshot();
                try
                {
                    test(program);
                }
                finally
                {
                    // Each ProfilesInfo setting of every module goes back to its snapshot value
                    // and is saved, so profile values set by one test don't carry over.
                    foreach (var module in AppInfo.Information.ModulesSettings)
                    {
                        foreach (var name in module.GetSettingNames(SettingsType.ProfilesInfo))
                        {
                            module.ModuleSettings[name] = saved[module.ModuleId + "." + name];
                        }
                        module.ModuleSettings.Save();
                    }
                    // Clearing the hash removes the password, which is the state the password test
                    // expects at its start.
                    CoreSettings.Default.Profile = "";
                    CoreSettings.Default.LockedMode = CoreSettings.Default.LockOnExit = false;
                    CoreSettings.Default.Save();
                    CommonSettings.Default.AdminPasswordHash = "";
                    CommonSettings.Default.Save();
                    // The profile folder is deleted recursively, and only if it exists.
                    if (Directory.Exists(ProfileStore.Folder))
                    {
                        Directory.Delete(ProfileStore.Folder, true);
                    }
                }
            }
        }

        /// <summary>
        /// Sets one or two profile values in each of the Core, image processor and voice settings,
        /// so that applying a profile can be checked across modules.
        /// </summary>
        private static void SetValues(string prefix, Rotation rotation, decimal widthRatio, Color background, string sound)
        {
            CoreSettings.Default.ImagePrefix = prefix;
            CoreSettings.Default.Rotation = rotation;
            IpmSettings.Default.WidthRatio = widthRatio;
            IpmSettings.Default.RoundedCornerBackground = background;
            VoiceSettings.Default.InformantSoundFile = sound;
        }

        /// <summary>The profile settings of every module, by module and name.</summary>
        private static Dictionary<string, object> Snapshot()
        {
            // Keys join the module id and the setting name with a dot, so equal setting names in
            // different modules stay apart; values are read from the live settings objects.
            return AppInfo.Information.ModulesSettings.SelectMany(m => m.GetSettingNames(SettingsType.ProfilesInfo).Select(n => new { m, n }))
                .ToDictionary(x => x.m.ModuleId + "." + x.n, x => x.m.ModuleSettings[x.n]);
        }

        private static IEnumerable<Control> All(Control control)
        {
            // Yields each child before its own descendants, depth first, so every nested control
            // of the form is reached.
            return control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
        }

        private static void Click(TestProgram program, ToolStripItem item)
        {
            // Posted to the main form's thread so the test thread stays free to answer the dialog
            // the click opens.
            program.Form.BeginInvoke(new Action(item.PerformClick));
        }

        /// <summary>A dialog not answered before.</summary>
        private Form Dialog(Func<Form, bool> match)
        {
            // Waits through TestProgram.WaitForDialog for a matching form not yet handled, then
            // marks it handled.
            var dialog = TestProgram.WaitForDialog(f => !answered.Contains(f) && match(f));
            answered.Add(dialog);
            return dialog;
        }

        /// <summary>Types the text into the next input dialog and answers it.</summary>
        private void Enter(string text, DialogResult result = DialogResult.OK)
        {
            // An input dialog is recognised by having a TextBox; the text is set on the dialog's
            // own thread through Invoke, and Single requires exactly one box.
            var dialog = Dialog(f => f.Controls.OfType<TextBox>().Any());
            dialog.Invoke(new Action(() => dialog.Controls.OfType<TextBox>().Single().Text = text));
            TestProgram.Answer(dialog, result);
        }

        /// <summary>Answers the next message box and returns its text.</summary>
        private string Message(DialogResult result = DialogResult.OK)
        {
            // Message box forms are recognised by being types nested inside MessageBox; the text
            // is read before the box is answered.
            var dialog = Dialog(f => f.GetType().DeclaringType == typeof(MessageBox));
            var text = TestProgram.TextOf(dialog);
            TestProgram.Answer(dialog, result);
            return text;
        }
    }
}
