/*
 * Keeps the locked-mode flag in the Core settings and the admin password, as a Base64 SHA-256 hash
 * of its UTF-8 bytes, in the common settings, and saves each change at once.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using Mars.inPhoto.Core.Properties;
using CommonSettings = Mars.Common.Properties.Settings;

namespace Mars.inPhoto.Core.Services
{
    [ServiceMeta(Shared = true)]
    public class AuthService : IAuthService, IService
    {
        public bool LockedMode
        {
            get { return Settings.Default.LockedMode; }
            set
            {
                Settings.Default.LockedMode = value;
                Settings.Default.Save();
            }
        }

        public bool HasPassword
        {
            get { return !string.IsNullOrEmpty(CommonSettings.Default.AdminPasswordHash); }
        }

        public bool CheckPassword(string password)
        {
            // With no hash stored, any password passes, including an empty one; otherwise the
            // typed password is hashed the same way and compared with the stored text.
            return !HasPassword || Hash(password) == CommonSettings.Default.AdminPasswordHash;
        }

        public void SetPassword(string password)
        {
            CommonSettings.Default.AdminPasswordHash = Hash(password);
            CommonSettings.Default.Save();
        }

        private static string Hash(string password)
        {
            using (var sha = SHA256.Create())
            {
                return Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(password)));
            }
        }
    }
}
