/*
 * Adds each module in the modules collection to the Autofac container builder, in the order the
 * collection yields them.
 */
using Autofac;

namespace Mars.inPhoto.Core
{
    public abstract partial class InphotoApplication<TCameraList, TApplicationController>
    {
        /// <summary>Registers the modules given through <see cref="AddModule"/>.</summary>
        protected virtual void RegisterCustomModules(ContainerBuilder builder)
        {
            foreach (var module in modules)
            {
                builder.RegisterModule(module);
            }
        }
    }
}
