namespace Mars.inPhoto.Core.Services
{
    /// <summary>The administrator's lock of the parameters (kept across restarts) and the password, kept as a hash, that unlocks them.</summary>
    public interface IAuthService
    {
        /// <summary>
        /// Persists across restarts; the presenter asks for the password only to unlock.
        /// </summary>
        bool LockedMode { get; set; }
        bool HasPassword { get; }

        /// <summary>True when no password is set or the given one is it.</summary>
        bool CheckPassword(string password);

        /// <summary>
        /// The presenter refuses an empty password before calling this.
        /// </summary>
        void SetPassword(string password);
    }

    /// <summary>The help page shipped beside the program and the error report.</summary>
    public interface IHelpService
    {
        void ShowHelpContent();
        void SendErrorReport();
    }

    /// <summary>Compares the program's version with the update description's; when silent, tells only of a newer one.</summary>
    public interface IUpdaterService
    {
        void CheckUpdate(bool silent);
    }

    /// <summary>The About dialog: product name, version and maker.</summary>
    public interface IAboutService
    {
        void Show();
    }

    /// <summary>The options dialog: true when it was closed with OK.</summary>
    public interface IOptionsService
    {
        bool Show();
    }

    /// <summary>The capture timer: <see cref="Start"/> waits the chosen seconds before the capture goes on.</summary>
    public interface ITimerService
    {
        /// <summary>
        /// With zero or less, Start does not wait.
        /// </summary>
        int Seconds { get; set; }
        bool Enabled { get; set; }
        void Start();
    }

    /// <summary>Tells the person in front of the camera that the picture is being taken.</summary>
    public interface IVoiceService
    {
        void RunInformant();
        /// <summary>
        /// Stops a sound that is still playing; with nothing playing, it does nothing.
        /// </summary>
        void ResetInformant();
    }
}
