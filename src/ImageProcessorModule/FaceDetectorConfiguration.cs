/*
 * Holds settings for a face detector: an XML file path, plus a scale factor, a neighbour count and
 * a minimum size. The constructor gives the last three the defaults 1.1, 1 and 0.1. Each getter
 * and setter locks on the instance, so a single read or write never interleaves with another on
 * the same object. Changing several values is not one locked step.
 */
namespace ImageProcessorModule
{
    public class FaceDetectorConfiguration
    {
        #region Constructors

        public FaceDetectorConfiguration()
        {
            scaleFactor = 1.1;
            minNeighbors = 1;
            minSize = 0.1;
        }
        #endregion

        #region Variables

        private string xmlFilePath;
        private double scaleFactor;
        private int minNeighbors;
        private double minSize;

        #endregion

        #region Public Properties

        /// <summary>
        /// Has no default and stays null until it is assigned.
        /// </summary>
        public string XmlFilePath
        {
            get
            {
                lock (this)
                {
                    return xmlFilePath;
                }
            }
            set
            {
                lock (this)
                {
                    xmlFilePath = value;
                }
            }
        }

        public double ScaleFactor
        {
            get { lock (this) { return scaleFactor; } }
            set { lock (this) { scaleFactor = value; } }
        }

        public int MinNeighbors
        {
            get { lock (this) { return minNeighbors; } }
            set { lock (this) { minNeighbors = value; } }
        }

        public double MinSize
        {
            get { lock (this) { return minSize; } }
            set { lock (this) { minSize = value; } }
        }
        #endregion
    }
}
