/*
 * Runs an interactive editor in which the user adjusts a face rectangle, a crop frame and colour
 * corrections on an image held by an ImageProcessor, and previews the result. LoadImage builds a
 * scaled display copy and a grayscale copy of the processor's image, then places a
 * ResizableRectangle over the source box. Every control change goes through DrawResult, which
 * first writes all control values into the processor, then maps the face rectangle back to
 * real-image coordinates and shows the processor's preview. ImgSourceRepaint then redraws the
 * source with only the crop area in colour. The controlsEventsDisabled flag keeps handlers from
 * reacting while the form itself writes control values, and the exit buttons record a
 * ProcessingResult before closing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Emgu.CV;
using Emgu.CV.Structure;
using ImageProcessorModule.Properties;
using Mars.Common.Core;
using Mars.Common.FormState;
using Mars.Common.Tools;

namespace ImageProcessorModule
{
	public class ImageProcessorForm : Form, ISaveableForm
	{
		/// <summary>
		/// Fraction of the face rectangle's size used per nudge or zoom step; LargeStep is used
		/// instead while Ctrl is held.
		/// </summary>
		private const float StandardStep = 0.02F;
		private const float LargeStep = 0.05F;

		#region Variables & Control definitions

		/// <summary>
		/// Full-size image taken from the processor; all rectangles passed back to the processor
		/// are in this image's coordinates.
		/// </summary>
		private Image<Bgr, byte> realImage;
		/// <summary>
		/// Display copy of realImage, resized by scale to fit imgSource; the crop and face
		/// rectangles are mapped to this size for drawing.
		/// </summary>
		private Image<Bgr, byte> image;
		/// <summary>
		/// Per-pixel grayscale copy of image, used as the backdrop so the crop area can stand out
		/// in colour.
		/// </summary>
		private Image<Bgr, byte> grayImage;
		/// <summary>
		/// Face rectangle in imgSource control coordinates, which means it already includes
		/// imageOffset.
		/// </summary>
		private Rectangle faceRectangle;
		/// <summary>
		/// Crop rectangle in display-image coordinates without imageOffset, shrunk by 2 pixels on
		/// every side in DrawResult.
		/// </summary>
		private Rectangle cropRectangle = Rectangle.Empty;
		private ResizableRectangle faceRectControl;
		/// <summary>
		/// Factor from ResizingUtils.CalcScale that takes realImage to the display size.
		/// </summary>
		private double scale;

		/// <summary>
		/// Set while the form writes values into its own controls, so that ValueChanged handlers do
		/// not push half-updated values into the processor or redraw for each one.
		/// </summary>
		private bool controlsEventsDisabled;
		private ImageProcessor imageProcessor;
		/// <summary>
		/// Top-left position of the centred display image inside imgSource. It is added when going
		/// to control coordinates and subtracted when coming back.
		/// </summary>
		private Point imageOffset;
		/// <summary>
		/// Modifier keys seen at the last KeyDown or KeyUp. Button clicks made with the mouse use
		/// this remembered state, not the live keyboard.
		/// </summary>
		private Keys modifiers;

		private System.ComponentModel.IContainer components;
		private Emgu.CV.UI.ImageBox imgSource;
		private Emgu.CV.UI.ImageBox imgResult;
		private Label label11;
		private Label label12;
		private Button btnOK;
		private Button btnSetAsDefault;
		private GroupBox grpSourceSize;
		private GroupBox grpResultSize;
		private Label lblSourceSize;
		private Label lblResultSize;
		private Button btnSetResultSize;
		private FlowLayoutPanel flowLayoutPanel1;
		private Button btnSave;
		private Button btnSkip;
		private Button btnCancel;
		private Button btnClose;
		private TabControl tabControl1;
		private TabPage tabPage1;
		private GroupBox grpCropFrame;
		private Button btnFrameEffectSettings;
		private ComboBox cbFrameEffect;
		private Button btnCropReset;
		private Label lblZoom;
		private CheckBox chkCropFrame;
		private NumericUpDown numVOffset;
		private NumericUpDown numHOffset;
		private NumericUpDown numHeightRatio;
		private NumericUpDown numWidthRatio;
		private Label label10;
		private Label label9;
		private TrackBar trackZoom;
		private Label label7;
		private Label label8;
		private Label label14;
		private Label label13;
		private Label label6;
		private Label label5;
		private TabPage tabPage2;
		private GroupBox grpImageCorrection;
		private Label label1;
		private Label label2;
		private TrackBar trackSharpness;
		private TrackBar trackContrast;
		private Button btnImageCorrectionReset;
		private TrackBar trackBrightness;
		private TrackBar trackGamma;
		private Label lblSharpnessValue;
		private Label label3;
		private Label label4;
		private Label lblBrightnessValue;
		private Label lblGammaValue;
		private Label lblContrastValue;
		private Button btnOffsetTop;
		private Button btnOffsetRight;
		private Button btnOffsetLeft;
		private Button btnZoomOut;
		private CheckBox chkShowFace;
		private Button btnOffsetBottom;
		private Button btnZoomIn;
		private CheckBox chkShowCenter;
		private CheckBox chkGrayscale;
		private Label label15;
		private Label lblSourePath;
		private Button btnRotateCW;
		private Button btnRotateCCW;

		#endregion

		#region Event handling

		/// <summary>
		/// Starts with an empty handler, so BtnSetAsDefaultClick can raise it without a null check.
		/// </summary>
		public event EventHandler<ImageProcessorEventArgs> SetAsDefaultPressed = (s, e) => { };

		#endregion

		#region Initialization

		public ImageProcessorForm(ImageProcessor processor, Form owner)
			: this(processor)
		{
			Owner = owner;
		}

		/// <summary>
		/// Throws ArgumentNullException when processor is null. The image itself is loaded later,
		/// in the Load event, because LoadImage needs imgSource at its laid-out size.
		/// </summary>
		internal ImageProcessorForm(ImageProcessor processor)
		{
			if (processor == null)
			{
				throw new ArgumentNullException("processor");
			}

			InitializeComponent();

			// Loads saved window settings before the processor is assigned; the Location check
			// below depends on what this step restores.
			ApplySettings();

			imageProcessor = processor;

			imgSource.Paint += ImgSourcePaint;
			imgResult.Paint += ImgResultPaint;

			imgSource.SizeMode = PictureBoxSizeMode.Zoom;
			imgResult.SizeMode = PictureBoxSizeMode.Zoom;

			Text = imageProcessor.Title;
			chkShowFace.Text = imageProcessor.ObjectName;

			if (!imageProcessor.SourceFile.IsNullOrEmpty())
			{
				lblSourePath.Text = imageProcessor.SourceFile;
			}
			else
			{
				lblSourePath.Visible = false;
			}

			SetControlsValues();
			UpdateValuesLabels();

			// Configuration mode shows only OK. Every other mode shows Save and Close instead, and
			// Cancel is relabelled as Back.
			var isPreviewMode = imageProcessor.Mode == ImageProcessorMode.Configuration;
			btnSave.Visible = btnClose.Visible = !isPreviewMode;
			btnOK.Visible = isPreviewMode;
			btnSetResultSize.Visible = !ImageProcessor.LockedMode;
			// Hidden in locked mode and in Configuration mode; shown only when neither applies.
			btnSetAsDefault.Visible = ImageProcessor.LockedMode ? false : !isPreviewMode;
			chkShowFace.Checked = imageProcessor.ShowFaceRectangle;
			chkShowCenter.Checked = imageProcessor.ShowFaceCenter;

			if (!isPreviewMode)
			{
				btnCancel.Text = Resources.ImageProcessorForm_Back;
			}

			// An empty location means no position was restored, so the form centres on its parent.
			if (Location == Point.Empty)
			{
				StartPosition = FormStartPosition.CenterParent;
			}

			imgSource.Focus();
		}

		private void ApplySettings()
		{
			var settings = new ImageProcessorFormSettings(this);
			settings.Load();
		}

		private void SaveSettings()
		{
			var settings = new ImageProcessorFormSettings(this);
			settings.Save();
		}

		/// <summary>
		/// Stores Point.Empty as the saved processing-window location and persists it at once.
		/// </summary>
		public static void ResetStartPosition()
		{
			Settings.Default.ProcessingWindowLocation = Point.Empty;
			Settings.Default.Save();
		}

		#endregion

		#region Functions

		public bool SkipButtonEnabled
		{
			get
			{
				return btnSkip.Visible;
			}
			set
			{
				btnSkip.Visible = value;
			}
		}

		/// <summary>
		/// Copies the processor's crop settings into the controls with events muted. A stored value
		/// outside a control's range throws ArgumentOutOfRangeException, which LoadImage catches.
		/// </summary>
		private void SetCropControlsValues()
		{
			controlsEventsDisabled = true;

			chkCropFrame.Checked = imageProcessor.ApplyCropRectangle;
			trackZoom.Enabled = numHOffset.Enabled = numVOffset.Enabled = numWidthRatio.Enabled = cbFrameEffect.Enabled = btnFrameEffectSettings.Enabled = numHeightRatio.Enabled = chkCropFrame.Checked;

			if (faceRectControl != null)
			{
				faceRectControl.Enabled = imageProcessor.ApplyCropRectangle;
			}

			trackZoom.Value = imageProcessor.Zoom;
			numVOffset.Value = imageProcessor.VerticalOffset;
			numHOffset.Value = imageProcessor.HorizontalOffset;
			numWidthRatio.Value = imageProcessor.WidthRatio;
			numHeightRatio.Value = imageProcessor.HeightRatio;
			cbFrameEffect.SelectedIndex = imageProcessor.FrameEffect;
			btnFrameEffectSettings.Enabled = imageProcessor.FrameEffect > 0;

			controlsEventsDisabled = false;

			UpdateValuesLabels();
		}

		private void SetFiltersControlsValues()
		{
			controlsEventsDisabled = true;

			trackBrightness.Value = imageProcessor.Brightness;
			trackContrast.Value = imageProcessor.Contrast;
			// Gamma is kept as a float while the trackbar holds tenths, so a gamma of 1.5 becomes
			// 15. SetImageProcessorValues divides by 10 again.
			trackGamma.Value = (int)Math.Round(imageProcessor.Gamma * 10.0F);
			trackSharpness.Value = imageProcessor.Sharpness;
			chkGrayscale.Checked = imageProcessor.ConvertToGrayscale;

			controlsEventsDisabled = false;

			UpdateValuesLabels();
		}

		/// <summary>
		/// Crop values come before filter values; each group mutes events for itself only.
		/// </summary>
		private void SetControlsValues()
		{
			SetCropControlsValues();
			SetFiltersControlsValues();

			SetSourceSizeLabel();
			SetResultSizeLabel();
		}

		private void SetSourceSizeLabel()
		{
			lblSourceSize.Text = string.Format(Resources.ImageSizeLabel, imageProcessor.RealImage.Width, imageProcessor.RealImage.Height);
		}

		/// <summary>
		/// Shows the processed image's size together with the enabled or disabled state of
		/// resizing, formatted from resources.
		/// </summary>
		private void SetResultSizeLabel()
		{
			Size size = imageProcessor.ProcessedImage.Size;
			var enabled = imageProcessor.ResizingEnabled ? Resources.Enabled : Resources.Disabled;
			var sizeText = string.Format(Resources.ImageSizeLabel, size.Width, size.Height);
			var result = string.Format(Resources.ImageProcessorForm_ResultSizeLabelFormat, sizeText, enabled);
			lblResultSize.Text = result;
		}

		/// <summary>
		/// Pushes every control value into the processor. DrawResult calls this first, so the
		/// controls are the source of truth whenever a redraw happens.
		/// </summary>
		private void SetImageProcessorValues()
		{
			imageProcessor.Brightness = trackBrightness.Value;
			imageProcessor.Contrast = trackContrast.Value;
			imageProcessor.Gamma = trackGamma.Value / 10.0F;
			imageProcessor.Sharpness = trackSharpness.Value;
			imageProcessor.ConvertToGrayscale = chkGrayscale.Checked;
			imageProcessor.Zoom = trackZoom.Value;
			imageProcessor.VerticalOffset = (int)numVOffset.Value;
			imageProcessor.HorizontalOffset = (int)numHOffset.Value;
			imageProcessor.WidthRatio = numWidthRatio.Value;
			imageProcessor.HeightRatio = numHeightRatio.Value;
			imageProcessor.FrameEffect = cbFrameEffect.SelectedIndex;
		}

		private void UpdateValuesLabels()
		{
			lblBrightnessValue.Text = trackBrightness.Value.ToString();
			lblContrastValue.Text = trackContrast.Value.ToString();
			lblGammaValue.Text = (trackGamma.Value / 10.0F).ToString();
			lblSharpnessValue.Text = trackSharpness.Value.ToString();
			lblZoom.Text = trackZoom.Value.ToString();
		}

		/// <summary>
		/// Builds all display state from the processor's current image. It runs on Load and again
		/// after each rotation, and disposes the images from the previous run first.
		/// </summary>
		private void LoadImage()
		{
			Cursor.Current = Cursors.WaitCursor;

			// imgSource.Image can be grayImage or a composite from ImgSourceRepaint. Null entries
			// are skipped.
			foreach (var previousImage in new IDisposable[] { imgSource.Image, image, grayImage })
			{
				if (previousImage != null)
					previousImage.Dispose();
			}

			realImage = imageProcessor.RealImage;
			scale = ResizingUtils.CalcScale(realImage.Size, imgSource.Size);
			image = realImage.Resize(scale, Emgu.CV.CvEnum.INTER.CV_INTER_LINEAR);

			MakeGrayscaledImage();

			imgSource.Image = grayImage;

			// Centres the display image inside the box and moves it 2 pixels up and left. Example:
			// a box 400 wide holding an image 300 wide gives (400 - 300) / 2 - 2 = 48.
			int w = imgSource.Width - image.Width;
			int h = imgSource.Height - image.Height;
			w = w / 2 - 2;
			h = h / 2 - 2;
			imageOffset = new Point(w, h);

			// Translates the processor's face rectangle from real-image size to display size, then
			// shifts it into control coordinates.
			if (imageProcessor.FaceRectangle != Rectangle.Empty)
			{
				faceRectangle = ImageProcessor.TranslateRectangle(realImage.Size, image.Size, imageProcessor.FaceRectangle);
				faceRectangle.Offset(imageOffset);
			}

			// The draggable rectangle exists only when there is a face rectangle; every later use
			// of faceRectControl checks for null.
			if (faceRectangle != Rectangle.Empty)
			{
				faceRectControl = new ResizableRectangle(faceRectangle);
				faceRectControl.SetControl(imgSource);
				faceRectControl.LimitRectangle = new Rectangle(imageOffset, 
					new Size(image.Width, image.Height));
				faceRectControl.OnChanged += faceRect_OnChanged;
				faceRectControl.Visible = imageProcessor.ShowFaceRectangle;
			}

			// If the stored settings do not fit the control ranges, the processor's settings are
			// reset and the controls are filled again. A second failure is not caught.
			try
			{
				SetControlsValues();
			}
			catch (ArgumentOutOfRangeException)
			{
				imageProcessor.ResetSettings();
				SetControlsValues();
			}

			UpdateValuesLabels();

			DrawResult();
			ImgSourceRepaint();

			Cursor.Current = Cursors.Default;
		}

		/// <summary>
		/// Sets each pixel's three channels to their integer average, so b=10, g=20, r=31 gives 61
		/// / 3 = 20.
		/// </summary>
		private void MakeGrayscaledImage()
		{
			grayImage = new Image<Bgr, byte>(image.Bitmap);

			for (int i = 0; i < image.Height; i++)
			{
				for (int j = 0; j < image.Width; j++)
				{
					byte b = grayImage.Data[i, j, 0];
					byte g = grayImage.Data[i, j, 1];
					byte r = grayImage.Data[i, j, 2];
					var avg = (byte)((b + g + r) / 3);
					grayImage.Data[i, j, 0] = grayImage.Data[i, j, 1] = grayImage.Data[i, j, 2] = avg;
				}
			}
		}

		/// <summary>
		/// Draws the crop frame, moved by imageOffset, in red when the processor reports NotFit and
		/// in green otherwise. A yellow centre mark is drawn when the face-centre option is on.
		/// </summary>
		private void ImgSourcePaint(object sender, PaintEventArgs e)
		{
			if (chkCropFrame.Checked)
			{
				var rect = cropRectangle;
				rect.Offset(imageOffset);
				Pen pen = imageProcessor.NotFit ? Pens.Red : Pens.Green;
				e.Graphics.DrawRectangle(pen, rect);
			}

			if (imageProcessor.ShowFaceCenter && faceRectControl != null)
			{
				DrawingUtils.DrawSimpleCenter(e.Graphics, faceRectControl.Rectangle, Pens.Yellow);
			}
		}

		/// <summary>
		/// Shows the colour display image when the crop frame is off. When it is on, it shows a
		/// grayscale copy with the crop rectangle's pixels copied back in colour, indexed in
		/// display-image coordinates.
		/// </summary>
		private void ImgSourceRepaint()
		{
			var shownImage = imgSource.Image;
			if (chkCropFrame.Checked)
			{
				var rect = cropRectangle;
				// A new copy on each call, so the shared grayImage is never drawn on.
				var img = new Image<Bgr, byte>(grayImage.Bitmap);

				for (int y = rect.Y; y < rect.Bottom; y++)
				{
					for (int x = rect.X; x < rect.Right; x++)
					{
						img.Data[y, x, 0] = image.Data[y, x, 0];
						img.Data[y, x, 1] = image.Data[y, x, 1];
						img.Data[y, x, 2] = image.Data[y, x, 2];
					}
				}

				imgSource.Image = img;
			}
			else
			{
				imgSource.Image = image;
			}
			// Only the temporary composites are disposed here; image and grayImage are owned by
			// the form and freed in LoadImage or on closing.
			if (shownImage != null && shownImage != image && shownImage != grayImage)
			{
				shownImage.Dispose();
			}

			imgSource.Invalidate();
		}

		/// <summary>
		/// Order matters: the processor gets the current control values and face rectangle before
		/// its CropRectangle and PreviewImage are read.
		/// </summary>
		private void DrawResult()
		{
			SetImageProcessorValues();

			// With no face rectangle the method stops after pushing values, so the result preview
			// is not updated.
			if (faceRectangle == Rectangle.Empty)
			{
				return;
			}

			var faceRect = faceRectControl.Rectangle;
			faceRect.Offset(-imageOffset.X, -imageOffset.Y);
			// Removes imageOffset and scales from display size back to real size, so the processor
			// always holds real-image coordinates.
			imageProcessor.FaceRectangle = ImageProcessor.TranslateRectangle(image.Size, realImage.Size, faceRect);

			cropRectangle = ImageProcessor.TranslateRectangle(realImage.Size, image.Size, imageProcessor.CropRectangle);
			// Inflate(-2, -2) removes 2 pixels from each side, so a 100 by 80 rectangle becomes 96
			// by 76, moved 2 pixels right and down.
			cropRectangle.Inflate(-2, -2);

			Rectangle rect = cropRectangle;
			rect.Offset(imageOffset);
			faceRectControl.CropRectangle = rect;

			imgResult.Image = imageProcessor.PreviewImage;
		}

		/// <summary>
		/// Projects the face centre onto the result box by moving the face rectangle from control
		/// coordinates to the display image, then into the crop, then into the area the result
		/// image fills.
		/// </summary>
		private void ImgResultPaint(object sender, PaintEventArgs e)
		{
			if (imageProcessor.ShowFaceCenter && faceRectControl != null && imgResult.Image != null)
			{
				// fit to image box
				Rectangle facerect = faceRectControl.Rectangle;
				facerect.Offset(-imageOffset.X, -imageOffset.Y);
				// Makes the rectangle relative to the crop origin, because the result image shows
				// only the crop.
				facerect.X -= cropRectangle.X;
				facerect.Y -= cropRectangle.Y;

				// The crop-sized rectangle is scaled to the stretched image area inside imgResult,
				// then shifted by that area's location.
				var fit = ResizingUtils.StretchTo(imgResult.Image.Size, imgResult.Size);
				facerect = ImageProcessor.TranslateRectangle(cropRectangle.Size, fit.Size, facerect);
				facerect.Offset(fit.Location);

				DrawingUtils.DrawSimpleCenter(e.Graphics, facerect, Pens.Yellow);
			}
		}

		#endregion

		#region Events

		/// <summary>
		/// Raised by the ResizableRectangle after a drag, resize, nudge or zoom. The redraw also
		/// refreshes the result-size label.
		/// </summary>
		private void faceRect_OnChanged(object sender, EventArgs e)
		{
			if (controlsEventsDisabled)
			{
				return;
			}

			DrawResult();
			ImgSourceRepaint();
			SetResultSizeLabel();
		}

		private void CropTrackScroll(object sender, EventArgs e)
		{
			if (controlsEventsDisabled)
			{
				return;
			}

			DrawResult();
			UpdateValuesLabels();
			ImgSourceRepaint();
			SetResultSizeLabel();
		}

		private void FiltersTrackScroll(object sender, EventArgs e)
		{
			if (controlsEventsDisabled)
			{
				return;
			}

			DrawResult();
			UpdateValuesLabels();
			ImgSourceRepaint();
		}

		/// <summary>
		/// Redraws when a trackbar gains or loses mouse capture, which covers the end of a drag.
		/// </summary>
		private void TrackMouseCaptureChanged(object sender, EventArgs e)
		{
			if (controlsEventsDisabled)
			{
				return;
			}

			DrawResult();
		}

		private void BtnCropResetClick(object sender, EventArgs e)
		{
			imageProcessor.LoadCropSettings();
			SetCropControlsValues();
			DrawResult();
			ImgSourceRepaint();
		}

		private void BtnImageCorrectionResetClick(object sender, EventArgs e)
		{
			imageProcessor.LoadCorrectionSettings();
			SetFiltersControlsValues();
			DrawResult();
			ImgSourceRepaint();
		}

		private void BtnCancelClick(object sender, EventArgs e)
		{
			imageProcessor.ProcessingResult = ImageProcessorResult.Cancel;
			Close();
		}

		private void ImgSourceMouseUp(object sender, MouseEventArgs e)
		{
			DrawResult();
		}

		private void NumRatioValueChanged(object sender, EventArgs e)
		{
			if (controlsEventsDisabled)
			{
				return;
			}

			DrawResult();
			ImgSourceRepaint();
			SetResultSizeLabel();
		}

		/// <summary>
		/// Turning the frame off or on also disables or enables the crop, offset, zoom and display
		/// controls listed below, and it informs the processor.
		/// </summary>
		private void ChkCropFrameCheckedChanged(object sender, EventArgs e)
		{
			if (controlsEventsDisabled)
			{
				return;
			}

			imageProcessor.ApplyCropRectangle = chkCropFrame.Checked;
			if (faceRectControl != null)
			{
				faceRectControl.Enabled = chkCropFrame.Checked;
			}

			var controls = new Control[]
			{
				trackZoom, numHOffset, numVOffset, numWidthRatio, numHeightRatio, cbFrameEffect,
				btnZoomIn, btnZoomOut, btnOffsetLeft, btnOffsetRight, btnOffsetTop, btnOffsetBottom,
				chkShowFace, chkShowCenter
			};
			ControlUtils.EnableControls(chkCropFrame.Checked, controls);

			DrawResult();
			ImgSourceRepaint();
			SetResultSizeLabel();
		}

		private void BtnSaveClick(object sender, EventArgs e)
		{
			imageProcessor.ProcessingResult = ImageProcessorResult.Save;
			Close();
		}

		private void BtnOkClick(object sender, EventArgs e)
		{
			imageProcessor.SaveSettings();
			Close();
		}

		/// <summary>
		/// Unhooks the paint handlers before disposing the images they read, then releases every
		/// image, the face rectangle control and both image boxes. Null entries are skipped.
		/// </summary>
		private void ImageProcessorFormFormClosing(object sender, FormClosingEventArgs e)
		{
			imgSource.Paint -= ImgSourcePaint;
			imgResult.Paint -= ImgResultPaint;
			var disposables = new IDisposable[]
			{
				faceRectControl,
				image,
				grayImage,
				imgResult.Image,
				imgResult,
				imgSource.Image,
				imgSource
			};

			foreach (var disposable in disposables)
			{
				if (disposable != null)
					disposable.Dispose();
			}

			imageProcessor = null;
			realImage = null;
			image = null;
			grayImage = null;
			imgSource.Image = null;
			imgResult.Image = null;

			// Saves window settings last; the form object itself is not disposed at this point.
			SaveSettings();
		}

		private void ImageProcessorFormLoad(object sender, EventArgs eventArgs)
		{
			LoadImage();
		}

		private void BtnSkipClick(object sender, EventArgs e)
		{
			imageProcessor.ProcessingResult = ImageProcessorResult.Skip;
			Close();
		}

		private void BtnSetAsDefaultClick(object sender, EventArgs e)
		{
			SetAsDefaultPressed(this, new ImageProcessorEventArgs(imageProcessor));
		}

		private void BtnCloseClick(object sender, EventArgs e)
		{
			imageProcessor.ProcessingResult = ImageProcessorResult.CloseApp;
			Close();
		}

		/// <summary>
		/// Opens the resizing dialog filled with the processor's values and copies them back only
		/// when it returns OK.
		/// </summary>
		private void BtnSetResultSizeClick(object sender, EventArgs e)
		{
			var form = new ResizingOptionsForm
			{
				ResizingEnabled = imageProcessor.ResizingEnabled,
				EnlargeEnabled = imageProcessor.EnlargeEnabled,
				ResultSize = imageProcessor.ResultSize
			};

			using(form)
			{
				if (form.ShowDialog() == DialogResult.OK)
				{
					imageProcessor.ResizingEnabled = form.ResizingEnabled;
					imageProcessor.EnlargeEnabled = form.EnlargeEnabled;
					imageProcessor.ResultSize = form.ResultSize;
					DrawResult();
					SetResultSizeLabel();
				}
			}
		}

		private void CbFrameEffectSelectedIndexChanged(object sender, EventArgs e)
		{
			if (controlsEventsDisabled)
			{
				return;
			}

			DrawResult();
			ImgSourceRepaint();
			SetResultSizeLabel();
			btnFrameEffectSettings.Enabled = imageProcessor.FrameEffect > 0;
		}

		/// <summary>
		/// The settings dialog receives a callback, so the preview redraws live while the effect is
		/// being adjusted.
		/// </summary>
		private void BtnFrameEffectSettingsClick(object sender, EventArgs e)
		{
			EventHandler changed = (obj, args) =>
			{
				DrawResult();
				ImgSourceRepaint();
			};

			using (var settingsForm = new RoundCornersForm(imageProcessor, changed))
			{
				settingsForm.ShowDialog();
			}
		}

		#endregion

		/// <summary>
		/// Shift gives a fixed 1-pixel step. Ctrl gives 5% of value and otherwise it is 2%, so a
		/// 100-pixel-wide rectangle moves 1, 5 or 2 pixels.
		/// </summary>
		private float GetOffsetStep(int value)
		{
			if (modifiers.HasFlag(Keys.Shift))
			{
				return 1;
			}
			if (modifiers.HasFlag(Keys.Control))
			{
				return value * LargeStep;
			}

			return value * StandardStep;
		}

		private void btnOffsetLeft_Click(object sender, EventArgs e)
		{
			if (faceRectControl == null)
				return;
			float x = GetOffsetStep(faceRectControl.Rectangle.Width);
			var p = new PointF(-x, 0);
			faceRectControl.OffsetRectangle(p);
		}

		private void btnOffsetRight_Click(object sender, EventArgs e)
		{
			if (faceRectControl == null)
				return;
			float x = GetOffsetStep(faceRectControl.Rectangle.Width);
			var p = new PointF(x, 0);
			faceRectControl.OffsetRectangle(p);
		}

		private void btnOffsetTop_Click(object sender, EventArgs e)
		{
			if (faceRectControl == null)
				return;
			float x = GetOffsetStep(faceRectControl.Rectangle.Height);
			var p = new PointF(0, -x);
			faceRectControl.OffsetRectangle(p);
		}

		private void btnOffsetBottom_Click(object sender, EventArgs e)
		{
			if (faceRectControl == null)
				return;
			float x = GetOffsetStep(faceRectControl.Rectangle.Height);
			var p = new PointF(0, x);
			faceRectControl.OffsetRectangle(p);
		}

		private void ImageProcessorForm_KeyDown(object sender, KeyEventArgs e)
		{
			// Arrow keys and numpad plus or minus act on the face rectangle and are marked
			// handled. Because KeyPreview is on, the form sees them before the focused control
			// does.
			modifiers = e.Modifiers;
			switch (e.KeyCode)
			{
				case Keys.Left:
					btnOffsetLeft_Click(null, null);
					e.Handled = true;
					break;
				case Keys.Right:
					btnOffsetRight_Click(null, null);
					e.Handled = true;
					break;
				case Keys.Up:
					btnOffsetTop_Click(null, null);
					e.Handled = true;
					break;
				case Keys.Down:
					btnOffsetBottom_Click(null, null);
					e.Handled = true;
					break;
				// Escape is not marked handled; the form cancels only after the user answers Yes.
				case Keys.Escape:
					if (ConfirmCancellation())
					{
						BtnCancelClick(this, EventArgs.Empty);
					}
					break;
				case Keys.Add:
					btnZoomIn_Click(null, null);
					e.Handled = true;
					break;
				case Keys.Subtract:
					btnZoomOut_Click(null, null);
					e.Handled = true;
					break;
				case Keys.F2:
					TrySave();
					break;
				case Keys.S:
					if (e.Modifiers.HasFlag(Keys.Control))
					{
						TrySave();
					}
					break;
				default:
					break;
			}
		}

		private void ImageProcessorForm_KeyUp(object sender, KeyEventArgs e)
		{
			modifiers = e.Modifiers;
		}

		private static bool ConfirmCancellation()
		{
			return MessageBox.Show(Resources.ConfirmProcessingCancallation, Resources.ImageProcessorForm_Confirmation,
				MessageBoxButtons.YesNo, MessageBoxIcon.Question,
				MessageBoxDefaultButton.Button1) == DialogResult.Yes;
		}

		private void TrySave()
		{
			if (btnSave.Visible && btnSave.Enabled)
			{
				BtnSaveClick(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Zoom factor offset: 1 ± 0.05 with Ctrl held, otherwise 1 ± 0.02. Shift has no effect on
		/// zoom.
		/// </summary>
		private float GetZoomRatio()
		{
			return modifiers.HasFlag(Keys.Control) ? LargeStep : StandardStep;
		}

		private void btnZoomIn_Click(object sender, EventArgs e)
		{
			if (faceRectControl == null)
				return;
			var factor = 1.0F + GetZoomRatio();
			faceRectControl.ZoomRectangle(factor);
		}

		private void btnZoomOut_Click(object sender, EventArgs e)
		{
			if (faceRectControl == null)
				return;
			var factor = 1.0F - GetZoomRatio();
			faceRectControl.ZoomRectangle(factor);
		}

		private void chkShowFace_CheckedChanged(object sender, EventArgs e)
		{
			imageProcessor.ShowFaceRectangle = chkShowFace.Checked;

			if (faceRectControl != null)
			{
				faceRectControl.Visible = chkShowFace.Checked;
			}

			imgSource.Refresh();
		}

		private void chkShowCenter_CheckedChanged(object sender, EventArgs e)
		{
			imageProcessor.ShowFaceCenter = chkShowCenter.Checked;
			imgSource.Refresh();
			imgResult.Refresh();
		}

		private void chkGrayscale_CheckedChanged(object sender, EventArgs e)
		{
			imageProcessor.ConvertToGrayscale = chkGrayscale.Checked;
			DrawResult();
		}

		#region Dispose & Layout

		/// <summary>
		/// Disposes the designer container. The images and image boxes are released earlier, in the
		/// FormClosing handler.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout. Its control ranges bound what SetCropControlsValues and
		/// SetFiltersControlsValues may assign: zoom runs from 20 to 100, both offsets from 20 to
		/// 80, brightness and contrast from -100 to 100, gamma from 1 to 30 and sharpness from 0 to
		/// 4.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImageProcessorForm));
			this.imgSource = new Emgu.CV.UI.ImageBox();
			this.imgResult = new Emgu.CV.UI.ImageBox();
			this.label11 = new System.Windows.Forms.Label();
			this.label12 = new System.Windows.Forms.Label();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnSetAsDefault = new System.Windows.Forms.Button();
			this.grpSourceSize = new System.Windows.Forms.GroupBox();
			this.lblSourceSize = new System.Windows.Forms.Label();
			this.grpResultSize = new System.Windows.Forms.GroupBox();
			this.btnSetResultSize = new System.Windows.Forms.Button();
			this.lblResultSize = new System.Windows.Forms.Label();
			this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
			this.btnClose = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnSave = new System.Windows.Forms.Button();
			this.btnSkip = new System.Windows.Forms.Button();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.grpCropFrame = new System.Windows.Forms.GroupBox();
			this.btnFrameEffectSettings = new System.Windows.Forms.Button();
			this.cbFrameEffect = new System.Windows.Forms.ComboBox();
			this.btnCropReset = new System.Windows.Forms.Button();
			this.lblZoom = new System.Windows.Forms.Label();
			this.chkCropFrame = new System.Windows.Forms.CheckBox();
			this.numVOffset = new System.Windows.Forms.NumericUpDown();
			this.numHOffset = new System.Windows.Forms.NumericUpDown();
			this.numHeightRatio = new System.Windows.Forms.NumericUpDown();
			this.numWidthRatio = new System.Windows.Forms.NumericUpDown();
			this.label10 = new System.Windows.Forms.Label();
			this.label9 = new System.Windows.Forms.Label();
			this.trackZoom = new System.Windows.Forms.TrackBar();
			this.label7 = new System.Windows.Forms.Label();
			this.label8 = new System.Windows.Forms.Label();
			this.label14 = new System.Windows.Forms.Label();
			this.label13 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.tabPage2 = new System.Windows.Forms.TabPage();
			this.grpImageCorrection = new System.Windows.Forms.GroupBox();
			this.chkGrayscale = new System.Windows.Forms.CheckBox();
			this.label15 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.trackSharpness = new System.Windows.Forms.TrackBar();
			this.trackContrast = new System.Windows.Forms.TrackBar();
			this.btnImageCorrectionReset = new System.Windows.Forms.Button();
			this.trackBrightness = new System.Windows.Forms.TrackBar();
			this.trackGamma = new System.Windows.Forms.TrackBar();
			this.lblSharpnessValue = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.lblBrightnessValue = new System.Windows.Forms.Label();
			this.lblGammaValue = new System.Windows.Forms.Label();
			this.lblContrastValue = new System.Windows.Forms.Label();
			this.btnOffsetTop = new System.Windows.Forms.Button();
			this.btnOffsetRight = new System.Windows.Forms.Button();
			this.btnOffsetLeft = new System.Windows.Forms.Button();
			this.btnZoomOut = new System.Windows.Forms.Button();
			this.chkShowFace = new System.Windows.Forms.CheckBox();
			this.btnOffsetBottom = new System.Windows.Forms.Button();
			this.btnZoomIn = new System.Windows.Forms.Button();
			this.chkShowCenter = new System.Windows.Forms.CheckBox();
			this.lblSourePath = new System.Windows.Forms.Label();
			this.btnRotateCW = new System.Windows.Forms.Button();
			this.btnRotateCCW = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.imgSource)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.imgResult)).BeginInit();
			this.grpSourceSize.SuspendLayout();
			this.grpResultSize.SuspendLayout();
			this.flowLayoutPanel1.SuspendLayout();
			this.tabControl1.SuspendLayout();
			this.tabPage1.SuspendLayout();
			this.grpCropFrame.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numVOffset)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numHOffset)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numHeightRatio)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numWidthRatio)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.trackZoom)).BeginInit();
			this.tabPage2.SuspendLayout();
			this.grpImageCorrection.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.trackSharpness)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.trackContrast)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.trackBrightness)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.trackGamma)).BeginInit();
			this.SuspendLayout();
			// 
			// imgSource
			// 
			resources.ApplyResources(this.imgSource, "imgSource");
			this.imgSource.BackColor = System.Drawing.Color.White;
			this.imgSource.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.imgSource.Cursor = System.Windows.Forms.Cursors.Default;
			this.imgSource.FunctionalMode = Emgu.CV.UI.ImageBox.FunctionalModeOption.Minimum;
			this.imgSource.Name = "imgSource";
			this.imgSource.TabStop = false;
			this.imgSource.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ImgSourceMouseUp);
			// 
			// imgResult
			// 
			resources.ApplyResources(this.imgResult, "imgResult");
			this.imgResult.BackColor = System.Drawing.Color.White;
			this.imgResult.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.imgResult.Cursor = System.Windows.Forms.Cursors.Default;
			this.imgResult.FunctionalMode = Emgu.CV.UI.ImageBox.FunctionalModeOption.Minimum;
			this.imgResult.Name = "imgResult";
			this.imgResult.TabStop = false;
			// 
			// label11
			// 
			resources.ApplyResources(this.label11, "label11");
			this.label11.Name = "label11";
			// 
			// label12
			// 
			resources.ApplyResources(this.label12, "label12");
			this.label12.Name = "label12";
			// 
			// btnOK
			// 
			resources.ApplyResources(this.btnOK, "btnOK");
			this.btnOK.Name = "btnOK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.BtnOkClick);
			// 
			// btnSetAsDefault
			// 
			resources.ApplyResources(this.btnSetAsDefault, "btnSetAsDefault");
			this.btnSetAsDefault.Name = "btnSetAsDefault";
			this.btnSetAsDefault.UseVisualStyleBackColor = true;
			this.btnSetAsDefault.Click += new System.EventHandler(this.BtnSetAsDefaultClick);
			// 
			// grpSourceSize
			// 
			resources.ApplyResources(this.grpSourceSize, "grpSourceSize");
			this.grpSourceSize.Controls.Add(this.lblSourceSize);
			this.grpSourceSize.Name = "grpSourceSize";
			this.grpSourceSize.TabStop = false;
			// 
			// lblSourceSize
			// 
			resources.ApplyResources(this.lblSourceSize, "lblSourceSize");
			this.lblSourceSize.Name = "lblSourceSize";
			// 
			// grpResultSize
			// 
			resources.ApplyResources(this.grpResultSize, "grpResultSize");
			this.grpResultSize.Controls.Add(this.btnSetResultSize);
			this.grpResultSize.Controls.Add(this.lblResultSize);
			this.grpResultSize.Name = "grpResultSize";
			this.grpResultSize.TabStop = false;
			// 
			// btnSetResultSize
			// 
			resources.ApplyResources(this.btnSetResultSize, "btnSetResultSize");
			this.btnSetResultSize.Name = "btnSetResultSize";
			this.btnSetResultSize.UseVisualStyleBackColor = true;
			this.btnSetResultSize.Click += new System.EventHandler(this.BtnSetResultSizeClick);
			// 
			// lblResultSize
			// 
			resources.ApplyResources(this.lblResultSize, "lblResultSize");
			this.lblResultSize.Name = "lblResultSize";
			// 
			// flowLayoutPanel1
			// 
			resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
			this.flowLayoutPanel1.Controls.Add(this.btnClose);
			this.flowLayoutPanel1.Controls.Add(this.btnCancel);
			this.flowLayoutPanel1.Controls.Add(this.btnOK);
			this.flowLayoutPanel1.Controls.Add(this.btnSave);
			this.flowLayoutPanel1.Controls.Add(this.btnSkip);
			this.flowLayoutPanel1.Name = "flowLayoutPanel1";
			// 
			// btnClose
			// 
			resources.ApplyResources(this.btnClose, "btnClose");
			this.btnClose.Name = "btnClose";
			this.btnClose.UseVisualStyleBackColor = true;
			this.btnClose.Click += new System.EventHandler(this.BtnCloseClick);
			// 
			// btnCancel
			// 
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.BtnCancelClick);
			// 
			// btnSave
			// 
			resources.ApplyResources(this.btnSave, "btnSave");
			this.btnSave.Name = "btnSave";
			this.btnSave.UseVisualStyleBackColor = true;
			this.btnSave.Click += new System.EventHandler(this.BtnSaveClick);
			// 
			// btnSkip
			// 
			resources.ApplyResources(this.btnSkip, "btnSkip");
			this.btnSkip.Name = "btnSkip";
			this.btnSkip.UseVisualStyleBackColor = true;
			this.btnSkip.Click += new System.EventHandler(this.BtnSkipClick);
			// 
			// tabControl1
			// 
			resources.ApplyResources(this.tabControl1, "tabControl1");
			this.tabControl1.Controls.Add(this.tabPage1);
			this.tabControl1.Controls.Add(this.tabPage2);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			// 
			// tabPage1
			// 
			this.tabPage1.BackColor = System.Drawing.SystemColors.Control;
			this.tabPage1.Controls.Add(this.grpCropFrame);
			resources.ApplyResources(this.tabPage1, "tabPage1");
			this.tabPage1.Name = "tabPage1";
			// 
			// grpCropFrame
			// 
			resources.ApplyResources(this.grpCropFrame, "grpCropFrame");
			this.grpCropFrame.Controls.Add(this.btnFrameEffectSettings);
			this.grpCropFrame.Controls.Add(this.cbFrameEffect);
			this.grpCropFrame.Controls.Add(this.btnCropReset);
			this.grpCropFrame.Controls.Add(this.lblZoom);
			this.grpCropFrame.Controls.Add(this.chkCropFrame);
			this.grpCropFrame.Controls.Add(this.numVOffset);
			this.grpCropFrame.Controls.Add(this.numHOffset);
			this.grpCropFrame.Controls.Add(this.numHeightRatio);
			this.grpCropFrame.Controls.Add(this.numWidthRatio);
			this.grpCropFrame.Controls.Add(this.label10);
			this.grpCropFrame.Controls.Add(this.label9);
			this.grpCropFrame.Controls.Add(this.trackZoom);
			this.grpCropFrame.Controls.Add(this.label7);
			this.grpCropFrame.Controls.Add(this.label8);
			this.grpCropFrame.Controls.Add(this.label14);
			this.grpCropFrame.Controls.Add(this.label13);
			this.grpCropFrame.Controls.Add(this.label6);
			this.grpCropFrame.Controls.Add(this.label5);
			this.grpCropFrame.Name = "grpCropFrame";
			this.grpCropFrame.TabStop = false;
			// 
			// btnFrameEffectSettings
			// 
			resources.ApplyResources(this.btnFrameEffectSettings, "btnFrameEffectSettings");
			this.btnFrameEffectSettings.Name = "btnFrameEffectSettings";
			this.btnFrameEffectSettings.UseVisualStyleBackColor = true;
			this.btnFrameEffectSettings.Click += new System.EventHandler(this.BtnFrameEffectSettingsClick);
			// 
			// cbFrameEffect
			// 
			this.cbFrameEffect.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbFrameEffect.FormattingEnabled = true;
			this.cbFrameEffect.Items.AddRange(new object[] {
				resources.GetString("cbFrameEffect.Items"),
				resources.GetString("cbFrameEffect.Items1")});
			resources.ApplyResources(this.cbFrameEffect, "cbFrameEffect");
			this.cbFrameEffect.Name = "cbFrameEffect";
			this.cbFrameEffect.SelectedIndexChanged += new System.EventHandler(this.CbFrameEffectSelectedIndexChanged);
			// 
			// btnCropReset
			// 
			resources.ApplyResources(this.btnCropReset, "btnCropReset");
			this.btnCropReset.Name = "btnCropReset";
			this.btnCropReset.UseVisualStyleBackColor = true;
			this.btnCropReset.Click += new System.EventHandler(this.BtnCropResetClick);
			// 
			// lblZoom
			// 
			resources.ApplyResources(this.lblZoom, "lblZoom");
			this.lblZoom.Name = "lblZoom";
			// 
			// chkCropFrame
			// 
			resources.ApplyResources(this.chkCropFrame, "chkCropFrame");
			this.chkCropFrame.Checked = true;
			this.chkCropFrame.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkCropFrame.ForeColor = System.Drawing.SystemColors.ControlText;
			this.chkCropFrame.Name = "chkCropFrame";
			this.chkCropFrame.UseVisualStyleBackColor = true;
			this.chkCropFrame.CheckedChanged += new System.EventHandler(this.ChkCropFrameCheckedChanged);
			// 
			// numVOffset
			// 
			resources.ApplyResources(this.numVOffset, "numVOffset");
			this.numVOffset.Maximum = new decimal(new int[] {
				80,
				0,
				0,
				0});
			this.numVOffset.Minimum = new decimal(new int[] {
				20,
				0,
				0,
				0});
			this.numVOffset.Name = "numVOffset";
			this.numVOffset.Value = new decimal(new int[] {
				50,
				0,
				0,
				0});
			this.numVOffset.ValueChanged += new System.EventHandler(this.NumRatioValueChanged);
			// 
			// numHOffset
			// 
			resources.ApplyResources(this.numHOffset, "numHOffset");
			this.numHOffset.Maximum = new decimal(new int[] {
				80,
				0,
				0,
				0});
			this.numHOffset.Minimum = new decimal(new int[] {
				20,
				0,
				0,
				0});
			this.numHOffset.Name = "numHOffset";
			this.numHOffset.Value = new decimal(new int[] {
				50,
				0,
				0,
				0});
			this.numHOffset.ValueChanged += new System.EventHandler(this.NumRatioValueChanged);
			// 
			// numHeightRatio
			// 
			resources.ApplyResources(this.numHeightRatio, "numHeightRatio");
			this.numHeightRatio.DecimalPlaces = 3;
			this.numHeightRatio.Minimum = new decimal(new int[] {
				1,
				0,
				0,
				196608});
			this.numHeightRatio.Name = "numHeightRatio";
			this.numHeightRatio.Value = new decimal(new int[] {
				1,
				0,
				0,
				0});
			this.numHeightRatio.ValueChanged += new System.EventHandler(this.NumRatioValueChanged);
			// 
			// numWidthRatio
			// 
			resources.ApplyResources(this.numWidthRatio, "numWidthRatio");
			this.numWidthRatio.DecimalPlaces = 3;
			this.numWidthRatio.Minimum = new decimal(new int[] {
				1,
				0,
				0,
				196608});
			this.numWidthRatio.Name = "numWidthRatio";
			this.numWidthRatio.Value = new decimal(new int[] {
				1,
				0,
				0,
				0});
			this.numWidthRatio.ValueChanged += new System.EventHandler(this.NumRatioValueChanged);
			// 
			// label10
			// 
			resources.ApplyResources(this.label10, "label10");
			this.label10.Name = "label10";
			// 
			// label9
			// 
			resources.ApplyResources(this.label9, "label9");
			this.label9.Name = "label9";
			// 
			// trackZoom
			// 
			resources.ApplyResources(this.trackZoom, "trackZoom");
			this.trackZoom.Maximum = 100;
			this.trackZoom.Minimum = 20;
			this.trackZoom.Name = "trackZoom";
			this.trackZoom.TickFrequency = 5;
			this.trackZoom.Value = 80;
			this.trackZoom.ValueChanged += new System.EventHandler(this.CropTrackScroll);
			this.trackZoom.MouseCaptureChanged += new System.EventHandler(this.TrackMouseCaptureChanged);
			// 
			// label7
			// 
			resources.ApplyResources(this.label7, "label7");
			this.label7.Name = "label7";
			// 
			// label8
			// 
			resources.ApplyResources(this.label8, "label8");
			this.label8.Name = "label8";
			// 
			// label14
			// 
			resources.ApplyResources(this.label14, "label14");
			this.label14.Name = "label14";
			// 
			// label13
			// 
			resources.ApplyResources(this.label13, "label13");
			this.label13.Name = "label13";
			// 
			// label6
			// 
			resources.ApplyResources(this.label6, "label6");
			this.label6.Name = "label6";
			// 
			// label5
			// 
			resources.ApplyResources(this.label5, "label5");
			this.label5.Name = "label5";
			// 
			// tabPage2
			// 
			this.tabPage2.BackColor = System.Drawing.SystemColors.Control;
			this.tabPage2.Controls.Add(this.grpImageCorrection);
			resources.ApplyResources(this.tabPage2, "tabPage2");
			this.tabPage2.Name = "tabPage2";
			// 
			// grpImageCorrection
			// 
			resources.ApplyResources(this.grpImageCorrection, "grpImageCorrection");
			this.grpImageCorrection.Controls.Add(this.chkGrayscale);
			this.grpImageCorrection.Controls.Add(this.label15);
			this.grpImageCorrection.Controls.Add(this.label1);
			this.grpImageCorrection.Controls.Add(this.label2);
			this.grpImageCorrection.Controls.Add(this.trackSharpness);
			this.grpImageCorrection.Controls.Add(this.trackContrast);
			this.grpImageCorrection.Controls.Add(this.btnImageCorrectionReset);
			this.grpImageCorrection.Controls.Add(this.trackBrightness);
			this.grpImageCorrection.Controls.Add(this.trackGamma);
			this.grpImageCorrection.Controls.Add(this.lblSharpnessValue);
			this.grpImageCorrection.Controls.Add(this.label3);
			this.grpImageCorrection.Controls.Add(this.label4);
			this.grpImageCorrection.Controls.Add(this.lblBrightnessValue);
			this.grpImageCorrection.Controls.Add(this.lblGammaValue);
			this.grpImageCorrection.Controls.Add(this.lblContrastValue);
			this.grpImageCorrection.Name = "grpImageCorrection";
			this.grpImageCorrection.TabStop = false;
			// 
			// chkGrayscale
			// 
			resources.ApplyResources(this.chkGrayscale, "chkGrayscale");
			this.chkGrayscale.Name = "chkGrayscale";
			this.chkGrayscale.UseVisualStyleBackColor = true;
			this.chkGrayscale.CheckedChanged += new System.EventHandler(this.chkGrayscale_CheckedChanged);
			// 
			// label15
			// 
			resources.ApplyResources(this.label15, "label15");
			this.label15.Name = "label15";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// trackSharpness
			// 
			resources.ApplyResources(this.trackSharpness, "trackSharpness");
			this.trackSharpness.LargeChange = 1;
			this.trackSharpness.Maximum = 4;
			this.trackSharpness.Name = "trackSharpness";
			this.trackSharpness.ValueChanged += new System.EventHandler(this.FiltersTrackScroll);
			this.trackSharpness.MouseCaptureChanged += new System.EventHandler(this.TrackMouseCaptureChanged);
			// 
			// trackContrast
			// 
			resources.ApplyResources(this.trackContrast, "trackContrast");
			this.trackContrast.Maximum = 100;
			this.trackContrast.Minimum = -100;
			this.trackContrast.Name = "trackContrast";
			this.trackContrast.TickFrequency = 10;
			this.trackContrast.Value = 100;
			this.trackContrast.ValueChanged += new System.EventHandler(this.FiltersTrackScroll);
			this.trackContrast.MouseCaptureChanged += new System.EventHandler(this.TrackMouseCaptureChanged);
			// 
			// btnImageCorrectionReset
			// 
			resources.ApplyResources(this.btnImageCorrectionReset, "btnImageCorrectionReset");
			this.btnImageCorrectionReset.Name = "btnImageCorrectionReset";
			this.btnImageCorrectionReset.UseVisualStyleBackColor = true;
			this.btnImageCorrectionReset.Click += new System.EventHandler(this.BtnImageCorrectionResetClick);
			// 
			// trackBrightness
			// 
			resources.ApplyResources(this.trackBrightness, "trackBrightness");
			this.trackBrightness.BackColor = System.Drawing.SystemColors.Control;
			this.trackBrightness.Maximum = 100;
			this.trackBrightness.Minimum = -100;
			this.trackBrightness.Name = "trackBrightness";
			this.trackBrightness.TickFrequency = 10;
			this.trackBrightness.Value = 100;
			this.trackBrightness.ValueChanged += new System.EventHandler(this.FiltersTrackScroll);
			this.trackBrightness.MouseCaptureChanged += new System.EventHandler(this.TrackMouseCaptureChanged);
			// 
			// trackGamma
			// 
			resources.ApplyResources(this.trackGamma, "trackGamma");
			this.trackGamma.LargeChange = 2;
			this.trackGamma.Maximum = 30;
			this.trackGamma.Minimum = 1;
			this.trackGamma.Name = "trackGamma";
			this.trackGamma.Value = 10;
			this.trackGamma.ValueChanged += new System.EventHandler(this.FiltersTrackScroll);
			this.trackGamma.MouseCaptureChanged += new System.EventHandler(this.TrackMouseCaptureChanged);
			// 
			// lblSharpnessValue
			// 
			resources.ApplyResources(this.lblSharpnessValue, "lblSharpnessValue");
			this.lblSharpnessValue.Name = "lblSharpnessValue";
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// lblBrightnessValue
			// 
			resources.ApplyResources(this.lblBrightnessValue, "lblBrightnessValue");
			this.lblBrightnessValue.Name = "lblBrightnessValue";
			// 
			// lblGammaValue
			// 
			resources.ApplyResources(this.lblGammaValue, "lblGammaValue");
			this.lblGammaValue.Name = "lblGammaValue";
			// 
			// lblContrastValue
			// 
			resources.ApplyResources(this.lblContrastValue, "lblContrastValue");
			this.lblContrastValue.Name = "lblContrastValue";
			// 
			// btnOffsetTop
			// 
			resources.ApplyResources(this.btnOffsetTop, "btnOffsetTop");
			this.btnOffsetTop.Name = "btnOffsetTop";
			this.btnOffsetTop.UseVisualStyleBackColor = true;
			this.btnOffsetTop.Click += new System.EventHandler(this.btnOffsetTop_Click);
			// 
			// btnOffsetRight
			// 
			resources.ApplyResources(this.btnOffsetRight, "btnOffsetRight");
			this.btnOffsetRight.Name = "btnOffsetRight";
			this.btnOffsetRight.UseVisualStyleBackColor = true;
			this.btnOffsetRight.Click += new System.EventHandler(this.btnOffsetRight_Click);
			// 
			// btnOffsetLeft
			// 
			resources.ApplyResources(this.btnOffsetLeft, "btnOffsetLeft");
			this.btnOffsetLeft.Name = "btnOffsetLeft";
			this.btnOffsetLeft.UseVisualStyleBackColor = true;
			this.btnOffsetLeft.Click += new System.EventHandler(this.btnOffsetLeft_Click);
			// 
			// btnZoomOut
			// 
			resources.ApplyResources(this.btnZoomOut, "btnZoomOut");
			this.btnZoomOut.Name = "btnZoomOut";
			this.btnZoomOut.UseVisualStyleBackColor = true;
			this.btnZoomOut.Click += new System.EventHandler(this.btnZoomOut_Click);
			// 
			// chkShowFace
			// 
			resources.ApplyResources(this.chkShowFace, "chkShowFace");
			this.chkShowFace.Checked = true;
			this.chkShowFace.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkShowFace.Name = "chkShowFace";
			this.chkShowFace.UseVisualStyleBackColor = true;
			this.chkShowFace.CheckedChanged += new System.EventHandler(this.chkShowFace_CheckedChanged);
			// 
			// btnOffsetBottom
			// 
			resources.ApplyResources(this.btnOffsetBottom, "btnOffsetBottom");
			this.btnOffsetBottom.Name = "btnOffsetBottom";
			this.btnOffsetBottom.UseVisualStyleBackColor = true;
			this.btnOffsetBottom.Click += new System.EventHandler(this.btnOffsetBottom_Click);
			// 
			// btnZoomIn
			// 
			resources.ApplyResources(this.btnZoomIn, "btnZoomIn");
			this.btnZoomIn.Name = "btnZoomIn";
			this.btnZoomIn.UseVisualStyleBackColor = true;
			this.btnZoomIn.Click += new System.EventHandler(this.btnZoomIn_Click);
			// 
			// chkShowCenter
			// 
			resources.ApplyResources(this.chkShowCenter, "chkShowCenter");
			this.chkShowCenter.Name = "chkShowCenter";
			this.chkShowCenter.UseVisualStyleBackColor = true;
			this.chkShowCenter.CheckedChanged += new System.EventHandler(this.chkShowCenter_CheckedChanged);
			// 
			// lblSourePath
			// 
			resources.ApplyResources(this.lblSourePath, "lblSourePath");
			this.lblSourePath.Name = "lblSourePath";
			// 
			// btnRotateCW
			// 
			resources.ApplyResources(this.btnRotateCW, "btnRotateCW");
			this.btnRotateCW.Name = "btnRotateCW";
			this.btnRotateCW.UseVisualStyleBackColor = true;
			this.btnRotateCW.Click += new System.EventHandler(this.btnRotateCW_Click);
			// 
			// btnRotateCCW
			// 
			resources.ApplyResources(this.btnRotateCCW, "btnRotateCCW");
			this.btnRotateCCW.Name = "btnRotateCCW";
			this.btnRotateCCW.UseVisualStyleBackColor = true;
			this.btnRotateCCW.Click += new System.EventHandler(this.btnRotateCCW_Click);
			// 
			// ImageProcessorForm
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Controls.Add(this.btnRotateCW);
			this.Controls.Add(this.btnRotateCCW);
			this.Controls.Add(this.lblSourePath);
			this.Controls.Add(this.chkShowCenter);
			this.Controls.Add(this.chkShowFace);
			this.Controls.Add(this.btnZoomOut);
			this.Controls.Add(this.btnOffsetLeft);
			this.Controls.Add(this.btnOffsetRight);
			this.Controls.Add(this.btnOffsetTop);
			this.Controls.Add(this.btnOffsetBottom);
			this.Controls.Add(this.btnZoomIn);
			this.Controls.Add(this.tabControl1);
			this.Controls.Add(this.flowLayoutPanel1);
			this.Controls.Add(this.grpResultSize);
			this.Controls.Add(this.grpSourceSize);
			this.Controls.Add(this.btnSetAsDefault);
			this.Controls.Add(this.label12);
			this.Controls.Add(this.label11);
			this.Controls.Add(this.imgResult);
			this.Controls.Add(this.imgSource);
			this.KeyPreview = true;
			this.MinimizeBox = false;
			this.Name = "ImageProcessorForm";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ImageProcessorFormFormClosing);
			this.Load += new System.EventHandler(this.ImageProcessorFormLoad);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ImageProcessorForm_KeyDown);
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.ImageProcessorForm_KeyUp);
			((System.ComponentModel.ISupportInitialize)(this.imgSource)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.imgResult)).EndInit();
			this.grpSourceSize.ResumeLayout(false);
			this.grpSourceSize.PerformLayout();
			this.grpResultSize.ResumeLayout(false);
			this.grpResultSize.PerformLayout();
			this.flowLayoutPanel1.ResumeLayout(false);
			this.tabControl1.ResumeLayout(false);
			this.tabPage1.ResumeLayout(false);
			this.grpCropFrame.ResumeLayout(false);
			this.grpCropFrame.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.numVOffset)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numHOffset)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numHeightRatio)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numWidthRatio)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.trackZoom)).EndInit();
			this.tabPage2.ResumeLayout(false);
			this.grpImageCorrection.ResumeLayout(false);
			this.grpImageCorrection.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.trackSharpness)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.trackContrast)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.trackBrightness)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.trackGamma)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		#region ISaveableForm

		/// <summary>
		/// Explicit ISaveableForm members forward window state, location and size to the Form
		/// properties of the same name.
		/// </summary>
		FormWindowState ISaveableForm.WindowState
		{
			get { return WindowState; }
			set { WindowState = value; }
		}

		Point ISaveableForm.Location
		{
			get { return Location; }
			set { Location = value; }
		}

		Size ISaveableForm.Size
		{
			get { return Size; }
			set { Size = value; }
		}

		#endregion

		/// <summary>
		/// After the processor rotates, the old face rectangle control is disposed and LoadImage
		/// rebuilds the display images, offsets and controls for the new orientation.
		/// </summary>
		private void btnRotateCCW_Click(object sender, EventArgs e)
		{
			imageProcessor.RotateCCW();
			if (faceRectControl != null)
				faceRectControl.Dispose();
			LoadImage();
		}

		private void btnRotateCW_Click(object sender, EventArgs e)
		{
			imageProcessor.RotateCW();
			if (faceRectControl != null)
				faceRectControl.Dispose();
			LoadImage();
		}
	}
}
