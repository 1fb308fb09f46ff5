// Stand-in for the maker's Mars.Common library: a flat command button of the main window's command panel.
using System.Drawing;
using System.Windows.Forms;

namespace Mars.Common.Controls
{
    public class CommandLink : Button
    {
        public CommandLink()
        {
            FlatStyle = FlatStyle.Flat;
            FlatAppearance.BorderSize = 0;
            TextAlign = ContentAlignment.MiddleLeft;
            Cursor = Cursors.Hand;
            Height = 36;
        }
    }
}
