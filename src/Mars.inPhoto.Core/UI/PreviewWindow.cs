/*
 * Keeps one preview form, created on the first request to show it and owned by the main form. A
 * user close only hides it, so the same form is reused until the main form closes. IsVisible
 * replays the latest visibility, starting at false. ShowImage only updates the preview while the
 * form is visible.
 */
using System;
using System.Drawing;
using System.Reactive.Subjects;
using System.Windows.Forms;
using Mars.inPhoto.Core.Controls;

namespace Mars.inPhoto.Core.UI
{
    /// <summary>Keeps the preview window: closing it only hides it until the program ends.</summary>
    [ServiceMeta(Shared = true)]
    public class PreviewWindow : IPreviewWindow, IService
    {
        /// <summary>
        /// A BehaviorSubject, so a late subscriber immediately gets the current visibility.
        /// </summary>
        private readonly BehaviorSubject<bool> isVisible = new BehaviorSubject<bool>(false);
        private readonly IMainForm mainForm;
        private PreviewWindowForm form;
        private bool mainFormClosed;

        public PreviewWindow(IMainForm mainForm)
        {
            this.mainForm = mainForm;
        }

        public IObservable<bool> IsVisible
        {
            get { return isVisible; }
        }

        public void SetVisible(bool visible)
        {
            if (visible)
            {
                // The first call that shows the preview creates the form.
                GetForm().Show();
            }
            else if (form != null)
            {
                form.Hide();
            }
        }

        public void ShowImage(Bitmap image)
        {
            // Images are dropped while the form is hidden or not created yet.
            if (form != null && form.Visible)
            {
                form.UpdatePreview(image);
            }
        }

        private PreviewWindowForm GetForm()
        {
            if (form == null)
            {
                form = new PreviewWindowForm { Owner = (Form)mainForm, ShowInTaskbar = false };
                form.FormClosing += (s, e) =>
                {
                    // Only a user close while the main form is open becomes a hide; every other
                    // close reason goes through.
                    if (e.CloseReason == CloseReason.UserClosing && !mainFormClosed)
                    {
                        e.Cancel = true;
                        form.Hide();
                    }
                };
                form.VisibleChanged += (s, e) => isVisible.OnNext(form.Visible);
                // Mono does not close owned windows with their owner: closing keeps the window's place
                ((Form)mainForm).FormClosed += (s, e) =>
                {
                    // The flag is set before Close so the handler above lets this close proceed.
                    mainFormClosed = true;
                    form.Close();
                };
            }
            return form;
        }
    }
}
