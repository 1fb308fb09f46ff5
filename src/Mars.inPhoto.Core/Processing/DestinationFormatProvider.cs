/*
 * A shared service that looks up the image format info for the DestinationFormat setting on every
 * call, so a changed setting is seen by the next Get.
 */
using Mars.inPhoto.Core.Properties;

namespace Mars.inPhoto.Core.Processing
{
    [ServiceMeta(RegisterSelf = true, Shared = true)]
    public class DestinationFormatProvider : IService
    {
        public ImageFormatConverter.ImageFormatInfo Get()
        {
            return ImageFormatConverter.Infos[Settings.Default.DestinationFormat];
        }
    }
}
