/*
 * Loads a photo, finds a face in it, and turns it into a cropped, colour-corrected image that can
 * also be resized and given rounded corners, then writes the result back over the source file.
 * Construction runs Initialize, which builds the full-size and preview images and detects the face
 * on a grayscale copy at most 300 pixels wide. Initialize then maps that rectangle back to full
 * size, loads the stored settings and computes the crop rectangle. Every read of ProcessedImage or
 * PreviewImage reruns the whole correction chain in GetProcessedImage from the stored images.
 * ProcessImage uses Mode and ProcessingResult to decide whether to show the editing form first,
 * then saves the result.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using Emgu.CV;
using Emgu.CV.Structure;
using Mars.Common.Tools;

namespace ImageProcessorModule
{
    public class ImageProcessor: IDisposable
    {
        #region Constants

        /// <summary>
        /// Face detection runs on a copy scaled down to at most this width, and the detected
        /// rectangle is scaled back up afterwards.
        /// </summary>
        private const int MaxImageWidth = 300;
        /// <summary>
        /// Images wider than this get a downscaled previewImage, while narrower ones share
        /// realImage as their preview.
        /// </summary>
        private const int MaxPreviewImageWidth = 1000;

        #endregion

        #region Variables

        private Image<Bgr, byte> realImage;
        private Image<Bgr, byte> previewImage;
        /// <summary>
        /// Work buffer that ApplySharpness rebuilds on every GetProcessedImage call, disposing the
        /// previous buffer first.
        /// </summary>
        private Image<Bgr, byte> sharpedImage;

        private readonly string imageName;
        private readonly ImageFormat imageFormat;

        private readonly IImageProcessingAlgorithm processingAlgorithm;

        /// <summary>
        /// Face position in realImage pixel coordinates, set by Initialize or by the FaceRectangle
        /// setter.
        /// </summary>
        private Rectangle faceRectangle = Rectangle.Empty;

        /// <summary>
        /// Set by GetCropRectangle when the requested crop ran past the image edges before it was
        /// pushed back inside.
        /// </summary>
        private bool notFit;

        #endregion

        #region Events

        /// <summary>
        /// ProcessImage hands the current delegate value to the form. Delegates are immutable, so
        /// any handler added after that point never reaches the form. The empty initial delegate
        /// keeps the event from being null.
        /// </summary>
        private event EventHandler<ImageProcessorEventArgs> SetAsDefaultPressed = delegate { };
        #endregion

        #region Constructors

        /// <summary>
        /// Holds the tags that PreserveTags read from the source file until RestoreTags runs after
        /// the file has been replaced.
        /// </summary>
        private readonly ImageMetadataContainer tagsContainer = new ImageMetadataContainer();

        /// <summary>
        /// Shared setup for the public constructors: starts in Manual mode with a Save result and
        /// creates the detection algorithm, which Initialize needs.
        /// </summary>
        private ImageProcessor()
        {
            CropRectangle = Rectangle.Empty;
            ProcessingResult = ImageProcessorResult.Save;
            Mode = ImageProcessorMode.Manual;

            processingAlgorithm = ImageProcessingAlgoFactory.Create();
        }

        /// <summary>
        /// Only this constructor records imageName and imageFormat, which ProcessImage needs to
        /// write the result back. The loaded Bitmap is disposed as soon as Initialize returns.
        /// </summary>
        public ImageProcessor(string imageFileName)
            : this()
        {
            imageName = imageFileName;

            using (var image = new Bitmap(imageFileName))
            {
                imageFormat = image.RawFormat;
                Initialize(image);
            }

            PreserveTags();
        }

        /// <summary>
        /// Leaves imageName unset. Configure runs such an instance only in Configuration mode,
        /// where ProcessImage returns before any file is written.
        /// </summary>
        public ImageProcessor(Bitmap image)
            : this(image, Rectangle.Empty)
        {
        }

        /// <summary>
        /// Gives all three output channels the same weighted sum of red, green and blue while the
        /// fourth matrix row keeps alpha unchanged. Returns a new bitmap of the same size, which
        /// the caller must dispose.
        /// </summary>
        public static Bitmap ConvertGrayscale(Bitmap original)
        {
            Bitmap newBitmap = new Bitmap(original.Width, original.Height); //creates a blank bitmap the same size as original

            Graphics g = Graphics.FromImage(newBitmap); //creates a new graphic from the new bitmap

            //creats a color matrix object
            //sets the color to grayscale(ie rgb = 0.3, 0.59, 0.11)
            //if you want to do other effects(like negatives) you can edit this array of floats

            ColorMatrix colorMatrix = new ColorMatrix(
               new[] {  
                    new float[]{.3f, .3f, .3f, 0, 0},
                    new float[]{.59f, .59f, .59f, 0, 0},
                    new float[]{.11f, .11f, .11f, 0, 0},
                    new float[]{0, 0, 0, 1, 0},
                    new float[]{0, 0, 0, 0, 1}
               });

            ImageAttributes attributes = new ImageAttributes();//creats image attributes
            attributes.SetColorMatrix(colorMatrix);//sets the color matrix for the image

            try
            {
                g.DrawImage(original, new Rectangle(0, 0, original.Width,
                   original.Height), 0, 0, original.Width, original.Height,
                   GraphicsUnit.Pixel, attributes);//our picturebox image is drawn here to our graphics object(and therefore to our bitmap)
            }
            finally
            {
                g.Dispose();//clean up
                attributes.Dispose();
            }

            return newBitmap;//return our grayscale image
        }

        public ImageProcessor(Bitmap image, Rectangle defaultFaceRectangle)
            : this()
        {
            // Stored before Initialize because Initialize reads it when detection finds nothing.
            DefaultFaceRectangle = defaultFaceRectangle;
            Initialize(image);
        }

        /// <summary>
        /// Rebuilds all per-image state from a bitmap; it runs from the constructors and after each
        /// rotation. It also reloads the stored settings, so a rotation discards any property
        /// values that have not been saved.
        /// </summary>
        private void Initialize(Bitmap image)
        {
            Gamma = 1;
            ProcessingResult = ImageProcessorResult.Save;
            // The old images are kept until the new ones exist, because the rotate methods pass in
            // the old realImage's own Bitmap.
            var previousImages = new[] { realImage, previewImage };
            realImage = new Image<Bgr, byte>(image);

            // Detection works on a grayscale rendering that is turned back into a three-channel
            // image.
            var grayBitmap = ConvertGrayscale(image);
            var grayImage = new Image<Bgr, byte>(grayBitmap);
            grayBitmap.Dispose();
            foreach (var previousImage in previousImages)
            {
                if (previousImage != null)
                    previousImage.Dispose();
            }

            var detectImage = grayImage.Clone();

            bool resized = false;
            // Example: a photo 1200 pixels wide gives a scale of 0.25, so detection sees a copy
            // 300 pixels wide and the rectangle is later scaled up by 4.
            if (realImage.Width > MaxImageWidth)
            {
                var scale = MaxImageWidth / (float)realImage.Width;
                detectImage.Dispose();
                detectImage = grayImage.Resize(scale, Emgu.CV.CvEnum.INTER.CV_INTER_LINEAR);
                resized = true;
            }

            if (realImage.Width > MaxPreviewImageWidth)
            {
                var scale = MaxPreviewImageWidth / (float)realImage.Width;
                previewImage = realImage.Resize(scale, Emgu.CV.CvEnum.INTER.CV_INTER_LINEAR);
            }
            else
            {
                // previewImage refers to realImage itself here, which is why Dispose skips it when
                // the two are the same object.
                previewImage = realImage;
            }

            faceRectangle = processingAlgorithm.GetObjectRectangle(detectImage);

            if (faceRectangle.IsEmpty)
            {
                ProcessingResult = ImageProcessorResult.FaceNotFound;
                // With no face and no default, Inflate trims width/2.5 from each side and
                // height/2.5 from top and bottom, then the box is made square. For a 1000x800
                // photo this gives x=400, y=320 and a 200x200 square.
                if (DefaultFaceRectangle == Rectangle.Empty)
                {
                    faceRectangle = new Rectangle(0, 0, realImage.Width, realImage.Height);
                    faceRectangle.Inflate(
                        -(int)(realImage.Width / 2.5f),
                        -(int)(realImage.Height / 2.5f));
                    faceRectangle.Height = faceRectangle.Width;
                }
                else
                {
                    faceRectangle = DefaultFaceRectangle;
                }
            }
            else
            {
                // A face found on the downscaled copy is mapped back into realImage coordinates.
                if (resized)
                {
                    faceRectangle = TranslateRectangle(detectImage.Size, realImage.Size, faceRectangle);
                }
            }

            detectImage.Dispose();
            grayImage.Dispose();

            // Settings must be loaded before GetCropRectangle, which reads Zoom, the offsets and
            // the ratios from them.
            LoadSettings();

            CropRectangle = GetCropRectangle();

            // FaceNotFound outranks FrameNotFit, so a missing face is never reported as a framing
            // problem.
            if (NotFit && ProcessingResult != ImageProcessorResult.FaceNotFound)
            {
                ProcessingResult = ImageProcessorResult.FrameNotFit;
            }
        }

        private void PreserveTags()
        {
            // Reads the source file's tags at construction, before ProcessImage replaces the file;
            // RestoreTags is called after the replacement.
            tagsContainer.LoadTags(imageName);
        }

        private void RestoreTags()
        {
            tagsContainer.RestoreTags();
        }

        #endregion

        #region Public Properties

        public Rectangle DefaultFaceRectangle { get; set; }

        /// <summary>
        /// Frees the three images, skipping previewImage when it is realImage so the same object is
        /// not disposed twice.
        /// </summary>
        public void Dispose()
        {
            if (realImage != null)
            {
                realImage.Dispose();
            }
            if (previewImage != null && previewImage != realImage)
            {
                previewImage.Dispose();
            }
            if (sharpedImage != null)
            {
                sharpedImage.Dispose();
            }
        }

        public bool SkipButtonEnabled { get; set; }

        #endregion

        #region Public Methods

        public Rectangle FaceRectangle
        {
            get { return faceRectangle; }
            // Recomputes CropRectangle and NotFit, but ProcessingResult keeps the value Initialize
            // gave it.
            set
            {
                faceRectangle = value;
                CropRectangle = GetCropRectangle();
            }
        }

        /// <summary>
        /// Held in realImage coordinates; ApplyCrop scales it to preview coordinates when a preview
        /// is built.
        /// </summary>
        public Rectangle CropRectangle { get; set; }

        public bool NotFit
        {
            get { return notFit; }
        }

        public ImageProcessorResult ProcessingResult { get; set; }

        public ImageProcessorMode Mode { get; set; }

        public Image<Bgr, byte> ProcessedImage
        {
            // Each read builds a new full-resolution image that the caller owns and should
            // dispose, as ProcessImage does.
            get { return GetProcessedImage(false); }
        }

        /// <summary>
        /// Returns null when the processed image or its Bitmap is null; otherwise returns a clone
        /// of that Bitmap.
        /// </summary>
        public Bitmap CloneProcessedImage()
        {
            var image = ProcessedImage;

            if (image == null)
            {
                return null;
            }

            var bitmap = image.Bitmap;

            if (bitmap == null)
            {
                return null;
            }

            return (Bitmap)bitmap.Clone();
        }

        public Image<Bgr, byte> PreviewImage
        {
            // Runs the same chain on previewImage, with the crop scaled to preview size and an
            // empty ResultSize left as it is.
            get { return GetProcessedImage(true); }
        }

        public Image<Bgr, byte> RealImage
        {
            get { return realImage; }
        }

        public int Brightness { get; set; }

        public int Contrast { get; set; }

        public float Gamma { get; set; }

        public int Sharpness { get; set; }

        public bool ConvertToGrayscale { get; set; }

        /// <summary>
        /// A percentage: the crop height becomes the face height times 100/Zoom.
        /// </summary>
        public int Zoom { get; set; }
        /// <summary>
        /// Percentages where 50 is neutral; GetCropRectangle turns them into shifts of the crop.
        /// </summary>
        public int VerticalOffset { get; set; }
        public int HorizontalOffset { get; set; }
        /// <summary>
        /// WidthRatio divided by HeightRatio gives the aspect ratio of the crop.
        /// </summary>
        public decimal WidthRatio { get; set; }
        public decimal HeightRatio { get; set; }

        /// <summary>
        /// Only the value 1 turns on the rounded-corner effect in DrawRoundCorner.
        /// </summary>
        public int FrameEffect { get; set; }
        /// <summary>
        /// Percentage of a quarter of the shorter image side, used as the corner radius.
        /// </summary>
        public uint RoundedCornerRad { get; set; }
        public Color RoundedCornerBackground { get; set; }

        public bool ShowFaceRectangle { get; set; }
        public bool ShowFaceCenter { get; set; }
        public bool ApplyCropRectangle { get; set; }

        public bool ResizingEnabled
        { get; set; }

        public bool EnlargeEnabled
        { get; set; }

        public Size ResultSize
        { get; set; }

        public static bool LockedMode
        { get; set; }
        #endregion

        #region Public Static Methods
        public string Title
        {
            get { return GetTitle(); }
        }

        public string ObjectName
        {
            get { return processingAlgorithm.ObjectName; }
        }

        public string SourceFile
        {
            get;
            set;
        }

        private string GetTitle()
        {
            // Joins the algorithm title and the file-name part of SourceFile. Falls back to the
            // title alone when the IsNullOrEmpty extension reports SourceFile as empty.
            if (!SourceFile.IsNullOrEmpty())
            {
                return string.Format("{0} - {1}", processingAlgorithm.Title, Path.GetFileName(SourceFile));
            }
            return processingAlgorithm.Title;
        }
        /// <summary>
        /// Writes every user-adjustable property to the application settings and persists them
        /// under the keys that the Load methods read back.
        /// </summary>
        public void SaveSettings()
        {
            Properties.Settings.Default.ApplyCropSettings = ApplyCropRectangle;
            Properties.Settings.Default.ZoomV2 = Zoom;
            Properties.Settings.Default.VerticalOffsetV2 = VerticalOffset;
            Properties.Settings.Default.HorizontalOffsetV2 = HorizontalOffset;
            Properties.Settings.Default.WidthRatio = WidthRatio;
            Properties.Settings.Default.HeightRatio = HeightRatio;

            Properties.Settings.Default.Brightness = Brightness;
            Properties.Settings.Default.Contrast = Contrast;
            Properties.Settings.Default.Gamma = Gamma;
            Properties.Settings.Default.Sharpness = Sharpness;

            Properties.Settings.Default.ResultSize = ResultSize;
            Properties.Settings.Default.ResizingEnabled = ResizingEnabled;
            Properties.Settings.Default.EnlargeEnabled = EnlargeEnabled;

            Properties.Settings.Default.FrameEffect = FrameEffect;
            Properties.Settings.Default.RoundedCornerRad = RoundedCornerRad;
            Properties.Settings.Default.RoundedCornerBackground = RoundedCornerBackground;
            Properties.Settings.Default.ShowFaceRectangle = ShowFaceRectangle;
            Properties.Settings.Default.ShowFaceCenter = ShowFaceCenter;
            Properties.Settings.Default.ConvertToGrayscale = ConvertToGrayscale;
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Restores the stored defaults, saves them and reloads this instance's properties.
        /// FaceRectangle and CropRectangle are not recomputed.
        /// </summary>
        public void ResetSettings()
        {
            Properties.Settings.Default.Reset();
            Properties.Settings.Default.Save();

            LoadSettings();
        }

        /// <summary>
        /// Loads only the crop and frame values, leaving the correction values as they are.
        /// </summary>
        public void LoadCropSettings()
        {
            ApplyCropRectangle = Properties.Settings.Default.ApplyCropSettings;
            Zoom = Properties.Settings.Default.ZoomV2;
            VerticalOffset = Properties.Settings.Default.VerticalOffsetV2;
            HorizontalOffset = Properties.Settings.Default.HorizontalOffsetV2;
            WidthRatio = Properties.Settings.Default.WidthRatio;
            HeightRatio = Properties.Settings.Default.HeightRatio;

            FrameEffect = Properties.Settings.Default.FrameEffect;
            RoundedCornerRad = Properties.Settings.Default.RoundedCornerRad;
            RoundedCornerBackground = Properties.Settings.Default.RoundedCornerBackground;
        }

        public void LoadCorrectionSettings()
        {
            Brightness = Properties.Settings.Default.Brightness;
            Contrast = Properties.Settings.Default.Contrast;
            Gamma = Properties.Settings.Default.Gamma;
            Sharpness = Properties.Settings.Default.Sharpness;
            ConvertToGrayscale = Properties.Settings.Default.ConvertToGrayscale;
        }

        /// <summary>
        /// Used by Initialize and ResetSettings to load the crop, correction and output values
        /// together.
        /// </summary>
        private void LoadSettings()
        {
            LoadCropSettings();
            LoadCorrectionSettings();

            ResizingEnabled = Properties.Settings.Default.ResizingEnabled;
            EnlargeEnabled = Properties.Settings.Default.EnlargeEnabled;
            ResultSize = Properties.Settings.Default.ResultSize;
            ShowFaceRectangle = Properties.Settings.Default.ShowFaceRectangle;
            ShowFaceCenter = Properties.Settings.Default.ShowFaceCenter;
        }

        /// <summary>
        /// Order matters here. Sharpening runs before cropping, so pixels at the crop edge are
        /// filtered using their real neighbours. The crop must be set as the ROI before the copy is
        /// taken.
        /// </summary>
        private Image<Bgr, byte> GetProcessedImage(bool preview)
        {
            ApplySharpness(preview);
            ApplyCrop(preview);

            byte[] LUT_B_C = GetLutForBrightnessAndContrast();
            byte[] LUT_Gamma = GetLutForGamma();

            // Emgu's Copy takes only the ROI that ApplyCrop set, so every later step works on the
            // cropped area alone.
            var processedImage = sharpedImage.Copy();

            using (var gamma = new Matrix<byte>(LUT_Gamma))
            {
                // A gamma of 1 produces the identity table, so the lookup is skipped.
                if (Gamma != 1)
                {
                    CvInvoke.cvLUT(processedImage, processedImage, gamma);
                }
            }

            using (var bc = new Matrix<byte>(LUT_B_C))
            {
                // With both values at zero the table would still scale levels by 256/255 (200
                // would become 201), so it is skipped to leave the image unchanged.
                if (Brightness != 0 || Contrast != 0)
                {
                    CvInvoke.cvLUT(processedImage, processedImage, bc);
                }
            }

            ApplyGrayscale(processedImage);

            // The result is reassigned because ApplyResizing may return a different image object.
            processedImage = ApplyResizing(processedImage, preview);

            DrawRoundCorner(processedImage);

            return processedImage;
        }
        /// <summary>
        /// Rotates the Bitmap obtained from realImage and reruns Initialize on it, so the face is
        /// detected again. RotateCCW does the same with a 270-degree turn.
        /// </summary>
        public void RotateCW()
        {
            var bmp = realImage.Bitmap;
            bmp.RotateFlip(RotateFlipType.Rotate90FlipNone);
            Initialize(bmp);
        }
        public void RotateCCW()
        {
            var bmp = realImage.Bitmap;
            bmp.RotateFlip(RotateFlipType.Rotate270FlipNone);
            Initialize(bmp);
        }
        /// <summary>
        /// Outside preview, an empty ResultSize is replaced by the current image size, and later
        /// calls keep that size. The image comes back unchanged when ResultSize is still empty
        /// (preview only) or resizing is off. It also comes back unchanged when FillsIn reports
        /// true while enlarging is off.
        /// </summary>
        private Image<Bgr, byte> ApplyResizing(Image<Bgr, byte> image, bool preview)
        {
            if (ResultSize.IsEmpty && !preview)
            {
                ResultSize = image.Size;
            }

            var fillsIn = ResizingUtils.FillsIn(image.Size, ResultSize);
            if (ResultSize.IsEmpty || !ResizingEnabled || (fillsIn && !EnlargeEnabled))
            {
                return image;
            }
            var resizer = new ImageResizer();
            return resizer.Resize(image, ResultSize);
        }

        /// <summary>
        /// Fills the whole bitmap with RoundedCornerBackground, clips to a rounded rectangle and
        /// redraws a saved copy, so the background shows outside the corner curves. The radius is
        /// the shorter side / 4 * RoundedCornerRad / 100; a 400x300 image with 40 gets 75 * 0.4 =
        /// 30 pixels.
        /// </summary>
        private void DrawRoundCorner(Image<Bgr, byte> img)
        {
            if (FrameEffect != 1)
            {
                return;
            }

            // Rounded corners
            // http://stackoverflow.com/questions/428832/make-a-picturebox-in-c-sharp-have-rounded-corners
            int imgW = img.Bitmap.Width;
            int imgH = img.Bitmap.Height;
            // The copy is taken first because the same bitmap is then painted over with the
            // background.
            var fromImage = new Bitmap(img.Bitmap);
            Graphics g = Graphics.FromImage(img.Bitmap);

            var cornerSize = (float)RoundedCornerRad / 100;
            var roundedCornerValueBase = img.Bitmap.Width / 4F;
            if (img.Bitmap.Width > img.Bitmap.Height) roundedCornerValueBase = img.Bitmap.Height / 4F;

            var roundedCornerValue = (int)(roundedCornerValueBase * cornerSize);


            GraphicsPath gp = CreateRoundRect(0, 0, imgW, imgH, roundedCornerValue);
            var background = new SolidBrush(RoundedCornerBackground);
            g.FillRectangle(background, 0, 0, imgW, imgH);
            var clip = new Region(gp);
            g.Clip = clip;
            g.DrawImage(fromImage, 0, 0);

            foreach (IDisposable disposable in new IDisposable[] { g, fromImage, background, clip, gp })
            {
                disposable.Dispose();
            }
        }

        /// <summary>
        /// Converts to one channel and back into the same Bgr image, so all three channels end up
        /// equal while the image keeps its type.
        /// </summary>
        private void ApplyGrayscale(Image<Bgr, byte> image)
        {
            if (!ConvertToGrayscale)
            {
                return;
            }

            using (var tmp = image.Convert<Gray, byte>())
            {
                image.ConvertFrom(tmp);
            }
        }

        /// <summary>
        /// Builds one closed path that starts at the top-left corner and runs clockwise, with
        /// corner arcs of diameter 2*radius joined by straight edges.
        /// </summary>
        public static GraphicsPath CreateRoundRect(int x, int y, int width, int height, int radius)
        {
            int rightEdge = x + width;
            int bottomEdge = y + height;
            int right = rightEdge - radius;
            int bottom = bottomEdge - radius;
            int left = x + radius;
            int top = y + radius;
            int diameter = radius * 2;
            int rightArcX = rightEdge - diameter;
            int bottomArcY = bottomEdge - diameter;
            GraphicsPath gp = new GraphicsPath();
            gp.StartFigure();
            gp.AddArc(x, y, diameter, diameter, 180, 90);
            gp.AddLine(left, y, right, y);
            gp.AddArc(rightArcX, y, diameter, diameter, 270, 90);
            gp.AddLine(rightEdge, top, rightEdge, bottom);
            gp.AddArc(rightArcX, bottomArcY, diameter, diameter, 0, 90);
            gp.AddLine(right, bottomEdge, left, bottomEdge);
            gp.AddArc(x, bottomArcY, diameter, diameter, 90, 90);
            gp.AddLine(x, bottom, x, top);
            gp.CloseFigure();
            return gp;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Maps each level i to 255*(i/255)^(1/Gamma), rounded and capped at 255. With Gamma 2,
        /// level 64 becomes 128, which brightens the mid-tones; a Gamma below 1 darkens them.
        /// </summary>
        private byte[] GetLutForGamma()
        {
            byte[] LUT = new byte[256];
            for (int i = 0; i < 256; i++)
            {
                LUT[i] = (byte)Math.Min(255, (int)(255 * Math.Pow(i / 255.0f, 1.0f / Gamma) + 0.5));
            }
            return LUT;
        }

        /// <summary>
        /// Builds a straight line v = T*i + S, rounded and clamped to 0..255. Contrast sets the
        /// slope T and Brightness feeds the offset S.
        /// </summary>
        private byte[] GetLutForBrightnessAndContrast()
        {
            byte[] LUT = new byte[256];

            double T;
            double S;

            // Positive contrast steepens the line around the middle. Contrast 50 with Brightness 0
            // gives C=63.5, T≈1.99 and S≈-126.5, so 64 maps to 1, 128 to 128, and 192 clips to
            // 255.
            if (Contrast > 0)
            {
                double C = 127.0f * Contrast / 100;
                T = 255.0 / (255.0 - C * 2);
                S = T * (Brightness - C);
            }
            else
            {
                // Zero or negative contrast flattens the line. Contrast -50 gives C=64, T≈0.50 and
                // S=64, which squeezes 0..255 into about 64..192.
                double C = (-128.0f) * Contrast / 100;
                T = (256.0 - C * 2) / 255.0;
                S = T * Brightness + C;
            }

            for (int i = 0; i < 256; i++)
            {
                int v = (int)Math.Round(T * i + S);
                v = Math.Max(0, v);
                v = Math.Min(255, v);

                LUT[i] = (byte)v;
            }

            return LUT;
        }

        /// <summary>
        /// Sets the crop as the ROI of sharpedImage, scaled from realImage to previewImage
        /// coordinates for previews. An empty CropRectangle leaves the whole image in use.
        /// </summary>
        private void ApplyCrop(bool preview)
        {
            if (CropRectangle != Rectangle.Empty)
            {
                var rectangle = CropRectangle;
                if (preview)
                {
                    rectangle = TranslateRectangle(realImage.Size, previewImage.Size, CropRectangle);
                }
                sharpedImage.ROI = rectangle;
            }
        }
        /// <summary>
        /// Replaces sharpedImage with a fresh copy of the source, then applies the 3x3 kernel
        /// Sharpness times. The kernel weights sum to 1 (1.48 - 8*0.06), so flat areas keep their
        /// level. A Sharpness of 0 or below leaves the copy unchanged.
        /// </summary>
        private void ApplySharpness(bool preview)
        {
            if (sharpedImage != null)
            {
                sharpedImage.Dispose();
            }

            sharpedImage = preview ? previewImage.Copy() : realImage.Copy();


            ConvolutionKernelF kernel =
                new ConvolutionKernelF(new[,] { { -0.06f, -0.06f, -0.06f }, { -0.06f, 1.48f, -0.06f }, { -0.06f, -0.06f, -0.06f } },
                                       new Point(1, 1));

            for (int i = 0; i < Sharpness; ++i)
            {
                CvInvoke.cvFilter2D(sharpedImage, sharpedImage, kernel.Ptr, kernel.Center);
            }
            kernel.Dispose();

            // The ROI is cleared so ApplyCrop starts from the full image.
            sharpedImage.ROI = Rectangle.Empty;
        }

        /// <returns>Зона кропа.</returns>
        private Rectangle GetCropRectangle()
        {
            // Builds the crop around the face centre. The height comes from Zoom and the width
            // from the aspect ratio, then the box is shrunk to fit the image, shifted by the
            // offsets and pushed back inside. With cropping off, the whole image is returned.
            if (!ApplyCropRectangle)
            {
                return new Rectangle(new Point(0, 0), realImage.Size);
            }
            Size imageSize = realImage.Size;

            var faceRect = (RectangleF)faceRectangle;
            // The centre is taken before any resizing. Every Inflate below keeps the centre where
            // it is, which the offset step relies on.
            PointF faceCenter = new PointF(faceRect.X + faceRect.Width / 2, faceRect.Y + faceRect.Height / 2);

            #region Вертикальное позиционирование

            // The new height is the face height * 100 / Zoom: Zoom 50 turns a 200-pixel face into
            // a 400-pixel crop, and Zoom 200 halves it.
            faceRect.Inflate(0, -(faceRect.Height - faceRect.Height * 100 / Zoom) / 2);

            #endregion

            #region Горизонтальное позиционирование

            float ratioWidth = (float)WidthRatio;
            float ratioHeight = (float)HeightRatio;

            float outputRatio = ratioWidth / ratioHeight;

            // Width is set from the height and the aspect ratio; at 3:4 with a height of 400, the
            // width becomes 300.
            faceRect.Inflate(-(faceRect.Width - faceRect.Height * outputRatio) / 2, 0);

            float maxWidth, maxHeight;
            // A box too wide or too tall for the image is scaled down about its centre to the
            // limiting side, keeping the aspect ratio.
            if (faceRect.Width > imageSize.Width)
            {
                maxWidth = imageSize.Width;
                maxHeight = maxWidth / outputRatio;

                faceRect.Inflate((maxWidth - faceRect.Width) / 2, (maxHeight - faceRect.Height) / 2);
            }
            if (faceRect.Height > imageSize.Height)
            {
                maxHeight = imageSize.Height;
                maxWidth = maxHeight * outputRatio;

                faceRect.Inflate((maxWidth - faceRect.Width) / 2, (maxHeight - faceRect.Height) / 2);
            }

            // Because the box is centred on faceCenter, the Offset below moves it by -xOffset and
            // -yOffset. HorizontalOffset 60 on a crop 300 wide shifts it right by 30, and
            // VerticalOffset 60 on a crop 400 high shifts it up by 40.
            float xOffset = faceRect.Width / 100 * (100 - HorizontalOffset - 50);
            float yOffset = faceRect.Height / 100 * (VerticalOffset - 50);

            float dx = xOffset + faceCenter.X;
            float dy = yOffset + faceCenter.Y;

            faceRect.Offset(faceRect.Left + faceRect.Width / 2 - dx, faceRect.Top + faceRect.Height / 2 - dy);

            #endregion

            // Records any overflow before the box is pulled back inside, so NotFit reports whether
            // the requested framing fitted.
            notFit = false;
            if (faceRect.Left < 0 || faceRect.Top < 0 || faceRect.Right > imageSize.Width || faceRect.Bottom > imageSize.Height)
            {
                notFit = true;
            }

            // Each axis is shifted back from the near edge, then from the far edge. If the box
            // still overhangs the near edge, it is larger than the image on that axis and is cut
            // by intersection.
            if (faceRect.Left < 0)
            {
                faceRect.Offset(-faceRect.Left, 0);
            }

            if (faceRect.Right >= imageSize.Width)
            {
                faceRect.Offset(imageSize.Width - faceRect.Right, 0);
            }

            if (faceRect.Left < 0)
            {
                faceRect.Intersect(new RectangleF(0, 0, imageSize.Width, imageSize.Height));
            }

            if (faceRect.Top < 0)
            {
                faceRect.Offset(0, -faceRect.Top);
            }

            if (faceRect.Bottom >= imageSize.Height)
            {
                faceRect.Offset(0, imageSize.Height - faceRect.Bottom);
            }

            if (faceRect.Top < 0)
            {
                faceRect.Intersect(new RectangleF(0, 0, imageSize.Width, imageSize.Height));
            }

            // A 5-pixel floor keeps the crop from collapsing to nothing.
            if (faceRect.Width < 5) faceRect.Width = 5;
            if (faceRect.Height < 5) faceRect.Height = 5;


            return Rectangle.Round(faceRect);
        }

        /// <summary>
        /// Scales position and size by destSize/srcSize on each axis, then rounds. With both axes
        /// scaled by 4, (40, 20, 60, 60) becomes (160, 80, 240, 240).
        /// </summary>
        public static Rectangle TranslateRectangle(Size srcSize, Size destSize, Rectangle rectangle)
        {
            var result = (RectangleF)rectangle;
            var widthRatio = destSize.Width / (float)srcSize.Width;
            var heightRatio = destSize.Height / (float)srcSize.Height;
            result.Width = result.Width * widthRatio;
            result.Height = result.Height * heightRatio;
            result.X = result.X * widthRatio;
            result.Y = result.Y * heightRatio;
            return Rectangle.Round(result);
        }

        /// <summary>
        /// Manual and Configuration always need the form. SemiAuto needs it when the face is
        /// missing or the frame does not fit, and SemiAutoStrict only when the face is missing. Any
        /// other mode returns false.
        /// </summary>
        public bool NeedManualProcess()
        {
            bool need = false;

            switch (Mode)
            {
                case ImageProcessorMode.Manual:
                case ImageProcessorMode.Configuration:
                    need = true;
                    break;

                case ImageProcessorMode.SemiAuto:
                    need = ProcessingResult == ImageProcessorResult.FaceNotFound
                        || ProcessingResult == ImageProcessorResult.FrameNotFit;
                    break;

                case ImageProcessorMode.SemiAutoStrict:
                    need = ProcessingResult == ImageProcessorResult.FaceNotFound;
                    break;
            }

            return need;
        }

        #endregion

        #region Public static methods

        /// <summary>
        /// Shows the form if it is needed. Except in Configuration mode, it then saves the result
        /// under a temporary name in the source format, replaces the original with it and calls
        /// RestoreTags.
        /// </summary>
        public void ProcessImage()
        {
            if (NeedManualProcess())
            {
                using (var form = new ImageProcessorForm(this) { SkipButtonEnabled = SkipButtonEnabled })
                {
                    // Only handlers attached to this processor before this line reach the form.
                    form.SetAsDefaultPressed += SetAsDefaultPressed;
                    form.ShowDialog();
                }
                if (Mode == ImageProcessorMode.Configuration)
                {
                    return;
                }
            }

            // A separate Bitmap is made from the Emgu image for saving, and both are disposed
            // afterwards.
            using (var processedImage = ProcessedImage)
            using (var image = new Bitmap(processedImage.Bitmap))
            {
                image.Save(imageName + ".processed", imageFormat);
            }

            // The original is deleted only after the new file has been written in full.
            File.Delete(imageName);
            File.Move(imageName + ".processed", imageName);

            RestoreTags();
        }
        /// <summary>
        /// Processes one file end to end and returns the final ProcessingResult. The handler, which
        /// saves the current settings, is attached before ProcessImage so that the form receives
        /// it.
        /// </summary>
        public static ImageProcessorResult InstantProcessImage(string workingFile, string sourceFile,
                                                               ImageProcessorMode mode,
                                                               bool enableSkip)
        {
            using (var processor = new ImageProcessor(workingFile))
            {
                processor.SourceFile = sourceFile;
                processor.Mode = mode;
                processor.SkipButtonEnabled = enableSkip;
                processor.SetAsDefaultPressed += (s, e) => e.ImageProcessor.SaveSettings();
                processor.ProcessImage();

                return processor.ProcessingResult;
            }
        }

        /// <summary>
        /// Opens the form on the algorithm's test image in Configuration mode, so settings can be
        /// adjusted without writing any file.
        /// </summary>
        public static void Configure()
        {
            using (var testImage = ImageProcessingAlgoFactory.Create().TestImage)
            {
                using (var processor = new ImageProcessor(testImage))
                {
                    processor.Mode = ImageProcessorMode.Configuration;
                    processor.ProcessImage();
                }
            }
        }


        #endregion
    }
}
