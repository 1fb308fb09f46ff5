/*
 * Plays the informant WAV file from the voice settings and stops it on reset. When no file is set
 * or the file is missing, nothing is played; playback errors only go to the log.
 */
using System;
using System.IO;
using System.Media;
using Mars.Common.Logging;
using Mars.inPhoto.Voice;

namespace Mars.inPhoto.Core.Services
{
    /// <summary>Plays the voice module's informant sound (a WAV file; none by default) while the picture is taken.</summary>
    [ServiceMeta(Shared = true)]
    public class VoiceService : IVoiceService, IService
    {
        private SoundPlayer player;

        public void RunInformant()
        {
            var soundFile = VoiceSettings.Default.InformantSoundFile;
            if (string.IsNullOrEmpty(soundFile) || !File.Exists(soundFile))
            {
                return;
            }
            try
            {
                // Play returns at once and the sound goes on in the background; the player is kept
                // so ResetInformant can stop it.
                player = new SoundPlayer(soundFile);
                player.Play();
            }
            catch (Exception e)
            {
                Log.ErrorFormat("The informant sound {0} cannot be played: {1}", soundFile, e.Message);
            }
        }

        public void ResetInformant()
        {
            // Reset releases the player and clears it, so a second reset does nothing.
            if (player != null)
            {
                player.Stop();
                player.Dispose();
                player = null;
            }
        }
    }
}
