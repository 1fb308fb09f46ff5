/*
 * Administers the lock mode, the password and the settings profiles. ToggleLockedMode asks for the
 * password before unlocking when one is set, flips AuthService.LockedMode and lets ApplyLockedMode
 * push the new state to the form, the image processor, the menu text and the profile menu items.
 * Profiles live in a ProfileStore over the modules' settings that is made on first use. New,
 * apply, reset, rename and delete all go through that store. SetCurrentProfile then records the
 * chosen name in Settings.Default.Profile and refreshes which profile items are enabled. The
 * profile manager form gets the store's name listing and the apply, rename and delete handlers as
 * callbacks.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ImageProcessorModule;
using Mars.Common;
using Mars.Common.Profiles;
using Mars.inPhoto.Core.Profiles;
using Mars.inPhoto.Core.Properties;

namespace Mars.inPhoto.Core.UI
{
    public abstract partial class CoreMainFormPresenterBase
    {
        private ProfileStore profiles;

        /// <summary>
        /// Created on first access, so AppInfo.Information.ModulesSettings is only read once a
        /// profile action or menu update needs it.
        /// </summary>
        private ProfileStore Profiles
        {
            get { return profiles ?? (profiles = new ProfileStore(AppInfo.Information.ModulesSettings)); }
        }

        /// <summary>
        /// Runs from ApplySettings and after every toggle; UpdateProfileItems is part of it because
        /// which profile items are enabled depends on the lock state.
        /// </summary>
        private void ApplyLockedMode()
        {
            var locked = AuthService.LockedMode;
            mainForm.SetLocked(locked);
            ImageProcessor.LockedMode = locked;
            miAdminLockSettings.Text = locked ? Resources.Main_UnblockParameters : Resources.Main_BlockParameters;
            UpdateProfileItems();
        }

        protected void ToggleLockedMode()
        {
            // Only unlocking with a password set prompts; locking, or unlocking when no password
            // exists, goes straight through. Cancelling the dialog or a wrong password returns
            // with the mode unchanged.
            if (AuthService.LockedMode && AuthService.HasPassword)
            {
                var password = string.Empty;
                if (!MessagingService.TextInputDialog(Resources.Main_UnblockParameters, Resources.Main_Password, true, ref password))
                {
                    return;
                }
                if (!AuthService.CheckPassword(password))
                {
                    MessagingService.Error(Resources.Main_PasswordIncorrect);
                    return;
                }
            }
            AuthService.LockedMode = !AuthService.LockedMode;
            ApplyLockedMode();
            // Passing the negated capturing flag keeps the controls disabled while a capture is
            // running.
            UpdateInterface(!isCapturingLatest);
        }

        protected void ToggleBlockOnExit()
        {
            // The menu check is flipped first and the setting copies it, then it is saved at once
            // rather than on close.
            miLockOnExit.Checked = !miLockOnExit.Checked;
            Settings.Default.LockOnExit = miLockOnExit.Checked;
            Settings.Default.Save();
        }

        /// <summary>
        /// Only sets the flag; OnFormClosing calls it when the LockOnExit setting is on.
        /// </summary>
        private void LockOnExit()
        {
            AuthService.LockedMode = true;
        }

        protected void ChangePassword()
        {
            var password = string.Empty;
            // When a password exists it must be confirmed before a new one can be entered.
            if (AuthService.HasPassword)
            {
                if (!MessagingService.TextInputDialog(Resources.Main_Password, "Current password:", true, ref password))
                {
                    return;
                }
                if (!AuthService.CheckPassword(password))
                {
                    MessagingService.Error(Resources.Password_WrongPassword);
                    return;
                }
                // Cleared so the verified current password is not handed to the next dialog as the
                // new password's starting value.
                password = string.Empty;
            }
            if (!MessagingService.TextInputDialog(Resources.Main_Password, "New password:", true, ref password))
            {
                return;
            }
            // An empty entry is refused and the old password stays; the text is not trimmed here.
            if (password.Length == 0)
            {
                MessagingService.Error(Resources.Password_IsEmpty);
                return;
            }
            AuthService.SetPassword(password);
        }

        protected void NewProfile()
        {
            var name = string.Empty;
            if (AskProfileName(Resources.NewProfileWizard, ref name))
            {
                // The store saves the profile under the new name, which then becomes the current
                // profile.
                Profiles.Save(name);
                SetCurrentProfile(name);
            }
        }

        protected void UpdateProfile()
        {
            // Overwrites the current profile by name; the menu item is only enabled when that
            // profile exists (see UpdateProfileItems).
            Profiles.Update(Settings.Default.Profile);
        }

        protected void ShowProfileManager()
        {
            // GetNames is passed as a delegate, not a list, so the form can read the names again
            // after renames and deletions.
            using (var form = new ProfilesManagerForm(Profiles.GetNames, ApplyProfile, RenameProfile, DeleteProfile))
            {
                form.ShowDialog((IWin32Window)mainForm);
            }
        }

        /// <summary>The saved profiles to apply (the current one checked) and the reset to the defaults, filled as the menu opens.</summary>
        protected void ShowSelectProfileMenu()
        {
            // The menu is built once and kept on the button; its items are rebuilt on every
            // Opening, so renames, deletions and the current check are always up to date.
            if (btnSelectProfile.ContextMenuStrip == null)
            {
                var menu = new ContextMenuStrip();
                menu.Opening += (s, e) =>
                {
                    menu.Items.Clear();
                    var names = Profiles.GetNames();
                    // Each item's lambda captures its own name; only the item equal to
                    // Settings.Default.Profile is checked.
                    menu.Items.AddRange(names.Select(name => new ToolStripMenuItem(name, null, (o, a) => ApplyProfile(name)) { Checked = name == Settings.Default.Profile }).ToArray());
                    if (names.Length == 0)
                    {
                        menu.Items.Add(new ToolStripMenuItem(Resources.ProfileSelection_NoProfiles) { Enabled = false });
                    }
                    menu.Items.Add(new ToolStripSeparator());
                    menu.Items.Add(Resources.ProfileSelection_ResetProfile, null, (o, a) => ResetProfile());
                    // WinForms raises Opening already cancelled when the strip has no items, as on
                    // the very first opening, so the flag is cleared to let the freshly filled
                    // menu show.
                    e.Cancel = false;
                };
                btnSelectProfile.ContextMenuStrip = menu;
            }
            // Dropped down from the button's bottom-left corner.
            btnSelectProfile.ContextMenuStrip.Show(btnSelectProfile, new Point(0, btnSelectProfile.Height));
        }

        private void UpdateProfileItems()
        {
            // Creating and managing profiles are off in locked mode. Updating additionally needs
            // the store to confirm that the current profile exists.
            miNewProfile.Enabled = miProfileManager.Enabled = !AuthService.LockedMode;
            miUpdateProfile.Enabled = !AuthService.LockedMode && Profiles.Exists(Settings.Default.Profile);
        }

        /// <summary>Asks a name until it is one a new profile can take; false when the user gives up.</summary>
        private bool AskProfileName(string title, ref string name)
        {
            // Loops while the user confirms a name that is not blank after trimming. Cancel or a
            // blank name ends with false. The trimmed value is written back through the ref
            // parameter.
            while (MessagingService.TextInputDialog(title, Resources.ChooseProfileNamePage_Description, false, ref name) && (name = name.Trim()).Length > 0)
            {
                // Each offending character is reported once, even if it occurs several times in
                // the name, and the characters are joined by spaces in the message.
                var invalid = name.Where(ProfileStore.InvalidNameChars.Contains).Distinct().ToArray();
                if (invalid.Length > 0)
                {
                    MessagingService.Error(string.Format(Resources.ProfileNameHasInvalidChars, string.Join(" ", invalid)));
                }
                else if (Profiles.Exists(name))
                {
                    MessagingService.Error(Resources.ProfilesService_ProfileAlreadyExists);
                }
                else
                {
                    return true;
                }
            }
            return false;
        }

        private void SetCurrentProfile(string name)
        {
            // Saved immediately so the current profile survives a crash or forced exit.
            Settings.Default.Profile = name;
            Settings.Default.Save();
            UpdateProfileItems();
        }

        private void ApplyProfile(string name)
        {
            // The store applies the profile first; ApplySettings then re-reads Settings.Default
            // into the UI, so this order is required for the window to show the applied values.
            Profiles.Apply(name);
            SetCurrentProfile(name);
            ApplySettings();
            MessagingService.Info(Resources.ProfileWasAppliedSuccessfully);
        }

        private void ResetProfile()
        {
            // An empty name marks that no profile is current, which also disables the update item.
            Profiles.Reset();
            SetCurrentProfile(string.Empty);
            ApplySettings();
        }

        private void RenameProfile(string name)
        {
            // The dialog starts from the old name. AskProfileName refuses existing names, so
            // confirming the unchanged name is reported as already existing.
            var newName = name;
            if (!AskProfileName(Resources.ProfileManager, ref newName))
            {
                return;
            }
            Profiles.Rename(name, newName);
            // The current-profile setting follows the rename only when the renamed profile was the
            // current one.
            if (Settings.Default.Profile == name)
            {
                SetCurrentProfile(newName);
            }
            MessagingService.Info(Resources.ProfileHasBeenSuccessfullyRenamed);
        }

        private void DeleteProfile(string name)
        {
            if (!MessagingService.Question(Resources.ProfilesManagerForm_ConfirmDeleteProfile))
            {
                return;
            }
            Profiles.Delete(name);
            // Deleting the current profile leaves no profile current.
            if (Settings.Default.Profile == name)
            {
                SetCurrentProfile(string.Empty);
            }
            MessagingService.Info(Resources.ProfileHasBeenDeletedSuccessfully);
        }
    }
}
