using System;

namespace Mars.inPhoto.Core.Processors
{
    /// <summary>How the live view and the captured images are turned, clockwise.</summary>
    public enum Rotation
    {
        /// <summary>
        /// Right is a 90 degree turn, UpsideDown 180 and Left 270, matching RotateProcessor's
        /// cases.
        /// </summary>
        None,
        Right,
        UpsideDown,
        Left
    }

    /// <summary>The background correction settings window of presenters that offer noise correction.</summary>
    public interface IBackgroundCorrectionOptions
    {
        void Show(Action onApply);
    }
}
