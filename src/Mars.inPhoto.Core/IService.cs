using System;

namespace Mars.inPhoto.Core
{
    /// <summary>Marks a class (or the interface it implements) that <see cref="Profiles.CoreModule"/> registers in the container.</summary>
    public interface IService
    {
    }

    /// <summary>
    /// Inherited is true, so subclasses carry the attribute too. Both flags default to false.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, Inherited = true)]
    public class ServiceMetaAttribute : Attribute
    {
        /// <summary>Registered as its own type too, not only as its interfaces.</summary>
        public bool RegisterSelf { get; set; }

        /// <summary>One instance for the whole program.</summary>
        public bool Shared { get; set; }
    }
}
