using ImageProcessorModule;
using Mars.inPhoto.Core.Properties;

namespace Mars.inPhoto.Core.UI
{
    public abstract partial class CoreMainFormPresenterBase
    {
        private void ApplyLockedMode()
        {
            var locked = AuthService.LockedMode;
            mainForm.SetLocked(locked);
            ImageProcessor.LockedMode = locked;
            miAdminLockSettings.Text = locked ? Resources.Main_UnblockParameters : Resources.Main_BlockParameters;
        }

        protected void ToggleLockedMode()
        {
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
            UpdateInterface(!isCapturingLatest);
        }

        protected void ToggleBlockOnExit()
        {
            miLockOnExit.Checked = !miLockOnExit.Checked;
            Settings.Default.LockOnExit = miLockOnExit.Checked;
            Settings.Default.Save();
        }

        private void LockOnExit()
        {
            AuthService.LockedMode = true;
        }

        protected void ChangePassword()
        {
            var password = string.Empty;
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
                password = string.Empty;
            }
            if (!MessagingService.TextInputDialog(Resources.Main_Password, "New password:", true, ref password))
            {
                return;
            }
            if (password.Length == 0)
            {
                MessagingService.Error(Resources.Password_IsEmpty);
                return;
            }
            AuthService.SetPassword(password);
        }

        protected void NewProfile()
        {
        }

        protected void UpdateProfile()
        {
        }

        protected void ShowProfileManager()
        {
        }

        protected void ShowSelectProfileMenu()
        {
        }
    }
}
