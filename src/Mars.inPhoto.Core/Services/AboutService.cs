/*
 * Shows the About box with the product name, the version and the UpdatePresents text on separate
 * lines. The main form owns the box only while it is visible, so the box also opens before the
 * window is shown or while it is hidden.
 */
using System.Windows.Forms;
using Mars.Common;
using Mars.inPhoto.Core.Properties;
using Mars.inPhoto.Core.UI;

namespace Mars.inPhoto.Core.Services
{
    /// <summary>The About dialog: product name, version and maker.</summary>
    public class AboutService : IAboutService, IService
    {
        private readonly IMainForm mainForm;

        public AboutService(IMainForm mainForm)
        {
            this.mainForm = mainForm;
        }

        public void Show()
        {
            MessageBox.Show(mainForm.Visible ? (IWin32Window)mainForm : null, string.Format("{0}\nVersion {1}\n{2}", AppInfo.ProductName, AppInfo.Version, Resources.UpdatePresents),
                Resources.Main_About, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}
