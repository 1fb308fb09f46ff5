using Mars.inPhoto.Core.Properties;

namespace Mars.inPhoto.Core.Services
{
    [ServiceMeta(Shared = true)]
    public class AuthService : IAuthService, IService
    {
        public bool LockedMode
        {
            get { return Settings.Default.LockedMode; }
        }
    }
}
