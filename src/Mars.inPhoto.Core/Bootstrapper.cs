/*
 * Starts the program from parsed command-line options. With invalid options it only shows an error
 * and returns. Otherwise it hands the main window to its presenter and runs the WinForms message
 * loop on it until the window closes.
 */
using System.Windows.Forms;
using Mars.inPhoto.Core.Interfaces;
using Mars.inPhoto.Core.Properties;
using Mars.inPhoto.Core.Services;
using Mars.inPhoto.Core.UI;

namespace Mars.inPhoto.Core
{
    /// <summary>Joins the main window and its presenter and runs the program.</summary>
    public class Bootstrapper : IBootstrapper
    {
        private readonly CommandLineOptions options;
        private readonly IMessagingService messagingService;
        private readonly IMainForm mainForm;
        private readonly IMainFormPresenter presenter;

        public Bootstrapper(CommandLineOptions options, IMessagingService messagingService, IMainForm mainForm, IMainFormPresenter presenter)
        {
            this.options = options;
            this.messagingService = messagingService;
            this.mainForm = mainForm;
            this.presenter = presenter;
        }

        public void Run()
        {
            if (!options.IsValid)
            {
                messagingService.Error(Resources.InvalidCommandLine);
                return;
            }
            // The presenter receives the form before the loop starts; the cast requires the
            // IMainForm implementation to be a Form.
            presenter.SetMainForm(mainForm);
            Application.Run((Form)mainForm);
        }
    }
}
