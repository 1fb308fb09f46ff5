/*
 * Gives CoreSettingsProvider the module id; every Settings property names this provider.
 */
using Mars.Common.Profiles;

namespace ImageProcessorModule
{
    class IPMSettingsProvider : CoreSettingsProvider
    {
        public IPMSettingsProvider() : base("ImageProcessorModule") { }
    }
}
