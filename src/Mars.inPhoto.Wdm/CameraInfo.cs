/*
 * Lists DirectShow video input devices as CameraInfo entries whose ID is the device moniker
 * string, the value Camera later opens. If enumeration throws ApplicationException, the error is
 * logged and an empty list is returned, so callers always get a read-only collection and never
 * null.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using AForge.Video.DirectShow;
using Mars.Common.Logging;
using Mars.inPhoto.Core;

namespace Mars.inPhoto.Wdm
{
    public class CameraInfo : CameraInfoBase
    {
        public CameraInfo(FilterInfo filterInfo)
        {
            Name = filterInfo.Name;
            ID = filterInfo.MonikerString;
        }
    }

    public class CameraList : CameraListBase
    {
        public override ReadOnlyCollection<ICameraInfo> Get()
        {
            var cameraList = new System.Collections.Generic.List<ICameraInfo>();
            try
            {
                var cameras = new FilterInfoCollection(FilterCategory.VideoInputDevice);
                var cameraInfos = cameras.Cast<FilterInfo>().Select(videoDevice => new CameraInfo(videoDevice));
                cameraList.AddRange(cameraInfos);
            }
            catch (ApplicationException ex)
            {
                Log.ErrorFormat("Error reading camera list: {0}", ex);
                // Drops any entries added before the exception.
                cameraList.Clear();
            }
            if (cameraList.Count > 0)
            {
                Log.DebugFormat("Found cameras: {0}", string.Join(", ", cameraList.Select(e => e.Name)));
            }
            else
            {
                Log.Debug("No cameras found");
            }
            return cameraList.AsReadOnly();
        }
    }
}
