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
        }

        protected void ToggleBlockOnExit()
        {
            miLockOnExit.Checked = !miLockOnExit.Checked;
            Settings.Default.LockOnExit = miLockOnExit.Checked;
            Settings.Default.Save();
        }

        private void LockOnExit()
        {
        }

        protected void ChangePassword()
        {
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
