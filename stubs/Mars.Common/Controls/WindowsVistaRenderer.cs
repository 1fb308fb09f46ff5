// Stand-in for the maker's Mars.Common library: the main menu's renderer and its two colour schemes.
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Mars.Common.Controls
{
    public class ColorTableBase : ProfessionalColorTable
    {
        private readonly Color begin;
        private readonly Color end;
        private readonly Color selected;

        protected ColorTableBase(Color begin, Color end, Color selected)
        {
            this.begin = begin;
            this.end = end;
            this.selected = selected;
        }

        public override Color MenuStripGradientBegin { get { return begin; } }
        public override Color MenuStripGradientEnd { get { return end; } }
        public override Color MenuItemSelected { get { return selected; } }
        public override Color MenuItemBorder { get { return ControlPaint.Dark(selected); } }
    }

    public class BlueColorTable : ColorTableBase
    {
        public BlueColorTable() : base(Color.FromArgb(236, 242, 250), Color.FromArgb(207, 221, 238), Color.FromArgb(196, 221, 252)) { }
    }

    public class GrayColorTable : ColorTableBase
    {
        public GrayColorTable() : base(Color.FromArgb(245, 245, 245), Color.FromArgb(232, 232, 232), Color.FromArgb(218, 218, 218)) { }
    }

    public class WindowsVistaRenderer : ToolStripProfessionalRenderer
    {
        public WindowsVistaRenderer()
        {
            BackgroundGlow = GlossyEffect = ButtonGlossyEffect = ButtonGlowEffect = true;
            ButtonRadius = ToolStripRadius = MenuHighlightRadius = 3;
        }

        public new ColorTableBase ColorTable { get; set; }
        public bool BackgroundGlow { get; set; }
        public bool GlossyEffect { get; set; }
        public bool ButtonGlossyEffect { get; set; }
        public bool ButtonGlowEffect { get; set; }
        public int ButtonRadius { get; set; }
        public int ToolStripRadius { get; set; }
        public int MenuHighlightRadius { get; set; }

        protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
        {
            if (ColorTable == null || !(e.ToolStrip is MenuStrip))
            {
                base.OnRenderToolStripBackground(e);
                return;
            }
            var bounds = e.AffectedBounds;
            var end = BackgroundGlow ? ColorTable.MenuStripGradientEnd : ColorTable.MenuStripGradientBegin;
            using (var brush = new LinearGradientBrush(bounds, ColorTable.MenuStripGradientBegin, end, LinearGradientMode.Vertical))
            {
                e.Graphics.FillRectangle(brush, bounds);
            }
        }

        protected override void OnRenderMenuItemBackground(ToolStripItemRenderEventArgs e)
        {
            if (ColorTable == null || !(e.Item.Selected || e.Item.Pressed) || !e.Item.Enabled)
            {
                base.OnRenderMenuItemBackground(e);
                return;
            }
            var bounds = new Rectangle(1, 0, e.Item.Width - 3, e.Item.Height - 1);
            using (var path = RoundedRectangle(bounds, MenuHighlightRadius))
            using (var brush = new SolidBrush(ColorTable.MenuItemSelected))
            using (var pen = new Pen(ColorTable.MenuItemBorder))
            {
                e.Graphics.FillPath(brush, path);
                e.Graphics.DrawPath(pen, path);
            }
        }

        private static GraphicsPath RoundedRectangle(Rectangle bounds, int radius)
        {
            var path = new GraphicsPath();
            if (radius <= 0)
            {
                path.AddRectangle(bounds);
                return path;
            }
            var diameter = radius * 2;
            path.AddArc(bounds.Left, bounds.Top, diameter, diameter, 180, 90);
            path.AddArc(bounds.Right - diameter, bounds.Top, diameter, diameter, 270, 90);
            path.AddArc(bounds.Right - diameter, bounds.Bottom - diameter, diameter, diameter, 0, 90);
            path.AddArc(bounds.Left, bounds.Bottom - diameter, diameter, diameter, 90, 90);
            path.CloseFigure();
            return path;
        }
    }
}
