// Stand-in for the maker's Mars.Common library: which settings of a module belong to which kind, and the module's profile callbacks.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Linq.Expressions;

namespace Mars.Common.Profiles
{
    public enum SettingsType
    {
        ProfilesInfo,
        ProcessingWindow,
        ValidationInfo,
        ResizingExports
    }

    public class PropertyNamesBuilder<T>
    {
        private readonly List<string> names = new List<string>();

        public PropertyNamesBuilder<T> Property<TProperty>(Expression<Func<T, TProperty>> property)
        {
            names.Add(((MemberExpression)property.Body).Member.Name);
            return this;
        }

        public string[] GetNames()
        {
            return names.ToArray();
        }
    }

    public abstract class ModuleAppSettings
    {
        private readonly Dictionary<string, SettingsType> configSettings = new Dictionary<string, SettingsType>();

        public abstract string ModuleId { get; }
        public abstract ApplicationSettingsBase ModuleSettings { get; }

        /// <summary>Called with the profile's name after a profile was applied to the settings.</summary>
        public virtual Action<string> ProfileChangedCallback
        {
            get { return name => { }; }
        }

        /// <summary>Called with the profile's name after the profile was updated from the settings.</summary>
        public virtual Action<string> ProfileUpdatedCallback
        {
            get { return name => { }; }
        }

        /// <summary>Called before the settings are copied into a profile.</summary>
        public virtual Action ProfileSavingCallback
        {
            get { return () => { }; }
        }

        public virtual Action LatestProfileModifiedCallback
        {
            get { return () => { }; }
        }

        /// <summary>Names of the settings registered with any of the given kinds (all when none is given).</summary>
        public IEnumerable<string> GetSettingNames(params SettingsType[] types)
        {
            return configSettings.Where(x => types.Length == 0 || types.Contains(x.Value)).Select(x => x.Key);
        }

        protected static PropertyNamesBuilder<T> PropertiesFor<T>()
        {
            return new PropertyNamesBuilder<T>();
        }

        protected void AddConfigSettings(IEnumerable<string> names, SettingsType type)
        {
            foreach (var name in names)
            {
                configSettings[name] = type;
            }
        }
    }
}
