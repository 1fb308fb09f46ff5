// Stand-in for the maker's Mars.Common library: a hot key as the options let the user choose it.
using System.Windows.Forms;

namespace Mars.Common.Controls
{
    /// <summary>Takes the values of <see cref="Keys"/>.</summary>
    public enum HotKey
    {
        None = Keys.None
    }
}
