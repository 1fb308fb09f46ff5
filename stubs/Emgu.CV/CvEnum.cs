// Stand-in for Emgu CV 2.x (Emgu.CV.CvEnum): the option enums of the calls inPhoto makes.
namespace Emgu.CV.CvEnum
{
    /// <summary>Interpolation for Resize (only linear is implemented; the others fall back to it).</summary>
    public enum INTER { CV_INTER_NN = 0, CV_INTER_LINEAR = 1, CV_INTER_CUBIC = 2, CV_INTER_AREA = 3 }

    /// <summary>Contour approximation (ignored: only bounding rectangles are produced).</summary>
    public enum CHAIN_APPROX_METHOD { CV_CHAIN_CODE = 0, CV_CHAIN_APPROX_NONE = 1, CV_CHAIN_APPROX_SIMPLE = 2 }

    /// <summary>Contour retrieval mode (every mode yields the top-level contours).</summary>
    public enum RETR_TYPE { CV_RETR_EXTERNAL = 0, CV_RETR_LIST = 1, CV_RETR_CCOMP = 2, CV_RETR_TREE = 3 }

    /// <summary>Haar detection flags (DO_CANNY_PRUNING skips windows with almost no edges).</summary>
    public enum HAAR_DETECTION_TYPE { DEFAULT = 0, DO_CANNY_PRUNING = 1, SCALE_IMAGE = 2, FIND_BIGGEST_OBJECT = 4, DO_ROUGH_SEARCH = 8 }
}
