using System;
using System.Reactive.Linq;
using Mars.inPhoto.Core.UI;

namespace Mars.inPhoto.Wdm
{
    /// <summary>The webcam program's main window presenter.</summary>
    public class MainFormPresenter : MainFormPresenterBase
    {
        public ApplicationController WdmController { get; set; }

        /// <summary>Webcams have no exposure or focus to update and nothing more to enable.</summary>
        protected override void UpdateInterfaceInternal(bool enable, bool allowCameraOperations)
        {
        }

        protected override void Starting()
        {
            base.Starting();
            // the shot size changes when the view turns or the camera's format changes
            ApplicationController.NextPreviewFrame.ObserveOn(UIScheduler)
                .Select(_ => PreviewFrameSize).DistinctUntilChanged()
                .Subscribe(_ => InfoBarUpdater.Value.Update());
        }

        protected override void Started()
        {
            base.Started();
            HandOnLiveViewSize();
        }

        protected override void Resizing()
        {
            HandOnLiveViewSize();
        }

        private void HandOnLiveViewSize()
        {
            WdmController.SetLiveViewSize(LiveViewSize);
        }
    }
}
