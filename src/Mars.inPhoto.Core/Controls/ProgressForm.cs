/*
 * Draws a borderless, capsule-shaped status badge with an icon and text that sits inside another
 * control, since it is not top-level. OnSizeChanged clips the form to the capsule, and
 * OnPaintBackground traces a 2px semi-transparent grey outline 1px inside it.
 */
using System;
using System.Windows.Forms;

using System.Drawing;
using System.Drawing.Drawing2D;
using PaintEventArgs = System.Windows.Forms.PaintEventArgs;

namespace Mars.inPhoto.Core.Controls {
	public partial class ProgressForm : Form {
		private readonly Pen borderPen = new Pen(Color.FromArgb(190, 166, 166, 166), 2);

		public ProgressForm() {
			InitializeComponent();
			TopLevel = false;
			label.Text = string.Empty;
		}

		public override string Text {
			get {
				// The null check covers reads made before InitializeComponent creates the label.
				return label == null ? null : label.Text;
			}
			set {
				label.Text = value;
			}
		}

		protected override void OnPaintBackground(PaintEventArgs e) {
			base.OnPaintBackground(e);
			using(GraphicsPath path = new GraphicsPath()) {
				path.AddArc(new Rectangle(1, 1, Height - 2, Height - 2), 90 , 180);
				path.AddLine(Height / 2, 1, Width - (Height / 2) - 2, 1);
				path.AddArc(new Rectangle(Width - Height, 1, Height - 2, Height - 2), 270, 180);
				path.AddLine(Height / 2, Height - 1, Width - (Height / 2), Height - 1);

				e.Graphics.DrawPath(borderPen, path);
			}
		}

		private void OnSizeChanged(object sender, EventArgs e) {
			using(GraphicsPath path = new GraphicsPath()) {
				// The shape is built as a semicircle, the top edge, a semicircle, then the bottom
				// edge. At 209×30, the left arc fits (0,0,30,30), the top runs from x 15 to 193,
				// and the right arc's box starts at x 178.
				path.AddArc(new Rectangle(0,0, Height, Height), 90 , 180);
				path.AddLine(Height / 2, 0, Width - (Height / 2) - 1, 0);
				path.AddArc(new Rectangle(Width - Height - 1, 0, Height, Height), 270, 180);
				path.AddLine(Height / 2, Height, Width - (Height / 2) - 1, Height);

				Region = new Region(path);
			}
		}
	}
}
