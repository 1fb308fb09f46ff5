// Stand-in for the maker's Mars.Common library: a window's position, size and state kept in settings.
using System.Drawing;
using System.Windows.Forms;

namespace Mars.Common.FormState
{
    public interface ISaveableForm
    {
        FormWindowState WindowState { get; set; }
        Point Location { get; set; }
        Size Size { get; set; }
    }

    public abstract class FormStateSettings
    {
        protected readonly ISaveableForm form;

        protected FormStateSettings(ISaveableForm form)
        {
            this.form = form;
        }

        protected abstract Point SavedLocation { get; set; }
        protected abstract Size? SavedSize { get; set; }
        protected abstract FormWindowState? SavedWindowsState { get; set; }
        protected abstract void SaveSettings();

        protected virtual void ApplyLocation(Point location)
        {
            if (!location.IsEmpty)
            {
                form.Location = location;
            }
        }

        public void Save()
        {
            var state = form.WindowState;
            SavedWindowsState = state == FormWindowState.Minimized ? FormWindowState.Normal : state;
            if (state == FormWindowState.Normal)
            {
                SavedLocation = form.Location;
                SavedSize = form.Size;
            }
            SaveSettings();
        }

        public void Load()
        {
            ApplyLocation(SavedLocation);
            var size = SavedSize;
            if (size.HasValue && !size.Value.IsEmpty)
            {
                form.Size = size.Value;
            }
            var state = SavedWindowsState;
            if (state.HasValue && state.Value != FormWindowState.Minimized)
            {
                form.WindowState = state.Value;
            }
        }
    }

    public static class FormExtensions
    {
        /// <summary>Keeps the child control at least the given size by limiting the form's own size.</summary>
        public static void SetMinimumSizeByChild(this Form form, Control child, Size minChildSize)
        {
            form.MinimumSize = form.Size - child.Size + minChildSize;
        }
    }
}
