/*
 * Edits the given processor's rounded-corner radius and background colour while the window is
 * open. Each change from the track bar or the colour dialog is written straight into the processor
 * and then reported through the optional changed callback. Close is both the accept and the cancel
 * button, so closing never undoes a change that has already been written.
 */
using System;
using System.Windows.Forms;

namespace ImageProcessorModule
{
	public class RoundCornersForm : Form
	{
		private readonly ImageProcessor processor;
		private readonly EventHandler changed;
		private bool controlsEventsDisabled;

		private Label lblRadius;
		private Label lblRadiusValue;
		private TrackBar trackRadius;
		private Label lblBackground;
		private Panel panBackground;
		private Button btnBackground;
		private ColorDialog colorDialog;
		private Button btnClose;

		public RoundCornersForm(ImageProcessor processor, EventHandler changed)
		{
			if (processor == null)
			{
				throw new ArgumentNullException("processor");
			}

			this.processor = processor;
			this.changed = changed;

			InitializeComponent();

			// The flag stops the initial load from writing back into the processor and from firing
			// the callback. A stored radius above the track bar maximum of 100 is shown as 100 and
			// is not changed in the processor until the user moves the bar.
			controlsEventsDisabled = true;
			trackRadius.Value = (int)Math.Min(processor.RoundedCornerRad, (uint)trackRadius.Maximum);
			panBackground.BackColor = processor.RoundedCornerBackground;
			controlsEventsDisabled = false;

			UpdateRadiusLabel();
		}

		private void UpdateRadiusLabel()
		{
			lblRadiusValue.Text = trackRadius.Value + " %";
		}

		private void OnChanged()
		{
			if (changed != null)
			{
				changed(this, EventArgs.Empty);
			}
		}

		private void TrackRadiusValueChanged(object sender, EventArgs e)
		{
			UpdateRadiusLabel();

			if (controlsEventsDisabled)
			{
				return;
			}

			processor.RoundedCornerRad = (uint)trackRadius.Value;
			OnChanged();
		}

		private void BtnBackgroundClick(object sender, EventArgs e)
		{
			colorDialog.Color = panBackground.BackColor;

			if (colorDialog.ShowDialog(this) == DialogResult.OK)
			{
				panBackground.BackColor = colorDialog.Color;
				processor.RoundedCornerBackground = colorDialog.Color;
				OnChanged();
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				colorDialog.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.lblRadius = new System.Windows.Forms.Label();
			this.lblRadiusValue = new System.Windows.Forms.Label();
			this.trackRadius = new System.Windows.Forms.TrackBar();
			this.lblBackground = new System.Windows.Forms.Label();
			this.panBackground = new System.Windows.Forms.Panel();
			this.btnBackground = new System.Windows.Forms.Button();
			this.colorDialog = new System.Windows.Forms.ColorDialog();
			this.btnClose = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.trackRadius)).BeginInit();
			this.SuspendLayout();
			// 
			// lblRadius
			// 
			this.lblRadius.AutoSize = true;
			this.lblRadius.Location = new System.Drawing.Point(12, 12);
			this.lblRadius.Name = "lblRadius";
			this.lblRadius.TabIndex = 0;
			this.lblRadius.Text = "Corner radius:";
			// 
			// lblRadiusValue
			// 
			this.lblRadiusValue.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lblRadiusValue.Location = new System.Drawing.Point(218, 12);
			this.lblRadiusValue.Name = "lblRadiusValue";
			this.lblRadiusValue.Size = new System.Drawing.Size(70, 15);
			this.lblRadiusValue.TabIndex = 1;
			this.lblRadiusValue.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// trackRadius
			// 
			this.trackRadius.LargeChange = 10;
			this.trackRadius.Location = new System.Drawing.Point(8, 30);
			this.trackRadius.Maximum = 100;
			this.trackRadius.Name = "trackRadius";
			this.trackRadius.Size = new System.Drawing.Size(284, 45);
			this.trackRadius.TabIndex = 2;
			this.trackRadius.TickFrequency = 10;
			this.trackRadius.ValueChanged += new System.EventHandler(this.TrackRadiusValueChanged);
			// 
			// lblBackground
			// 
			this.lblBackground.AutoSize = true;
			this.lblBackground.Location = new System.Drawing.Point(12, 88);
			this.lblBackground.Name = "lblBackground";
			this.lblBackground.TabIndex = 3;
			this.lblBackground.Text = "Background:";
			// 
			// panBackground
			// 
			this.panBackground.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panBackground.Location = new System.Drawing.Point(100, 83);
			this.panBackground.Name = "panBackground";
			this.panBackground.Size = new System.Drawing.Size(50, 24);
			this.panBackground.TabIndex = 4;
			// 
			// btnBackground
			// 
			this.btnBackground.Location = new System.Drawing.Point(156, 83);
			this.btnBackground.Name = "btnBackground";
			this.btnBackground.Size = new System.Drawing.Size(75, 25);
			this.btnBackground.TabIndex = 5;
			this.btnBackground.Text = "Change...";
			this.btnBackground.UseVisualStyleBackColor = true;
			this.btnBackground.Click += new System.EventHandler(this.BtnBackgroundClick);
			// 
			// colorDialog
			// 
			this.colorDialog.SolidColorOnly = true;
			// 
			// btnClose
			// 
			this.btnClose.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnClose.Location = new System.Drawing.Point(213, 124);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(75, 25);
			this.btnClose.TabIndex = 6;
			this.btnClose.Text = "Close";
			this.btnClose.UseVisualStyleBackColor = true;
			// 
			// RoundCornersForm
			// 
			this.AcceptButton = this.btnClose;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnClose;
			this.ClientSize = new System.Drawing.Size(300, 161);
			this.Controls.Add(this.lblRadius);
			this.Controls.Add(this.lblRadiusValue);
			this.Controls.Add(this.trackRadius);
			this.Controls.Add(this.lblBackground);
			this.Controls.Add(this.panBackground);
			this.Controls.Add(this.btnBackground);
			this.Controls.Add(this.btnClose);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "RoundCornersForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Rounded corners";
			((System.ComponentModel.ISupportInitialize)(this.trackRadius)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
