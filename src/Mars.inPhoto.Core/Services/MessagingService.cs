/*
 * Shows modal message boxes and small one-field input dialogs over the main window. Error, Info
 * and Question use standard message boxes with localized captions; Question is true only for Yes.
 * The number and text dialogs each build one input control and pass it to a shared dialog builder.
 * They write back to the ref argument only when the user confirms with OK, so a cancelled dialog
 * leaves the caller's value as it was.
 */
using System.Drawing;
using System.Windows.Forms;
using Mars.inPhoto.Core.Properties;
using Mars.inPhoto.Core.UI;

namespace Mars.inPhoto.Core.Services
{
    public interface IMessagingService
    {
        void Error(string message);
        void Info(string message);
        bool Question(string message);
        bool NumberInputDialog(string title, string prompt, int min, int max, ref int value);
        bool TextInputDialog(string title, string prompt, bool hidden, ref string value);
    }

    [ServiceMeta(Shared = true)]
    public class MessagingService : IMessagingService, IService
    {
        private readonly IMainForm mainForm;

        public MessagingService(IMainForm mainForm)
        {
            this.mainForm = mainForm;
        }

        private IWin32Window Owner
        {
            // A hidden main window is not used as owner; a null owner shows the box without a
            // parent window.
            get { return mainForm.Visible ? (IWin32Window)mainForm : null; }
        }

        public void Error(string message)
        {
            MessageBox.Show(Owner, message, Resources.Common_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public void Info(string message)
        {
            MessageBox.Show(Owner, message, Resources.Common_Info, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        public bool Question(string message)
        {
            return MessageBox.Show(Owner, message, Resources.Common_Question, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }

        public bool NumberInputDialog(string title, string prompt, int min, int max, ref int value)
        {
            // NumericUpDown throws when Value lies outside Minimum..Maximum, so the incoming value
            // is clamped first: with min 1, max 10 and value 15 the box starts at 10, and with
            // value -3 it starts at 1.
            var number = new NumericUpDown { Minimum = min, Maximum = max, Value = System.Math.Max(min, System.Math.Min(max, value)) };
            if (!InputDialog(title, prompt, number))
            {
                return false;
            }
            // The control holds a decimal, but its bounds are ints, so the cast loses nothing.
            value = (int)number.Value;
            return true;
        }

        public bool TextInputDialog(string title, string prompt, bool hidden, ref string value)
        {
            var text = new TextBox { Text = value, UseSystemPasswordChar = hidden };
            if (!InputDialog(title, prompt, text))
            {
                return false;
            }
            value = text.Text;
            return true;
        }

        /// <summary>
        /// Lays out the prompt, the given input control and OK/Cancel in a fixed 320x110 client
        /// area. Enter and Esc act through AcceptButton and CancelButton. Returns true only when
        /// the dialog closed with OK, and the using block disposes the form when it returns.
        /// </summary>
        private bool InputDialog(string title, string prompt, Control input)
        {
            using (var form = new Form { Text = title, FormBorderStyle = FormBorderStyle.FixedDialog, MaximizeBox = false, MinimizeBox = false, ShowInTaskbar = false, StartPosition = FormStartPosition.CenterParent, ClientSize = new Size(320, 110) })
            {
                var label = new Label { Text = prompt, Location = new Point(12, 12), Size = new Size(296, 20) };
                input.Location = new Point(12, 36);
                input.Width = 296;
                var ok = new Button { Text = Resources.Common_OK, DialogResult = DialogResult.OK, Location = new Point(152, 74) };
                var cancel = new Button { Text = Resources.Common_Cancel, DialogResult = DialogResult.Cancel, Location = new Point(233, 74) };
                form.Controls.AddRange(new[] { label, input, ok, cancel });
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                return form.ShowDialog(Owner) == DialogResult.OK;
            }
        }
    }
}
