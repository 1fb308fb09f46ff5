namespace Mars.inPhoto.Core.Tlc
{
    /// <summary>The time-lapse capture window.</summary>
    public interface ITimeLapseCaptureUI
    {
        /// <summary>
        /// May be called again after the user closes the window, which only hides it.
        /// </summary>
        void Show();
    }
}
