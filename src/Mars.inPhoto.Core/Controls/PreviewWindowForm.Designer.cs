using Mars.Common.Controls;

namespace Mars.inPhoto.Core.Controls {
	public partial class PreviewWindowForm {
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private LiveViewSurface liveViewSurface;
 
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent() {
			this.liveViewSurface = new Mars.Common.Controls.LiveViewSurface();
			this.SuspendLayout();
			// 
			// liveViewSurface
			// 
			this.liveViewSurface.BackColor = System.Drawing.Color.Black;
			this.liveViewSurface.Dock = System.Windows.Forms.DockStyle.Fill;
			this.liveViewSurface.Image = null;
			this.liveViewSurface.IsAutoresizable = false;
			this.liveViewSurface.Location = new System.Drawing.Point(0, 0);
			this.liveViewSurface.Name = "liveViewSurface";
			this.liveViewSurface.Size = new System.Drawing.Size(723, 455);
			this.liveViewSurface.TabIndex = 0;
			this.liveViewSurface.Text = "liveViewSurface1";
			// 
			// PreviewWindowForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(723, 455);
			this.Controls.Add(this.liveViewSurface);
			this.Name = "PreviewWindowForm";
			this.ShowIcon = false;
			this.Text = "Preview Window";
			this.ResumeLayout(false);
		}

		#endregion

	}
}
