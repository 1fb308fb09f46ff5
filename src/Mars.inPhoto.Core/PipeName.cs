/*
 * Builds a name string from the product name. " CLI" is appended only for a CLI run that also
 * allows UI, so that case gets a name distinct from the normal one.
 */
namespace Mars.inPhoto.Core
{
    using Common;

    public class PipeName
    {
        private readonly ApplicationInformation applicationInformation;

        public PipeName(ApplicationInformation applicationInformation)
        {
            this.applicationInformation = applicationInformation;
        }

        public string Get()
        {
            var result = AppInfo.ProductName;

            // Both flags are required; a CLI run without UI permission gets the plain product
            // name.
            if (this.applicationInformation.IsCli && this.applicationInformation.AllowUIwithCli)
            {
                result += " CLI";
            }

            return result;
        }
    }
}
