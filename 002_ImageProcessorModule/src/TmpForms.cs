namespace ImageProcessorModule {
 class ResizingOptionsForm : System.Windows.Forms.Form { public bool ResizingEnabled {get;set;} public bool EnlargeEnabled {get;set;} public System.Drawing.Size ResultSize {get;set;} }
 class RoundCornersForm : System.Windows.Forms.Form { public RoundCornersForm(ImageProcessor p, System.EventHandler h) {} }
}
