// Stand-in for the maker's Mars.Common library: the saved profiles, each a named copy of the profile settings of every module, one XML file per profile under the data folder.
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Mars.Common.Profiles
{
    public class ProfileStore
    {
        /// <summary>The characters a profile's name cannot hold (it names a file).</summary>
        public static readonly char[] InvalidNameChars = { '\\', '/', ':', '*', '?', '"', '<', '>', '|' };

        private const string Extension = ".profile.xml";
        private readonly ModuleAppSettings[] modules;

        public ProfileStore(ModuleAppSettings[] modules)
        {
            this.modules = modules;
        }

        public static string Folder
        {
            get { return Path.Combine(AppInfo.DataDir, "Profiles"); }
        }

        public string[] GetNames()
        {
            if (!Directory.Exists(Folder))
            {
                return new string[0];
            }
            return Directory.GetFiles(Folder, "*" + Extension).Select(f => Path.GetFileName(f)).Select(f => f.Substring(0, f.Length - Extension.Length)).OrderBy(n => n).ToArray();
        }

        public bool Exists(string name)
        {
            return File.Exists(PathOf(name));
        }

        /// <summary>Copies the profile settings of every module into the profile, a new one or one that is kept.</summary>
        public void Save(string name)
        {
            foreach (var module in modules)
            {
                module.ProfileSavingCallback();
            }
            Directory.CreateDirectory(Folder);
            new XElement("profile", modules.Select(module => new XElement("module", new XAttribute("id", module.ModuleId),
                ProfileSettingNames(module).Select(setting => new XElement("setting", new XAttribute("name", setting), Serialize(module.ModuleSettings, setting))))))
                .Save(PathOf(name));
        }

        public void Update(string name)
        {
            Save(name);
            foreach (var module in modules)
            {
                module.ProfileUpdatedCallback(name);
            }
        }

        /// <summary>Writes the profile's values into every module's settings and saves them.</summary>
        public void Apply(string name)
        {
            var profile = XDocument.Load(PathOf(name)).Root;
            foreach (var module in modules)
            {
                var values = profile.Elements("module").Where(e => (string)e.Attribute("id") == module.ModuleId).Elements("setting")
                    .ToDictionary(e => (string)e.Attribute("name"), e => e.Value);
                Write(module, ProfileSettingNames(module).Where(values.ContainsKey).ToDictionary(setting => setting, setting => values[setting]), name);
            }
        }

        /// <summary>Returns the profile settings of every module to their defaults.</summary>
        public void Reset()
        {
            foreach (var module in modules)
            {
                Write(module, ProfileSettingNames(module).ToDictionary(setting => setting, setting => (string)null), string.Empty);
            }
        }

        public void Rename(string name, string newName)
        {
            File.Move(PathOf(name), PathOf(newName));
        }

        public void Delete(string name)
        {
            File.Delete(PathOf(name));
        }

        private static string PathOf(string name)
        {
            return Path.Combine(Folder, name + Extension);
        }

        private static IEnumerable<string> ProfileSettingNames(ModuleAppSettings module)
        {
            return module.GetSettingNames(SettingsType.ProfilesInfo);
        }

        private static string Serialize(ApplicationSettingsBase settings, string setting)
        {
            return (string)new SettingsPropertyValue(settings.Properties[setting]) { PropertyValue = settings[setting] }.SerializedValue;
        }

        /// <summary>Sets the serialized values (null: the default), saves, then tells the module which profile it now holds.</summary>
        private static void Write(ModuleAppSettings module, Dictionary<string, string> values, string profile)
        {
            var settings = module.ModuleSettings;
            foreach (var value in values)
            {
                settings[value.Key] = new SettingsPropertyValue(settings.Properties[value.Key]) { SerializedValue = value.Value, Deserialized = false }.PropertyValue;
            }
            settings.Save();
            module.ProfileChangedCallback(profile);
        }
    }
}
