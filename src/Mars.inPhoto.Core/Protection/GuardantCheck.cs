// Stand-in for the vendor's Guardant dongle protection: no dongle is found here, and the strict check always refuses.
using Mars.Common.Exceptions;

namespace Mars.inPhoto.Core.Protection
{
    /// <summary>The Guardant dongle found at start; there is none here, so it stays null.</summary>
    public static class ProtectionStatus
    {
        /// <summary>
        /// Stays null unless something else sets it.
        /// </summary>
        public static object GuardantKey { get; set; }
    }

    public static class GuardantCheck
    {
        /// <summary>The strict licence check: without the vendor's dongle service it always refuses.</summary>
        public static void HandleStrict()
        {
            // Every call throws; a caller never gets past this call normally.
            throw new MarsException("The licence key could not be verified.");
        }
    }
}
