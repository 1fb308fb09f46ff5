/*
 * Each call connects from a fresh camera list and compares the saved CameraName setting with
 * camera IDs, not with names. Reconnect makes the same choice again. The three properties are set
 * from outside and must be in place before Connect runs.
 */
using System.Linq;
using Mars.inPhoto.Core.Properties;
using Mars.inPhoto.Core.Services;

namespace Mars.inPhoto.Core
{
    public interface IImageSourceConnector
    {
        void Connect();
        void Reconnect();
    }

    /// <summary>Connects the saved camera, else the first one; without a camera it says so and waits for one.</summary>
    public class CameraConnector : IImageSourceConnector
    {
        public IApplicationController ApplicationController { get; set; }
        public ICameraList CameraList { get; set; }
        public IStatusService StatusService { get; set; }

        public void Connect()
        {
            var cameras = CameraList.Get();
            if (cameras.Count == 0)
            {
                StatusService.Update(Resources.Status_NoCamera);
                return;
            }
            var saved = cameras.FirstOrDefault(c => c.ID == Settings.Default.CameraName);
            ApplicationController.ConnectCamera(saved ?? cameras[0]);
        }

        public void Reconnect()
        {
            Connect();
        }
    }
}
