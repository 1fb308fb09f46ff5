/*
 * A modal dialog for three resize options: whether to resize, a target width and height, and
 * whether enlarging is allowed. The caller sets the properties, shows the form (OK and Cancel
 * close it with those dialog results) and reads them back. The size boxes and the enlarge box are
 * enabled only while resizing is checked, and UpdateEnables runs again on each change of that box.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ImageProcessorModule
{
	public class ResizingOptionsForm : Form
	{
		private Size resultSize;

		private CheckBox chkResize;
		private Label lblWidth;
		private NumericUpDown numWidth;
		private Label lblHeight;
		private NumericUpDown numHeight;
		private CheckBox chkEnlarge;
		private Button btnOK;
		private Button btnCancel;

		public ResizingOptionsForm()
		{
			InitializeComponent();
			UpdateEnables();
		}

		public bool ResizingEnabled
		{
			get { return chkResize.Checked; }
			set { chkResize.Checked = value; }
		}

		public bool EnlargeEnabled
		{
			get { return chkEnlarge.Checked; }
			set { chkEnlarge.Checked = value; }
		}

		// An empty (not yet chosen) size is shown at the minimum and given back unchanged unless the user edits it.
		public Size ResultSize
		{
			get
			{
				var shown = new Size((int)numWidth.Value, (int)numHeight.Value);
				// For example, a stored 20000x300 shows as 10000x300 and is returned as 20000x300
				// while the boxes still read 10000x300; editing the width to 800 returns 800x300.
				return shown == ShownSize(resultSize) ? resultSize : shown;
			}
			set
			{
				resultSize = value;
				var shown = ShownSize(value);
				numWidth.Value = shown.Width;
				numHeight.Value = shown.Height;
			}
		}

		private Size ShownSize(Size size)
		{
			return new Size(Clamp(numWidth, size.Width), Clamp(numHeight, size.Height));
		}

		private static int Clamp(NumericUpDown control, int value)
		{
			return (int)Math.Max(control.Minimum, Math.Min(control.Maximum, value));
		}

		private void UpdateEnables()
		{
			lblWidth.Enabled = numWidth.Enabled = lblHeight.Enabled = numHeight.Enabled = chkEnlarge.Enabled = chkResize.Checked;
		}

		private void ChkResizeCheckedChanged(object sender, EventArgs e)
		{
			UpdateEnables();
		}

		private void InitializeComponent()
		{
			this.chkResize = new System.Windows.Forms.CheckBox();
			this.lblWidth = new System.Windows.Forms.Label();
			this.numWidth = new System.Windows.Forms.NumericUpDown();
			this.lblHeight = new System.Windows.Forms.Label();
			this.numHeight = new System.Windows.Forms.NumericUpDown();
			this.chkEnlarge = new System.Windows.Forms.CheckBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.numWidth)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numHeight)).BeginInit();
			this.SuspendLayout();
			// 
			// chkResize
			// 
			this.chkResize.AutoSize = true;
			this.chkResize.Location = new System.Drawing.Point(12, 12);
			this.chkResize.Name = "chkResize";
			this.chkResize.TabIndex = 0;
			this.chkResize.Text = "Resize result image";
			this.chkResize.UseVisualStyleBackColor = true;
			this.chkResize.CheckedChanged += new System.EventHandler(this.ChkResizeCheckedChanged);
			// 
			// lblWidth
			// 
			this.lblWidth.AutoSize = true;
			this.lblWidth.Location = new System.Drawing.Point(30, 44);
			this.lblWidth.Name = "lblWidth";
			this.lblWidth.TabIndex = 1;
			this.lblWidth.Text = "Width, px:";
			// 
			// numWidth
			// 
			this.numWidth.Location = new System.Drawing.Point(110, 42);
			this.numWidth.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
			this.numWidth.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
			this.numWidth.Name = "numWidth";
			this.numWidth.Size = new System.Drawing.Size(70, 20);
			this.numWidth.TabIndex = 2;
			this.numWidth.Value = new decimal(new int[] { 1, 0, 0, 0 });
			// 
			// lblHeight
			// 
			this.lblHeight.AutoSize = true;
			this.lblHeight.Location = new System.Drawing.Point(30, 72);
			this.lblHeight.Name = "lblHeight";
			this.lblHeight.TabIndex = 3;
			this.lblHeight.Text = "Height, px:";
			// 
			// numHeight
			// 
			this.numHeight.Location = new System.Drawing.Point(110, 70);
			this.numHeight.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
			this.numHeight.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
			this.numHeight.Name = "numHeight";
			this.numHeight.Size = new System.Drawing.Size(70, 20);
			this.numHeight.TabIndex = 4;
			this.numHeight.Value = new decimal(new int[] { 1, 0, 0, 0 });
			// 
			// chkEnlarge
			// 
			this.chkEnlarge.AutoSize = true;
			this.chkEnlarge.Location = new System.Drawing.Point(30, 100);
			this.chkEnlarge.Name = "chkEnlarge";
			this.chkEnlarge.TabIndex = 5;
			this.chkEnlarge.Text = "Allow enlarging";
			this.chkEnlarge.UseVisualStyleBackColor = true;
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(92, 136);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 25);
			this.btnOK.TabIndex = 6;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(173, 136);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 25);
			this.btnCancel.TabIndex = 7;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// ResizingOptionsForm
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(260, 173);
			this.Controls.Add(this.chkResize);
			this.Controls.Add(this.lblWidth);
			this.Controls.Add(this.numWidth);
			this.Controls.Add(this.lblHeight);
			this.Controls.Add(this.numHeight);
			this.Controls.Add(this.chkEnlarge);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ResizingOptionsForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Result size";
			((System.ComponentModel.ISupportInitialize)(this.numWidth)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numHeight)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
