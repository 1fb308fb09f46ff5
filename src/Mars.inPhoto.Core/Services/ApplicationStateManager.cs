using Mars.inPhoto.Core.UI;

namespace Mars.inPhoto.Core.Services
{
    public interface IApplicationStateManager
    {
        void Exit();
    }

    /// <summary>
    /// One instance per container. It is not registered as its own type.
    /// </summary>
    [ServiceMeta(Shared = true)]
    public class ApplicationStateManager : IApplicationStateManager, IService
    {
        private readonly IMainForm mainForm;

        public ApplicationStateManager(IMainForm mainForm)
        {
            this.mainForm = mainForm;
        }

        public void Exit()
        {
            // Exiting is only closing the main window.
            mainForm.Close();
        }
    }

    /// <summary>An external program the images can be handed to; kept in the settings.</summary>
    public class ExternalTool
    {
    }
}
